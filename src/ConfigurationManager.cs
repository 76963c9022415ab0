using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// Holds string key/value settings from the bundled config.json, later replaced wholesale by the
/// server copy.
/// </summary>
public class ConfigurationManager : MonoSingleton<ConfigurationManager> {

    private Dictionary<string, string> configDictionary;
    public bool forceLocalFile;

	void Awake()
	{
        // Creamos el diccionario para almacenar la configuracion
        configDictionary = new Dictionary<string, string>();

        //Cargamos la config de los resources
        TextAsset configTextAsset = Resources.Load("Configuration/config.json") as TextAsset;

        // Cargamos la configuracion de la config en el diccionario
        configDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(configTextAsset.text);

        // When forced local, the server copy is never requested and no update event is broadcast.
        if (!forceLocalFile)
	        StartCoroutine(UpdateConfigurationFile());
	}

    /// <summary>
    /// Gets a string from the configuration dictionary
    /// </summary>
    /// <returns>The string, if the key was found in the config file.</returns>
    /// <param name="key">Key.</param>
    public string GetString(string key)
    {
        if (configDictionary.ContainsKey(key))
        {
            return configDictionary[key];
        }
        else
        {
            Debug.LogError(string.Format("Configuration key: {0}, was not found", key));
        }
        // A missing key logs an error and yields the empty string rather than throwing.
        return string.Empty;
    }

    /// <summary>
    /// Gets a int from the configuration dictionary
    /// </summary>
    /// <returns>The int, if the key was found in the config file and can be cast to int.</returns>
    /// <param name="key">Key.</param>
    public int GetInt(string key)
    {
        if (configDictionary.ContainsKey(key))
        {
            try
            {
                return int.Parse(configDictionary[key]);
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("Configuration key: {0}, was found but can't be parsed to int", key));
                Debug.Log(e);
                // A value that fails to parse yields 0, the same as a missing key, so callers
                // cannot tell the two apart.
                return 0;
            }
        }
        else
        {
            Debug.LogError(string.Format("Configuration key: {0}, was not found", key));
        }
        return 0;
    }

    /// <summary>
    /// Gets a float from the configuration dictionary
    /// </summary>
    /// <returns>The float, if the key was found in the config file and can be cast to float.</returns>
    /// <param name="key">Key.</param>
    public float GetFloat(string key)
    {
        if (configDictionary.ContainsKey(key))
        {
            try
            {
                return float.Parse(configDictionary[key], System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.Exception e)
            {
                Debug.LogError(string.Format("Configuration key: {0}, was found but can't be parsed to float", key));
                Debug.Log(e);
                return 0;
            }
        }
        else
        {
            Debug.LogError(string.Format("Configuration key: {0}, was not found", key));
        }
        return 0;
    }

	IEnumerator UpdateConfigurationFile()
	{
		// Loads block of data from server ASYNC
		System.Action<TextAsset> delegateMethod = UpdateConfigurationWithTextAsset;
		yield return StartCoroutine(AssetLoader.GetAsset<TextAsset>("https://assets.example/Configuration/Android/Configuration.unity3d",
		                                                 "https://assets.example/Configuration/iOS/Configuration.unity3d",
		                                                 VersioningService.EVersionDocumentID.CONFIGURATION,
		                                                 "config.json",
		                                                 delegateMethod));
	}

	void UpdateConfigurationWithTextAsset(TextAsset ta)
	{
		// Replaces the whole dictionary, so keys present only in the local file are lost after the
		// update.
		configDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(ta.text);
		Debug.Log("Config file updated successfully");
		Debug.Log(GetString("costToPlay"));
		// Listeners reread settings on this event; it is sent only after the dictionary has been
		// swapped.
		EventManager.Broadcast(GAME_EVENTS.SERVICES_CONFIGURATION_UPDATED);
	}

	public string GetPassword()
	{
		return SystemInfo.deviceUniqueIdentifier;
	}
}
