// Stand-in for Unity's Input: keys and axes the host sets (a pressed key counts for one frame).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
		B = 98,
		E = 101,
		F = 102,
		O = 111,
		P = 112,
		R = 114,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

		public static bool GetKeyDown(KeyCode key)
		{
			return s_Down.Contains(key);
		}

		/// <summary>
		/// An axis never set returns 0 here, where Unity throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			float v;
			return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		internal static void HostPress(KeyCode key)
		{
			s_Down.Add(key);
		}

		internal static void HostSetAxis(string axisName, float value)
		{
			s_Axes[axisName] = value;
		}

		internal static void EndFrame()
		{
			s_Down.Clear();
		}

		internal static void Reset()
		{
			s_Down.Clear();
			s_Axes.Clear();
		}
	}
}
