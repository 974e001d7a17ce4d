// Stand-in for the Unity engine (UnityEngine.Time); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>Game time, advanced only by EngineHost.Step (never by the wall clock).</summary>
	public sealed class Time
	{
		internal static double _time;
		internal static double _realtime;
		internal static float _deltaTime;
		internal static float _timeScale = 1f;
		internal static int _frameCount;

		public static float time
		{
			get { return (float)_time; }
		}

		public static float deltaTime
		{
			get { return _deltaTime; }
		}

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = Math.Max(0f, value); }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)_realtime; }
		}

		internal static void Reset()
		{
			_time = 0;
			_realtime = 0;
			_deltaTime = 0f;
			_timeScale = 1f;
			_frameCount = 0;
		}
	}
}
