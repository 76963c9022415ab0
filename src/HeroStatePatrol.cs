/*
 * Walks a hero between its spawner's waypoints, alternating idle pauses and moves. While moving,
 * the hero turns toward the destination on the ground plane and walks forward along its facing.
 * Unless idleDurationOverride is 0, speed is scaled by a curve of the remaining distance. Within
 * one unit of the destination it pauses again.
 */
using UnityEngine;
using System;

public class HeroStatePatrol : HeroStateBase
{
    public new const string name = "Patrol";
    /// <summary>
    /// Speed factor against remaining over total distance: 0.1 at both ends and 1 between 2.5% and
    /// 97.5%.
    /// </summary>
    private static AnimationCurve accelerationCurve = new AnimationCurve(new Keyframe[] {
        new Keyframe(0.0f, 0.1f),
        new Keyframe(0.025f, 1.0f),
        new Keyframe(0.975f, 1.0f),
        new Keyframe(1.0f, 0.1f)
    });

    private bool idle;
    private float idleTime;
    private Vector3 destPos;
    private Vector3 direction;
    private float destDistance;

    public HeroStatePatrol(Hero hero)
    {
        this.hero = hero;
    }

    public override void OnEnter()
    {
        EnterIdle();

        hero.cachedAnimation["Walk"].speed = 1.25f;
    }

    public override void OnUpdate()
    {
        if (!idle && !hero.cachedAnimation.IsPlaying("Walk"))
        {
            hero.cachedAnimation.CrossFade("Walk");
        }

        idleTime -= Time.deltaTime;

        direction = Vector3.Scale((destPos - hero.cachedTransform.position), new Vector3(1.0f, 0, 1.0f)).normalized;
        hero.cachedTransform.rotation = Quaternion.Lerp(hero.cachedTransform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.deltaTime * hero.statesAnimInfo.turnSpeed);

        if (idle && idleTime < 0)
        {
            EnterMove();
        }
        if (!idle)
        {
            float distance = Vector3.Distance(hero.cachedTransform.position, destPos);
            // At the start distance/destDistance is 1, giving 0.1, so the hero eases in and out;
            // midway the factor is 1.
            float acceleration = (hero.statesAnimInfo.idleDurationOverride == 0.0f ? 1.0f : accelerationCurve.Evaluate(distance / destDistance));

            // SmoothStep keeps walk animation speed between half and all of
            // movementAnimationSpeed; the multiplier is about 0.51 at factor 0.1.
            hero.cachedAnimation["Walk"].speed = hero.statesAnimInfo.movementAnimationSpeed * Mathf.SmoothStep(0.5f, 1.0f, acceleration);
            hero.cachedTransform.Translate(Vector3.forward * Time.deltaTime * hero.statesAnimInfo.movementSpeed * acceleration);

            if (distance < 1.0f)
            {
                EnterIdle();
            }
        }
    }

    private void EnterIdle()
    {
        // Only -1 plays the idle animation and waits a random time between min and max. Any other
        // value sets 0, so the next update moves on.
        if (hero.statesAnimInfo.idleDurationOverride == -1)
        {
            HeroStateIdle heroIdleState = hero.cachedFSM.States["Idle"] as HeroStateIdle;
            heroIdleState.SetupAnimation();
            idleTime = UnityEngine.Random.Range(hero.statesAnimInfo.minIdleDuration, hero.statesAnimInfo.maxIdleDuration);
        }
        else
        {
            idleTime = 0.0f;
        }

        idle = true;
    }

    private void EnterMove()
    {
        // The index advances before the lookup; with no spawner the hero falls back to idle.
        hero.cachedPoolManaged.waypointIndex++;

        if (hero.cachedPoolManaged.spawner != null)
        {
            destPos = hero.cachedPoolManaged.spawner.GetWaypointPosition(hero.cachedPoolManaged.waypointIndex);
        }
        else
        {
            EnterIdle();
            return;
        }

        SetupAnimation();

        destDistance = Vector3.Distance(hero.cachedTransform.position, destPos);

        idle = false;
    }

    public void SetupAnimation()
    {
        hero.cachedAnimation["Walk"].normalizedTime = 0.0f;
        hero.cachedAnimation.CrossFade("Walk");
    }
}
