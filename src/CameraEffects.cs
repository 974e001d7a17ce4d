using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Effects of the run: swings of the main camera and the overlays of GameUI.CameraEffectsUI.
/// </summary>
public static class CameraEffects
{
	private const float PunchStrength = 0.3f;
	private const float PunchTime = 0.08f;
	private const float QuakeTime = 0.05f;
	// 60 swings of 0.05 s shake the camera for the 3 s of the opening scene.
	private const int QuakeLoops = 60;
	private static readonly Vector3 QuakeOffset = new Vector3(0.1f, 0.15f, 0f);

	private static float _shakeEndTime;
	private static PlayerCameraTracker _shakeTracker;

	/// <summary>
	/// Knocks the camera along the hit's direction and back.
	/// </summary>
	public static void Punch(Vector3 direction)
	{
		Shake(direction.normalized * PunchStrength, PunchTime, 2);
	}

	public static void Earthquake()
	{
		Shake(QuakeOffset, QuakeTime, QuakeLoops);
	}

	public static void ShowBloodSplash()
	{
		GameUI.CameraEffectsUI.ShowBloodSplash();
	}

	public static void StartFilmEffect()
	{
		GameUI.CameraEffectsUI.ShowFilm(true);
	}

	public static void StopFilmEffect()
	{
		GameUI.CameraEffectsUI.ShowFilm(false);
	}

	/// <summary>
	/// Swings the camera by offset and back, loops times (an even count ends where it began),
	/// through the tracker's DeltaPosition, since the tracker sets the camera's position every
	/// frame. A shake still running is not interrupted.
	/// </summary>
	private static void Shake(Vector3 offset, float time, int loops)
	{
		var tracker = PlayerCameraTracker.Instance;
		if (tracker == null || (tracker == _shakeTracker && Time.time < _shakeEndTime))
		{
			return;
		}
		// A shake belongs to its tracker: the camera of a newly loaded scene starts still.
		_shakeTracker = tracker;
		_shakeEndTime = Time.time + time * loops;
		HOTween.To(tracker, time, new TweenParms().Loops(loops, LoopType.Yoyo).Prop("DeltaPosition", tracker.DeltaPosition + offset));
	}
}
