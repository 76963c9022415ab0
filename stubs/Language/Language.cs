// Replacement for the Language localization library: one flat JSON table per language in Resources/Languages/<CODE>.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public enum LanguageCode
{
	EN,
	ES
}

public static class Language
{
	private const string PrefsKey = "Language";

	private static Dictionary<LanguageCode, Dictionary<string, string>> tables = new Dictionary<LanguageCode, Dictionary<string, string>>();

	/// <summary>
	/// The text for key in the current language, or "#!#KEY#!#" when the table or the key is missing.
	/// </summary>
	public static string Get(string key)
	{
		Dictionary<string, string> table = GetTable(CurrentLanguage());
		string text;
		if (key != null && table != null && table.TryGetValue(key, out text))
		{
			return text;
		}
		return "#!#" + key + "#!#";
	}

	/// <summary>
	/// The chosen language (kept in PlayerPrefs), EN by default.
	/// </summary>
	public static LanguageCode CurrentLanguage()
	{
		LanguageCode code;
		if (PlayerPrefs.HasKey(PrefsKey) && System.Enum.TryParse(PlayerPrefs.GetString(PrefsKey), out code))
		{
			return code;
		}
		return LanguageCode.EN;
	}

	/// <summary>
	/// Switches to a language that has a table and keeps the choice; false for an unknown code.
	/// </summary>
	public static bool SwitchLanguage(string code)
	{
		LanguageCode newCode;
		if (!System.Enum.TryParse(code, out newCode) || newCode.ToString() != code || GetTable(newCode) == null)
		{
			return false;
		}
		PlayerPrefs.SetString(PrefsKey, newCode.ToString());
		PlayerPrefs.Save();
		return true;
	}

	private static Dictionary<string, string> GetTable(LanguageCode code)
	{
		Dictionary<string, string> table;
		if (tables.TryGetValue(code, out table))
		{
			return table;
		}
		TextAsset asset = Resources.Load<TextAsset>("Languages/" + code);
		if (asset == null)
		{
			return null;
		}
		try
		{
			table = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
		}
		catch (JsonException e)
		{
			Debug.LogError("Language table " + code + " is not valid: " + e.Message);
		}
		if (table != null)
		{
			tables[code] = table;
		}
		return table;
	}
}
