/*
 * Plays the idle animation for a hero; HeroStatePatrol also calls SetupAnimation while it waits at
 * a waypoint.
 */
using UnityEngine;
using System;

public class HeroStateIdle : HeroStateBase
{
    public new const string name = "Idle";
    public HeroStateIdle(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        SetupAnimation();
    }

    public void SetupAnimation()
    {
        hero.cachedAnimation["Idle1"].speed = hero.statesAnimInfo.idleAnimationSpeed;
        // A random start phase keeps idle heroes out of step with each other.
        hero.cachedAnimation["Idle1"].normalizedTime = UnityEngine.Random.value;
        hero.cachedAnimation.CrossFade("Idle1");
    }
}
