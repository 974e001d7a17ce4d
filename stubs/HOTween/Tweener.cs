// Stand-in for the HOTween plug-in's tweens (Tweener); not the real HOTween.
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// One tween of a target's named members, advanced by the HOTween updater.
	/// </summary>
	public class Tweener
	{
		internal bool complete;
		internal bool destroyed;
		internal readonly object target;
		internal readonly List<TweenPlugin> plugins = new List<TweenPlugin>();
		private readonly float _duration;
		private readonly TweenParms _parms;
		private float _elapsed;
		private bool _started;

		internal Tweener(object target, float duration, TweenParms parms)
		{
			this.target = target;
			_duration = duration;
			_parms = parms;
			foreach (TweenPlugin plugin in parms.plugins)
			{
				if (plugin.Bind(target))
				{
					plugins.Add(plugin);
				}
				else
				{
					Debug.LogWarning(string.Format("HOTween: {0} has no field or property '{1}'", target.GetType().Name, plugin.propName));
				}
			}
		}

		public bool isComplete
		{
			get { return complete; }
		}

		/// <summary>
		/// For a coroutine to yield on: ends when the tween completes or is killed.
		/// </summary>
		public IEnumerator WaitForCompletion()
		{
			while (!complete && !destroyed)
			{
				yield return null;
			}
		}

		internal bool isRealTime
		{
			get { return _parms.updateType != UpdateType.Update; }
		}

		internal bool isTargetDestroyed
		{
			get
			{
				UnityEngine.Object unityObject = target as UnityEngine.Object;
				return (object)unityObject != null && unityObject == null;
			}
		}

		/// <summary>
		/// Moves the tween on by dt seconds and sets the members; true once it has reached its end.
		/// </summary>
		internal bool Advance(float dt)
		{
			if (!_started)
			{
				_started = true;
				HOTween.Overwrite(this);
				foreach (TweenPlugin plugin in plugins)
				{
					plugin.Startup(plugin.GetValue());
				}
			}
			_elapsed += dt;
			int loops = _parms.loops;
			bool yoyo = _parms.loopType == LoopType.Yoyo;
			bool done = loops >= 0 && _elapsed >= _duration * Math.Max(loops, 1);
			float t;
			if (done)
			{
				// A yoyo with an even number of plays ends back at the start.
				t = yoyo && loops % 2 == 0 ? 0f : 1f;
			}
			else if (_duration <= 0f)
			{
				t = 1f;
			}
			else
			{
				int loop = (int)(_elapsed / _duration);
				t = _elapsed / _duration - loop;
				if (yoyo && loop % 2 == 1)
				{
					t = 1f - t;
				}
			}
			foreach (TweenPlugin plugin in plugins)
			{
				plugin.SetValue(plugin.Evaluate(Eased(plugin.hasEase ? plugin.easeType : _parms.easeType, t)));
			}
			return done;
		}

		internal void Complete()
		{
			if (_parms.onComplete != null)
			{
				_parms.onComplete();
			}
			if (_parms.onCompleteWParms != null)
			{
				_parms.onCompleteWParms(new TweenEvent(_parms.onCompleteParms));
			}
		}

		private static float Eased(EaseType easeType, float t)
		{
			switch (easeType)
			{
				case EaseType.Linear:
					return t;
				case EaseType.EaseInOutQuad:
					return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.EaseInCirc:
					return 1f - (float)Math.Sqrt(1f - t * t);
				case EaseType.EaseOutCirc:
					return (float)Math.Sqrt(1f - (1f - t) * (1f - t));
				default:
					return t * (2f - t);
			}
		}
	}
}
