/*
 * Controls a hero following in the snake body. It keeps the run animation going and attacks the
 * first alive enemy that IsEnemyWithinRange accepts once the cooldown allows. It still grabs
 * pickups, heroes and butterflies and takes enemy hits.
 */
using UnityEngine;
using System;

public class HeroStateSnakePart : HeroStateBase
{
    public new const string name = "SnakePart";
    private const float TARGET_LOOKUP_UPDATE_FREQUENCY = 0.125f;
    private float targetLookupElapsedTime;

    public HeroStateSnakePart(Hero hero)
    {
        this.hero = hero;
    }
    public override void OnEnter()
    {
        string animation = hero.weapon.type == EWeaponType.Melee ? "Run" : "RunWithGun";

        if (!hero.cachedAnimation.IsPlaying(animation))
        {
            hero.cachedAnimation[animation].normalizedTime = UnityEngine.Random.value;
            hero.cachedAnimation.CrossFade(animation, 0.1f);
        }

        hero.cachedAnimation[animation].speed = hero.statesAnimInfo.movementAnimationSpeed;
        targetLookupElapsedTime = 0f;
    }

    public override void OnUpdate()
    {
        // No scan runs for the first 0.125 s after entry. The counter is not reset afterward, so
        // from then on the scan runs every update.
        if (targetLookupElapsedTime > TARGET_LOOKUP_UPDATE_FREQUENCY) {
            Enemy[] enemies = GameManager.waveManager.GetAliveEnemies ();

            for (int i = 0; i < enemies.Length; i++) {
                if (hero.IsEnemyWithinRange(enemies [i]) && Time.time - hero.lastAttackTime > hero.GetAttackRate()) {
                    hero.SetTarget (enemies [i]);
                    hero.Attack ();
                    return;
                }
            }
        }

        targetLookupElapsedTime += Time.deltaTime;
    }

    public override void OnExit()
    {
        // Puts the model back to unit scale whichever state comes next.
        hero.modelTransform.localScale = Vector3.one;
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
