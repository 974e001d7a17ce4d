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
	private static Camera _shakeCamera;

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
	/// Swings the camera by offset and back, loops times (an even count ends where it began). A
	/// camera that follows the player gets the tracker's DeltaPosition swung, since the tracker
	/// sets its position every frame. A shake still running is not interrupted.
	/// </summary>
	private static void Shake(Vector3 offset, float time, int loops)
	{
		var camera = Camera.main;
		if (camera == null || (camera == _shakeCamera && Time.time < _shakeEndTime))
		{
			return;
		}
		// A shake belongs to its camera: the camera of a newly loaded scene starts still.
		_shakeCamera = camera;
		_shakeEndTime = Time.time + time * loops;
		var parms = new TweenParms().Loops(loops, LoopType.Yoyo);
		var tracker = camera.GetComponent<PlayerCameraTracker>();
		if (tracker != null)
		{
			HOTween.To(tracker, time, parms.Prop("DeltaPosition", tracker.DeltaPosition + offset));
		}
		else
		{
			HOTween.To(camera.transform, time, parms.Prop("localPosition", camera.transform.localPosition + offset));
		}
	}
}
