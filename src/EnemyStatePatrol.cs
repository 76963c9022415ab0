/*
 * Patrol state alternating between idling and walking to the next spawner waypoint. Idle lasts a
 * random time or none, per idleDurationOverride; moving advances the pool object's waypoint index,
 * steers on the XZ plane and eases speed until within 1 unit, then idles again. Aggressive enemies
 * scan for an attack as in Idle.
 */
using UnityEngine;

public class EnemyStatePatrol : EnemyStateBase 
{
	/// <summary>
	/// Speed factor over remaining/total distance: 0.1 at both ends, 1 between 5% and 95%, so
	/// walking eases in and out.
	/// </summary>
	private static AnimationCurve accelerationCurve = new AnimationCurve(new Keyframe(0.0f, 0.1f), new Keyframe(0.05f, 1), new Keyframe(0.95f, 1.0f), new Keyframe(1.0f, 0.1f));
	
	private bool idle;
	private float idleTime;
	private Vector3 destPos;
	private Vector3 direction;
	private float destDistance;

	public EnemyStatePatrol (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		enemy.previousHeroScanTime = Time.time;
		EnterIdle();
	}

	public override void OnUpdate ()
	{
		if(!idle && !enemy.cachedAnimation.IsPlaying("Move"))
		{
			enemy.cachedAnimation.CrossFade("Move");
		}

		idleTime -= Time.deltaTime;
		direction = Vector3.Scale(destPos - enemy.cachedTransform.position, new Vector3(1f, 0f, 1f)).normalized;
		enemy.cachedTransform.rotation = Quaternion.Lerp(enemy.cachedTransform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.deltaTime * enemy.statesAnimInfo.turnSpeed);

		if(idle && idleTime < 0f)
		{
			EnterMove();
		}
		
		if(!idle)
		{
			float distance = Vector3.Distance(enemy.cachedTransform.position, destPos);
			// Override 0 disables easing; e.g. at the start distance/destDistance is 1, giving
			// 0.1.
			float t = enemy.statesAnimInfo.idleDurationOverride == 0 ? 1f : accelerationCurve.Evaluate(distance / destDistance);
			// SmoothStep keeps animation speed at least half: t 0.1 gives about 0.51.
			enemy.cachedAnimation["Move"].speed = enemy.statesAnimInfo.movementAnimationSpeed * Mathf.SmoothStep(0.5f, 1f, t) * enemy.GetSpeed();
			// Moves along the current facing, so the path bends while the turn catches up.
			enemy.cachedTransform.Translate(Vector3.forward * Time.deltaTime * enemy.statesAnimInfo.movementSpeed * t * enemy.GetSpeed());
			if(distance < 1f)
			{
				EnterIdle();
			}
		}
		
		if(enemy.isAggressive && Time.time - enemy.cachedPoolManaged.spawnTime > 3f && Time.time - enemy.lastAttackTime > enemy.GetAttackRate() && Time.time - enemy.previousHeroScanTime > Enemy.HERO_SCAN_FREQUENCY)
		{
			enemy.previousHeroScanTime = Time.time;
			enemy.TryAttack();
		}		
	}

	private void EnterIdle ()
	{
		// Only -1 rolls an idle time; any other override leaves idleTime 0, so the next update
		// starts moving.
		if(enemy.statesAnimInfo.idleDurationOverride == -1f)
		{
			(enemy.cachedFSM.States["Idle"] as EnemyStateIdle).SetupAnimation();
			idleTime = Random.Range(enemy.statesAnimInfo.minIdleDuration, enemy.statesAnimInfo.maxIdleDuration);
		}
		else
		{
			idleTime = 0f;
		}
		
		idle = true;
	}

	private void EnterMove ()
	{
		SetupAnimation();
		
		enemy.cachedPoolManaged.waypointIndex++;
		destPos = enemy.cachedPoolManaged.spawner.GetWaypointPosition(enemy.cachedPoolManaged.waypointIndex);
		destDistance = Vector3.Distance(enemy.cachedTransform.position, destPos);
		
		idle = false;
	}
	
	public void SetupAnimation ()
	{
		if(!enemy.cachedAnimation.IsPlaying("Move"))
		{
			enemy.cachedAnimation["Move"].normalizedTime = 0;
		}
		enemy.cachedAnimation.CrossFade("Move");
	}		
}
