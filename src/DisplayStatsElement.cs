/*
 * Shows one stat as an icon and a value label, looking up the icon sprite by stat name in a table
 * built in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayStatsElement : MonoBehaviour 
{	
	public UISprite statIcon;
	public UILabel statLabel; // Defense, Strength, whatever.
	private Dictionary<string, string> iconDictionary;
	
	private void Awake()
	{
		iconDictionary = new Dictionary<string, string> ();
		
		iconDictionary.Add("Strength","attack-ico");
		iconDictionary.Add("Defense","defense-ico");
		iconDictionary.Add("Life","life-ico");
		iconDictionary.Add("Speed","speed-ico");
		iconDictionary.Add("Special","special-ico");

	}
	
	/// <summary>
	/// Unknown stat names leave the icon unchanged; the label is always set.
	/// </summary>
	public void SetInformation(string statStr, string statValue)
	{
		if (iconDictionary.ContainsKey(statStr))
		{
			statIcon.spriteName = iconDictionary[statStr];
		}
		statLabel.text = statValue;
	}
}
