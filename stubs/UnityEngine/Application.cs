// Stand-in for UnityEngine.Application: scene loading from the host's scene table, quit requests kept for the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Application
	{
		internal static string s_LoadedLevel = "";
		internal static string s_PendingLevel;
		internal static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();

		public static string loadedLevelName { get { return s_LoadedLevel; } }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static int targetFrameRate { get; set; } = -1;

		// The switch happens at the start of the next frame.
		public static void LoadLevel(string name)
		{
			if (Known(name))
			{
				s_PendingLevel = name;
			}
		}

		// Progress climbs to 0.9 over three frames and stays there while allowSceneActivation is false; then the
		// scene switches at the start of a frame and the operation is done.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { m_Level = name };
			if (Known(name))
			{
				s_Loads.Add(operation);
			}
			else
			{
				operation.m_Done = true;
				operation.m_Progress = 1f;
			}
			return operation;
		}

		static bool Known(string name)
		{
			if (name != null && EngineHost.s_Scenes.ContainsKey(name))
			{
				return true;
			}
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		// Frame start: pending loads.
		internal static void ProcessLoads()
		{
			if (s_PendingLevel != null)
			{
				string name = s_PendingLevel;
				s_PendingLevel = null;
				EngineHost.LoadNow(name);
			}
			foreach (AsyncOperation operation in s_Loads.ToArray())
			{
				operation.m_Progress = Math.Min(0.9f, operation.m_Progress + 0.3f);
				if (operation.allowSceneActivation && operation.m_Progress >= 0.9f)
				{
					s_Loads.Remove(operation);
					EngineHost.LoadNow(operation.m_Level);
					operation.m_Progress = 1f;
					operation.m_Done = true;
				}
			}
		}

		public static void Quit()
		{
			EngineHost.QuitRequested = true;
			MonoBehaviour.Broadcast("OnApplicationQuit", null, false);
		}

		public static void OpenURL(string url)
		{
		}
	}
}
