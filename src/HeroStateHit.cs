/*
 * Knocks a damaged hero back. On entry it picks a random point 5 units away, cancels the move if
 * the line there is blocked, plays the fall animation and slides the hero there over the clip's
 * length. When the slide ends the hero dies if its health is gone or the snake is dead; otherwise
 * it stands up, blinks and returns to Patrol.
 */
using UnityEngine;
using System.Collections;

public class HeroStateHit : HeroStateBase
{
    public new const string name = "Hit";
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Quaternion endRotation;

    public HeroStateHit(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        AnimationSetup();

        // The health bar is shown when this hit has emptied it.
        if (hero.health <= 0)
        {
            hero.healthBar.alpha = 1.0f;
        }

        AudioManager.PlaySFXAtPoint("G-1_HeroDamagedAb", hero.cachedTransform.position);
    }

    private void AnimationSetup()
    {
        startPosition = hero.cachedTransform.position;
        endPosition = hero.cachedTransform.position + DorveroTools.SphericalOffset(new Vector3(5.0f, 0.0f, Random.value * 360.0f));

        RaycastHit hit;
        // Any hit other than a hazard, a wall included, cancels the knockback, so the hero falls in
        // place; hazards do not block it.
        if (Physics.Linecast(startPosition + Vector3.up, endPosition + Vector3.up, out hit) && !hit.collider.CompareTag("Hazard"))
        {
            endPosition = startPosition;
        }

        // direction points from the landing point back to the start and is zero when the knockback
        // was cancelled. The extra 180 degrees on the rotation turns the hero to face along the
        // slide.
        hero.direction = startPosition - endPosition;
        hero.cachedTransform.rotation = Quaternion.LookRotation(startPosition - endPosition) * Quaternion.Euler(0.0f, 180.0f, 0.0f);

        hero.cachedAnimation.CrossFade("Fall", 0.1f);
        hero.StartCoroutine(BounceCoroutine(hero.cachedAnimation["Fall"].length));
    }

    private IEnumerator BounceCoroutine(float duration)
    {
        float t = 0.0f;

        while (t <= duration)
        {
            float nt = t / duration;
            hero.cachedTransform.position = Vector3.Lerp(startPosition, endPosition, Mathf.SmoothStep(0.0f, 1.0f, nt));

            yield return null;

            t += Time.deltaTime;
        }

        if (hero.health <= 0)
        {
            hero.cachedFSM.SetState("Die", true);
        }
        else if (GameManager.snake.isDead)
        {
            hero.cachedFSM.SetState("Die", true);
        }
        else
        {
            hero.cachedAnimation.CrossFade("StandUp");
            hero.Blink();

            yield return new WaitForSeconds(hero.cachedAnimation["StandUp"].length);

            hero.cachedFSM.SetState("Patrol", true);
        }
    }
}
