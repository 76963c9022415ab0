/*
 * Broadcasts its speed modifier on the enemy speed event, with true when it starts and false when
 * it ends.
 */
using UnityEngine;

namespace EffectSystem
{
	public class EnemySpeedEffect : Effect
	{
		public float speedModifier;


		override protected void OnActivate()
		{
			EventManager<bool, float>.Broadcast("SNAKE.EFFECT_ENEMY_SPEED", true, speedModifier);
		}

		override protected void OnDeactivate()
		{
			EventManager<bool, float>.Broadcast("SNAKE.EFFECT_ENEMY_SPEED", false, speedModifier);
		}
	}
}
