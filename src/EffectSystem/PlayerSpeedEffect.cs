/*
 * Broadcasts its speed modifier on the player speed event, with true when it starts and false when
 * it ends.
 */
using UnityEngine;

namespace EffectSystem
{
	public class PlayerSpeedEffect : Effect
	{
		public float speedModifier;


		override protected void OnActivate()
		{
			EventManager<bool, float>.Broadcast("SNAKE.EFFECT_PLAYER_SPEED", true, speedModifier);
		}

		override protected void OnDeactivate()
		{
			EventManager<bool, float>.Broadcast("SNAKE.EFFECT_PLAYER_SPEED", false, speedModifier);
		}
	}
}
