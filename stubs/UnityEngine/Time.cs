// Stand-in for UnityEngine.Time: one host frame advances scaled time by FrameTime * timeScale, real time by FrameTime.
using System;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static double s_Real;
		internal static float s_Delta;
		internal static float s_Scale = 1f;
		internal static int s_Frame;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_Delta; } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }

		public static float timeScale
		{
			get { return s_Scale; }
			set { s_Scale = Math.Max(0f, value); }
		}

		internal static void Advance()
		{
			s_Frame++;
			s_Delta = EngineHost.FrameTime * s_Scale;
			s_Time += s_Delta;
			s_Real += EngineHost.FrameTime;
		}

		internal static void Reset()
		{
			s_Time = s_Real = 0;
			s_Delta = 0f;
			s_Scale = 1f;
			s_Frame = 0;
		}
	}
}
