// Stand-in for the Unity engine (UnityEngine.YieldInstruction, WaitForSeconds, WaitForEndOfFrame, Coroutine); not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour _owner;
		internal readonly string _methodName;
		private readonly IEnumerator _routine;
		private readonly List<Coroutine> _waiters = new List<Coroutine>();
		internal bool _done;
		internal bool _endOfFrame;
		private int _frame;
		private double _until;
		private Coroutine _waitFor;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			_owner = owner;
			_routine = routine;
			_methodName = methodName;
		}

		/// <summary>Waiting for nothing but a later frame and its time.</summary>
		internal bool Ready
		{
			get { return !_done && !_endOfFrame && _waitFor == null && Time._frameCount > _frame && Time._time + 1e-5 >= _until; }
		}

		/// <summary>Runs the routine to its next yield and sets what it waits for.</summary>
		internal void Advance()
		{
			if (_done)
				return;
			if (_owner._dead || !_owner.gameObject.IsLive)
			{
				Stop(false);
				return;
			}
			bool more;
			try
			{
				more = _routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (_done)
				return;
			if (!more)
			{
				Stop(true);
				return;
			}
			object current = _routine.Current;
			_frame = Time._frameCount;
			_until = double.MinValue;
			WaitForSeconds seconds = current as WaitForSeconds;
			Coroutine other = current as Coroutine;
			if (seconds != null)
				_until = Time._time + seconds._seconds;
			else if (current is WaitForEndOfFrame)
				_endOfFrame = true;
			if (other != null && !other._done)
			{
				_waitFor = other;
				other._waiters.Add(this);
			}
		}

		/// <summary>Ends the coroutine; the ones waiting for it go on (at once when it finished by itself).</summary>
		internal void Stop(bool finished)
		{
			if (_done)
				return;
			_done = true;
			_owner._routines.Remove(this);
			foreach (Coroutine w in _waiters.ToArray())
			{
				w._waitFor = null;
				if (finished)
					w.Advance();
			}
			_waiters.Clear();
		}
	}
}
