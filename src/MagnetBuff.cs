/*
 * Broadcasts radius and strength, which Attractable adds on activation and subtracts on
 * deactivation. The deactivation broadcast comes before the HUD removes the buff.
 */
using UnityEngine;

public class MagnetBuff : BuffBase
{
	public float radius;
	public float strength;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.MAGNET;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<float,float>.Broadcast ("BUFF_MAGNET_ACTIVATED", radius, strength, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivation ()
	{
		EventManager<float,float>.Broadcast ("BUFF_MAGNET_DEACTIVATED", radius, strength, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
