/*
 * Drives the in-game overlay. It shows distance, ammunition, health and ruby counts, keeps one
 * button per weapon type, and animates pick-up icons, the crosshair and blade trails. A single
 * instance registers itself in Awake and wires button clicks to handlers that raise the
 * SelectWeapon, ReloadWeapon, RubyClicked and PauseButtonClicked events. SetWeapon, RemoveWeapon
 * and ClearWeapons keep the _weapons map of owned weapons in step with the visible buttons, and
 * UpdateLabels reads that map. Show starts a half-second label refresh and re-syncs button
 * visibility, while Hide stops the refresh and turns shooting off.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Holoville.HOTween;
using Holoville.HOTween.Core;

using UnityEngine;
using Random = UnityEngine.Random;

public class HUD : PanelWindow
{
    /// <summary>
    /// Ammo label text as magazine then rounds, so 12 and 48 give "12:48".
    /// </summary>
    private const string BulletsFormat = "{0}:{1}";
    private const string DistanceFormat = "{0}m";

    /// <summary>
    /// Show starts the coroutine by this name and Hide stops it by the same name, because Unity's
    /// string StopCoroutine only stops coroutines started through the string overload.
    /// </summary>
    private const string UpdateLabelCoroutineName = "UpdateLabelsCoroutine";

    /// <summary>
    /// Pool shared by every static and instance member here; pick-up icons and blade trails are
    /// taken from it and returned to it when their animation ends.
    /// </summary>
    protected static InstancesCache Cache = new InstancesCache("HUD");

    /// <summary>
    /// Local x positions of a weapon button when hidden and when shown; buttons slide between them
    /// horizontally and keep their y and z.
    /// </summary>
    private const int WeaponBtnHidePos = 200;
    private const int WeaponBtnShowPos = 40;

    private static readonly Vector3 WeaponBtnScale = Vector3.one * 0.75f;
    private static readonly Vector3 SelectedWeaponBtnScale = Vector3.one * 0.3f;

    private static readonly Color ActiveWeapon = Color.white;
    /// <summary>
    /// Dims the sprite and label of weapon buttons that are owned but not selected, to 55% alpha.
    /// </summary>
    private static readonly Color NonActiveWeapon = new Color(1, 1, 1, 0.55f);

    public UIImageButton DebugRun10000meters;

    public event Action<Weapon> SelectWeapon;
    public event Action<Weapon> ReloadWeapon;
    public event Action RubyClicked;
    public event Action PauseButtonClicked;

    public UILabel DistanceLabel;
    public UISprite PlayerIcon;
    public HealthBar HealthBar;
    public UIImageButton PauseImageBtn;
    public UILabel RubiesLabel;
    public UISprite RubiesIcon;
    public UIImageButton GetRubiesButton;

    public GameObject MacheteBtn;
    public GameObject HandgunBtn;
    public GameObject ShotgunBtn;
    public GameObject GrenadeLauncherBtn;
    public GameObject Crosshair;
    private UISprite _crossHairSprite;

    public Cacheable FirstAid;
    public Cacheable GrenadeLauncherBullets;
    public Cacheable GrenadeLauncherM79;
    public Cacheable GrenadeLauncherRGP40;
    public Cacheable Handgun;
    public Cacheable HandgunBullet;
    public Cacheable Ruby;
    public Cacheable Shotgun;
    public Cacheable ShotgunBullet;
    
    public static HUD Instance { get; private set; }
    public bool IsWeaponButtonsEnabled { get; set; }
    
    private Player _player;
    /// <summary>
    /// Maps each weapon the player currently owns to its button. It must stay in step with the
    /// shown buttons, since clicks, labels and Show all read it.
    /// </summary>
    private readonly Dictionary<Weapon, GameObject> _weapons = new Dictionary<Weapon, GameObject>();
    private Player Player
    {
        get
        {
            // Caches Player.Instance on first use; while it is still null the ?? keeps retrying on
            // later reads.
            return _player ?? (_player = Player.Instance);
        }
    }

    private void OnWeaponButtonClicked(GameObject button)
    {
        if(!IsWeaponButtonsEnabled) return;
        // Single throws unless exactly one owned weapon uses this button, so clicks only resolve
        // for buttons registered through SetWeapon.
        var weapon = _weapons.Single(w => w.Value == button).Key;
        // A second tap on the selected weapon asks for a reload and pulses the button: it scales
        // to 0.75 and back over two 0.2 second yoyo loops.
        if (_activeWeapon == weapon)
        {
            if (ReloadWeapon != null)
                ReloadWeapon(weapon);
            HOTween.To(button.transform, 0.2f, new TweenParms().Prop("localScale", WeaponBtnScale).Loops(2, LoopType.Yoyo));   
        }
        else
        {
            SetWeapon(weapon);
            Audio.PlayButtonClick();
            if (Instance.SelectWeapon != null)
                Instance.SelectWeapon(weapon);
        }
    }

    private void DoPauseButtonClicked()
    {
        if (PauseButtonClicked != null)
            PauseButtonClicked();
        Audio.PlayButtonClick();
        // After notifying listeners and playing the click sound, asks for a fullscreen ad tagged
        // "pause".
        AdsManager.ShowFullscreenAd("pause");
    }

    private void DoRubyClicked()
    {
        if (RubyClicked != null)
            RubyClicked();
    }

    public Transform BottomLeft
    {
        get;
        private set;
    }

    private bool _isPauseShow = true;
    public bool IsPauseShow
    {
        get
        {
            return _isPauseShow;
        }
        set
        {
            // The field is stored even when the button is missing, so Show can reapply it later
            // through this setter.
            _isPauseShow = value;
            if (PauseImageBtn != null)
            {
                NGUITools.SetActive(PauseImageBtn.gameObject, value);
            }
        }
    }

    private bool _isGetRubiesShow = true;
    public bool IsGetRubiesShow
    {
        get
        {
            return _isGetRubiesShow;
        }
        set
        {
            _isGetRubiesShow = value;
            if (GetRubiesButton != null)
            {
                NGUITools.SetActive(GetRubiesButton.gameObject, value);
            }
        }
    }
    
    private void Awake()
    {
        // Only one HUD may exist, because static helpers and event raising go through Instance.
        if (Instance == null)
            Instance = this;
        else
            throw new InvalidOperationException("HUD must be a singletone!");

        BottomLeft = transform.FindChildRecursively("AnchorBottomLeft");
        UIEventListener.Get(PauseImageBtn.gameObject).onClick += go => DoPauseButtonClicked();
        // Weapon type to button for every weapon the HUD supports. SetWeapon matches on the exact
        // runtime type, so a subclass of one of these keys does not find a button.
        _weaponButtons = new Dictionary<Type, GameObject>
                       {
                           {typeof (Machete), MacheteBtn},
                           {typeof (Handgun), HandgunBtn},
                           {typeof (Shotgun), ShotgunBtn},
                           {typeof (GrenadeLauncherRGP40), GrenadeLauncherBtn}
                       };
        UIEventListener.Get(MacheteBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(HandgunBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(ShotgunBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(GrenadeLauncherBtn).onClick += OnWeaponButtonClicked;
        UIEventListener.Get(GetRubiesButton.gameObject).onClick += go => DoRubyClicked();

        // The crosshair stays active but fully transparent until ShowCrosshair fades it in.
        NGUITools.SetActive(Crosshair, true);
        _crossHairSprite = Crosshair.GetComponentInChildren<UISprite>();
        _crossHairSprite.alpha = 0.0f;
        IsWeaponButtonsEnabled = true;
        
        // Compares the screen size as text, so only a 720 by 720 screen applies the square-screen
        // layout.
        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
        }
    }

    private void DebugRun10000metersOnClick(GameObject go)
    {
        // Debug run: adds the target 10000 m beyond the current distance, triples game speed and
        // turns on god mode until the block-enter handler sees the target passed.
        BlockBase.Enter += DebugCheck10000mBlockBaseOnEnter;
        _DesiredDistance = Player.Distance + 10000;

        Time.timeScale = 3;
        Constants.IsGodMode = true;
    }

    private float _DesiredDistance;
    private void DebugCheck10000mBlockBaseOnEnter(BlockBase blockBase, Mobility mobility)
    {
        // Checked each time a block is entered; once past the target it unsubscribes itself and
        // restores normal speed and mortality.
        if (global::Player.Instance.Distance > _DesiredDistance)
        {
            BlockBase.Enter -= DebugCheck10000mBlockBaseOnEnter;
            Time.timeScale = 1;
            Constants.IsGodMode = false;
        }
    }

    public enum Command
    {
        Resume,
        Replay,
        MainMenu,
        SkipSaveMe,
        BuyRubies,
    }

    private Weapon _activeWeapon;

    private Dictionary<Type, GameObject> _weaponButtons;

    private IEnumerator UpdateLabelsCoroutine()
    {
        while (true)
        {
            UpdateLabels();
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Skips everything while no player is available. Ammo labels are refreshed only for owned
    /// weapons, by finding each button's "Label" child.
    /// </summary>
    public void UpdateLabels()
    {
        if (Player != null)
        {
            DistanceLabel.text = string.Format(DistanceFormat, (int)Player.Distance);
            
            foreach (var weapon in _weapons)
            {
                var label = weapon.Value.transform.FindChild("Label").GetComponent<UILabel>();
                if (label != null)
                    label.text = string.Format(BulletsFormat, weapon.Key.Magazine, weapon.Key.Rounds);
            }

            // The float cast keeps the ratio fractional, so 30 of 100 health gives 0.3 and a
            // yellow bar.
            HealthBar.SetHealthAmount((float) Player.Health / Player.MaxHealth);
            RubiesLabel.text = Player.Ruby.ToString();
        }
    }
    
    public void AnimatePickUp(PickUp pickUp, float time = 0.5f)
    {
        // Picks the icon prefab and its flight target from the pick-up's type. Weapons and their
        // ammunition share the same button as target.
        Cacheable what = null;
        var where = new Vector3();
        if (pickUp is HandgunBullets)
        {
            what = Cache.Get<Cacheable>(Instance.HandgunBullet);
            where = Instance.HandgunBtn.transform.position;
        }
        else if (pickUp is ShotgunBullets)
        {
            what = Cache.Get<Cacheable>(Instance.ShotgunBullet);
            where = Instance.ShotgunBtn.transform.position;
        }
        else if (pickUp is GrenadeLauncherBullets)
        {
            what = Cache.Get<Cacheable>(Instance.GrenadeLauncherBullets);
            where = Instance.GrenadeLauncherBtn.transform.position;
        }
        else if (pickUp is Ruby)
        {
            what = Cache.Get<Cacheable>(Instance.Ruby);
            where = Instance.RubiesIcon.transform.position;
        }
        else if (pickUp is AidKit)
        {
            what = Cache.Get<Cacheable>(Instance.FirstAid);
            where = Instance.PlayerIcon.transform.position;
        }
        else if (pickUp is ShotgunPickup)
        {
            what = Cache.Get<Cacheable>(Instance.Shotgun);
            where = Instance.ShotgunBtn.transform.position;
        }

        else if (pickUp is HandgunPickup)
        {
            what = Cache.Get<Cacheable>(Instance.Handgun);
            where = Instance.HandgunBtn.transform.position;
        }

        else if (pickUp is GrenadeLauncherM79Pickup)
        {
            what = Cache.Get<Cacheable>(Instance.GrenadeLauncherM79);
            where = Instance.GrenadeLauncherBtn.transform.position;
        }

        else if (pickUp is GrenadeLauncherRGP40Pickup)
        {
            what = Cache.Get<Cacheable>(Instance.GrenadeLauncherRGP40);
            where = Instance.GrenadeLauncherBtn.transform.position;
        }
        // Any pick-up type not listed above ends here.
        if (what == null)
            throw new InvalidOperationException("Wrong pick up");
        // The icon is visible only when the HUD object itself is active, so no icon shows while
        // the HUD is hidden.
        what.Enabled = NGUITools.GetActive(gameObject);
        what.transform.parent = transform;
        // Projects the pick-up from the main camera's viewport into the UI camera's world at depth
        // 0, so the icon starts over the pick-up on screen.
        var viewportPos = Camera.main.WorldToViewportPoint(pickUp.transform.position);
        what.transform.position = GameUI.Camera.ViewportToWorldPoint(new Vector3(viewportPos.x, viewportPos.y, 0));
        // The icon eases to its target over the given time and then goes back to the pool.
        HOTween.To(what.transform, time, new TweenParms().Prop("position", where).OnComplete(() => Cache.Put(what)).Ease(EaseType.EaseInOutQuad));
    }
    
    public void ShowCrosshair(Vector2 viewPort)
    {
        var mousePosition = UICamera.mainCamera.ViewportToScreenPoint(viewPort);
        // Converts the viewport point to screen pixels and scales them to a 480-unit-high UI; on a
        // 960 pixel screen, (200, 400) becomes (100, 200).
        var newPosition = mousePosition*(480f/Screen.height);
        if (OptionsStorage.IsCustomCrosshair)
        {
            // Enum names are used directly as sprite names, so the CrosshairType members must
            // match sprites in the atlas.
            _crossHairSprite.spriteName = OptionsStorage.CrosshairType.ToString();
        }
        else
        {
            if (_activeWeapon is GrenadeLauncherRGP40)
            {
                _crossHairSprite.spriteName = CrosshairType.WaterRipples2Circle.ToString();
            }
            else
            {
                _crossHairSprite.spriteName = CrosshairType.Crosshair2.ToString();
            }
        }
        Crosshair.transform.localPosition = newPosition;
        _crossHairSprite.alpha = 1;
        Crosshair.transform.localScale = Vector3.one;
        // Running tweens are killed before restarting, so repeated shots start again from full
        // opacity and normal size and then fade and grow to 1.5 over half a second.
        HOTween.Kill(_crossHairSprite);
        HOTween.Kill(Crosshair.transform);
        HOTween.To(_crossHairSprite, 0.5f, "alpha", 0);
        HOTween.To(Crosshair.transform, 0.5f, "localScale", Vector3.one*1.5f);
    }

    public void SetWeapon(Weapon weapon)
    {
        // Selecting the current weapon again changes nothing.
        if (weapon == Instance._activeWeapon)
            return;
        // The first time a weapon is selected, its button is registered and slides in from x 200
        // to x 40 over 0.3 seconds.
        if (!_weapons.ContainsKey(weapon))
        {
            var button = Instance._weaponButtons.Single(w => w.Key == weapon.GetType()).Value;
            Instance._weapons.Add(weapon, button);
            NGUITools.SetActive(button, true);
            // Анимация появления кнопки
            var posFrom = new Vector3(WeaponBtnHidePos, button.gameObject.transform.localPosition.y,
                                      button.gameObject.transform.localPosition.z);
            var posTo = new Vector3(WeaponBtnShowPos, button.gameObject.transform.localPosition.y,
                                    button.gameObject.transform.localPosition.z);
            button.gameObject.transform.localPosition = posFrom;
            HOTween.To(button.transform, 0.3f, "localPosition", posTo);
        }

        // Every other owned button is dimmed before the selected one is set to full white.
        foreach (var otherWeaponBtn in
                 Instance._weapons.Where(w => w.Key != weapon).Select(w => w.Value))
        {
            HOTween.Kill("ActiveWeaponBtn");
            otherWeaponBtn.transform.FindChild("Weapon").GetComponent<UISprite>().color = NonActiveWeapon;
            otherWeaponBtn.transform.FindChild("Label").GetComponent<UILabel>().color = NonActiveWeapon;
        }
        var activeWpBtn = Instance._weapons.Single(w => weapon == w.Key).Value;
        activeWpBtn.transform.FindChild("Weapon").GetComponent<UISprite>().color = ActiveWeapon;
        activeWpBtn.transform.FindChild("Label").GetComponent<UILabel>().color = ActiveWeapon;
        Instance._activeWeapon = weapon;
    }

    public void ClearWeapons()
    {
        // Hides every owned button and forgets all weapons, so the next SetWeapon registers and
        // slides in buttons again.
        foreach (var weapon in Instance._weapons)
        {
            SwitchWeaponButton(weapon.Value, false);
        }
        Instance._weapons.Clear();
        Instance._activeWeapon = null;
    }

    private static void SwitchWeaponButton(GameObject weaponBtn, bool state)
    {
        var originPos = weaponBtn.transform.localPosition;
        // Snaps straight to the shown or hidden x without a tween, then sets the button active or
        // inactive.
        weaponBtn.transform.localPosition = new Vector3(state ? WeaponBtnShowPos : WeaponBtnHidePos, originPos.y, originPos.z);
        NGUITools.SetActive(weaponBtn, state);
    }

    public static Vector2 PlayerScreenProjection
    {
        get
        {
            // The screen point's depth is lost when the Vector3 is converted to Vector2.
            return Camera.main.WorldToScreenPoint(Player.Instance.transform.position);
        }
    }

    public static void ShowBladeTrail(Vector2 from, Vector2 to)
    {
        // The trail is taken from the pool and placed under the bottom-left anchor at local z -1;
        // the coroutine returns it to the pool.
        var trail = Cache.Get<BladeTrail>(CommonResources.Instance.BladeTrail);
        trail.Enabled = true;
        trail.transform.parent = Instance.BottomLeft;
        trail.transform.localPosition = new Vector3(0, 0, -1);
        trail.transform.localScale = Vector3.one;
        Instance.StartCoroutine(BladeTrailCoroutine(trail, from, to));
    }

    private static IEnumerator BladeTrailCoroutine(BladeTrail trail, Vector2 from, Vector2 to)
    {
        var line = trail.Line;
        // Same 480-unit scaling as the crosshair, so screen-pixel inputs match the UI's
        // coordinates.
        from *= 480f/Screen.height;
        to *= 480f/Screen.height;
        line.SetPosition(0, from);
        // The end point grows from start to target in about a sixth of a second, then the line
        // fades to transparent in about half a second.
        for (float i = 0; i < 1; i += Time.deltaTime * 6)
        {
            line.SetPosition(1, Vector2.Lerp(from, to, i));
            yield return null;
        }
        for (float i = 0; i < 1; i += Time.deltaTime * 2)
        {
            var color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), i);
            line.SetColors(color, color);
            yield return null;
        }
        Cache.Put(trail);
    }

	public override void Show (float time = 0.5f)
    {
		base.Show (time);
		if (OptionsStorage.ShowAds)
		{
			AdsManager.ShowBannerAd(string.Empty);
		}
        StartCoroutine(UpdateLabelCoroutineName);
        this.DelayedStart(() =>
                              {
                                  // Reassigning the property runs its setter again, so the pause
                                  // button's active state matches the stored flag.
                                  IsPauseShow = IsPauseShow;
                                  // All four buttons are hidden first and only owned ones shown,
                                  // so buttons of weapons no longer owned stay hidden.
                                  foreach (var weaponBtn in _weaponButtons.Values)
                                  {
                                      SwitchWeaponButton(weaponBtn, false);
                                  }
                                  foreach (var playerWeaponBtn in _weapons.Values)
                                  {
                                      SwitchWeaponButton(playerWeaponBtn, true);
                                  }
                              }, 0.1f);

        // Shooting is enabled only after a short delay, later than the button re-sync.
        this.DelayedStart(() =>
                              {
                                  OptionsStorage.IsCanShoot = true;
                              }, 0.3f);
	}
    
    public override void Hide(float time = 0.5f)
    {
        // Turns shooting off and stops the label refresh before the hide transition starts.
        OptionsStorage.IsCanShoot = false;
        StopCoroutine(UpdateLabelCoroutineName);

        // Destroys descendants found under the name BladeTrail, so trails in mid-animation do not
        // stay on screen.
        var bladeTrail = transform.FindChildsRecursively("BladeTrail");
        foreach (var foundTransform in bladeTrail)
        {
            Destroy(foundTransform.gameObject);
        }

        base.Hide(time);
    }

    public void RemoveWeapon(Weapon weapon)
    {
        // The dictionary indexer throws if the weapon is not owned.
        var btn = _weapons[weapon];
        SwitchWeaponButton(btn, false);
        _weapons.Remove(weapon);
    }

    public enum CrosshairType
    {
        Crosshair,
        Crosshair2,
        WaterRipples1Circle,
        WaterRipples2Circle,
        WaterRipples3Circle,
    }
}
