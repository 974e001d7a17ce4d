// Stand-in for the HOTween plug-in's HOTween class (To, Kill, overwrite manager, the updater); not the real HOTween.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Plugins;
using UnityEngine;

namespace Holoville.HOTween
{
	/// <summary>
	/// Starts and kills tweens. A hidden instance, made on first use and kept across scene loads,
	/// advances them every frame: game-time tweens by Time.deltaTime, real-time ones by the change
	/// of Time.realtimeSinceStartup.
	/// </summary>
	public class HOTween : MonoBehaviour
	{
		private static HOTween _instance;
		private static readonly List<Tweener> _tweens = new List<Tweener>();
		private static bool _overwrite;
		private static bool _overwriteWarnings;
		private float _lastRealtime;

		public static Tweener To(object target, float duration, string property, object endValue)
		{
			return To(target, duration, new TweenParms().Prop(property, endValue));
		}

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<HOTween>();
			}
			Tweener tweener = new Tweener(target, duration, parms);
			_tweens.Add(tweener);
			return tweener;
		}

		/// <summary>
		/// Stops the target's tweens where they are, without their OnComplete.
		/// </summary>
		public static void Kill(object target)
		{
			for (int i = _tweens.Count - 1; i >= 0; i--)
			{
				if (object.ReferenceEquals(_tweens[i].target, target))
				{
					Remove(_tweens[i]);
				}
			}
		}

		/// <summary>
		/// From now on a starting tween takes over the same members of the same target from older tweens.
		/// </summary>
		public static void EnableOverwriteManager(bool warn)
		{
			_overwrite = true;
			_overwriteWarnings = warn;
		}

		internal static void Overwrite(Tweener tweener)
		{
			if (!_overwrite)
			{
				return;
			}
			foreach (Tweener other in _tweens.ToArray())
			{
				if (other == tweener || other.destroyed || !object.ReferenceEquals(other.target, tweener.target))
				{
					continue;
				}
				bool removed = false;
				foreach (TweenPlugin plugin in tweener.plugins)
				{
					for (int i = other.plugins.Count - 1; i >= 0; i--)
					{
						if (other.plugins[i].propName == plugin.propName)
						{
							other.plugins.RemoveAt(i);
							removed = true;
							if (_overwriteWarnings)
							{
								Debug.LogWarning(string.Format("HOTween: '{0}' of {1} is overwritten by a new tween", plugin.propName, tweener.target));
							}
						}
					}
				}
				if (removed && other.plugins.Count == 0)
				{
					Remove(other);
				}
			}
		}

		private static void Remove(Tweener tweener)
		{
			tweener.destroyed = true;
			_tweens.Remove(tweener);
		}

		private void Awake()
		{
			_lastRealtime = Time.realtimeSinceStartup;
		}

		private void Update()
		{
			float realDelta = Time.realtimeSinceStartup - _lastRealtime;
			_lastRealtime = Time.realtimeSinceStartup;
			foreach (Tweener tweener in _tweens.ToArray())
			{
				if (tweener.destroyed)
				{
					continue;
				}
				if (tweener.isTargetDestroyed)
				{
					Remove(tweener);
					continue;
				}
				bool done;
				try
				{
					done = tweener.Advance(tweener.isRealTime ? realDelta : Time.deltaTime);
				}
				catch (Exception e)
				{
					Remove(tweener);
					Debug.LogException(e);
					continue;
				}
				if (done)
				{
					tweener.complete = true;
					Remove(tweener);
					try
					{
						tweener.Complete();
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
			}
		}

		private void OnDestroy()
		{
			// Only a reset of the whole world destroys the updater: its tweens go with it.
			if (!object.ReferenceEquals(_instance, this))
			{
				return;
			}
			foreach (Tweener tweener in _tweens)
			{
				tweener.destroyed = true;
			}
			_tweens.Clear();
			_overwrite = false;
			_instance = null;
		}
	}
}
