/*
 * A player attack-rate buff. Init sets its type, and both hooks broadcast the same multiplier,
 * with no listener required, after the HUD has added or removed the buff.
 */
using UnityEngine;

public class AttackRateBuff : BuffBase
{
	public float attackRateMutiplier = 2.0f;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.PLAYER_ATTACK_RATE;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float>.Broadcast ("BUFF_PLAYER_ATTACKRATE_ACTIVATED", attackRateMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivated ()
	{
		EventManager<float>.Broadcast ("BUFF_PLAYER_ATTACKRATE_DEACTIVATED", attackRateMutiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
