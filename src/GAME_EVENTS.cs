/*
 * Holds the string event names that EventManager listeners and broadcasters must match exactly;
 * each value shares a common prefix.
 */
using UnityEngine;

public class GAME_EVENTS
{
	public const string GAMEPLAY_RESET 					= "DORVERO.GAMEPLAY_RESET";
	public const string SERVICES_ADCOLONY_RESULT 		= "DORVERO.SERVICES_ADCOLONY_RESULT";
	public const string SERVICES_CHARTBOOST_RESULT 		= "DORVERO.SERVICES_CHARTBOOST_RESULT";
	public const string SERVICES_FACEBOOK_LOGIN 		= "DORVERO.SERVICES_FACEBOOK_LOGIN";
	public const string SERVICES_FACEBOOK_RESULT 		= "DORVERO.SERVICES_FACEBOOK_RESULT";
	public const string GAMEPLAY_SHOW_ARROW				= "DORVERO.GAMEPLAY_SHOW_ARROW";
	public const string GAMEPLAY_HIDE_ALL_ARROWS		= "DORVERO.GAMEPLAY_HIDE_ALL_ARROWS";
	/// <summary>
	/// ConfigurationManager broadcasts this after a downloaded config replaces the one loaded from
	/// Resources.
	/// </summary>
	public const string SERVICES_CONFIGURATION_UPDATED	= "DORVERO.SERVICES_CONFIGURATION_UPDATED";
}
