/*
 * Ranged attack state: on entry it aims the weapon horizontally at the target, sets its damage
 * from GetAttackPower, shoots at the target's collider centre and switches to the idle animation.
 * It keeps facing the target and, after GetAttackRate seconds, returns to the previous state by
 * name.
 */
using UnityEngine;

public class EnemyStateRangedAttack : EnemyStateBase 
{
	public EnemyStateRangedAttack (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		// Cooldown starts at the shot, unlike melee, which stamps it on exit.
		enemy.lastAttackTime = Time.time;
		Vector3 direction = enemy.target.cachedTransform.position - enemy.weapon.cachedTransform.position;
		direction.y = 0f;
		enemy.weapon.cachedTransform.rotation = Quaternion.LookRotation(direction);
		enemy.weapon.damage = enemy.GetAttackPower();
		(enemy.weapon as RangedWeapon).Shoot(enemy.target.cachedCollider.bounds.center);
		AudioManager.PlaySFXAtPoint("G-6_RangeAttackB", enemy.cachedTransform.position, 1f, 1f, 0);
		(enemy.cachedFSM.States["Idle"] as EnemyStateIdle).SetupAnimation();
	}

	public override void OnUpdate ()
	{
		enemy.direction = Vector3.Scale(enemy.target.cachedTransform.position - enemy.cachedTransform.position, new Vector3(1f, 0f, 1f)).normalized;
		enemy.cachedTransform.rotation = Quaternion.Lerp(enemy.cachedTransform.rotation, Quaternion.LookRotation(enemy.direction, Vector3.up), Time.deltaTime * enemy.statesAnimInfo.turnSpeed);
		if(time > enemy.GetAttackRate())
		{
			enemy.cachedFSM.SetState(enemy.cachedFSM.previousState.name, true);
		}
	}

	public override void OnExit ()
	{
		enemy.ReleaseTarget();
	}
}
