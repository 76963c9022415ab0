// Plain stand-in for the game's SMS share wrapper: no messaging here, calls do nothing.
using UnityEngine;

public class SMSService : MonoSingleton<SMSService>
{
	public void Share(string message)
	{
	}
}
