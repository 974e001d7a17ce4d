/*
 * Drives a follow camera that trails the player with smoothed position and aim, using one of nine
 * fixed offset sets chosen by the current view type or by player events. Player events and the
 * CurrentCameraViewType setter pick an entry from CameraTrackingMode. Some view changes tween
 * AnimatedPosition and AnimatedLookAt from the old entry to the new one over time. LateUpdate then
 * damps the camera toward targets built from the player's up and forward axes. Awake must run
 * first because it sets the singleton, subscribes to the player events and picks the starting
 * entry.
 */
using System;
using Holoville.HOTween;
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
public class PlayerCameraTracker : MonoBehaviour
{
	private const string  PlayerTag = "Player";

	/// <summary>
	/// Must be assigned before Awake runs, because Awake subscribes to its events without a null
	/// check.
	/// </summary>
	public Player Player;

	/// <summary>
	/// Public only so HOTween can reach it by the name "AnimatedPosition". Renaming it breaks the
	/// tweens in the CurrentCameraViewType setter, which refer to it by that string.
	/// </summary>
	[HideInInspector]
	public Vector3 AnimatedLookAt;

	[HideInInspector]
	public Vector3 AnimatedPosition;

	/// <summary>
	/// While true, LateUpdate copies AnimatedPosition and AnimatedLookAt into _cameraTracker every
	/// frame, so the running tweens move the camera.
	/// </summary>
	private bool _animationMode;

	/// <summary>
	/// A struct copy of a table entry, so LateUpdate's writes to it never change CameraTrackingMode
	/// itself.
	/// </summary>
	private CameraTrackingCoeffs _cameraTracker;

	private Vector3 _cameraVelocity;

	private CameraViewType _currentCameraViewType;

	private Vector3 _lookAtPosition;

	private Vector3 _lookAtVelocity;

	private bool _rotate;

	private Vector3 _position;

