// Stand-in for the Unity engine (UnityEngine.Animation, AnimationClip, AnimationState, WrapMode); not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	/// <summary>
	/// A clip by name and length only (no curves, no events).
	/// </summary>
	public class AnimationClip : Object
	{
		private float _length;
		private float _frameRate = 60;
		private WrapMode _wrapMode;

		public AnimationClip()
		{
		}

		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length { get { return _length; } set { _length = value; } }
		public float frameRate { get { return _frameRate; } set { _frameRate = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }
	}

	/// <summary>
	/// A clip's play state in one Animation. Its time runs with game time while it plays; a state that does not
	/// loop stops (and rewinds) once its time passes the clip's length.
	/// </summary>
	public sealed class AnimationState
	{
		private readonly Animation _owner;
		private readonly AnimationClip _clip;
		private readonly string _name;
		private bool _enabled;
		private float _time;
		private float _stamp;
		private float _speed = 1;
		private float _weight;
		private int _layer;
		private WrapMode _wrapMode;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			_owner = owner;
			_clip = clip;
			_name = name;
			_wrapMode = clip.wrapMode;
		}

		internal AnimationState CopyFor(Animation owner)
		{
			var copy = new AnimationState(owner, _clip, _name);
			copy._speed = _speed;
			copy._layer = _layer;
			copy._wrapMode = _wrapMode;
			return copy;
		}

		public string name { get { return _name; } }
		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip.length; } }
		public int layer { get { return _layer; } set { _layer = value; } }
		public float weight { get { return _weight; } set { _weight = value; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		public float speed
		{
			get { return _speed; }
			set
			{
				Rebase();
				_speed = value;
			}
		}

		public float time
		{
			get
			{
				_owner.Advance();
				return CurrentTime;
			}
			set
			{
				_time = value;
				_stamp = Time.time;
			}
		}

		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}

		public bool enabled
		{
			get
			{
				_owner.Advance();
				return _enabled;
			}
			set
			{
				Rebase();
				_enabled = value;
			}
		}

		private void Rebase()
		{
			_time = CurrentTime;
			_stamp = Time.time;
		}

		private float CurrentTime
		{
			get { return _enabled ? _time + (Time.time - _stamp) * _speed : _time; }
		}

		internal bool Enabled { get { return _enabled; } }

		internal bool Loops
		{
			get
			{
				WrapMode mode = _wrapMode != WrapMode.Default ? _wrapMode : _owner.wrapMode;
				return mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever;
			}
		}

		internal bool IsPlaying
		{
			get { return _enabled && (Loops || _speed <= 0 || CurrentTime < length); }
		}

		/// <summary>
		/// The game time at which a forward play reaches the clip's end.
		/// </summary>
		internal float EndTime
		{
			get { return _stamp + (length - _time) / _speed; }
		}

		internal void Begin(float at)
		{
			_enabled = true;
			_weight = 1;
			_time = 0;
			_stamp = at;
		}

		internal void Halt()
		{
			_enabled = false;
			_weight = 0;
			_time = 0;
		}
	}

	/// <summary>
	/// Plays clips by name as state only: see AnimationState. Queued plays start when the states of their layer
	/// have stopped; a plain play or cross-fade stops the other states of its layer.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		[NonSerialized]
		private List<AnimationState> _states = new List<AnimationState>();
		[NonSerialized]
		private List<AnimationState> _queue = new List<AnimationState>();
		private AnimationClip _clip;
		private WrapMode _wrapMode;

		/// <summary>
		/// The default clip (played by Play()); setting it adds its state if missing.
		/// </summary>
		public AnimationClip clip
		{
			get { return _clip; }
			set
			{
				_clip = value;
				if (value != null && _states.Find(s => s.clip == value) == null)
					_states.Add(new AnimationState(this, value, value.name));
			}
		}

		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		/// <summary>
		/// The state of that name, null if there is none.
		/// </summary>
		public AnimationState this[string name]
		{
			get { return _states.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			_states.RemoveAll(s => s.name == newName);
			_states.Add(new AnimationState(this, clip, newName));
			if (_clip == null)
				_clip = clip;
		}

		public int GetClipCount()
		{
			return _states.Count;
		}

		public bool isPlaying
		{
			get
			{
				Advance();
				return _states.Exists(s => s.IsPlaying);
			}
		}

		public bool IsPlaying(string name)
		{
			Advance();
			AnimationState state = this[name];
			return state != null && state.IsPlaying;
		}

		public bool Play()
		{
			AnimationState state = _states.Find(s => s.clip == _clip && _clip != null);
			return state != null && Play(state.name);
		}

		public bool Play(string animation)
		{
			Advance();
			AnimationState state = this[animation];
			if (state == null)
				return false;
			_queue.RemoveAll(s => s.layer == state.layer);
			foreach (AnimationState other in _states)
			{
				if (other != state && other.layer == state.layer)
					other.Halt();
			}
			if (!state.IsPlaying)
				state.Begin(Time.time);
			return true;
		}

		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
				return null;
			_queue.Remove(state);
			_queue.Add(state);
			Advance();
			return state;
		}

		public AnimationState CrossFadeQueued(string animation)
		{
			return PlayQueued(animation);
		}

		public void Stop()
		{
			_queue.Clear();
			foreach (AnimationState state in _states)
				state.Halt();
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return;
			_queue.Remove(state);
			state.Halt();
		}

		public IEnumerator GetEnumerator()
		{
			return _states.ToArray().GetEnumerator();
		}

		/// <summary>
		/// Starts queued states whose layer has gone quiet (at the moment it did) and stops finished states.
		/// </summary>
		internal void Advance()
		{
			while (_queue.Count > 0)
			{
				AnimationState next = _queue[0];
				float freeSince = float.MinValue;
				bool busy = false;
				foreach (AnimationState state in _states)
				{
					if (state.layer != next.layer || !state.Enabled)
						continue;
					if (state.IsPlaying)
						busy = true;
					else
						freeSince = Math.Max(freeSince, state.EndTime);
				}
				if (busy)
					break;
				_queue.RemoveAt(0);
				foreach (AnimationState state in _states)
				{
					if (state.layer == next.layer)
						state.Halt();
				}
				next.Begin(freeSince > float.MinValue ? Math.Min(freeSince, Time.time) : Time.time);
			}
			foreach (AnimationState state in _states)
			{
				if (state.Enabled && !state.IsPlaying)
					state.Halt();
			}
		}

		protected internal override void OnCloned(Component original)
		{
			foreach (AnimationState state in ((Animation)original)._states)
				_states.Add(state.CopyFor(this));
		}
	}
}
