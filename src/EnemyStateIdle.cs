/*
 * Idle state: starts the Idle clip at a random phase and, on each update, lets an aggressive enemy
 * try an attack once it is over 3 s past spawn, off cooldown and past the scan interval.
 */
using UnityEngine;

public class EnemyStateIdle : EnemyStateBase 
{
	public EnemyStateIdle (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		SetupAnimation();
		enemy.previousHeroScanTime = Time.time;
	}

	public override void OnUpdate ()
	{
		if(enemy.isAggressive && Time.time - enemy.cachedPoolManaged.spawnTime > 3f && Time.time - enemy.lastAttackTime > enemy.GetAttackRate() && Time.time - enemy.previousHeroScanTime > Enemy.HERO_SCAN_FREQUENCY)
		{
			enemy.previousHeroScanTime = Time.time;
			enemy.TryAttack();
		}		
	}
	
	public void SetupAnimation ()
	{
		enemy.cachedAnimation["Idle"].speed = enemy.statesAnimInfo.idleAnimationSpeed;
		enemy.cachedAnimation["Idle"].normalizedTime = Random.value;
		enemy.cachedAnimation.CrossFade("Idle");
	}	
}
