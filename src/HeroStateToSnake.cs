/*
 * Turns a grabbed hero into a snake part. On entry it spawns a grab effect and a trail bound to
 * the hero, hides the health bar, shrinks the hero to 0.01 and hides its weapon. The hero then
 * regrows while tinting from white toward black, and after 1.5 units of state time it becomes a
 * SnakePart. On exit it cleans up and broadcasts an FTUE event.
 */
using UnityEngine;
using System;

public class HeroStateToSnake : HeroStateBase
{
    public new const string name = "ToSnake";
    private HeroTrail heroTrail;

    public HeroStateToSnake(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        PoolManaged heroGrabEffect = PrefabManager.GetInstance(PrefabManager.heroGrabEffectPrefab);
        heroGrabEffect.cachedTransform.position = hero.cachedCollider.bounds.center;

        heroTrail = PrefabManager.GetInstance(PrefabManager.heroTrailPrefab).GetComponent<HeroTrail>();
        heroTrail.SetHero(hero);

        hero.healthBar.alpha = 0.0f;
        hero.cachedTransform.localScale = Vector3.one * 0.01f;

        if(hero.weapon == null)
        {
            // Ensures a weapon exists before its type is read below.
            hero.RestoreHeroEquipment();
        }
        string animation = hero.weapon.type == EWeaponType.Melee ? "Run" : "RunWithGun";
        hero.cachedAnimation[animation].normalizedTime = UnityEngine.Random.value;
        hero.cachedAnimation[animation].speed = hero.statesAnimInfo.movementAnimationSpeed;
        hero.cachedAnimation.Play(animation, PlayMode.StopAll);

        hero.weapon.gameObject.SetActive(false);
    }

    public override void OnUpdate()
    {
        // scaleNt stays 0 until time 1 and reaches 1 at 1.5. At 1.25 it is 0.5, giving scale 0.5
        // and a halfway tint. The 0.01 floor keeps the scale from reaching zero.
        float scaleNt = Mathf.Clamp((time - 1) * 2, 0, 1);
        float scale = Mathf.SmoothStep(0.0f, 1.0f, scaleNt);
        hero.cachedTransform.localScale = Vector3.one * Mathf.Max(scale, 0.01f);
        hero.Tint(Color.Lerp(Color.white, Color.black, scaleNt));
        // The weapon comes back once the hero has grown back to full size (scaleNt 1).
        if (scaleNt >= 1 && hero.weapon != null && !hero.weapon.gameObject.activeSelf)
        {
            hero.weapon.gameObject.SetActive(true);
        }

        if (time > 1.5f)
        {
            hero.cachedFSM.SetState("SnakePart", true);
        }
    }

    public override void OnExit()
    {
        GameManager.gameCamera.EnableGlare();
        hero.cachedTransform.localScale = Vector3.one;
        heroTrail.cachedPoolManaged.Despawn();
        hero.Tint(Color.black);

        EventManager<FTUE_EVENTS>.Broadcast("SNAKE.FTUE_EVENT", FTUE_EVENTS.GAMEPLAY_04_PALS_IN_LINE, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
