// The host's handle on the engine stand-in: scenes, assets, servers, frames, keys, reset. Only the host and tests call it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;

		public class Reply
		{
			public int status = 200;
			public string text = "";
			public AssetBundle bundle;
		}

		internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Func<string, byte[], Reply>> s_Servers = new Dictionary<string, Func<string, byte[], Reply>>(StringComparer.OrdinalIgnoreCase);

		public static string PlayerPrefsPath = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");

		// Set by Application.Quit.
		public static bool QuitRequested { get; internal set; }
		// Errors and exceptions logged since the last Reset.
		public static int ErrorCount { get; internal set; }
		// Debug.isDebugBuild: the host runs a development build; a test may run a release build.
		public static bool DebugBuild = true;

		public static void Reset()
		{
			// OnDestroy handlers may make new objects (a singleton's Instance): destroy those too.
			for (int pass = 0; pass < 5 && GameObject.s_All.Exists(go => !go.m_Destroyed); pass++)
			{
				foreach (GameObject go in GameObject.s_All.ToArray())
				{
					if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null))
					{
						Object.DestroyNow(go);
					}
				}
			}
			MonoBehaviour.Prune();
			MonoBehaviour.ClearAll();
			Coroutine.Clear();
			Object.ClearDestroyQueue();
			WWW.Reset();
			Resources.Reset();
			s_Scenes.Clear();
			s_Servers.Clear();
			Application.s_LoadedLevel = "";
			Application.s_PendingLevel = null;
			Application.s_Loads.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			GameObject.s_Building = 0;
			QuitRequested = false;
			ErrorCount = 0;
			DebugBuild = true;
		}

		public static void RegisterScene(string name, Action build)
		{
			s_Scenes[name] = build;
		}

		public static void RegisterAsset(string path, Object asset)
		{
			Resources.s_Assets[path] = asset;
		}

		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_PrefabRoot = true;
			return go;
		}

		// A level file or other text/binary asset, as a scene would reference it.
		public static TextAsset CreateTextAsset(string name, byte[] bytes)
		{
			return new TextAsset(bytes) { name = name };
		}

		// What a stand-in server puts in Reply.bundle: assets found by their names.
		public static AssetBundle CreateAssetBundle(params Object[] assets)
		{
			return new AssetBundle(assets);
		}

		public static void RegisterServer(string host, Func<string, byte[], Reply> handler)
		{
			s_Servers[host] = handler;
		}

		// Loads at once (Application.LoadLevel waits for the next frame).
		public static void LoadScene(string name)
		{
			if (s_Scenes.ContainsKey(name))
			{
				LoadNow(name);
			}
			else
			{
				Application.LoadLevel(name);
			}
		}

		// Destroys every scene object not kept by DontDestroyOnLoad, builds the scene, then wakes what it made.
		internal static void LoadNow(string name)
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (!go.m_Destroyed && ReferenceEquals(go.m_Transform.m_Parent, null) && !go.m_PrefabRoot && !go.m_DontDestroyOnLoad)
				{
					Object.DestroyNow(go);
				}
			}
			Application.s_LoadedLevel = name;
			GameObject.s_Building++;
			try
			{
				s_Scenes[name]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				GameObject.s_Building--;
			}
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				GameObject.SyncObject(go);
			}
		}

		public static void Step()
		{
			Time.Advance();
			Application.ProcessLoads();
			WWW.CompletePending();
			MonoBehaviour.RunPendingStarts();
			Physics.Step();
			MonoBehaviour.RunUpdate("Update");
			Coroutine.RunAll();
			MonoBehaviour.RunInvokes();
			MonoBehaviour.RunUpdate("LateUpdate");
			Coroutine.RunEndOfFrame();
			Object.ProcessDestroyQueue();
			MonoBehaviour.Prune();
			Input.EndFrame();
			PlayerPrefs.Save();
		}

		// Frames until that much real (unscaled) time has passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Step();
			}
		}

		public static void PressKey(KeyCode key)
		{
			Input.HostPress(key);
		}

		public static void SetAxis(string axis, float value)
		{
			Input.HostSetAxis(axis, value);
		}

		// As when the app goes to the background (true) or comes back (false).
		public static void SendApplicationPause(bool paused)
		{
			MonoBehaviour.Broadcast("OnApplicationPause", paused, true);
		}
	}
}
