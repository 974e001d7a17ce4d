/*
 * Moves, animates and arms the runner on a road made of places. Update integrates its own velocity
 * each frame: it ramps forward speed toward NominalRunSpeed, applies gravity above the ground
 * band, snaps the player back to ground, and writes the lateral x from Deviation. PlaceChanged
 * moves the player between Run, Fall, Swim and Slide based on the kind of place entered. The State
 * setter raises the jump events. When health reaches zero, HealthDecrease pauses the game and
 * opens a revive dialog. SaveMeOnClosed, the message box and the store handlers then charge
 * rubies, revive the player or call OnDied. Init must run before a round starts, and Dispose
 * destroys the weapons it created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;
using Random = UnityEngine.Random;

public class Player : Mobility
{
    /// <summary>
    /// Name of the field that HOTween animates for jumps and stumbles; it has to match the
    /// JumpHeight field exactly.
    /// </summary>
    private const string jumpHeightName = "JumpHeight";

    /// <summary>
    /// Velocity set by Fall: 2 units/s forward and 3 units/s down, after which gravity keeps adding
    /// downward speed.
    /// </summary>
    readonly static Vector3 fallVelocity = Vector3.forward * 2f + Vector3.down * 3f;
    /// <summary>
    /// Added per second of frame time while the player is above the ground band.
    /// </summary>
    readonly static Vector3 gVelocity = Vector3.down * 9.8f;
    /// <summary>
    /// Used as an acceleration: each frame adds or removes runVelocity × deltaTime of forward speed
    /// until NominalRunSpeed is reached.
    /// </summary>
    readonly static Vector3 runVelocity = Vector3.forward * 5f;

    /// <summary>
    /// Length returned by SetCrouchAnimations; CrouchFinishCheck waits this long before it first
    /// checks whether the player may stand up.
    /// </summary>
    private float _crouchMinTime;

    private static Player _instance;

    private float _crouchTimeStamp;

    /// <summary>
    /// Lateral local x within the current place, set by Shift and rescaled by PlaceChanged. Update
    /// overwrites x from it every frame, so x velocity has no effect.
    /// </summary>
    [HideInInspector]
    public float Deviation;

    /// <summary>
    /// One-shot offset used by the next Update, which raises y and pulls z back by this amount and
    /// then resets it to 0. ReboundAdd sets it to 0.2.
    /// </summary>
    [HideInInspector]
    public float AddDeviation = 0;

    private float _groundHeight;

    private PlayerModelController _model;

    private CapsuleCollider _myCollider;

    private Vector3 _standColliderCenter;

    /// <summary>
    /// Local position from the previous frame, used to add to Distance. It is reset whenever the
    /// parent place changes, because local coordinates jump at that moment.
    /// </summary>
    private Vector3 _oldPosition;

    private GameObject _target;

    public float LeaveCreateBlockWithoutAnimals = 0f;

    /// <summary>
    /// Local y used while in Jump or Stumble. The jump tweens drive it from 0 up to the height and
    /// back.
    /// </summary>
    public float JumpHeight;

    public event Action Crouching;
    public event Action Crouched;
    public event Action Falling;
    public event Action Falled;
    public event Action Swimming;
    public event Action Swimmed;
    /// <summary>
    /// Static, so listeners can subscribe without holding the instance; OnDied raises it.
    /// </summary>
    public static event Action Died;
    public event Action Runned;
    public event Action Stopped;
    public event Action JumpBegin;
    public event Action JumpEnd;

    private int _ruby;

    private Dust _dust;

    public enum PlayerState
    {
        Run,
        Jump,
        Crouch,
        Stumble,
        Attack,
        Fall,
        Swim,
        Slide
    }
    
    public float NominalRunSpeed
    {
        get
        {
            // Grows by 0.5 for every 2000 units run and is capped at 10. Example: Distance 0 gives
            // 8, Distance 4000 gives 9, and Distance 8000 or more gives 10.
            return  Mathf.Clamp(8 + Distance / 2000 * 0.5f, 0,10);
        }
    }

    [HideInInspector]
    public float NormalizedDeviation { get; set; }

    [HideInInspector]
    public Constants.ReasonOfDeath LastAttacker { get; set; }

    public float lastObstacle { get; set; }

    public string lastObstacleName { get; set; }

    public float Distance { get; set; }

    public int Health { get; private set; }

    private PlayerState _state;

    public Vector3 TargetPosition
    {
        get { return _target.transform.position; }
    }

    /// <summary>
    /// Finds and caches the one Player in the scene on first use. It throws if there are several
    /// and returns null if there is none. OnDestroy clears the cache so a new scene finds its own
    /// player.
    /// </summary>
    public static Player Instance
    {
        get
        {
            if (_instance == null)
            {
                var players = (Player[])FindObjectsOfType(typeof(Player));
                if (players.Length > 1)
                {
                    throw new InvalidOperationException("Player must be singleton");
                }
                if (players.Length == 1)
                {
                    _instance = players[0];
                }
            }
            return _instance;
        }
    }

    public bool IsDied { get; private set; }

    public int MaxHealth
    {
        get
        {
            return 100;
        }
    }

    private Transform _transform;

    public Vector3 Projection
    {
        get
        {
            // The player's position dropped to y = 0 in the current place's local frame, returned
            // in world space.
            return Place.transform.TransformPoint(new Vector3(transform.localPosition.x, 0, transform.localPosition.z));
        }
    }

    public int Ruby
    {
        get { return _ruby; }
        // Each write is also saved to OptionsStorage, and Awake loads the starting value back from
        // it.
        set
        {
            _ruby = value;
            OptionsStorage.Ruby = value;
        }
    }

    public PlayerState PrevState { get; private set; }

    public PlayerState State
    {
        get { return _state; }
        // Records the previous state before switching. JumpBegin fires every time Jump is set.
        // JumpEnd fires only on a Jump to Run change, so ending a Stumble raises no JumpEnd.
        private set
        {
            PrevState = _state;
            _state = value;
            switch (_state)
            {
                case PlayerState.Jump:
                    OnJumpBegin();
                    break;
                case PlayerState.Run:
                    if (PrevState == PlayerState.Jump)
                    {
                        OnJumpEnd();
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Expects child objects named "Body" (with the capsule collider) and "TargetTrigger". It saves
    /// the standing collider center so FinishCrouch can restore it after a crouch.
    /// </summary>
    protected void Awake()
    {
        base.Awake();
        _transform = transform;
        AddDeviation = 0;
        LastAttacker = Constants.ReasonOfDeath.FallPit;
        _myCollider = _transform.FindChild("Body").GetComponent<CapsuleCollider>();
        _model = _transform.GetComponentInChildren<PlayerModelController>();
        this.Health = MaxHealth;
        Ruby = OptionsStorage.Ruby;
        this.Weapons = new List<Weapon>();
        _standColliderCenter = _myCollider.center;
        _dust = GetComponentInChildren<Dust>();
        _target = transform.FindChild("TargetTrigger").gameObject;
    }

    protected override void OnDestroy()
    {
        _instance = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Runs once per frame and uses the player's own velocity rather than physics. The order of
    /// steps matters: speed ramp, gravity or ground snap, integration, lateral override, distance,
    /// rebound offset, jump height.
    /// </summary>
    private void Update()
    {
        // Stops the game with an exception that lists the recently visited places if the player is
        // more than 30 units from its place and not parented to it.
        if (Vector3.Distance(_transform.position, Place.transform.position) > 30
            && _transform.parent != Place.transform)
        {
            var print = string.Join(", ", DebugLastPlaces.Select(p => p.ToString()).ToArray());
            MonoBehaviour.print(print);
            throw new Exception("Player run away from Road! Places: " + print);
        }

        Vector3 velocity = Velocity;

        // A dead player no longer speeds up but still slows down. Example: at 60 fps each frame
        // changes z speed by about 5/60 ≈ 0.083.
        if (isRunning)
        {
            if (velocity.z < this.NominalRunSpeed && !IsDied)
            {
                velocity += runVelocity * Time.deltaTime;
            }
            else if (velocity.z > this.NominalRunSpeed)
            {
                velocity -= runVelocity * Time.deltaTime;
            }
        }

        // A ±0.1 band around GroundOffset avoids jitter. Above it gravity applies. Below it the
        // player is snapped to GroundOffset with vertical speed zeroed, and a falling, living
        // player lands into Run at nominal speed.
        if (_transform.localPosition.y > Place.GroundOffset + 0.1)
        {
            velocity += gVelocity * Time.deltaTime;
        }
        if (_transform.localPosition.y < Place.GroundOffset - 0.1)
        {
            if (State == PlayerState.Fall && !IsDied)
            {
                velocity.z = this.NominalRunSpeed;
                Run();
            }
            _transform.localPosition = new Vector3(_transform.localPosition.x, Place.GroundOffset, _transform.localPosition.z);
            velocity.y = 0;
        }

        Vector3 position = _transform.localPosition + velocity * Time.deltaTime;

        // x is never integrated from velocity; it comes from the deviation plus the current turn
        // lean.
        position.x = Deviation + XTurnSmoothing;

        // Distance is the full 3D local step, vertical motion included, and it feeds
        // NominalRunSpeed.
        Distance += Vector3.Distance(position, _oldPosition);
        _oldPosition = position;
        if (AddDeviation > 0)
        {
            position.y = position.y + AddDeviation;
            position.z = position.z - AddDeviation;
            AddDeviation = 0;
        }
        // While jumping or stumbling, y is taken directly from JumpHeight instead of the
        // integrated position.
        if (State == PlayerState.Jump || State == PlayerState.Stumble)
        {
            _transform.localPosition = new Vector3(position.x, JumpHeight, position.z);
        }
        else
        {
            _transform.localPosition = position;
        }

        // Written back so the speed changes above carry over to the next frame.
        Velocity = velocity;
    }

    private void OnCrouched()
    {
        // Crouched is held back once the player is dead.
        if (Crouched != null && !IsDied)
        {
            Crouched();
        }
    }

    private void OnCrouching()
    {
        if (Crouching != null)
        {
            Crouching();
        }
    }

    /// <summary>
    /// The only place IsDied becomes true. It also zeroes velocity, so Update's ramp no longer
    /// speeds the player up.
    /// </summary>
    public void OnDied()
    {
        IsDied = true;
        Velocity = Vector3.zero;
        if (Died != null)
        {
            Died();
        }
    }

    private void OnFalling()
    {
        if (Falling != null)
        {
            Falling();
        }
    }

    private void OnFalled()
    {
        if (Falled != null)
        {
            Falled();
        }
    }

    private void OnRunned()
    {
        if (Runned != null)
        {
            Runned();
        }
    }

    private void OnStopped()
    {
        if (Stopped != null)
        {
            Stopped();
        }
    }

    private void DoSwimmed()
    {
        if (Swimmed != null)
        {
            Swimmed();
        }
    }

    private void DoSwimming()
    {
        if (Swimming != null)
        {
            Swimming();
        }
    }

    public void OnJumpBegin()
    {
        if (JumpBegin != null)
        {
            JumpBegin();
        }
    }

    public void OnJumpEnd()
    {
        if (JumpEnd != null)
        {
            JumpEnd();
        }
    }

    /// <summary>
    /// Entering FreeFall, Swimmable or Slippery starts that state unless the player is already in
    /// it. Entering Runnable returns to Run only from Fall, Swim or Slide, so a jump or crouch in
    /// progress carries on.
    /// </summary>
    protected override void PlaceChanged(BlockBase block, Place place, Place prevPlace)
    {
        if (place.Kind == Place.Type.FreeFall && State != PlayerState.Fall)
        {
            Fall();
        }
        else if (place.Kind == Place.Type.Swimmable && State != PlayerState.Swim)
        {
            Swim();
        }
        else if (place.Kind == Place.Type.Slippery && State != PlayerState.Slide)
        {
            Slide();
        }
        else if (place.Kind == Place.Type.Runnable)
        {
            if (State == PlayerState.Fall || State == PlayerState.Swim || State == PlayerState.Slide)
            {
                Run();
            }
        }

        // The lateral offset is measured in the previous place's frame before the base call
        // re-parents the player; it is 0 when there is no previous place.
        var positionX = prevPlace != null ? prevPlace.transform.InverseTransformPoint(_transform.position).x : 0;

        base.PlaceChanged(block, place, prevPlace);
        // The player is now parented to the new place: the distance goes on from there.
        _oldPosition = _transform.localPosition;
        // Smooth places blend the turn with tweens; other places snap the player to face local
        // forward.
        if (place.Smooth && prevPlace != null)
        {
            var smoothRotation = Quaternion.FromToRotation(prevPlace.transform.forward, place.transform.forward);
            SmoothRotation(smoothRotation);
        }
        else
        {
            _transform.localRotation = Quaternion.LookRotation(Vector3.forward);
        }
        if (prevPlace != null)
        {
            // Keeps the same fraction of width across places. Example: x = 1 on a 4-wide place
            // becomes 1 × 6/4 = 1.5 on a 6-wide place.
            Deviation = positionX * (place.Size.x / prevPlace.Size.x);
        }
    }

    private Tweener _turnSmoothing;
    /// <summary>
    /// Extra lateral lean added to x by Update during a smooth turn, animated by SmoothRotation.
    /// </summary>
    public float XTurnSmoothing = 0;
    public Vector3 TurnSmoothAnimation;
    private bool _isSmoothTurn;

    /// <summary>
    /// Ignored while an earlier lean is still running; _turnSmoothing is reassigned in the
    /// completion callback, so this guard also covers the return phase. Yaw above 180 degrees leans
    /// +0.7, otherwise -0.7. The lean starts at a third (±0.233), eases to ±0.7 in 0.2 s, and then
    /// eases back to 0 in 0.3 s while the rotation tweens for 0.5 s.
    /// </summary>
    private void SmoothRotation(Quaternion newRotation)
    {
        if (_turnSmoothing != null && !_turnSmoothing.isComplete)
        {
            return;
        }
        Vector3 angleVector = newRotation.eulerAngles;
        float xAngle = angleVector.y > 180 ? 0.7f : -0.7f;
        XTurnSmoothing = xAngle/3;
        _turnSmoothing = HOTween.To(this, 0.2f, new TweenParms()
                                 .Prop("XTurnSmoothing", xAngle)
                                 .Ease(EaseType.EaseOutCirc)
                                 .OnComplete(() => {
                                     _turnSmoothing = HOTween.To(this, 0.3f, new TweenParms()
                                                 .Prop("XTurnSmoothing",0)
                                                 .Ease(EaseType.EaseInCirc));
                                 })
                             );

        HOTween.To(_transform, 0.5f, new TweenParms()
            .Prop("localRotation", _transform.localRotation * newRotation)
            );
    }

    /// <summary>
    /// Does nothing in god mode or after death, throws for a non-positive amount, and floors health
    /// at 0. Example: Health 5 minus the default 10 gives 0. At zero it does not set IsDied.
    /// Instead it freezes input and shooting, stops audio, shows the revive dialog, subscribes
    /// SaveMeOnClosed and nearly stops time.
    /// </summary>
    public void HealthDecrease(int amount = 10)
    {
        if(Constants.IsGodMode) return;
        if (IsDied)
        {
            return;
        }
        
        if (amount <= 0)
        {
            throw new ArgumentException("amount");
        }
        if ((Health - amount) < 0)
        {
            Health = 0;
        }
        else
        {
            Health -= amount;
        }
        if (Health == 0)
        {
            Debug.LogWarning("player died. need rubies for save = " + OptionsStorage.SaveAmountRubies);
            PlayerController.Instance.Enabled = false;
            OptionsStorage.IsCanShoot = false;
            Audio.StopSounds();
            Audio.StopMusic(1f);
            GameUI.SaveMeDialog.Show();
            GameUI.SaveMeDialog.ButtonClicked += SaveMeOnClosed;
            Time.timeScale = 0.0000001f;
        }
    }

    /// <summary>
    /// The dialog handler. BuyRubies either revives the player, when enough rubies are held, or
    /// sends them toward the store. SkipSaveMe restores time and controls and calls OnDied. Audio
    /// is restarted after any command.
    /// </summary>
    private void SaveMeOnClosed(HUD.Command cmd)
    {
        switch (cmd)
        {
            case HUD.Command.BuyRubies:
            {
                // Uses the stored ruby count if no Player instance can be found.
                var ruby = Instance != null ? Instance.Ruby : OptionsStorage.Ruby;
                if (ruby >= OptionsStorage.SaveAmountRubies)
                {
                    Instance.Ruby -= OptionsStorage.SaveAmountRubies;
                    GameUI.SaveMeDialog.ButtonClicked -= SaveMeOnClosed;

                    // The revive price doubles after each purchase, but stops doubling once the
                    // doubled value would pass Constants.MaxRubiesForSave.
                    OptionsStorage.SaveAmountRubies = (OptionsStorage.SaveAmountRubies * 2 <= Constants.MaxRubiesForSave)
                                                          ? OptionsStorage.SaveAmountRubies * 2
                                                          : OptionsStorage.SaveAmountRubies;

                    PlayerController.Instance.Enabled = true;
                    Health = MaxHealth;
                    // Moves the revived player clear of whatever killed it: sheds lead to a
                    // crouch, while rocks and trolleys lead to a sideways shift.
                    switch (LastAttacker)
                    {
                        case Constants.ReasonOfDeath.HitWoodShed:
                            Crouch(3);
                            break;
                        case Constants.ReasonOfDeath.HitRockShed:
                            Crouch(2);
                            break;
                        case Constants.ReasonOfDeath.HitRock:
                        case Constants.ReasonOfDeath.HitTrolley:

                            float deviation = 0;

                            switch (lastObstacleName)
                            {
                                case "Trolley":
                                    // lastObstacle inside -1..1 takes the smaller shift. The 2
                                    // otherwise chosen is clamped by Shift to 1, the full 80% of
                                    // the half-width.
                                    deviation = lastObstacle > -1 && lastObstacle < 1 ? 0.6f : 2f;
                                    break;
                                case "FallTrolley":
                                    deviation = -0.05f;
                                    break;
                                case "RiverStone1":
                                case "RiverStone2":
                                    deviation = 0.05f;
                                    break;
                                case "FallTrolley2":
                                    deviation = 0.3f;
                                    break;
                                case "RoadStone1":
                                    deviation = lastObstacle > -1 && lastObstacle < 1 ? 1f : 0.5f;
                                    break;
                                case "RoadStone2":
                                case "RoadStone3":
                                    deviation = lastObstacle > -1 && lastObstacle < 1 ? 1.1f : 0.6f;
                                    break;
                                default:
                                    deviation = 0.2f;
                                    break;
                            }

                            Shift(deviation);
                            break;
                    }
                    GameUI.SaveMeDialog.Hide();
                    OptionsStorage.Deathmode = false;
                    // A short invulnerability window after revival: shooting returns after a 0.5
                    // delay and god mode ends after a delay of 2.
                    Constants.IsGodMode = true;
                    Time.timeScale = Game.TimeScale;
                    this.DelayedStart(() =>
                    {
                        OptionsStorage.IsCanShoot = true;
                    }, 0.5f);
                    this.DelayedStart(() =>
                    {
                        Constants.IsGodMode = false;
                    }, 2);
                }
                else
                {
                    // Not enough rubies. The dialog subscription is kept, so when the dialog is
                    // shown again its buttons still reach this handler.
                    GameUI.SaveMeDialog.Hide();
                    GameUI.ShowBackground();
                    GameUI.MessageBox.Show2Button(string.Format("You need {0} more Rubies. Would you like to get more Rubies?", OptionsStorage.SaveAmountRubies), "YES", "NO");
                    GameUI.MessageBox.Clicked += MessageBoxBuyRubiesConfirmation;
                }
                break;
            }
            case HUD.Command.SkipSaveMe:
                GameUI.SaveMeDialog.ButtonClicked -= SaveMeOnClosed;
                GameUI.SaveMeDialog.Hide();
                PlayerController.Instance.Enabled = true;
                OptionsStorage.Deathmode = false;
                Time.timeScale = Game.TimeScale;
                OnDied();
                break;
        }
        Audio.PlaySounds();
        Audio.PlayMusic(1f);
    }

    /// <summary>
    /// Unsubscribes first so a single click is handled once. YES opens the in-app store; any other
    /// answer brings the revive dialog back.
    /// </summary>
    private void MessageBoxBuyRubiesConfirmation(string result)
    {
        GameUI.MessageBox.Clicked -= MessageBoxBuyRubiesConfirmation;

        GameUI.MessageBox.Hide();

        if (result == "YES")
        {
            GameUI.StoreWindow.InAppStore.Show();
            GameUI.StoreWindow.InAppStore.Closed += InAppStoreOnClosed;
        }
        else
        {
            GameUI.SaveMeDialog.Show();
            GameUI.HideBackground();
        }
    }

    /// <summary>
    /// Runs when the store closes and checks the ruby count again. A successful purchase revives
    /// the player like the dialog path, but with no crouch or shift recovery. A shortfall shows the
    /// dialog again, which is still subscribed.
    /// </summary>
    private void InAppStoreOnClosed(InAppStoreWindow inAppStoreWindow)
    {
        GameUI.StoreWindow.InAppStore.Closed -= InAppStoreOnClosed;
        GameUI.StoreWindow.InAppStore.Hide();
        GameUI.HideBackground();
        
        var ruby = Instance != null ? Instance.Ruby : OptionsStorage.Ruby;
        if (ruby >= OptionsStorage.SaveAmountRubies)
        {
            Instance.Ruby -= OptionsStorage.SaveAmountRubies;

            OptionsStorage.SaveAmountRubies = (OptionsStorage.SaveAmountRubies * 2 <= Constants.MaxRubiesForSave)
                                                  ? OptionsStorage.SaveAmountRubies * 2
                                                  : OptionsStorage.SaveAmountRubies;
            if (GameUI.SaveMeDialog.IsVisible)
            {
                GameUI.SaveMeDialog.Hide();
            }
            GameUI.SaveMeDialog.ButtonClicked -= SaveMeOnClosed;
            PlayerController.Instance.Enabled = true;
            OptionsStorage.Deathmode = false;
            Health = MaxHealth;
            
            Constants.IsGodMode = true;
            Time.timeScale = Game.TimeScale;
            this.DelayedStart(() =>
            {
                OptionsStorage.IsCanShoot = true;
            }, 0.5f);
            this.DelayedStart(() =>
            {
                Constants.IsGodMode = false;
            }, 2);
        }
        else
        {
            GameUI.SaveMeDialog.Show();
        }
    }

    /// <summary>
    /// Throws for a non-positive amount and caps health at MaxHealth. Example: 95 + 10 gives 100.
    /// </summary>
    public void HealthIncrease(int amount = 10)
    {
        if (amount <= 0)
        {
            throw new ArgumentException("amount");
        }
        if ((Health + amount) > MaxHealth)
        {
            Health = MaxHealth;
        }
        else
        {
            Health += amount;
        }
    }

    /// <summary>
    /// Resets per-round state and starts running. Weapons are only added and left hidden; none is
    /// selected here.
    /// </summary>
    public void Init()
    {
        IsDied = false;
        isRunning = true;
        Health = MaxHealth;
        Distance = 0;
        LeaveCreateBlockWithoutAnimals = 0;
        // The machete is always given first; picked-up weapons are added after it. AddWeapon
        // ignores duplicates by name.
        AddWeapon(global::Weapon.CreateWeapon<Machete>(CommonResources.Instance));
        foreach (WeaponPickup w in OptionsStorage.GetPickedWeapons())
        {
            Weapon weapon = global::Weapon.CreateWeapon(w, CommonResources.Instance);
            AddWeapon(weapon);
        }
        this.Enabled = true;
    }

    /// <summary>
    /// Destroys every weapon object and clears the list. DisposeLite only disables the player and
    /// leaves the weapons in place.
    /// </summary>
    public override void Dispose()
    {
        Enabled = false;
        foreach (var weapon in Weapons)
        {
            weapon.transform.parent = null;
            Destroy(weapon.gameObject);
        }
        Weapons.Clear();
        Weapon = null;
        base.Dispose();
    }

    public void DisposeLite()
    {
        Enabled = false;
        base.Dispose();
    }

    protected override InstancesCache Cache
    {
        get
        {
            // The player uses no instance cache.
            return null;
        }
    }

    /// <summary>
    /// Places the player on the block's place marked Start; Single throws unless exactly one such
    /// place exists. It also resets the facing and the distance baseline.
    /// </summary>
    public void SetBlock(BlockBase block)
    {
        base.SetPlace(block.Places.Single(p => p.Start), Vector3.zero);
        _transform.localRotation = Quaternion.LookRotation(Vector3.forward);
        _oldPosition = _transform.localPosition;
    }

    public void Shift(float deviation, float time = 0)
    {
        deviation = Mathf.Clamp(deviation, -1f, 1f);
        NormalizedDeviation = deviation;

        // Deviation is a fraction of the half-width (the argument kept within -1..1), limited to 80% of it. Example: deviation 1 on
        // a place 5 wide gives 1 × 5 × 0.5 × 0.8 = 2.
        var newDeviation = deviation * Place.Size.x * 0.5f * 0.8f;

		// With a time greater than 0, Deviation is tweened there over that time; otherwise it
		// jumps at once.
		if (time > 0)
		{
			HOTween.To(this, time, "Deviation", newDeviation);
		}
		else
		{
			Deviation = newDeviation;
		}
    }

    /// <summary>
    /// Only works from Run with health above 0. It swaps the collider to a centered capsule along
    /// the given axis and starts CrouchFinishCheck by name, so Jump can stop it by the same name.
    /// </summary>
    public void Crouch(int direction = 2)
    {
        if (State != PlayerState.Run || Health == 0)
        {
            return;
        }
        State = PlayerState.Crouch;

        CheckForMagazine();

        _crouchMinTime = _model.SetCrouchAnimations();

        _model.animation.Stop();
        _model.animation.CrossFade(_model.CrouchBegin);
        _model.animation.PlayQueued(_model.CrouchLoop);
        _myCollider.center = Vector3.zero;
        _myCollider.direction = direction;
        _dust.Play();
        OnCrouching();
        Audio.PlaySoundAudioClip(AudioContainer.Instance.Crouch, false);
        StartCoroutine("CrouchFinishCheck");
    }

    /// <summary>
    /// Waits the minimum crouch time, then polls every 0.2 s while still crouching. Once the block
    /// is not an Overhang, it plays the stand-up clip and, after that clip's length, swims if the
    /// block is named "RiverIn" and runs otherwise. The collider is restored right away, and also
    /// when the state leaves Crouch by another route.
    /// </summary>
    private IEnumerator CrouchFinishCheck()
    {
        yield return new WaitForSeconds(_crouchMinTime);
        while (State == PlayerState.Crouch)
        {
            if (!(Block is Overhang))
            {
                CheckForMagazine();
                _model.animation.Stop();
                _model.animation.Play(_model.CrouchEnd);
                if (Block.name == "RiverIn")
                {
                    this.DelayedStart(Swim, _model.animation[_model.CrouchEnd].length);
                }
                else
                {
                    this.DelayedStart(Run, _model.animation[_model.CrouchEnd].length);
                }
                FinishCrouch();
                yield break;
            }
            yield return new WaitForSeconds(0.2f);
        }
        FinishCrouch();
    }

    /// <summary>
    /// Returns the collider to its standing center and Y axis, stops dust and raises Crouched.
    /// </summary>
    private void FinishCrouch()
    {
        _myCollider.center = _standColliderCenter;
        _myCollider.direction = 1;
        _dust.Stop();
        OnCrouched();
    }

    /// <summary>
    /// No state guard: any state can be forced into Fall, and velocity is replaced outright.
    /// </summary>
    public void Fall()
    {
        State = PlayerState.Fall;
        Velocity = fallVelocity;
        _model.PlayFreefall(true);
        OnFalling();
    }

    public void Swim()
    {
        State = PlayerState.Swim;
        _model.PlaySwim(true);
        DoSwimming();
    }

    public void Slide()
    {
        // Sliding straight out of a fall counts as landing, so Falled is raised.
        if (State == PlayerState.Fall)
        {
            OnFalled();
        }
        State = PlayerState.Slide;
        _model.PlaySlide(true);
        _dust.Play();
    }

    /// <summary>
    /// Allowed from Run, or from Crouch when the block is not an Overhang, in which case the crouch
    /// check is stopped and the collider is restored first. JumpHeight goes 0 → height → 0 over two
    /// yoyo loops of half the clip length each. Example: a 1 s clip takes 0.5 s up and 0.5 s down.
    /// </summary>
    public void Jump(float height = 1.5f)
    {
        if (State != PlayerState.Run)
        {
            if (!(State == PlayerState.Crouch && !(Block is Overhang)))
            {
                return;
            }
        }
        
        if (State == PlayerState.Crouch)
        {
            StopCoroutine("CrouchFinishCheck");
            FinishCrouch();
        }
        
        State = PlayerState.Jump;
        JumpHeight = 0;
        float time = _model.PlayRandomJump();
        HOTween.To(this, time / 2, new TweenParms()
                                 .Prop(jumpHeightName, height)
                                 .Ease(EaseType.EaseOutCirc)
                                 .Loops(2, LoopType.Yoyo)
                                 .OnComplete(OnJumpComplete)
                             );

        Audio.PlaySoundAudioClip(AudioContainer.Instance.JumpBegin, false);
    }

    /// <summary>
    /// Shared by jumps, stumbles and HitOverhang. It sets local y to 0 and, if the player is alive,
    /// returns to Run, which raises JumpEnd when leaving Jump.
    /// </summary>
    void OnJumpComplete()
    {
        _transform.localPosition = new Vector3(_transform.localPosition.x, 0, _transform.localPosition.z); 
        Audio.PlaySoundAudioClip(AudioContainer.Instance.JumpEnd, false);
        if (IsDied)
        {
            return;
        }
        _dust.Emit(3);
        Run();
    }

    public bool IsReloading { get; private set; }

	public bool isRunning { get; private set; }

    /// <summary>
    /// Firearms only. The reload time defaults to the clip currently playing and is replaced by the
    /// weapon-specific reload clip's length. For the RGP40 the old magazine object is disposed
    /// after 0.75.
    /// </summary>
    public void Reload()
    {
        var firearms = Weapon as Firearms;
        if (firearms != null)
        {
            var reloadTime = _model.animation.clip.length;
            if (Weapon is Handgun)
            {
                _model.animation.Play("RunHandgunReload");
                reloadTime = _model.animation["RunHandgunReload"].length;
            }
            else if (Weapon is Shotgun)
            {
                _model.animation.Play("RunShotgunReload");
                reloadTime = _model.animation["RunShotgunReload"].length;
            }
            else if (Weapon is GrenadeLauncherRGP40)
            {
                var magazine = ((GrenadeLauncherRGP40)Weapon).MagazineGO;
                _model.animation.Play("RunGrenadeLauncherReload");
                reloadTime = _model.animation["RunGrenadeLauncherReload"].length;
                this.DelayedStart(magazine.Dispose, 0.75f);
            }
            firearms.Reload();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.Reload, false);
            IsReloading = true;
            // Reloading stays true for the length of the reload clip just played.
            this.DelayedStart(() => { IsReloading = false; }, reloadTime);
        }
    }

    /// <summary>
    /// Undoes the effects of Slide, Fall or Swim and raises their end events. It then crossfades
    /// the base run, plus the shotgun or grenade launcher run loop when one is held.
    /// </summary>
    public void Run()
    {
        if (State == PlayerState.Slide)
        {
            _model.PlaySlide(false);
            _dust.Stop();
        }
        else if (State == PlayerState.Fall)
        {
            OnFalled();
            _model.PlayFreefall(false);
        }
        else if (State == PlayerState.Swim)
        {
            DoSwimmed();
            _model.PlaySwim(false);
        }
        else
        {
            Debug.Log(string.Format("Start other {0}", State));
        }
        State = PlayerState.Run;
        _model.animation.CrossFade("Run");
        if (Weapon is Shotgun)
        {
            _model.animation.CrossFade("RunShotgunRun");
        }
        else if (Weapon is GrenadeLauncherM79 || Weapon is GrenadeLauncherRGP40)
        {
            _model.animation.CrossFade("RunGrenadeLauncherRun");
        }
		isRunning = true;
        OnRunned();
    }

    /// <summary>
    /// Screen position from the last Attack; Shoot fires at it.
    /// </summary>
    Vector2 _attackPosition;
    public Weapon Weapon { get; private set; }
    public List<Weapon> Weapons { get; private set; }

    /// <summary>
    /// For the machete, the slash direction comes from the tap's x relative to the player's screen
    /// projection, with a dead zone of 10% of screen width. Example: on a 1000 px screen with the
    /// player at 500, a tap at 650 slashes left to right, 350 right to left, and 550 in the middle.
    /// Cold weapons strike at once; firearms wait for Shoot.
    /// </summary>
    public void Attack(Vector2 position)
    {
        _attackPosition = position;
        string clip;
        if (Weapon is Machete)
        {
            if ((position.x - HUD.PlayerScreenProjection.x) > (Screen.width * 0.1f))
            {
                clip = "RunMacheteSlashLeftToRight";
            }
            else if ((HUD.PlayerScreenProjection.x - position.x) > (Screen.width * 0.1f))
            {
                clip = "RunMacheteSlashRightToLeft";
            }
            else
            {
                clip = "RunMacheteSlashMiddle";
            }
        }
        else if (Weapon is Handgun)
        {
            clip = "RunHandgunShoot";
        }
        else if (Weapon is Shotgun)
        {
            clip = "RunShotgunShoot";
        }
        else
        {
            clip = "RunGrenadeLauncherShoot";
        }
        _model.animation.Stop(clip);
        _model.animation.Play(clip);
        if (Weapon is Coldarms)
        {
            Weapon.UseWeapon(position, _model.animation[clip].length);
        }
    }

    public void Shoot()
    {
        if (Weapon is Firearms)
        {
            Weapon.UseWeapon(_attackPosition, 0);
        }
        else
        {
            Debug.LogWarning("Inpropriate invocation: must be firearm");
        }
    }

    /// <summary>
    /// Kills the tweens that target this player and lands a jump at once, so the following Crouch
    /// finds State back at Run. Forward speed is then cut to a quarter and damage is applied.
    /// </summary>
    public void HitOverhang(int direction = Constants.HitOverhangStandard)
    {
        if (State == PlayerState.Jump)
        {
            HOTween.Kill(this);
            OnJumpComplete();
        }

        Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z / 4);
        _model.animation.Play("RunHit");
        HealthDecrease();
        Crouch(direction);
    }

    /// <summary>
    /// Halts forward motion. isRunning false also stops Update's speed ramp until Run or Init sets
    /// it again.
    /// </summary>
    public void Stop()
    {
		isRunning = false;
        _model.animation.Stop();
        _dust.Stop();
        Velocity = new Vector3(Velocity.x, Velocity.y, 0);
        OnStopped();
    }

    /// <summary>
    /// The parameter is the stumble height; the class constant is used for the property name.
    /// </summary>
    public void Stumble(float height = 0.5f)
    {
        // Damage comes first. IsDied only changes through OnDied, so a player brought to 0 health
        // here still stumbles while the revive dialog is open.
        HealthDecrease();

        if (IsDied)
        {
            return;
        }
        _model.animation.Play("Stumble");
        State = PlayerState.Stumble;
        // The same up-and-back shape as a jump, but a fixed 0.15 s per half.
        HOTween.To(this, 0.15f, new TweenParms()
                .Prop(jumpHeightName, height)
                .Ease(EaseType.EaseOutCirc)
                .Loops(2, LoopType.Yoyo)
                .OnComplete(OnJumpComplete)
        );
    }

    /// <summary>
    /// Halves forward speed, slides away from the obstacle's side, lets PlayerController apply the
    /// sideways move, and queues a 0.2 lift and pushback for the next Update.
    /// </summary>
    public void Rebound(float obstacleCenter, float playerCenter, float indexDeviation, bool playSlideAnimation = true)
    {
        Velocity = new Vector3(Velocity.x, Velocity.y, Velocity.z / 2);
        if (playSlideAnimation)
        {
            _model.animation.Play(obstacleCenter > 0 ? "SlideLeft" : "SlideRight");
        }
        PlayerController.Instance.Rebound(obstacleCenter, playerCenter, indexDeviation);
        ReboundAdd();
    }
    
    private void ReboundAdd()
    {
        AddDeviation = 0.2f;
    }

    /// <summary>
    /// Adds the weapon if it is new and shows only the selected one; null hides them all. A firearm
    /// with an empty magazine reloads once its draw clip has had time to play.
    /// </summary>
    public void SetWeapon(Weapon weapon)
    {
        if (Weapons.Contains(weapon) == false && weapon != null)
        {
            AddWeapon(weapon);
        }
        var prevWeapon = Weapon;
        Weapon = weapon;
        foreach (Weapon w in Weapons)
        {
            w.gameObject.SetActive(w == Weapon);
        }
        if (weapon != null)
        {
            var delay = DrawWeapon(prevWeapon);
            if (Weapon.Magazine == 0 && Weapon is Firearms)
            {
                this.DelayedStart(Reload, delay);
            }
        }
    }

    public void RemoveWeapon(Weapon weapon)
    {
        // Matches by type rather than by instance. If the removed weapon was held, the most
        // powerful remaining one is equipped before the object is destroyed.
        Weapon target = Weapons.SingleOrDefault(w => w.GetType() == weapon.GetType());
        if (target != null)
        {
            Weapons.Remove(target);
            if (Weapon == target)
            {
                this.SetWeapon(Weapons.GetMostPowerful());
            }
            Destroy(target.gameObject);
        }
        else
        {
            Debug.LogWarning("No weapon found!");
        }
    }

    /// <summary>
    /// Throws on null and ignores a weapon whose name is already in the list. It keeps the list
    /// sorted, mounts the weapon at the container's origin and hides it until SetWeapon shows it.
    /// </summary>
    private void AddWeapon(Weapon weapon)
    {
        if (weapon == null)
        {
            throw new ArgumentNullException("weapon");
        }
        if (Weapons.All(w => w.name != weapon.name))
        {
            Weapons.Add(weapon);
            Weapons.Sort();
            weapon.transform.parent = WeaponContainer;
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.Euler(0, 0, 0);
            weapon.gameObject.SetActive(false);
        }
    }

    private void AddItem(GameObject item)
    {
        item.transform.parent = WeaponContainer;
        item.transform.localPosition = Vector3.zero;
        item.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
    
    public Transform WeaponContainer;

    public Transform LeftPalm;

    /// <summary>
    /// Stops the previous weapon's run loop, crossfades the draw clip and queues the new run loop.
    /// Returns the draw clip's length, which SetWeapon uses as the reload delay.
    /// </summary>
    public float DrawWeapon(Weapon prevWeapon)
    {
        if (prevWeapon is Shotgun)
        {
        	_model.animation.Stop("RunShotgunRun");
        }
        else if (prevWeapon is GrenadeLauncherM79 || prevWeapon is GrenadeLauncherRGP40)
        {
            _model.animation.Stop("RunGrenadeLauncherRun");
        }
        string clip = null;
        string clip2 = null;
        if (Weapon is Handgun)
        {
            clip = "RunHandgunGet(Put)";
        }
        else if (Weapon is Shotgun)
        {
            clip = "RunShotgunOut";
            clip2 = "RunShotgunRun";
        }
        else if (Weapon is GrenadeLauncherM79 || Weapon is GrenadeLauncherRGP40)
        {
            clip = "RunShotgunOut";
            clip2 = "RunGrenadeLauncherRun";
        }
        else if (Weapon is Machete)
        {
            clip = "RunShotgunOut";
        }
        _model.animation.CrossFade(clip);
        if (!string.IsNullOrEmpty(clip2))
        {
            _model.animation.CrossFadeQueued(clip2);
        }
        return _model.animation[clip].length;
    }

    /// <summary>
    /// Hides every weapon and mounts the item in the weapon slot.
    /// </summary>
    public void RunWithItem(GameObject item)
    {
        foreach (Weapon w in Weapons)
        {
            w.gameObject.SetActive(false);
        }
        AddItem(item);
        _model.PlayRunWithItem();
    }

    public void ThrowItem(GameObject item)
    {
        var rigidbody = item.GetComponentInChildren<Rigidbody>();

        // An item with a rigidbody becomes physical and is thrown with an impulse of 13 forward
        // and 1 up plus a random spin.
        if (rigidbody)
        {
            rigidbody.isKinematic = false;
            rigidbody.AddForce(0, 1, 13, ForceMode.Impulse);
            rigidbody.AddTorque(Random.onUnitSphere, ForceMode.Impulse);
        }
        // Parented to the place so the item stays on the road instead of moving with the player.
        item.transform.parent = Place.transform;
        _model.PlayThrowItem();
    }

    /// <summary>
    /// A magazine held in LeftPalm is loaded into an equipped RGP40 or disposed otherwise. An RGP40
    /// with no magazine of its own gets a newly built one.
    /// </summary>
    public void CheckForMagazine()
    {
        var magazine = LeftPalm.GetComponentInChildren<GrenadeLauncherRGP40Magazine>();

        var launcher = Weapon as GrenadeLauncherRGP40;

        if (magazine != null)
        {
            if (launcher != null)
            {
                launcher.SetNewMagazine(magazine);
                launcher.AttachMagazine();
            }
            else
            {
                magazine.Dispose();
            }
        }
        else
        {
            if (launcher != null)
            {
                if (launcher.GetComponentInChildren<GrenadeLauncherRGP40Magazine>() == null)
                {
                    launcher.SetNewMagazine(GrenadeLauncherRGP40Magazine.BuildMagazine());
                    launcher.AttachMagazine();
                }
            }
        }
    }

    public bool IsPlayerBody(Collider col)
    {
        // True when the collider sits on a direct child of the player, such as the Body capsule.
        return col.transform.parent.gameObject == this.gameObject;
    }
}
