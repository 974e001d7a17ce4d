// Stand-in for the Unity engine (UnityEngine.Debug); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>Writes "[Log] text", "[Warning] ..", "[Error] ..", "[Exception] .." lines and raises EngineHost.Logged.</summary>
	public sealed class Debug
	{
		public static bool isDebugBuild
		{
			get { return false; }
		}

		public static void Log(object message)
		{
			EngineHost.Write("Log", Text(message));
		}

		public static void LogWarning(object message)
		{
			EngineHost.Write("Warning", Text(message));
		}

		public static void LogError(object message)
		{
			EngineHost.Write("Error", Text(message));
		}

		public static void LogException(Exception exception)
		{
			EngineHost.Write("Exception", exception.ToString());
		}

		/// <summary>Pauses the editor in Unity; nothing here.</summary>
		public static void Break()
		{
		}

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
