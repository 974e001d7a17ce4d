// Stand-in for the Unity engine (UnityEngine.Application, NetworkReachability); not the real engine.
using System;

namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	public sealed class Application
	{
		internal static string _loadedLevelName = "";
		internal static string _pendingLevel;
		private static int _targetFrameRate = -1;

		public static string loadedLevelName
		{
			get { return _loadedLevelName; }
		}

		public static int targetFrameRate
		{
			get { return _targetFrameRate; }
			set { _targetFrameRate = value; }
		}

		/// <summary>From the GAME_REACHABILITY environment variable: "none" is NotReachable, else ReachableViaLocalAreaNetwork.</summary>
		public static NetworkReachability internetReachability
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_REACHABILITY");
				return string.Equals(env, "none", StringComparison.OrdinalIgnoreCase) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
		}

		/// <summary>The level loads at the end of the frame: scene objects go (but DontDestroyOnLoad ones) and EngineHost.SceneLoader builds it.</summary>
		public static void LoadLevel(string name)
		{
			_pendingLevel = name;
		}

		/// <summary>Sets EngineHost.QuitRequested, sends OnApplicationQuit and saves the PlayerPrefs.</summary>
		public static void Quit()
		{
			EngineHost._quitRequested = true;
			EngineHost.SendApplicationQuit();
		}

		/// <summary>Logs the address; opens nothing.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		internal static void RunPendingLoad()
		{
			if (_pendingLevel == null)
				return;
			string name = _pendingLevel;
			_pendingLevel = null;
			EngineHost.LoadLevel(name);
		}

		internal static void Reset()
		{
			_loadedLevelName = "";
			_pendingLevel = null;
			_targetFrameRate = -1;
		}
	}
}
