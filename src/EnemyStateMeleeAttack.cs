/*
 * Melee attack state: plays the Attack clip and sound, keeps turning toward the target, and after
 * the clip duration returns to Patrol or Idle.
 */
using UnityEngine;

public class EnemyStateMeleeAttack : EnemyStateBase 
{
	private float duration;
	
	public EnemyStateMeleeAttack (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		enemy.cachedAnimation["Attack"].speed = enemy.statesAnimInfo.attackAnimationSpeed;
		duration = GetAnimDuration(enemy.cachedAnimation["Attack"]);
		enemy.cachedAnimation.CrossFade("Attack");
		AudioManager.PlaySFXAtPoint("Attack-from-the-Back_TTX027901", enemy.cachedTransform.position, 1f, 1f, 0);
	}

	public override void OnUpdate ()
	{
		// Requires target to stay set for the whole state.
		enemy.direction = (enemy.target.cachedTransform.position - enemy.cachedTransform.position).normalized;
		enemy.cachedTransform.rotation = Quaternion.Lerp(enemy.cachedTransform.rotation, Quaternion.LookRotation(enemy.direction, Vector3.up), Time.deltaTime * 15);

		if(time >= duration)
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
	}

	public override void OnExit ()
	{
		// Cooldown is stamped on exit, so it counts from the end of the swing.
		enemy.lastAttackTime = Time.time;
	}
}
