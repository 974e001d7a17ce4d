/*
 * Turns touch gestures and device tilt into player input events: shots, up or down swipes, and
 * sideways shift values from -1 to 1. Drag begin, move and end handlers share the accumulated
 * swipe lengths and detection flags. The end of a drag briefly blocks taps through
 * OptionsStorage.IsCanShoot. BlockBase.PlaceChanged sets which actions the current place allows.
 * Rebound forces a shift away from an obstacle and locks out drag shifting for ReboundDelay
 * seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

[UsedImplicitly]
[RequireComponent(typeof (Player))]
public class PlayerController : MonoBehaviour
{
	private const int    AcceleratorSamplesCount = 10;
	private const float  MaxMoveThreshold        = 0.28f;
	private const float  ReboundDelay            = 0.5f;
	private const float  ThresholdStep           = 0.01f;
	private float        _oldTiltValue;
	private float        _lastThreshold;
	private Player     Player;
	private float       _swipeLengthHorizontal;
	private float       _swipeLengthVertical;
	private float       _swipeLimitVertical;
	private Vector2     _startPos;
	private bool        _internalMoveEnabled;
	private bool        _internalShootEnabled;
	private bool        _internalJumpEnabled;
	private float       _lastShiftValue;
	private float       _shiftOffset;

	public bool     IsShiftingOnHit;

	/// <summary>
	/// Holds the latest tilt samples; FixedUpdate keeps it at AcceleratorSamplesCount entries or
	/// fewer.
	/// </summary>
	private readonly Queue<float>   _acceleratorValues      = new Queue<float>(capacity: AcceleratorSamplesCount);
	private bool                    _accelerometerEnabled;
	private float                   _shiftVelocity          = 2.6f;
	private float                   _beginTouch;
	private Vector2                _touchDownPosition;
	private float                   _tapMoveTolerance;
	private int                     _dragFinger             = -1;
	private bool                    _verticalSwipeDetected, _horizontalSwipeDetected;

	private static readonly float SwipeLimitHorizontal = Screen.width*0.01f;

	public static event Action PlayerSelect;

	public static event Action<Vector2> Shot;
	public static event Action<FingerGestures.SwipeDirection> Swipe;
	public static event Action<float> Shift;
	public static event Action<float> ShiftEnd;

	/// <summary>
	/// Reads true only when the component and both move and shoot are enabled. Writing sets all
	/// three internal flags and the component's enabled state, which in turn adds or removes the
	/// gesture handlers through OnEnable and OnDisable.
	/// </summary>
	public bool Enabled
	{
		get { return enabled && _internalMoveEnabled && _internalShootEnabled; }
		set
		{
            _internalShootEnabled = _internalMoveEnabled = _internalJumpEnabled = enabled = value;
		}
	}

	public static PlayerController Instance { get; set; }

	/// <summary>
	/// Проверят, что тач был на игроке
	/// </summary>
	private bool CheckPlayerDragStart(Vector2 clickPosition)
	{
		var ray = Camera.main.ScreenPointToRay(clickPosition);
		return Physics.Raycast(ray, 20f, Constants.PlayerLayerMask);
	}

	private void FingerGesturesOnDragBegin(int fingerIndex, Vector2 fingerPos, Vector2 startPos)
	{
		_swipeLengthVertical = 0f;
		_swipeLengthHorizontal = 0f;

		_startPos = fingerPos;
		_verticalSwipeDetected = false;
		_horizontalSwipeDetected = false;
		// Starts the new drag from the last shift sent, so a drag continues from where the player
		// already stands.
		_shiftOffset = _lastShiftValue;
	}

	private void FingerGesturesOnDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
	{

	    if (IsShiftingOnHit)
	    {
	        return;
	    }

		if(!enabled || !_internalMoveEnabled)
		{
			return;
		}

		_swipeLengthHorizontal += delta.x;
		_swipeLengthVertical += delta.y;

		// Fires at most one vertical swipe per threshold crossed, then zeroes the vertical length.
		// A positive swipe sends Down when jumping is not allowed.
		if(Mathf.Abs(_swipeLengthVertical) > _swipeLimitVertical && ! _horizontalSwipeDetected)
		{
			if(_swipeLengthVertical > 0f && _internalJumpEnabled)
			{
				DoSwipe(FingerGestures.SwipeDirection.Up);
			}
			else
			{
                DoSwipe(FingerGestures.SwipeDirection.Down);
			}

			_swipeLengthVertical = 0f;

		    _verticalSwipeDetected = true;
		}

        // Horizontal drag uses the same threshold, 5% of screen height. Once a vertical swipe has
        // fired, the drag never shifts. The shift is offset plus length times 0.005: on a 1000 px
        // screen, 100 px right from offset 0 gives 0.5, and 300 px clamps to 1.
        if (_horizontalSwipeDetected || Mathf.Abs(_swipeLengthHorizontal) > _swipeLimitVertical)
        {
            if (!_verticalSwipeDetected)
            {
                _dragFinger = fingerIndex;
                _horizontalSwipeDetected = true;
                DoShift(Mathf.Clamp(_shiftOffset + (_swipeLengthHorizontal*0.005f), -1f, 1f));
                _accelerometerEnabled = false;
            }
        }
	}

	private void FingerGesturesOnDragEnd(int fingerIndex, Vector2 fingerpos)
	{
		OptionsStorage.IsCanShoot = false;

		_dragFinger = -1;

        if (_horizontalSwipeDetected || Mathf.Abs(_swipeLengthHorizontal) > _swipeLimitVertical)
        {
            if (!_verticalSwipeDetected)
            {
                DoShiftEnd(Mathf.Clamp(_shiftOffset + (_swipeLengthHorizontal*0.005f), -1f, 1f));
            }
        }

        // A tap that arrives within 0.1 s of a drag ending is rejected by
        // FingerGesturesOnFingerTap.
        this.DelayedStart(() => { OptionsStorage.IsCanShoot = true; }, 0.1f);
	}

	private void FingerGesturesOnFingerTap(int fingerindex, Vector2 fingerPos)
	{
		if(!OptionsStorage.IsCanShoot)
		{
			return;
		}

		// Ignores taps in the bottom-left corner, 20% of width by 20% of height, and in the
		// rightmost 15% of the screen.
		if(!enabled || ! _internalShootEnabled || (fingerPos.x < 0.2f*Screen.width && fingerPos.y < 0.2f*Screen.height)
			|| fingerPos.x > 0.85f*Screen.width)
		{
			return;
		}

		// A tap that hits the player's layer within 20 units does nothing; any other tap fires
		// Shot.
		if(CheckPlayerDragStart(fingerPos))
		{
		}
		else
		{
			DoShot(fingerPos);
		}
	}

	private void DoSelectPlayer()
	{
		if(PlayerSelect != null)
		{
			PlayerSelect();
		}
	}

	private void DoShot(Vector2 fingerPos)
	{
		if(Shot != null)
		{
			Shot(fingerPos);
		}
	}

	private void DoSwipe(FingerGestures.SwipeDirection direction)
	{
		if(Swipe != null)
		{
			Swipe(direction);
		}
	}

	private void DoShift(float value)
	{
		if(Shift != null)
		{
			// The last shift is stored only when Shift has a subscriber, so the next drag's
			// starting offset depends on it.
			_lastShiftValue = value;
			Shift(value);
		}
	}

	private void DoShiftEnd(float value)
	{
		if(ShiftEnd != null)
		{
			ShiftEnd(value);
		}
	}

	private void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(this);
		}
		// Disabling here removes the gesture handlers until some other code sets Enabled to true.
		Enabled = false;
	    IsShiftingOnHit = false;

		Player = GetComponent<Player>();
		_swipeLimitVertical = Screen.height*0.05f;
		_shiftVelocity = 2.6f*OptionsStorage.Tilt;
		BlockBase.PlaceChanged += BlockBaseOnPlaceChanged;

		_tapMoveTolerance = _swipeLimitVertical;
	}

	private void BlockBaseOnPlaceChanged(BlockBase blockBase, Place place, Mobility mobility)
	{
		// Compares by reference, so place changes of any other mobility are ignored.
		if(mobility != Player)
		{
			return;
		}
		// Moving and shooting are allowed only on Runnable or Swimmable places; jumping only on
		// Runnable ones.
		_internalMoveEnabled = place.Kind == Place.Type.Runnable || place.Kind == Place.Type.Swimmable;
		_internalShootEnabled = place.Kind == Place.Type.Runnable || place.Kind == Place.Type.Swimmable;
		_internalJumpEnabled = place.Kind == Place.Type.Runnable;
	}

	private void FixedUpdate()
	{
		if(!_accelerometerEnabled || ! _internalMoveEnabled)
		{
			return;
		}

        // Tilt is scaled by 2.6 times the Tilt option and clamped. With Tilt 1, an acceleration.x
        // of 0.5 gives 1.3, which becomes 1.
        var value = _accelerometerEnabled ? Mathf.Clamp(Input.acceleration.x*_shiftVelocity, -1f, 1f) : 0f;

		_acceleratorValues.Enqueue(value);
		while(_acceleratorValues.Count > AcceleratorSamplesCount)
		{
			_acceleratorValues.Dequeue();
		}
		var avg = _acceleratorValues.Average();
		if(Mathf.Approximately(avg, _oldTiltValue))
		{
			return;
		}
	}

	private void OnDisable()
	{
		FingerGestures.OnFingerDragMove -= FingerGesturesOnDragMove;
		FingerGestures.OnFingerDragBegin -= FingerGesturesOnDragBegin;
		FingerGestures.OnFingerDragEnd -= FingerGesturesOnDragEnd;
		FingerGestures.OnFingerTap -= FingerGesturesOnFingerTap;
	}

	private void OnEnable()
	{
		FingerGestures.OnFingerDragMove += FingerGesturesOnDragMove;
		FingerGestures.OnFingerDragBegin += FingerGesturesOnDragBegin;
		FingerGestures.OnFingerDragEnd += FingerGesturesOnDragEnd;
		FingerGestures.OnFingerTap += FingerGesturesOnFingerTap;
	}

	private void OnDestroy()
	{
		BlockBase.PlaceChanged -= BlockBaseOnPlaceChanged;
	}

	private void Update()
	{
		if(Player == null)
		{
			return;
		}

		if(_internalShootEnabled && Input.touchCount > 0)
		{
			var touch = Input.GetTouch(0);
			switch(touch.phase)
			{
				case TouchPhase.Began:
					_touchDownPosition = touch.position;
					break;
			}
		}
	}

	/// <summary>
	/// The shift goes away from the obstacle's side: a positive obstacleCenter shifts by
	/// -indexDeviation. When obstacleCenter is 0, the player's side decides; playerCenter 0.3 with
	/// deviation 1 shifts by +1.
	/// </summary>
	public void Rebound(float obstacleCenter, float playerCenter, float indexDeviation)
	{
	    IsShiftingOnHit = true;
        _accelerometerEnabled = false;
        _swipeLengthHorizontal = 0f;

        if (obstacleCenter > 0)
        {
            DoShift(-indexDeviation);
        }
        else if (obstacleCenter < 0)
        {
            DoShift(indexDeviation);
        }
        else
        {
            DoShift(playerCenter > 0 ? indexDeviation : -indexDeviation);
        }

        // After ReboundDelay both delayed actions re-enable the accelerometer, even if a drag had
        // turned it off, and clear old samples so averaging starts fresh.
        this.DelayedStart(
            () =>
            {
                _accelerometerEnabled = true;
                _acceleratorValues.Clear();
            },
            ReboundDelay);

        this.DelayedStart(() => { IsShiftingOnHit = false; }, ReboundDelay);
	}

	/// <summary>
	/// Re-enables tilt input and centres the player through Player.Shift(0f, 0f).
	/// </summary>
	public void Init()
	{
		_accelerometerEnabled = true;
		_swipeLengthHorizontal = _lastThreshold = 0f;
		_acceleratorValues.Clear();
		Player.Shift(0f, 0f);
	}

	public bool IsAccelerometerEnabled
	{
		get { return _accelerometerEnabled; }
		set { _accelerometerEnabled = value; }
	}
}
