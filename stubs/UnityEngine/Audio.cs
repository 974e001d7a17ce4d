// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioClip); not the real engine.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A sound by name and length only (no samples).
	/// </summary>
	public class AudioClip : Object
	{
		private float _length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length { get { return _length; } }
	}

	/// <summary>
	/// Plays nothing; records the clip and settings and whether it plays. A clip that does not loop stops once
	/// its length has passed (in unscaled time, as sound is not slowed by Time.timeScale).
	/// </summary>
	public class AudioSource : Behaviour
	{
		private AudioClip _clip;
		private float _volume = 1;
		private bool _loop;
		[NonSerialized]
		private bool _playing;
		[NonSerialized]
		private bool _paused;
		[NonSerialized]
		private float _time;
		[NonSerialized]
		private float _stamp;

		public AudioClip clip { get { return _clip; } set { _clip = value; } }
		public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }
		public bool loop { get { return _loop; } set { _loop = value; } }

		public bool isPlaying
		{
			get
			{
				if (_playing && !_paused && !_loop && (_clip == null || time >= _clip.length))
					Stop();
				return _playing && !_paused;
			}
		}

		/// <summary>
		/// Seconds into the clip.
		/// </summary>
		public float time
		{
			get
			{
				float t = _playing && !_paused ? _time + Math.Max(0, Time.realtimeSinceStartup - _stamp) : _time;
				return _loop && _clip != null && _clip.length > 0 ? Mathf.Repeat(t, _clip.length) : t;
			}
		}

		/// <summary>
		/// Plays the clip from its start, or resumes it after Pause.
		/// </summary>
		public void Play()
		{
			if (_clip == null)
				return;
			if (!_paused)
				_time = 0;
			_stamp = Time.realtimeSinceStartup;
			_playing = true;
			_paused = false;
		}

		public void Pause()
		{
			if (!_playing || _paused)
				return;
			_time = time;
			_paused = true;
		}

		public void Stop()
		{
			_playing = false;
			_paused = false;
			_time = 0;
		}

		/// <summary>
		/// Fires a sound over the source's own; it changes nothing of the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip)
		{
		}
	}
}
