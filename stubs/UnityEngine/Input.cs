// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode); not the real engine.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Menu = 319
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	/// <summary>One finger on the screen; the host builds these for EngineHost.SetTouches.</summary>
	public struct Touch
	{
		public int fingerId { get; set; }

		public Vector2 position { get; set; }

		public Vector2 deltaPosition { get; set; }

		public TouchPhase phase { get; set; }

		public int tapCount { get; set; }
	}

	/// <summary>Keys, touches, acceleration and mouse position as the host set them (EngineHost.Set*).</summary>
	public sealed class Input
	{
		private static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> HeldLastFrame = new HashSet<KeyCode>();
		internal static Touch[] _touches = new Touch[0];
		internal static Vector3 _acceleration;
		internal static Vector3 _mousePosition;

		public static bool GetKey(KeyCode key)
		{
			return Held.Contains(key);
		}

		/// <summary>True in the first frame the key is held.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return Held.Contains(key) && !HeldLastFrame.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return !Held.Contains(key) && HeldLastFrame.Contains(key);
		}

		public static int touchCount
		{
			get { return _touches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])_touches.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return _touches[index];
		}

		public static Vector3 acceleration
		{
			get { return _acceleration; }
		}

		public static Vector3 mousePosition
		{
			get { return _mousePosition; }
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
			_touches = new Touch[0];
			_acceleration = Vector3.zero;
			_mousePosition = Vector3.zero;
		}
	}
}
