// Stand-ins for UnityEngine.Debug (to standard error only when UNITY_LOG=1; errors counted for the host; isDebugBuild as the host sets it) and SystemInfo.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Debug
	{
		static readonly bool s_Print = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";

		public static bool isDebugBuild { get { return EngineHost.DebugBuild; } }

		static void Write(string kind, object message)
		{
			if (s_Print)
			{
				Console.Error.WriteLine(kind + (message != null ? message.ToString() : "Null"));
			}
		}

		public static void Log(object message)
		{
			Write("", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			EngineHost.ErrorCount++;
			Write("Error: ", message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.ErrorCount++;
			Write("Exception: ", exception);
		}
	}

	public static class SystemInfo
	{
		// Stable for this machine and user, like a device id.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
