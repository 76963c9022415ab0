/*
 * A buff that adds extra drops. Activation broadcasts the extra percentage after the HUD adds the
 * buff, and deactivation broadcasts it in the before-hook, ahead of the HUD removal.
 */
using UnityEngine;

public class IncreaseEnergyDropsBuff : BuffBase
{
	public float extraDropPercentage;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.INCREASE_DROPS;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float>.Broadcast ("BUFF_INCREASE_ENERGY_DROP_ACTIVATED", extraDropPercentage, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivation ()
	{
		EventManager<float>.Broadcast ("BUFF_INCREASE_ENERGY_DROP_DEACTIVATED", extraDropPercentage, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
