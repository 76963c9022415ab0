/*
 * Pursue state: faces the snake's head on the XZ plane and walks forward at movementSpeed ×
 * GetSpeed with no easing or arrival check.
 */
using UnityEngine;

public class EnemyStatePursue : EnemyStateBase 
{
	private Vector3 direction;
	
	public EnemyStatePursue (Enemy enemy)
	{
		this.enemy = enemy;
	}

	public override void OnEnter ()
	{
		SetupAnimation();
	}

	public override void OnUpdate ()
	{
		direction = Vector3.Scale(GameManager.snake.head.cachedTransform.position - enemy.cachedTransform.position, new Vector3(1f, 0f, 1f)).normalized;
		enemy.cachedTransform.rotation = Quaternion.Lerp(enemy.cachedTransform.rotation, Quaternion.LookRotation(direction, Vector3.up), Time.deltaTime * enemy.statesAnimInfo.turnSpeed);
		enemy.cachedTransform.Translate(Vector3.forward * Time.deltaTime * enemy.statesAnimInfo.movementSpeed * enemy.GetSpeed());
		// Same attack scan as Idle and Patrol but without the 3-second grace after spawning.
		if(enemy.isAggressive && Time.time - enemy.lastAttackTime > enemy.GetAttackRate() && Time.time - enemy.previousHeroScanTime > Enemy.HERO_SCAN_FREQUENCY)
		{
			enemy.previousHeroScanTime = Time.time;
			enemy.TryAttack();
		}		
	}

	public void SetupAnimation ()
	{
		// Restarts Move from frame 0 only if it isn't already playing, so re-entering keeps the
		// stride.
		if(!enemy.cachedAnimation.IsPlaying("Move"))
		{
			enemy.cachedAnimation["Move"].normalizedTime = 0;
		}
		enemy.cachedAnimation.CrossFade("Move");
	}		
}
