/*
 * A buff that calls a hero class. Init sets its type, and both hooks broadcast the configured
 * class, with no listener required, after the HUD has added or removed the buff.
 */
using UnityEngine;

public class CallClassBuff : BuffBase
{
	public Hero.ClassHeroStats.EHeroClass characterClass;

	protected override void Init ()
	{
		buffType = BuffManager.EBuffType.CALL_CLASS;
	}

	protected override void OnBuffActivated ()
	{
		EventManager<Hero.ClassHeroStats.EHeroClass>.Broadcast ("BUFF_CALL_CLASS_ACTIVATED", characterClass, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	protected override void OnBuffDeactivated ()
	{
		EventManager<Hero.ClassHeroStats.EHeroClass>.Broadcast ("BUFF_CALL_CLASS_DEACTIVATED", characterClass, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
