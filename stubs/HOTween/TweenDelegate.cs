// Stand-in for the HOTween plug-in's callback types (TweenDelegate, TweenEvent); not the real HOTween.
namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();

		public delegate void TweenCallbackWParms(TweenEvent e);
	}
}

namespace Holoville.HOTween
{
	public class TweenEvent
	{
		private readonly object[] _parms;

		internal TweenEvent(object[] parms)
		{
			_parms = parms;
		}

		/// <summary>
		/// The parameters given to OnComplete.
		/// </summary>
		public object[] parms
		{
			get { return _parms; }
		}
	}
}
