/*
 * Controls the hero leading the snake. It keeps the run animation and a looping movement sound
 * going, and attacks the first alive enemy in range once the cooldown allows. It pauses or resumes
 * the sound with the pause manager. Its collisions shove rigidbodies aside and, unlike the other
 * hero states here, also apply hazard hits and FTUE steps.
 */
using UnityEngine;
using System;

public class HeroStateSnakeHead : HeroStateBase
{
    public new const string name = "SnakeHead";
    public HeroStateSnakeHead(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        string animation = hero.weapon.type == EWeaponType.Melee ? "Run" : "RunWithGun";

        // A run that is already playing is left alone so the stride does not jump; its speed is
        // set either way.
        if (!hero.cachedAnimation.IsPlaying(animation))
        {
            hero.cachedAnimation[animation].normalizedTime = UnityEngine.Random.value;
            hero.cachedAnimation.CrossFade(animation, 0.1f);
        }

        hero.cachedAnimation[animation].speed = hero.statesAnimInfo.movementAnimationSpeed;
        hero.healthBar.alpha = 0.0f;
        hero.cachedTransform.localScale = Vector3.one;

        AudioManager.PlaySFX("G-7_SnakeMovement", hero.gameObject, 0.25f, 1.0f, 0.0f, true);

    }

    public override void OnUpdate()
    {
        Enemy[] enemies = GameManager.waveManager.GetAliveEnemies();

        for (int i = 0; i < enemies.Length; i++)
        {
            // Range is weapon.range times the multiplier. An attack needs more than GetAttackRate
            // seconds since lastAttackTime.
            if(Vector3.Distance(enemies[i].cachedTransform.position, hero.cachedTransform.position) < hero.weapon.range * hero.GetAttackRangeMultiplier() && Time.time - hero.lastAttackTime > hero.GetAttackRate())
            {
                hero.SetTarget(enemies[i]);
                hero.Attack();
                // Returning here skips the audio check for that frame.
                return;
            }
        }

        if(PauseManager.Instance.paused && hero.cachedAudio.isPlaying)
            hero.cachedAudio.Stop();
        if(!PauseManager.Instance.paused && !hero.cachedAudio.isPlaying)
            hero.cachedAudio.Play();
    }

    public override void OnExit()
    {
        hero.cachedAudio.Stop();
    }

    public override void OnTriggerEnter(Collider collider) {

        hero.GrabCandy(collider);
        hero.GrabTreasure(collider);
        hero.GrabZzz(collider);
        hero.GrabBuff(collider);
    }

    public override void OnCollisionEnter(Collision collision) {

        if (collision.rigidbody != null)
        {
            // Slow bodies get a force of 1500 and moving ones 500, along the reversed contact
            // normal tilted half a unit up. For example, normal (1,0,0) gives direction
            // (-0.89,0.45,0).
            if (collision.rigidbody.velocity.magnitude < 1.0f)
            {
                collision.rigidbody.AddTorque(-collision.contacts[0].normal * 30000.0f);
                collision.rigidbody.AddForce((-collision.contacts[0].normal + Vector3.up * 0.5f).normalized * 1500.0f, ForceMode.Force);
            }
            else
            {
                collision.rigidbody.AddTorque(-collision.contacts[0].normal * 30000.0f);
                collision.rigidbody.AddForce((-collision.contacts[0].normal + Vector3.up * 0.5f).normalized * 500.0f, ForceMode.Force);
            }
        }
        hero.GrabButterfly(collision);
        hero.GrabHero(collision);
        hero.TakeEnemyHits(collision);
        hero.TakeHazardHits(collision);
        hero.ActivateFTUEStep(collision);
    }
}
