// Stand-in for the HOTween plug-in's TweenParms; not the real HOTween.
using System.Collections.Generic;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

namespace Holoville.HOTween
{
	/// <summary>
	/// What a tween changes and how: properties, ease, loops, update type, completion callback.
	/// </summary>
	public class TweenParms
	{
		internal readonly List<ABSTweenPlugin> plugins = new List<ABSTweenPlugin>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal UpdateType updateType;
		internal TweenDelegate.TweenCallback onComplete;
		internal TweenDelegate.TweenCallbackWParms onCompleteWParms;
		internal object[] onCompleteParms;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			return Prop(p_propName, new PlugValue(p_endVal));
		}

		public TweenParms Prop(string p_propName, ABSTweenPlugin p_plugin)
		{
			p_plugin.propName = p_propName;
			plugins.Add(p_plugin);
			return this;
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		/// <summary>
		/// Number of plays (-1 forever).
		/// </summary>
		public TweenParms Loops(int p_loops)
		{
			loops = p_loops;
			return this;
		}

		public TweenParms Loops(int p_loops, LoopType p_loopType)
		{
			loops = p_loops;
			loopType = p_loopType;
			return this;
		}

		public TweenParms UpdateType(UpdateType p_updateType)
		{
			updateType = p_updateType;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function)
		{
			onComplete = p_function;
			return this;
		}

		public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms p_function, params object[] p_funcParms)
		{
			onCompleteWParms = p_function;
			onCompleteParms = p_funcParms;
			return this;
		}
	}
}
