/*
 * An enemy attack-range buff. The activation broadcast runs after the HUD adds the buff, but the
 * deactivation broadcast uses the before-hook, so it fires before the HUD removes the buff.
 */
using UnityEngine;

public class EnemyAttackRangeBuff : BuffBase
{
	public float attackRangeMultiplier;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.ENEMY_ATTACK_RANGE;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float>.Broadcast ("BUFF_ENEMY_ATTACK_RANGE_ACTIVATED", attackRangeMultiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivation ()
	{
		EventManager<float>.Broadcast ("BUFF_ENEMY_ATTACK_RANGE_DEACTIVATED", attackRangeMultiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
