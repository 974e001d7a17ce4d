// Stand-in for the Unity engine (UnityEngine.Animation, AnimationClip, AnimationEvent, AnimationState, WrapMode); not the real engine.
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
	/// A message that a playing clip sends to its object when its time passes the event's time.
	/// </summary>
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	/// <summary>
	/// A clip by name and length, with its events (no curves).
	/// </summary>
	public class AnimationClip : Object
	{
		private float _length;
		private float _frameRate = 60;
		private WrapMode _wrapMode;
		internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();

		public AnimationClip(string name, float length)
		{
			this.name = name;
			_length = length;
		}

		public float length { get { return _length; } }
		public float frameRate { get { return _frameRate; } }
		public WrapMode wrapMode { get { return _wrapMode; } set { _wrapMode = value; } }

		public void AddEvent(AnimationEvent evt)
		{
			_events.Add(evt);
		}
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
		private float _sentUntil;
		private int _plays;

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
			_sentUntil = -1;
			_plays++;
		}

		internal void Halt()
		{
			_enabled = false;
			_time = 0;
			_plays++;
		}

		/// <summary>
		/// Sends the events that the state's time has passed since the last call (each cycle of a looping
		/// clip again, a clip that does not loop up to its end); stops if a receiver stops or restarts it.
		/// </summary>
		internal void SendEvents(GameObject target)
		{
			if (!_enabled || _clip._events.Count == 0)
				return;
			float from = _sentUntil;
			float now = Loops ? CurrentTime : Math.Min(CurrentTime, length);
			int plays = _plays;
			_sentUntil = Math.Max(from, now);
			for (int cycle = Loops && length > 0 ? (int)(Math.Max(from, 0) / length) : 0; cycle * length <= now; cycle++)
			{
				foreach (AnimationEvent evt in _clip._events)
				{
					float at = cycle * length + evt.time;
					if (at > from && at <= now && _plays == plays)
						target.SendMessage(evt.functionName, SendMessageOptions.DontRequireReceiver);
				}
				if (!Loops || length <= 0)
					break;
			}
		}
	}

	/// <summary>
	/// Plays clips by name as state only: see AnimationState. Queued plays start when the states of their layer
	/// have stopped; a plain play or cross-fade stops the other states of its layer.
	/// </summary>
	public class Animation : Behaviour, IEnumerable
	{
		/// <summary>
		/// The animations that hold a clip with events.
		/// </summary>
		private static readonly List<Animation> WithEvents = new List<Animation>();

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
			if (clip._events.Count > 0 && !WithEvents.Contains(this))
				WithEvents.Add(this);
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

		/// <summary>
		/// Once a frame, before the scripts run: each live animation sends the events its states have passed.
		/// </summary>
		internal static void SendEvents()
		{
			WithEvents.RemoveAll(a => a._dead);
			foreach (Animation animation in WithEvents.ToArray())
			{
				if (!animation._enabled || !animation.gameObject.IsLive)
					continue;
				foreach (AnimationState state in animation._states.ToArray())
					state.SendEvents(animation.gameObject);
			}
		}

		protected internal override void OnCloned(Component original)
		{
			foreach (AnimationState state in ((Animation)original)._states)
				_states.Add(state.Copy());
			if (WithEvents.Contains((Animation)original))
				WithEvents.Add(this);
		}
	}
}
