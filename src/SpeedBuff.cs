/*
 * Player speed buff: Init tags its type, and activation and deactivation broadcast speedMultiplier
 * under paired events that need no listener.
 */
using UnityEngine;

public class SpeedBuff : BuffBase 
{
	public float speedMultiplier;
	
	protected override void Init()
	{
		buffType = BuffManager.EBuffType.PLAYER_SPEED;
	}

	protected override void OnBuffActivated()
	{
		EventManager<float>.Broadcast("BUFF_PLAYER_SPEED_ACTIVATED", speedMultiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivated()
	{
		EventManager<float>.Broadcast("BUFF_PLAYER_SPEED_DEACTIVATED", speedMultiplier, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
