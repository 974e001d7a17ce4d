// Stand-in for the Unity engine (UnityEngine.Animation, AnimationClip, AnimationState, WrapMode); not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Once = 1,
		Loop = 2
	}

	/// <summary>
	/// A clip by name and length only (no curves, no events).
	/// </summary>
	public class AnimationClip : Object
	{
		private float _length;
		private float _frameRate = 60;
		private WrapMode _wrapMode;

		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length { get { return _length; } }
		public float frameRate { get { return _frameRate; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }
	}

	/// <summary>
	/// A clip's play state in one Animation. Its time runs with game time while it plays; a state that does not
	/// loop stops (and rewinds) once its time passes the clip's length.
	/// </summary>
	public sealed class AnimationState
	{
		private readonly AnimationClip _clip;
		private readonly string _name;
		private bool _enabled;
		private float _time;
		private float _stamp;
		private float _speed = 1;
		private int _layer;

		internal AnimationState(AnimationClip clip, string name)
		{
			_clip = clip;
			_name = name;
		}

		internal AnimationState Copy()
		{
			var copy = new AnimationState(_clip, _name);
			copy._speed = _speed;
			copy._layer = _layer;
			return copy;
		}

		public string name { get { return _name; } }
		public AnimationClip clip { get { return _clip; } }
		public float length { get { return _clip.length; } }
		public int layer { get { return _layer; } set { _layer = value; } }

		public float speed
		{
			get { return _speed; }
			set
			{
				_time = CurrentTime;
				_stamp = Time.time;
				_speed = value;
			}
		}

		private float CurrentTime
		{
			get { return _enabled ? _time + (Time.time - _stamp) * _speed : _time; }
		}

		internal bool Enabled { get { return _enabled; } }

		internal bool Loops
		{
			get { return _clip.wrapMode == WrapMode.Loop; }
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
			_time = 0;
			_stamp = at;
		}

		internal void Halt()
		{
			_enabled = false;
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

		/// <summary>
		/// The default clip (the first one added; played by Play()).
		/// </summary>
		public AnimationClip clip
		{
			get { return _clip; }
		}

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
			_states.Add(new AnimationState(clip, newName));
			if (_clip == null)
				_clip = clip;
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
				_states.Add(state.Copy());
		}
	}
}
