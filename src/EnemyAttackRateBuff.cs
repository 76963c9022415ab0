/*
 * An enemy attack-rate buff. Init sets its type, and both hooks broadcast the same multiplier,
 * with no listener required, after the HUD has added or removed the buff.
 */
using UnityEngine;

public class EnemyAttackRateBuff : BuffBase
{
	public float attackRateMutiplier = 2.0f;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.ENEMY_ATTACK_RATE;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float>.Broadcast ("BUFF_ENEMY_ATTACK_RATE_ACTIVATED", attackRateMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivated ()
	{
		EventManager<float>.Broadcast ("BUFF_ENEMY_ATTACK_RATE_DEACTIVATED", attackRateMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
