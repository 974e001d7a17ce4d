using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
	}

	public void Dispose()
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
