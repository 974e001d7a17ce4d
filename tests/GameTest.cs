using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game keeps static state (singletons, static events, OptionsStorage's cache): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and PlayerPrefs file per test, scenes built by the host's
/// SceneBuilder as the program builds them, and input fed through the host's commands.
/// </summary>
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Exceptions and errors logged while the test ran.
	/// </summary>
	protected readonly List<string> Errors = new List<string>();

	private readonly string _prefsFile;

	protected GameTest()
	{
		EngineHost.Reset();
		_prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".txt");
		PlayerPrefs.FilePath = _prefsFile;
		UnityEngine.Random.seed = 1;
		Time.timeScale = 1;
		EngineHost.Logged += OnLogged;
		// Listeners of the static events that an earlier test's run left (the game's own exits
		// remove them), and a pause's statistics mark.
		Unhook(typeof(BlockBase), "Enter", "PlaceChanged");
		Unhook(typeof(PickUp), "Collect");
		Unhook(typeof(PlayerController), "Shot", "Swipe", "Shift", "ShiftEnd");
		typeof(Game).GetField("isPauseOnRunned", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Constants.IsGodMode = false;
	}

	private static void Unhook(Type type, params string[] events)
	{
		foreach (var name in events)
		{
			type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		}
	}

	public void Dispose()
	{
		try
		{
			// A run ends as the game ends it: the tutorial hides and the road is cleared, so that
			// they leave the static events, which outlive the scene.
			var road = EngineHost.AllSceneObjects().Select(go => go.GetComponent<RoadController>()).FirstOrDefault(c => c != null);
			if (road != null)
			{
				if (GameUI.Tutorial.IsShow)
				{
					GameUI.Tutorial.Hide();
				}
				road.Clear();
			}
		}
		finally
		{
			Constants.IsGodMode = false;
			EndTest();
		}
	}

	private void EndTest()
	{
		EngineHost.Logged -= OnLogged;
		EngineHost.Reset();
		File.Delete(_prefsFile);
	}

	private void OnLogged(string type, string text)
	{
		if (type == "Exception" || type == "Error")
		{
			Errors.Add(text);
		}
	}

	/// <summary>
	/// Loads a scene as the program does and runs its first frame.
	/// </summary>
	protected void Load(string scene)
	{
		SceneBuilder.Load(scene);
		EngineHost.Step(Program.Step);
	}

	/// <summary>
	/// Runs a typed command of the host (click NAME, key NAME, swipe DIR, tap X Y, wait S).
	/// </summary>
	protected void Do(string command)
	{
		Program.Execute(command);
	}

	protected void Wait(float seconds)
	{
		EngineHost.Run(seconds, Program.Step);
	}

	/// <summary>
	/// The one live scene object of that type, active or not.
	/// </summary>
	protected static T Find<T>() where T : Component
	{
		return EngineHost.AllSceneObjects().Select(go => go.GetComponent<T>()).Single(c => c != null);
	}

	protected void AssertNoErrors()
	{
		Assert.Empty(Errors);
	}
}
