// Stand-in for the Unity engine (UnityEngine.ParticleSystem); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Emits nothing visible: counts emitted particles and whether it plays. A system that does not loop stops
	/// once duration and startLifetime have passed in game time.
	/// </summary>
	public class ParticleSystem : Component
	{
		private float _duration = 5;
		private float _startLifetime = 5;
		private bool _loop = true;
		[NonSerialized]
		private bool _playing;
		[NonSerialized]
		private float _started;
		[NonSerialized]
		private int _particleCount;

		public float duration { get { return _duration; } set { _duration = value; } }
		public float startLifetime { get { return _startLifetime; } set { _startLifetime = value; } }
		public bool loop { get { return _loop; } set { _loop = value; } }
		public int particleCount { get { return _particleCount; } }

		public bool isPlaying
		{
			get
			{
				if (_playing && !_loop && Time.time >= _started + _duration + _startLifetime)
					_playing = false;
				return _playing;
			}
		}

		public void Play()
		{
			if (isPlaying)
				return;
			_playing = true;
			_started = Time.time;
		}

		public void Stop()
		{
			_playing = false;
		}

		public void Clear()
		{
			_particleCount = 0;
		}

		public void Emit(int count)
		{
			_particleCount += count;
		}
	}
}