	/// <summary>
	/// In each entry only y (along the player's up) and z (along its forward) are offsets; x is
	/// passed to SmoothDamp as the smoothing time. Entry 0, for example, aims 3.5 units up and 0
	/// forward, reached over about 0.5 s. The table index does not follow the CameraViewType order.
	/// </summary>
	private static readonly CameraTrackingCoeffs[] CameraTrackingMode =
	{
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.5f, 3.5f, 0.0f),
			LookAt = new Vector3(0.3f, 3.1f, 1.0f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.2f, 0.5f, -1.0f),
			LookAt = new Vector3(0.2F, 0.5f, 1.0f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.0f, 1.496f, 0.645f),
			LookAt = new Vector3(0.0f, 1.45f, 1.0f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.3f, 3.5f, -5.0f),
			LookAt = new Vector3(0.3F, 3.1f, 1.5f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.3f, 3.5f, -5.0f),
			LookAt = new Vector3(0.3F, 3.1f, 1.5f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.3f, 2.5f, 0.5f),
			LookAt = new Vector3(0.3F, 2.4f, 2f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.3f, 1f, 0.0f),
			LookAt = new Vector3(0.1F, 0f, 1.0f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(0.3f, 2f, -1f),
			LookAt = new Vector3(0.1F, 1f, 2.0f),
		},
		new CameraTrackingCoeffs
		{
			Position = new Vector3(1f, 1f, 0.0f),
			LookAt = new Vector3(1f, 0f, 0.0f),
		},
	};
	public struct CameraTrackingCoeffs
	{
		public Vector3  LookAt;
		public Vector3  Position;
	}

	public enum CameraViewType
	{
		FirstPerson,
		ThirdPerson,
		ThirdPersonStatic,
		ThirdPersonStaticAfterPit,
		Attack,
		ThirdPersonUp,
        Swim,
        Die,
	}

	public static event Action<CameraViewType> CameraViewChanged;

	public Vector3 DeltaPosition { get; set; }

	public CameraViewType CurrentCameraViewType
	{
		get { return _currentCameraViewType; }
		// The field is written first, so reading the property during a tween already gives the new
		// type. That is why PlayerRun does not restart the ThirdPerson tween on every event.
		// FirstPerson and any type not listed fall to the default branch, which uses entry 2 with
		// no tween.
		set
		{
			_currentCameraViewType = value;
			switch (value)
			{
				case CameraViewType.ThirdPerson:
					DeltaPosition = Vector3.zero;
					// The tween starts from the entry now in use, so the change blends from where
					// the camera is aiming.
					AnimatedPosition = _cameraTracker.Position;
					AnimatedLookAt = _cameraTracker.LookAt;
					_cameraTracker = CameraTrackingMode[0];
					// Only this tween has a completion callback, which ends animation mode and
					// raises CameraViewChanged.
					HOTween.To(this, 1, new TweenParms().Prop("AnimatedPosition", CameraTrackingMode[0].Position)
						.OnComplete(OnTweeningTo3RdModeComplete)
						.Ease(EaseType.EaseInOutQuad));
					HOTween.To(this, 1, new TweenParms().Prop("AnimatedLookAt", CameraTrackingMode[0].LookAt).Ease(EaseType.EaseInOutQuad));
					_animationMode = true;
					_rotate = false;
					break;
				case CameraViewType.ThirdPersonStatic:
					_cameraTracker = CameraTrackingMode[3];
					_animationMode = false;
					_rotate = false;
					break;
                case CameraViewType.ThirdPersonStaticAfterPit:
                    _cameraTracker = CameraTrackingMode[4];
                    _animationMode = false;
                    _rotate = false;
					break;
				case CameraViewType.Attack:
					AnimatedPosition = _cameraTracker.Position;
					AnimatedLookAt = _cameraTracker.LookAt;
					_cameraTracker = CameraTrackingMode[5];
					HOTween.To(this, 1, new TweenParms().Prop("AnimatedPosition", CameraTrackingMode[5].Position).Ease(EaseType.EaseInOutQuad));
					HOTween.To(this, 1, new TweenParms().Prop("AnimatedLookAt", CameraTrackingMode[5].LookAt).Ease(EaseType.EaseInOutQuad));
					_animationMode = true;
					_rotate = false;
					break;
				// ThirdPersonUp, Swim and Die leave _animationMode on after their tweens end.
				// ThirdPersonUp and Swim also leave _rotate as it was.
				case CameraViewType.ThirdPersonUp:
					AnimatedPosition = _cameraTracker.Position;
					AnimatedLookAt = _cameraTracker.LookAt;
					_cameraTracker = CameraTrackingMode[6];
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedPosition", CameraTrackingMode[6].Position).Ease(EaseType.EaseInOutQuad));
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedLookAt", CameraTrackingMode[6].LookAt).Ease(EaseType.EaseInOutQuad));
					_animationMode = true;
					break;
                case CameraViewType.Swim:
					AnimatedPosition = _cameraTracker.Position;
					AnimatedLookAt = _cameraTracker.LookAt;
					_cameraTracker = CameraTrackingMode[7];
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedPosition", CameraTrackingMode[7].Position).Ease(EaseType.EaseInOutQuad));
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedLookAt", CameraTrackingMode[7].LookAt).Ease(EaseType.EaseInOutQuad));
					_animationMode = true;
                    break;
                case CameraViewType.Die:
					AnimatedPosition = _cameraTracker.Position;
					AnimatedLookAt = _cameraTracker.LookAt;
					_cameraTracker = CameraTrackingMode[8];
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedPosition", CameraTrackingMode[8].Position).Ease(EaseType.EaseInOutQuad));
					HOTween.To(this, 0.3f, new TweenParms().Prop("AnimatedLookAt", CameraTrackingMode[8].LookAt).Ease(EaseType.EaseInOutQuad));
					_animationMode = true;
                    _rotate = true;

                    // Starting DeltaPosition from zero makes the 10 s tween lift the camera a full
                    // 10 units above its followed spot.
                    DeltaPosition = Vector3.zero;
                    HOTween.To(this, 10f, "DeltaPosition", new Vector3(0f, 10f, 0f));
                    break;
				default:
					_animationMode = false;
					_rotate = false;
					_cameraTracker = CameraTrackingMode[2];
					break;
			}
		}
	}

	public static bool Enabled { get; set; }

	public static PlayerCameraTracker Instance { get; private set; }

	/// <summary>
	/// Throws if a second instance wakes, so only one camera tracker may exist in a scene.
	/// </summary>
	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			throw new InvalidOperationException("Must be unique!");
		}

		Player.Crouched += PlayerCrouched;
		Player.Crouching += PlayerCrouching;
		Player.Falling += PlayerFall;
		Player.Runned += PlayerRun;
		Player.Stopped += PlayerStop;
        Player.Swimming += PlayerSwim;

        // Died is subscribed through the Player type itself, unlike the instance events above.
        global::Player.Died += PlayerOnDied;

		Enabled = true;
		// Lets a tween started by a later view change take over the same property from one still
		// running.
		HOTween.EnableOverwriteManager(true);
		_cameraTracker = CameraTrackingMode[2];
		AnimatedPosition = _cameraTracker.Position;
		AnimatedLookAt = _cameraTracker.LookAt;
	}


	private void PlayerStop()
	{
        CurrentCameraViewType = CameraViewType.ThirdPersonStaticAfterPit;
	}

    private void PlayerOnDied()
    {
        CurrentCameraViewType = CameraViewType.Die;
    }

    private void PlayerSwim()
    {
        CurrentCameraViewType = CameraViewType.Swim;
    }

	private void PlayerRun()
	{
        // Skipped when the player is coming out of a crouch, so the crouch entries set by
        // PlayerCrouched and PlayerCrouching stay in use.
        if(CurrentCameraViewType != CameraViewType.ThirdPerson && Player.PrevState != global::Player.PlayerState.Crouch)
            CurrentCameraViewType = CameraViewType.ThirdPerson;
	}

	private void LateUpdate()
	{
        // Without a block under the player no camera target is computed and the camera keeps its
        // last pose.
        if (Player.Block == null)
        {
            return;
        }

		if(_rotate)
		{
			transform.Rotate(0f, 10f*Time.deltaTime, 0f);
		}

        Vector3 centeredPlayerPosition;

        // Outside a fall, x and y are zeroed in the parent's space, so the camera follows only
        // forward progress and ignores side shifts and hops. During a fall it keeps the local y
        // and follows the drop.
        if (Player.State != global::Player.PlayerState.Fall)
        {
            centeredPlayerPosition = Player.transform.parent.TransformPoint(
                                                                        new Vector3(0f,
                                                                                    0f,
                                                                                    Player.transform.localPosition.z));
        }
        else
        {
            centeredPlayerPosition = Player.transform.parent.TransformPoint(
                                                                       new Vector3(0f,
                                                                                   Player.transform.localPosition.y,
                                                                                   Player.transform.localPosition.z));
        }

		if(_animationMode)
		{
			_cameraTracker.Position = AnimatedPosition;
			_cameraTracker.LookAt = AnimatedLookAt;
		}

		// Smoothing time comes from Position.x. In Die mode that is 1 s; in entry 2 it is 0, which
		// snaps to the target.
		_position = Vector3.SmoothDamp(_position,
										centeredPlayerPosition
										+ Player.transform.up*_cameraTracker.Position.y
										+ Player.transform.forward*_cameraTracker.Position.z,
										ref _cameraVelocity,
										_cameraTracker.Position.x);

		_lookAtPosition = Vector3.SmoothDamp(_lookAtPosition,
											centeredPlayerPosition
											+ Player.transform.forward*_cameraTracker.LookAt.z
											+ Player.transform.up*_cameraTracker.LookAt.y,
											ref _lookAtVelocity,
											_cameraTracker.LookAt.x);

		transform.position = _position + DeltaPosition;
		transform.LookAt(_lookAtPosition);
		// Caps downward pitch at 25 degrees: an x of 40 becomes 25. Values of 180 or more are
		// upward pitch and stay unchanged.
		if (!_rotate)
		{
			var angle = transform.rotation.eulerAngles;
			transform.rotation = Quaternion.Euler(angle.x < 180f ? Mathf.Min(25f, angle.x) : angle.x, angle.y, angle.z);
		}
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawLine(transform.position, _lookAtPosition);
	}

	private void OnCameraViewChanged(CameraViewType cameraViewType)
	{
		if(CameraViewChanged != null)
		{
			CameraViewChanged(cameraViewType);
		}
	}

	/// <summary>
	/// Sets the type field directly instead of through the property, so the setter's switch does
	/// not start the tweens again.
	/// </summary>
	private void OnTweeningTo3RdModeComplete()
	{
		camera.nearClipPlane = 0.3f;
		_currentCameraViewType = CameraViewType.ThirdPerson;
		OnCameraViewChanged(_currentCameraViewType);
		_animationMode = false;
	}

	public void SetCameraStillPosition()
	{
        _cameraTracker = CameraTrackingMode[0];
	}

	private void PlayerCrouched()
	{
		_cameraTracker = CameraTrackingMode[0];
	}

	private void PlayerCrouching()
	{
		// The low entry 1 is used only when a next block exists and either it or the current block
		// is an Overhang or flagged as one.
		var next = Player.Block.Next;

		if(next != null)
		{
			if((Player.Block is Overhang) || (next is Overhang) || Player.Block.IsOverhang || next.IsOverhang)
			{
				_cameraTracker = CameraTrackingMode[1];
			}
		}
	}

	private void PlayerFall()
	{
		CurrentCameraViewType = CameraViewType.ThirdPersonUp;
	}

	private void PlayerHit(Player player, BlockBase blockBase)
	{
        _cameraTracker = CameraTrackingMode[3];
	}


	/// <summary>
	/// Stops all tweens on this object before resetting, so no running tween writes into the fresh
	/// state.
	/// </summary>
	public void Init()
	{
		HOTween.Kill(this);
		_rotate = false;
		_animationMode = false;
		var quaternion = Quaternion.Euler(0f, 0f, 0f);
		transform.localRotation = quaternion;
		transform.rotation = quaternion;
		_cameraTracker = CameraTrackingMode[2];
	}
}
