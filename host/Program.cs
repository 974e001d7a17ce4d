using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: loads a scene (MainMenu unless an argument names another) and runs its frames as
/// the typed commands on standard input say, one per line.
/// </summary>
public static class Program
{
	/// <summary>
	/// The frame step, in seconds.
	/// </summary>
	public const float Step = 1f / 30;

	public static int Main(string[] args)
	{
		var scene = "MainMenu";
		foreach (var arg in args)
		{
			var size = arg.Split('x');
			int width, height;
			if (size.Length == 2 && int.TryParse(size[0], out width) && int.TryParse(size[1], out height))
			{
				EngineHost.SetScreenSize(width, height);
			}
			else
			{
				scene = arg;
			}
		}
		UnityEngine.Random.seed = 1;
		SceneBuilder.Load(scene);
		EngineHost.Step(Step);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.In.ReadLine()) != null)
		{
			if (!Execute(line))
			{
				break;
			}
		}
		EngineHost.SendApplicationQuit();
		return 0;
	}

	/// <summary>
	/// Runs one command; false for quit.
	/// </summary>
	public static bool Execute(string line)
	{
		line = line.Trim();
		if (line.Length == 0)
		{
			return true;
		}
		Console.Out.WriteLine("> " + line);
		var space = line.IndexOf(' ');
		var command = space < 0 ? line : line.Substring(0, space);
		var argument = space < 0 ? "" : line.Substring(space + 1).Trim();
		try
		{
			switch (command)
			{
				case "click":
					Click(argument);
					break;
				case "key":
					Key((KeyCode)Enum.Parse(typeof(KeyCode), argument, true));
					break;
				case "swipe":
					Swipe(argument);
					break;
				case "tap":
					var xy = argument.Split(' ');
					Tap(new Vector2(Number(xy[0]), Number(xy[1])));
					break;
				case "resume":
					EngineHost.SendApplicationPause(true);
					EngineHost.SendApplicationPause(false);
					break;
				case "wait":
					EngineHost.Run(Number(argument), Step);
					break;
				case "show":
					Console.Out.WriteLine(Show(argument));
					break;
				case "quit":
					return false;
				default:
					Console.Out.WriteLine("[Host] unknown command: " + command);
					break;
			}
		}
		catch (Exception e)
		{
			Console.Out.WriteLine("[Host] " + command + " failed: " + e.Message);
		}
		return true;
	}

	static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A tap on the object, as NGUI's UICamera sends it: OnClick to the named object, or to the
	/// button whose label reads the name.
	/// </summary>
	static void Click(string name)
	{
		var target = Find(name, true);
		if (target == null)
		{
			Console.Out.WriteLine("[Host] nothing to click: " + name);
			return;
		}
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A tap as a phone reports it: the finger down for a frame, then up for a frame, and
	/// FingerGestures' tap.
	/// </summary>
	static void Tap(Vector2 position)
	{
		EngineHost.SetTouches(new Touch { position = position, phase = TouchPhase.Began });
		EngineHost.Step(Step);
		EngineHost.SetTouches(new Touch { position = position, phase = TouchPhase.Ended });
		EngineHost.Step(Step);
		EngineHost.SetTouches();
		FingerGestures.RaiseFingerTap(0, position);
	}

	/// <summary>
	/// A key held for one frame.
	/// </summary>
	static void Key(KeyCode key)
	{
		EngineHost.SetKey(key, true);
		EngineHost.Step(Step);
		EngineHost.SetKey(key, false);
	}

	/// <summary>
	/// A drag from the middle of the screen, as FingerGestures reports it: up and down a tenth of
	/// the screen's height, left and right 100 pixels.
	/// </summary>
	static void Swipe(string direction)
	{
		var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Vector2 delta;
		switch (direction)
		{
			case "up":
				delta = new Vector2(0, Screen.height * 0.1f);
				break;
			case "down":
				delta = new Vector2(0, -Screen.height * 0.1f);
				break;
			case "left":
				delta = new Vector2(-100, 0);
				break;
			case "right":
				delta = new Vector2(100, 0);
				break;
			default:
				throw new ArgumentException("swipe up, down, left or right");
		}
		var end = new Vector2(start.x + delta.x, start.y + delta.y);
		FingerGestures.RaiseFingerDragBegin(0, start, start);
		FingerGestures.RaiseFingerDragMove(0, end, delta);
		FingerGestures.RaiseFingerDragEnd(0, end);
	}

	/// <summary>
	/// A label's text, or whether a window (or any object) is shown; for one on the road (the
	/// player, an enemy), its block and position.
	/// </summary>
	static string Show(string name)
	{
		var target = Find(name, false);
		if (target == null)
		{
			return "[Host] no object: " + name;
		}
		var label = target.GetComponent<UILabel>();
		if (label != null)
		{
			return name + ": " + label.text;
		}
		var window = target.GetComponent<PanelWindow>();
		var shown = window != null ? window.IsVisible && target.activeInHierarchy : target.activeInHierarchy;
		var place = target.GetComponent<Entity>() != null ? target.GetComponent<Entity>().Place : null;
		return name + ": " + (shown ? "visible" : "hidden") + (place != null ? " on " + place.Block.name + " at " + target.transform.position : "");
	}

	/// <summary>
	/// The scene object of that name (or path end, "Parent/Child"); active ones first, inactive
	/// ones only if no active one matches. A click may also name a label's text: it goes to the
	/// label's button.
	/// </summary>
	static GameObject Find(string name, bool button)
	{
		var all = EngineHost.AllSceneObjects();
		foreach (var active in new[] { true, false })
		{
			var found = all.FirstOrDefault(go => go.activeInHierarchy == active && IsNamed(go.transform, name));
			if (found == null && button)
			{
				var label = all.FirstOrDefault(go => go.activeInHierarchy == active && go.GetComponent<UILabel>() != null && go.GetComponent<UILabel>().text == name);
				if (label != null)
				{
					found = label.transform.parent != null ? label.transform.parent.gameObject : label;
					for (var t = label.transform; t != null; t = t.parent)
					{
						if (t.GetComponent<UIEventListener>() != null)
						{
							found = t.gameObject;
							break;
						}
					}
				}
			}
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	static bool IsNamed(Transform t, string path)
	{
		var parts = path.Split('/');
		for (var i = parts.Length - 1; i >= 0; i--, t = t.parent)
		{
			if (t == null || t.name != parts[i])
			{
				return false;
			}
		}
		return true;
	}
}
