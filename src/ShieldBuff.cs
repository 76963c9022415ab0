/*
 * Gives the snake's head a shield for hitCount hits when the buff activates; no deactivation hook
 * is defined.
 */
using UnityEngine;

public class ShieldBuff : BuffBase
{
	public int hitCount;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.SHIELD;
	}

	protected override void OnBuffActivated ()
	{		
		GameManager.snake.head.ActivateShield (hitCount);
	}
}
