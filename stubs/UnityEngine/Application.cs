// Stand-in for the Unity engine (UnityEngine.Application, NetworkReachability); not the real engine.
namespace UnityEngine
{
	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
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

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>Set by the host (EngineHost.Reachability).</summary>
		public static NetworkReachability internetReachability
		{
			get { return EngineHost.Reachability; }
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
