// Stand-in for the HOTween plug-in's enums (EaseType, LoopType, UpdateType, PathType); not the real HOTween.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCirc,
		EaseOutCirc
	}

	public enum LoopType
	{
		Restart,
		Yoyo,
		YoYo = Yoyo
	}

	/// <summary>
	/// Update is game time; the other two are real time, so they run while Time.timeScale is 0.
	/// </summary>
	public enum UpdateType
	{
		Update,
		TimeScaleIndependentUpdate,
		DelayedCallRealtimeNoSmoothing
	}

	public enum PathType
	{
		Curved
	}
}
