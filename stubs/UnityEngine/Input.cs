// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode); not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began,
		Ended
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	/// <summary>Keys as the host set them (EngineHost.SetKey); no touch screen or accelerometer here (the host's taps and drags go through FingerGestures).</summary>
	public sealed class Input
	{
		private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> HeldLastFrame = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode key)
		{
			return Held.Contains(key);
		}

		/// <summary>True in the first frame the key is held.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return Held.Contains(key) && !HeldLastFrame.Contains(key);
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "Index out of bounds.");
		}

		public static Vector3 acceleration
		{
			get { return Vector3.zero; }
		}

		internal static void SetKey(KeyCode key, bool down)
		{
			if (down)
				Held.Add(key);
			else
				Held.Remove(key);
		}

		internal static void EndFrame()
		{
			HeldLastFrame.Clear();
			HeldLastFrame.UnionWith(Held);
		}

		internal static void Reset()
		{
			Held.Clear();
			HeldLastFrame.Clear();
		}
	}
}
