/*
 * Celebrates with a hero: it plays a celebration sound with a random 0.9–1.1 argument, starts
 * Victory1 at a random phase, and turns toward world -Z at twice the turn speed.
 */
using UnityEngine;
using System;

public class HeroStateVictory : HeroStateBase
{
    public new const string name = "Victory";
    public HeroStateVictory(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        AudioManager.PlaySFXAtPoint("G-4_Celebrate", hero.cachedTransform.position, 1.0f, UnityEngine.Random.Range(0.9f, 1.1f), 0);
        SetupAnimation();
    }

    public override void OnUpdate()
    {        
        hero.cachedTransform.rotation = Quaternion.Lerp(hero.cachedTransform.rotation, Quaternion.LookRotation(-Vector3.forward, Vector3.up), Time.deltaTime * hero.statesAnimInfo.turnSpeed * 2);
    }

    public void SetupAnimation()
    {
        hero.cachedAnimation["Victory1"].normalizedTime = UnityEngine.Random.value;
        hero.cachedAnimation.CrossFade("Victory1");
    }

    public override void OnTriggerEnter(Collider collider) {

        hero.GrabCandy(collider);
        hero.GrabTreasure(collider);
        hero.GrabZzz(collider);
        hero.GrabBuff(collider);
    }

    /// <summary>
    /// Only butterflies are grabbed on collision here; trigger pickups still work, but there are no
    /// hero grabs or enemy hits.
    /// </summary>
    public override void OnCollisionEnter(Collision collision) {

        hero.GrabButterfly(collision);
    }
}
