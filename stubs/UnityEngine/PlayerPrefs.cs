// Stand-in for UnityEngine.PlayerPrefs: typed values in memory, kept in a JSON file (EngineHost.PlayerPrefsPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };
		static Store s_Store;
		static bool s_Dirty;

		static Store Data
		{
			get
			{
				if (s_Store == null)
				{
					// Values are kept in a JSON file at this path, whereas Unity uses the
					// platform's own preference store.
					string path = EngineHost.PlayerPrefsPath;
					s_Store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), s_Options) : new Store();
				}
				return s_Store;
			}
		}

		static void Remove(string key)
		{
			s_Dirty |= Data.ints.Remove(key) | Data.floats.Remove(key) | Data.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			Remove(key);
			Data.ints[key] = value;
			s_Dirty = true;
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			Data.floats[key] = value;
			s_Dirty = true;
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			Data.strings[key] = value;
			s_Dirty = true;
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Data.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float value;
			return Data.floats.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Data.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static bool HasKey(string key)
		{
			return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Remove(key);
		}

		public static void Save()
		{
			if (s_Dirty && s_Store != null)
			{
				s_Dirty = false;
				string path = EngineHost.PlayerPrefsPath;
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
				File.WriteAllText(path, JsonSerializer.Serialize(s_Store, s_Options));
			}
		}

		// Forgets the values and deletes the file; the next use reads the (then missing) file again.
		internal static void Reset()
		{
			s_Store = null;
			s_Dirty = false;
			if (File.Exists(EngineHost.PlayerPrefsPath))
			{
				File.Delete(EngineHost.PlayerPrefsPath);
			}
		}
	}
}
