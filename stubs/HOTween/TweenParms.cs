// Stand-in for the HOTween plug-in's TweenParms; not the real HOTween.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween
{
	/// <summary>
	/// What a tween changes and how: properties, ease, loops, update type, completion callback.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<TweenPlugin> plugins = new List<TweenPlugin>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string property, object endValue)
		{
			return Prop(property, new PlugValue(endValue));
		}

		public TweenParms Prop(string property, TweenPlugin plugin)
		{
			plugin.propName = property;
			plugins.Add(plugin);
			return this;
		}

		public TweenParms Ease(EaseType ease)
		{
			easeType = ease;
			return this;
		}

		/// <summary>
		/// Number of plays (-1 forever).
		/// </summary>
		public TweenParms Loops(int count)
		{
			loops = count;
			return this;
		}

		public TweenParms Loops(int count, LoopType type)
		{
			loops = count;
			loopType = type;
			return this;
		}

		public TweenParms UpdateType(UpdateType type)
		{
			updateType = type;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback callback)
		{
			onComplete = callback;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] args)
		{
			onCompleteWParms = callback;
			onCompleteParms = args;
			return this;
		}
	}
}
