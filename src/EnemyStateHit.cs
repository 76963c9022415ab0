/*
 * Hit reaction state: on entry it picks a knockback point half a unit away from the attacker,
 * cancelled if a linecast one unit up hits anything, and plays the Hit clip and sound. Each update
 * eases the enemy toward that point and turns it to face the attacker; once the clip's duration
 * has passed, a living enemy returns to Patrol or Idle, a dead one frees its attacker's target and
 * enters Die.
 */
using UnityEngine;

public class EnemyStateHit : EnemyStateBase 
{
	private static AnimationCurve bounceCurve = new AnimationCurve(new Keyframe(0, 0, 4, 4), new Keyframe(1, 1));
	
	private float duration;
	private Vector3 startPos;
	private Vector3 endPos;

	public EnemyStateHit (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		startPos = enemy.cachedTransform.position;
		endPos = startPos;
		if(enemy.contender != null)
		{
			endPos = startPos - (enemy.contender.transform.position - startPos).normalized * 0.5f;
			RaycastHit hit;
			if(Physics.Linecast(startPos + Vector3.up, endPos + Vector3.up, out hit))
			{
				endPos = startPos;
			}
		}
		// The clip played at its speed: a higher speed makes this state shorter.
		duration = enemy.cachedAnimation["Hit"].length / enemy.statesAnimInfo.hitAnimationSpeed;
		enemy.cachedAnimation["Hit"].speed = enemy.statesAnimInfo.hitAnimationSpeed;
		enemy.cachedAnimation.CrossFade("Hit");
		enemy.direction = (startPos - endPos).normalized;
		AudioManager.PlaySFXAtPoint("G-9_EnemyHitB", enemy.cachedTransform.position, 1f, 1f, 0);
	}

	public override void OnUpdate ()
	{
		// Multiplying time by 2.5 means the bounce finishes after 0.4 s of state time.
		enemy.cachedTransform.position = Vector3.Lerp(startPos, endPos, bounceCurve.Evaluate(time * 2.5f));
		if(enemy.direction != Vector3.zero)
		{
			enemy.cachedTransform.rotation = Quaternion.Lerp(enemy.cachedTransform.rotation, Quaternion.LookRotation(enemy.direction, Vector3.up), Time.deltaTime * 10);
		}
		
		if(Mathf.Abs(time) >= duration)
		{
			if(enemy.health > 0)
			{
				if(enemy.isPatroller)
				{
					enemy.cachedFSM.SetState("Patrol", false);
				}
				else
				{
					enemy.cachedFSM.SetState("Idle", true);
				}
			}
			else
			{
				if(enemy.contender != null)
				{
					enemy.contender.ReleaseTarget();
				}
				enemy.cachedFSM.SetState("Die", true);
			}
		}
	}
}
