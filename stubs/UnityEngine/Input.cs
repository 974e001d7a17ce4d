// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode); not the real engine.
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

	/// <summary>Keys and touches as the host set them (EngineHost.SetKey, SetTouches); no accelerometer here (the host's drags go through FingerGestures only).</summary>
	public sealed class Input
	{
		private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> HeldLastFrame = new HashSet<KeyCode>();
		private static readonly List<Touch> Touches = new List<Touch>();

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
			get { return Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return Touches[index];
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

		internal static void SetTouches(Touch[] touches)
		{
			Touches.Clear();
			Touches.AddRange(touches);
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
			Touches.Clear();
		}
	}
}
