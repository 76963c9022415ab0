/*
 * Runs a hero's melee swing. It records the attack time, spins the model a full turn toward the
 * target's side while the weapon tilts, and after one unit of state time hands control back to the
 * snake-head or snake-part state. On exit the target is released and the weapon and model rotation
 * ease back.
 */
using UnityEngine;

public class HeroStateMeleeAttack : HeroStateBase
{
    public new const string name = "MeleeAttack";
    private float hitAngle;
    private Constrain weaponConstrain;

    public HeroStateMeleeAttack(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        weaponConstrain = hero.weapon.gameObject.GetComponent<Constrain>();
        hero.lastAttackTime = Time.time;

        // A target on the hero's left (negative local x) spins the model +360; one on the right
        // spins it -360.
        if (hero.cachedTransform.InverseTransformPoint(hero.target.cachedTransform.position).x < 0)
        {
            hitAngle = 360.0f;
        }
        else
        {
            hitAngle = -360.0f;
        }

        hero.cachedAnimation.CrossFade("MeleeAttack", 0.1f);
        string animation = hero.weapon.type == EWeaponType.Melee ? "Run" : "RunWithGun";
        hero.cachedAnimation.CrossFadeQueued(animation);
        weaponConstrain.InterpolateRotationOffset(new Vector3(45.0f, 0, 0), new Vector3(90.0f, 0, 0), 0.25f);
        AudioManager.PlaySFXAtPoint("G-5_MeleeAttack", hero.cachedTransform.position);
    }

    public override void OnUpdate()
    {
        float t = Mathf.SmoothStep(0.0f, 1.0f, time);

        // Mathf.Lerp clamps, so the turn completes once t reaches 2/3. At time 0.5, t is 0.5 and
        // the angle is 270 with hitAngle 360. Setting value and target together skips the
        // interpolator's smoothing.
        hero.modelYRotation.targetValue = hero.modelYRotation.value = Mathf.Lerp(0.0f, hitAngle, t * 1.5f);

        if (time >= 1.0f)
        {
            if (hero == GameManager.snake.head)
            {
                hero.cachedFSM.SetState("SnakeHead", true);
            }
            else
            {
                hero.cachedFSM.SetState("SnakePart", true);
            }
        }
    }

    public override void OnExit()
    {
        hero.ReleaseTarget();
        weaponConstrain.InterpolateRotationOffset(new Vector3(90.0f, 0, 0), new Vector3(45.0f, 0, 0), 0.25f);
        hero.modelYRotation.targetValue = 0.0f;
    }

    public override void OnTriggerEnter(Collider collider) {

        hero.GrabCandy(collider);
        hero.GrabTreasure(collider);
        hero.GrabZzz(collider);
        hero.GrabBuff(collider);
    }

    public override void OnCollisionEnter(Collision collision) {
        hero.TakeEnemyHits(collision);
        hero.GrabHero(collision);
        hero.GrabButterfly(collision);
    }
}
