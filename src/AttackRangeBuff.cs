/*
 * A player attack-range buff. Init sets its type, and both hooks broadcast the same multiplier,
 * with no listener required, after the HUD has added or removed the buff.
 */
using UnityEngine;

public class AttackRangeBuff : BuffBase
{
	public float attackRangeMutiplier = 2.0f;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.PLAYER_ATTACK_RANGE;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float>.Broadcast ("BUFF_PLAYER_ATTACKRANGE_ACTIVATED", attackRangeMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivated ()
	{
		EventManager<float>.Broadcast ("BUFF_PLAYER_ATTACKRANGE_DEACTIVATED", attackRangeMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
