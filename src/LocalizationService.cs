using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists the languages the player can pick: those whose table is in Resources/Languages.
/// </summary>
public class LocalizationService : MonoSingleton<LocalizationService>
{
	public List<string> GetAvailableLanguages()
	{
		List<string> languages = new List<string>();
		foreach (string code in Enum.GetNames(typeof(LanguageCode)))
		{
			if (Resources.Load<TextAsset>("Languages/" + code) != null)
			{
				languages.Add(code);
			}
		}
		return languages;
	}
}
