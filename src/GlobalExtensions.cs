using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GlobalExtensions
{
	/// <summary>
	/// Below this time scale the game counts as paused.
	/// </summary>
	const float PausedTimeScale = 0.001f;

	/// <summary>
	/// A random element, or the default value for an empty collection.
	/// </summary>
	public static T GetRandomItem<T>(this IEnumerable<T> source)
	{
		var items = source as IList<T> ?? source.ToList();
		return items.Count == 0 ? default(T) : items[UnityEngine.Random.Range(0, items.Count)];
	}

	/// <summary>
	/// Runs the action after the delay in game time; while the game is paused (time scale near 0)
	/// real time counts instead, so it also runs during a pause.
	/// </summary>
	public static Coroutine DelayedStart(this MonoBehaviour behaviour, Action action, float delay)
	{
		return behaviour.StartCoroutine(Delay(action, delay, false));
	}

	public static Coroutine DelayedStart(this MonoBehaviour behaviour, Action action, YieldInstruction wait)
	{
		return behaviour.StartCoroutine(Delay(action, wait));
	}

	/// <summary>
	/// Runs the action after the delay in real time, whatever the time scale.
	/// </summary>
	public static Coroutine DelayedStartPause(this MonoBehaviour behaviour, Action action, float delay)
	{
		return behaviour.StartCoroutine(Delay(action, delay, true));
	}

	static IEnumerator Delay(Action action, float delay, bool realTime)
	{
		var elapsed = 0f;
		var last = Time.realtimeSinceStartup;
		while (elapsed < delay)
		{
			yield return null;
			var now = Time.realtimeSinceStartup;
			elapsed += realTime || Time.timeScale < PausedTimeScale ? now - last : Time.deltaTime;
			last = now;
		}

		action();
	}

	static IEnumerator Delay(Action action, YieldInstruction wait)
	{
		yield return wait;
		action();
	}

	/// <summary>
	/// The first descendant with the name, searched depth first; null when there is none.
	/// </summary>
	public static Transform FindChildRecursively(this Transform transform, string name)
	{
		return FindChildsRecursively(transform, name).FirstOrDefault();
	}

	/// <summary>
	/// Every descendant with the name, depth first.
	/// </summary>
	public static IEnumerable<Transform> FindChildsRecursively(this Transform transform, string name)
	{
		var found = new List<Transform>();
		foreach (Transform child in transform)
		{
			if (child.name == name)
				found.Add(child);
			found.AddRange(FindChildsRecursively(child, name));
		}

		return found;
	}
}
