// Stand-in for the Unity engine's player loop (what Unity does around the scripts); not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>What the host and the tests use to drive the engine stand-in: scenes, frames, input and settings.</summary>
	public static class EngineHost
	{
		/// <summary>Builds the named scene; called by LoadLevel.</summary>
		public static Action<string> SceneLoader;

		/// <summary>(type, text) of every Debug.Log* call and logged exception; type is Log, Warning, Error or Exception.</summary>
		public static event Action<string, string> Logged;

		internal static bool _loading;
		internal static bool _quitRequested;
		private static bool _quitSent;

		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested
		{
			get { return _quitRequested; }
		}

		/// <summary>Every live GameObject of the scene, active or not, in creation order.</summary>
		public static GameObject[] AllSceneObjects()
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in GameObject.All)
			{
				if (go.IsInScene)
					found.Add(go);
			}
			return found.ToArray();
		}

		/// <summary>A root kept outside the scene: no messages, not found, cloned by Instantiate.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go._prefab = true;
			return go;
		}

		/// <summary>A child of a prefab, with identity local position, rotation and scale.</summary>
		public static GameObject CreatePrefab(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParentInternal(parent);
			return go;
		}

		/// <summary>
		/// Loads a level now: scene objects go (but DontDestroyOnLoad ones), loadedLevelName is set and
		/// SceneLoader builds it. While it builds, objects are in the scene (found by FindObjectsOfType) but
		/// get no Awake/OnEnable, as while Unity loads a scene; then every live object not yet woken gets
		/// Awake and OnEnable, root by root in creation order.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.IsInScene && go.transform._parent == null && !go._dontDestroyOnLoad)
					go.DestroyNow();
			}
			Application._loadedLevelName = name;
			_loading = true;
			try
			{
				SceneLoader(name);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			_loading = false;
			foreach (GameObject go in GameObject.All.ToArray())
			{
				if (go.transform._parent == null)
					go.Activate();
			}
		}

		/// <summary>
		/// One frame of deltaSeconds (unscaled): animation events, Starts, FixedUpdate, trigger messages, Update, coroutines,
		/// LateUpdate, WaitForEndOfFrame coroutines, due destroys, a pending level load.
		/// </summary>
		public static void Step(float deltaSeconds)
		{
			Time._frameCount++;
			Time._realtime += deltaSeconds;
			Time._deltaTime = deltaSeconds * Time._timeScale;
			Time._time += Time._deltaTime;
			Animation.SendEvents();
			MonoBehaviour.RunStarts();
			MonoBehaviour.RunUpdates("FixedUpdate");
			try
			{
				Physics.UpdateTriggers();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			MonoBehaviour.RunUpdates("Update");
			MonoBehaviour.RunCoroutines(false);
			MonoBehaviour.RunUpdates("LateUpdate");
			MonoBehaviour.RunCoroutines(true);
			Object.RunPendingDestroys();
			Application.RunPendingLoad();
			Input.EndFrame();
		}

		/// <summary>Steps frames of step seconds for about the given seconds (at least one frame).</summary>
		public static void Run(float seconds, float step)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / step));
			for (int i = 0; i < frames; i++)
				Step(step);
		}

		/// <summary>OnApplicationPause to every live behaviour: true as the app goes to the background, false as it comes back.</summary>
		public static void SendApplicationPause(bool pause)
		{
			MonoBehaviour.Broadcast("OnApplicationPause", pause);
		}

		/// <summary>OnApplicationQuit to every live behaviour (once), then PlayerPrefs.Save.</summary>
		public static void SendApplicationQuit()
		{
			if (_quitSent)
				return;
			_quitSent = true;
			MonoBehaviour.Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Destroys every object at once (DontDestroyOnLoad ones and prefabs too) and clears the stand-in's
		/// state: time, input, screen size, pending loads and destroys, quit; PlayerPrefs held in
		/// memory are dropped unsaved (read again from the file at next use).
		/// </summary>
		public static void Reset()
		{
			for (int pass = 0; pass < 10 && GameObject.All.Count > 0; pass++)
			{
				foreach (GameObject go in GameObject.All.ToArray())
				{
					if (go.transform._parent == null)
						go.DestroyNow();
				}
			}
			GameObject.All.Clear();
			MonoBehaviour.All.Clear();
			MonoBehaviour.PendingStarts.Clear();
			MonoBehaviour.Running.Clear();
			Object.ClearPendingDestroys();
			Time.Reset();
			Input.Reset();
			Screen._width = 1280;
			Screen._height = 720;
			Application.Reset();
			PlayerPrefs.Discard();
			_quitRequested = false;
			_quitSent = false;
		}

		public static void SetKey(KeyCode key, bool down)
		{
			Input.SetKey(key, down);
		}

		/// <summary>The fingers on the screen from now on (none when empty).</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.SetTouches(touches);
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen._width = width;
			Screen._height = height;
		}

		internal static void Write(string type, string text)
		{
			Console.Out.WriteLine("[" + type + "] " + text);
			if (Logged != null)
				Logged(type, text);
		}
	}
}
