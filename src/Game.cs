/*
 * Runs one play session of an endless runner. It routes gameplay events (hits, traps, kills,
 * pickups, swipes, taps, weapon and reload animation events) into changes to the player's health,
 * weapons, statistics and the on-screen effects. Handlers on static events are added in Awake and
 * removed in OnDestroy, and HUD and dialog handlers are added in Start. A run starts in Init,
 * which may play the intro movie first, then Init2 and a scripted opening in BeginScene. Pause,
 * replay, game over and exit-to-menu all freeze or restore Time.timeScale through the shared
 * TimeScale value, and WriteStatistics stores run totals without counting any gain twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class Game : MonoBehaviour
{
    public CommonResources Common;
    public LevelResources Level;
    /// <summary>
    /// Length of the training stretch at the start of a tutorial run. It is subtracted from the
    /// reported Distance and bounds IsPostTutorialRun.
    /// </summary>
    private const int TrainingRunDistance = 1100;
    public static bool IsTutorialRun;
    /// <summary>
    /// Set in Init2 when the tutorial option is on and cleared in TutorialOnStop. It switches
    /// Distance to the offset form.
    /// </summary>
    private static bool _isPostTutorialRun;

    /// <summary>
    /// Raised only through DoReplaying, and only when at least one handler is attached.
    /// </summary>
    public static event Action Replaying;

    /// <summary>
    /// The speed that every resume path writes back to Time.timeScale. Awake sets it to 1.
    /// </summary>
    public static float TimeScale { get; set; }
    /// <summary>
    /// A tiny positive value is used instead of zero. TutorialOnSkip checks for it with
    /// Mathf.Approximately to tell whether the game was already paused.
    /// </summary>
    public const float PauseTimeScale = 0.0000001f;

    private Player _player;
    private RoadController _roadController;
    private GameObject _sliceTrail;
    private int _killsCount;
    private int _killsCountWithMachete;
    private int _rubiesCollected;
    /// <summary>
    /// The distance, kills and rubies already added to the lifetime totals. WriteStatistics adds
    /// only the difference since the last write.
    /// </summary>
    private float _distanceWritten;
    private int _killsWritten;
    private int _rubiesWritten;
    /// <summary>
    /// Static, so it outlives a scene load. MainMenuExitConfirmation resets it before leaving, or
    /// the next session's first pause would skip WriteStatistics.
    /// </summary>
    private static bool isPauseOnRunned;
    /// <summary>
    /// Remembers whether the game was paused when Skip was pressed, so that answering NO does not
    /// unpause it.
    /// </summary>
    private bool _pressedSkipOnPause;
    /// <summary>
    /// Hit counts per cause for the "Death Statistics" event. Init2 gives every cause an entry,
    /// because the handlers use ++ on the indexer and that throws for a missing key.
    /// </summary>
    private readonly Dictionary<Constants.Flurry.DeathStatisticsCause, int> DamageSource = new Dictionary<Constants.Flurry.DeathStatisticsCause, int>();


    /// <summary>
    /// True only while a tutorial run is still inside its first TrainingRunDistance units. It is
    /// false once TutorialOnStop clears the flag.
    /// </summary>
    public static bool IsPostTutorialRun
    {
        get
        {
            if (_isPostTutorialRun)
            {
                if (Player.Instance.Distance < TrainingRunDistance)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Distance excluding the training stretch. In a tutorial run a raw 1500 reports 400 and a raw
    /// 800 reports 0 because of the clamp. Outside a tutorial run the raw value is returned.
    /// </summary>
    public static float Distance
    {
        get { return _isPostTutorialRun ? Mathf.Max(Player.Instance.Distance - TrainingRunDistance, 0) : Player.Instance.Distance; }
    }

    /// <summary>
    /// Handlers go on static events, so each one added here must be removed in OnDestroy. Otherwise
    /// the events keep invoking this destroyed component.
    /// </summary>
    void Awake()
    {
        Application.targetFrameRate = OptionsStorage.FPS;
        TimeScale = 1f;
        // Taken from the scene once. Init2, Dispose and the player's first block all rely on this
        // instance.
        _roadController = (RoadController)FindObjectOfType(typeof(RoadController));
        Obstacle.Hit += ObstacleOnHit;
        ObstacleBlock.Trap += ObstacleBlockOnTrap;
        Mobility.Contact += MobilityOnContact;
        Enemy.Attacked += EnemyOnAttacked;
        Enemy.Died += EnemyOnDied;
        Fork.WrongTurn += ForkOnWrongTurn;
        PickUp.Collect += PickUpOnCollect;
        PlayerController.Swipe += PlayerControllerOnSwipe;
        PlayerController.Shot += PlayerControllerOnShot;
        PlayerController.Shift += PlayerControllerOnShift;
        PlayerController.PlayerSelect += PlayerControllerOnPlayerSelect;
        Player.Died += PlayerOnDied;
        PlayerModelController.LegOnGround += PlayerModelControllerOnLegOnGround;
        PlayerModelController.DetachMagazine += PlayerModelControllerOnDetachMagazine;
        PlayerModelController.ThrowMagazine += PlayerModelControllerOnThrowMagazine;
        PlayerModelController.GetMagazine += PlayerModelControllerOnGetMagazine;
        PlayerModelController.AttachMagazine += PlayerModelControllerOnAttachMagazine;
        PlayerModelController.Shot += PlayerModelControllerOnShot;
        Weapon.MagazineEmptied += WeaponOnMagazineEmptied;
        Weapon.OutOfRounds += WeaponOnOutOfRounds;
        Weapon.Hit += WeaponOnHit;
    }

    /// <summary>
    /// Switches the player between running and stopped on each PlayerSelect event.
    /// </summary>
    private void PlayerControllerOnPlayerSelect()
    {
        if (_player.isRunning)
            _player.Stop();
        else
            _player.Run();
    }

    /// <summary>
    /// Removes every static handler added in Awake, in matching pairs.
    /// </summary>
    void OnDestroy()
    {
        ObstacleBlock.Trap -= ObstacleBlockOnTrap;
        Obstacle.Hit -= ObstacleOnHit;
        Mobility.Contact -= MobilityOnContact;
        Enemy.Attacked -= EnemyOnAttacked;
        Enemy.Died -= EnemyOnDied;
        Fork.WrongTurn -= ForkOnWrongTurn;
        PickUp.Collect -= PickUpOnCollect;
        PlayerController.Swipe -= PlayerControllerOnSwipe;
        PlayerController.Shot -= PlayerControllerOnShot;
        PlayerController.Shift -= PlayerControllerOnShift;
        PlayerController.PlayerSelect -= PlayerControllerOnPlayerSelect;
        Player.Died -= PlayerOnDied;
        PlayerModelController.LegOnGround -= PlayerModelControllerOnLegOnGround;
        PlayerModelController.DetachMagazine -= PlayerModelControllerOnDetachMagazine;
        PlayerModelController.ThrowMagazine -= PlayerModelControllerOnThrowMagazine;
        PlayerModelController.GetMagazine -= PlayerModelControllerOnGetMagazine;
        PlayerModelController.AttachMagazine -= PlayerModelControllerOnAttachMagazine;
        PlayerModelController.Shot -= PlayerModelControllerOnShot;
        Weapon.MagazineEmptied -= WeaponOnMagazineEmptied;
        Weapon.OutOfRounds -= WeaponOnOutOfRounds;
        Weapon.Hit -= WeaponOnHit;
    }

    /// <summary>
    /// The player stays disabled until Init2 enables it, so nothing moves while the intro movie or
    /// setup runs.
    /// </summary>
    void Start()
    {
        _player = Player.Instance;
        _player.Enabled = false;
        GameUI.ShowBackground(0);
        var hud = GameUI.HUD;
        hud.PauseButtonClicked += PauseOn;
        hud.SelectWeapon += HudOnSelectWeapon;
        hud.ReloadWeapon += HudOnReloadWeapon;
        hud.RubyClicked += HudOnRubyClicked;
        GameUI.PauseDialog.PauseClosed += HUDOnPauseClosed;
        GameUI.GameOverDialog.ButtonClicked += GameOverOnClosed;
        // Init2 runs after the intro movie ends. Init calls it directly when no movie is shown.
        GameUI.IntroMovie.MovieEnded += delegate
                                       {
                                           GameUI.IntroMovie.Hide(0.5f);
                                           Init2();
                                       };
        Init();
        Flurry.StartSession();
    }

    /// <summary>
    /// Auto-pauses only when the HUD is up, no tutorial is showing and deathmode is off. The
    /// distance event is logged in every case.
    /// </summary>
    void OnApplicationPause()
    {
        if (GameUI.HUD.IsVisible && !GameUI.Tutorial.IsShow && !OptionsStorage.Deathmode)
            PauseOn();

        Flurry.LogEventWithParameters("Distance Run", new Dictionary<string, string>(2)
                                                      {
                                                              {"Distance", Distance.ToString()},
                                                              {"Cause", Constants.Flurry.DistanceRunParam.Appbackground.ToString()}
                                                      });
    }

    void OnApplicationQuit()
    {
        Flurry.EndSession();
    }

    /// <summary>
    /// Up swipes jump and down swipes crouch. Left and right swipes are ignored here, because lane
    /// movement arrives through Shift.
    /// </summary>
    private void PlayerControllerOnSwipe(FingerGestures.SwipeDirection swipeDirection)
    {
        if (swipeDirection == FingerGestures.SwipeDirection.Up)
            _player.Jump();
        else if (swipeDirection == FingerGestures.SwipeDirection.Down)
            _player.Crouch();
    }

    /// <summary>
    /// Ignored during the tutorial or while the weapon info table is open, because both of those
    /// manage time scale and input themselves.
    /// </summary>
    private void HudOnRubyClicked()
    {
        if (GameUI.Tutorial.IsShow)
            return;

        if (GameUI.WeaponInfoTable.gameObject.activeSelf)
            return;

        Time.timeScale = PauseTimeScale;
        GameUI.ShowBackground();
        Audio.StopSounds();
        PlayerController.Instance.Enabled = false;
        GameUI.HUD.Hide();
        GameUI.MessageBox.Show2Button("Would you like to get more Rubies?", "YES", "NO");
        // Added after the box is shown and removed first in the handler, so each question gets
        // exactly one answer.
        GameUI.MessageBox.Clicked += HUDOnRubyConfirmationClicked;
    }

    /// <summary>
    /// YES opens the in-app store and leaves the game frozen until InAppStoreOnClosed. Any other
    /// answer restores time, HUD and input at once.
    /// </summary>
    private void HUDOnRubyConfirmationClicked(string result)
    {
        GameUI.MessageBox.Clicked -= HUDOnRubyConfirmationClicked;
        GameUI.MessageBox.Hide();

        if (result == "YES")
        {
            GameUI.StoreWindow.InAppStore.Show();
            GameUI.StoreWindow.InAppStore.Closed += InAppStoreOnClosed;

            Flurry.LogEventWithParameters("InApp clicked", new Dictionary<string, string>(1)
                                                           {
                                                                   {"Source", Constants.Flurry.InAppClickSourceParam.HUD.ToString()}
                                                           });
        }
        else
        {
            Time.timeScale = TimeScale;
            GameUI.HideBackground(0);
            GameUI.HUD.Show();
            PlayerController.Instance.Enabled = true;
        }
    }

    /// <summary>
    /// Removes itself, then undoes the freeze that HudOnRubyClicked set up.
    /// </summary>
    private void InAppStoreOnClosed(InAppStoreWindow inAppStoreWindow)
    {
        GameUI.StoreWindow.InAppStore.Closed -= InAppStoreOnClosed;
        Time.timeScale = TimeScale;
        GameUI.StoreWindow.InAppStore.Hide();
        GameUI.HideBackground(0);
        GameUI.HUD.Show();
        PlayerController.Instance.Enabled = true;
    }

    /// <summary>
    /// A tap with a firearm whose magazine is empty does nothing: no crosshair and no attack. The
    /// reload is expected from WeaponOnMagazineEmptied instead. Non-firearm weapons attack without
    /// a crosshair.
    /// </summary>
    private void PlayerControllerOnShot(Vector2 position)
    {
        if (_player.Weapon is Firearms)
        {
            if (_player.Weapon.Magazine == 0)
                return;

            // The crosshair is placed in viewport coordinates, from 0 to 1 across the screen.
            GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));
        }

        _player.Attack(position);
    }

    private void PlayerModelControllerOnLegOnGround()
    {
        Audio.PlayRandomStep();
    }

    /// <summary>
    /// The four magazine handlers below run on animation events from PlayerModelController. Each
    /// acts only when the current weapon is a GrenadeLauncherRGP40, and any other weapon ignores
    /// them.
    /// </summary>
    private void PlayerModelControllerOnDetachMagazine()
    {
        var RGP40 = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (RGP40 != null)
            RGP40.DetachMagazine(Player.Instance.LeftPalm);
    }

    private void PlayerModelControllerOnThrowMagazine()
    {
        var RGP40 = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (RGP40 != null)
            RGP40.ThrowMagazine();
    }

    private void PlayerModelControllerOnGetMagazine()
    {
        var RGP40 = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (RGP40 != null)
        {
            // The replacement magazine is built in the player's left palm, so the animation can
            // carry it to the weapon before AttachMagazine.
            var newMagazine = GrenadeLauncherRGP40Magazine.BuildMagazine(Player.Instance.LeftPalm);
            RGP40.SetNewMagazine(newMagazine);
        }
    }

    private void PlayerModelControllerOnAttachMagazine()
    {
        var RGP40 = Player.Instance.Weapon as GrenadeLauncherRGP40;
        if (RGP40 != null)
            RGP40.AttachMagazine();
    }

    /// <summary>
    /// Attack in PlayerControllerOnShot starts the attack. The shot itself comes here from the
    /// model's Shot event.
    /// </summary>
    private void PlayerModelControllerOnShot()
    {
        _player.Shoot();
    }

    /// <summary>
    /// Achievement flags are only ever set, never cleared. For example, 55 machete kills unlock the
    /// 10 and 50 machete awards but not the 100 one. The distance awards use the raw player
    /// distance, not the tutorial-adjusted Distance.
    /// </summary>
    private void PlayerOnDied()
    {
        if (!OptionsStorage.Kill100EnemyUnlocked && _killsCount >= 100)
            OptionsStorage.Kill100EnemyUnlocked = true;
        if (!OptionsStorage.Kill10EnemyMacheteUnlocked && _killsCountWithMachete >= 10)
            OptionsStorage.Kill10EnemyMacheteUnlocked = true;
        if (!OptionsStorage.Kill50EnemyMacheteUnlocked && _killsCountWithMachete >= 50)
            OptionsStorage.Kill50EnemyMacheteUnlocked = true;
        if (!OptionsStorage.Kill100EnemyMacheteUnlocked && _killsCountWithMachete >= 100)
            OptionsStorage.Kill100EnemyMacheteUnlocked = true;
        if (!OptionsStorage.Run10000Unlocked && _player.Distance >= 10000)
            OptionsStorage.Run10000Unlocked = true;
        if (!OptionsStorage.Run25000Unlocked && _player.Distance >= 25000)
            OptionsStorage.Run25000Unlocked = true;
        if (!OptionsStorage.ShotgunFoundUnlocked && _player.Weapons.OfType<Shotgun>().Any())
            OptionsStorage.ShotgunFoundUnlocked = true;
        if (!OptionsStorage.GrenadeLauncherFoundUnlocked && _player.Weapons.OfType<GrenadeLauncherRGP40>().Any())
            OptionsStorage.GrenadeLauncherFoundUnlocked = true;

        PlayerController.Instance.Enabled = false;
        GameUI.HUD.Hide(1);
        // The dialog shows the raw player distance, while the Flurry event below uses the
        // tutorial-adjusted Distance.
        GameUI.GameOverDialog.Show(Player.Instance.Distance, Player.Instance.Ruby, _killsCount, Constants.GetReasonOfDeath(Player.Instance.LastAttacker));

        // Each cause becomes one string parameter, and one more "Distance" key is added.
        var data = new Dictionary<string, string>(DamageSource.Count);
        foreach (var causeHits in DamageSource)
            data[causeHits.Key.ToString()] = causeHits.Value.ToString();
        data["Distance"] = Distance.ToString();

        Flurry.LogEventWithParameters("Death Statistics", data);

        // Called before deactivating the player, so the final distance is still readable.
        WriteStatistics();
        _player.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any wrong turn re-enables the accelerometer. Turns into a RiverIn block cost no health.
    /// Every other block costs 10 health with FallPit as the cause, and only PitFork is counted in
    /// the Pit statistic.
    /// </summary>
    private void ForkOnWrongTurn(BlockBase blockBase, Place place)
    {
        PlayerController.Instance.IsAccelerometerEnabled = true;
        if (!(blockBase is RiverIn))
        {
            _player.LastAttacker = Constants.ReasonOfDeath.FallPit;
            _player.HealthDecrease(10);
            Audio.PlayPainSound();
        }
        if (blockBase is PitFork)
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Pit];
    }

    /// <summary>
    /// Boulders and obstacles are destroyed only by the grenade launcher, so other weapons hit them
    /// without effect. Every other target dies from any weapon hit.
    /// </summary>
    private void WeaponOnHit(IHittable target, Weapon weapon)
    {
        if (target is Boulder || target is Obstacle)
        {
            if (weapon is GrenadeLauncherRGP40)
                target.Die(weapon);
        }
        else
            target.Die(weapon);
    }

    /// <summary>
    /// Reloads automatically when the magazine runs dry, so no tap is needed.
    /// </summary>
    private void WeaponOnMagazineEmptied()
    {
        Player.Instance.Reload();
    }

    /// <summary>
    /// Falls back to the best weapon that can still be used.
    /// </summary>
    private void WeaponOnOutOfRounds()
    {
        SelectWeapon(_player.Weapons.GetMostPowerful());
    }

    /// <summary>
    /// A rolling Boulder kills any People entity it touches.
    /// </summary>
    private void MobilityOnContact(Mobility sender, Entity entity)
    {
        if (sender is Boulder && entity is People)
            ((People)entity).Die();
    }

    /// <summary>
    /// Skipped while input is disabled, such as during the opening scene, a pause or after death.
    /// An obstacle that is neither Threshold nor Overhang only re-enables the accelerometer.
    /// </summary>
    private void ObstacleBlockOnTrap(ObstacleBlock obstacle)
    {
        if (!PlayerController.Instance.Enabled)
            return;
        if (obstacle is Threshold)
        {
            _player.LastAttacker = Constants.ReasonOfDeath.HitGroundBarricades;
            _player.Stumble();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.HitTreshold);
            Audio.PlayPainSound();

            // Blood starts half a unit above the feet and sprays upward, matching a trip at ground
            // level.
            var location = new Ray(_player.transform.position + _player.transform.up * 0.5f, _player.transform.up);
            VisualizeDamage(location);

            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Threshold];
        }
        else if (obstacle is Overhang)
        {
            _player.LastAttacker = Constants.ReasonOfDeath.HitRockShed;
            _player.HitOverhang();
            Audio.PlaySoundAudioClip(AudioContainer.Instance.Hit);
            Audio.PlayPainSound();

            // The Overhang hit is drawn two units up, at head height, and sprays backward against
            // the running direction.
            var location = new Ray(_player.transform.position + _player.transform.up * 2f, -_player.transform.forward);
            VisualizeDamage(location);

            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Overhang];
        }
        PlayerController.Instance.IsAccelerometerEnabled = true;
    }

    /// <summary>
    /// Obstacles are told apart by GameObject name, so renaming a prefab changes how it is handled.
    /// Trunk and the two cliffs are overhead hits. Everything else is a frontal hit with damage and
    /// a rebound.
    /// </summary>
    private void ObstacleOnHit(Obstacle obstacle)
    {
        if (!PlayerController.Instance.Enabled)
            return;
        if (obstacle.name == "Trunk" || obstacle.name == "OverhangCliff1" || obstacle.name == "OverhangCliff2")
        {
            // Only Trunk counts as wood. OverhangCliff2 uses the high overhang reaction, while
            // Trunk and OverhangCliff1 use the middle one.
            _player.LastAttacker = obstacle.name == "Trunk" ? Constants.ReasonOfDeath.HitWoodShed : Constants.ReasonOfDeath.HitRockShed;
            _player.HitOverhang(obstacle.name == "OverhangCliff2" ? Constants.HitOverhangHigh : Constants.HitOverhangMiddle);
            Audio.PlaySoundAudioClip(AudioContainer.Instance.Hit);
            Audio.PlayPainSound();

            var location = new Ray(_player.transform.position + _player.transform.up * 2f, -_player.transform.forward);
            VisualizeDamage(location);
        }
        else
        {
            // Names not listed here keep the LastAttacker value from the previous hit.
            switch (obstacle.name)
            {
                case "Trolley":
                case "FallTrolley":
                case "FallTrolley2":
                    _player.LastAttacker = Constants.ReasonOfDeath.HitTrolley;
                    break;
                case "RiverStone1":
                case "RiverStone2":
                case "RoadStone1":
                case "RoadStone2":
                case "RoadStone3":
                    _player.LastAttacker = Constants.ReasonOfDeath.HitRock;
                    break;
            }

            // The name and lateral position of the last obstacle are stored on the player for its
            // own use.
            Player.Instance.lastObstacleName = obstacle.name;
            Player.Instance.lastObstacle = obstacle.transform.localPosition.x;

            _player.HealthDecrease(10);
            Audio.PlaySoundAudioClip(AudioContainer.Instance.HitTreshold);
            Audio.PlayPainSound();
            var location = new Ray(_player.transform.position + _player.transform.up * 0.5f, _player.transform.up);
            VisualizeDamage(location);

            // Sideways push for Rebound, set by obstacle type and by whether the obstacle is in
            // the middle lane. For example, a Trolley at x = 0.5 is inside (-1, 1) and gives 0.6,
            // while one at x = 2 gives 2. Unlisted names get 0.2.
            float reboundOffset = 0;
            switch (obstacle.name)
            {
                case "Trolley":
                    if (obstacle.transform.localPosition.x > -1 && obstacle.transform.localPosition.x < 1)
                        reboundOffset = 0.6f;
                    else
                        reboundOffset = 2f;
                    break;
                case "FallTrolley":
                    reboundOffset = -0.05f;
                    break;
                case "RiverStone1":
                case "RiverStone2":
                    reboundOffset = 0.05f;
                    break;
                case "FallTrolley2":
                    reboundOffset = 0.3f;
                    break;
                case "RoadStone1":
                    if (obstacle.transform.localPosition.x > -1 && obstacle.transform.localPosition.x < 1)
                        reboundOffset = 1f;
                    else
                        reboundOffset = 0.5f;
                    break;
                case "RoadStone2":
                case "RoadStone3":
                    if (obstacle.transform.localPosition.x > -1 && obstacle.transform.localPosition.x < 1)
                        reboundOffset = 1.1f;
                    else
                        reboundOffset = 0.6f;
                    break;
                default:
                    reboundOffset = 0.2f;
                    break;
            }

            // No rebound when the hit was fatal. The last argument is false only for RiverStone
            // obstacles.
            if (_player.Health > 0)
                _player.Rebound(obstacle.transform.localPosition.x, _player.transform.localPosition.x, reboundOffset, !(obstacle is RiverStone));
        }
        PlayerController.Instance.IsAccelerometerEnabled = true;
    }

    /// <summary>
    /// Ignored while input is disabled. Enemy types not listed still deal 10 damage but keep the
    /// previous LastAttacker.
    /// </summary>
    private void EnemyOnAttacked(Enemy enemy)
    {
        if (!PlayerController.Instance.Enabled)
            return;
        if (enemy is Boulder)
            _player.LastAttacker = Constants.ReasonOfDeath.HitRock;
        else if (enemy is Orc)
            _player.LastAttacker = Constants.ReasonOfDeath.HitOrc;
        else if (enemy is Bat)
            _player.LastAttacker = Constants.ReasonOfDeath.HitBat;
        else if (enemy is Zombie)
            _player.LastAttacker = Constants.ReasonOfDeath.HitZombie;
        else if (enemy is Werewolf)
            _player.LastAttacker = Constants.ReasonOfDeath.HitWerewolf;

        _player.HealthDecrease(10);
        Audio.PlaySoundAudioClip(enemy.AttackSound.GetRandomItem());
        Audio.PlayPainSound();
        // The ray points from the enemy toward the player, so the blood and the camera punch
        // follow the blow.
        var location = new Ray(_player.transform.position + _player.transform.up * 2f, _player.transform.position - enemy.transform.position);
        VisualizeDamage(location);
        // Only a Boulder knocks the player sideways, with a fixed 0.3 offset, and only when the
        // player survives.
        if (enemy is Boulder)
        {
            if (_player.Health > 0)
                _player.Rebound(enemy.transform.localPosition.x, _player.transform.localPosition.x, 0.3f);
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Boulder];
        }
        if (enemy is Orc)
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Orc];
        else if (enemy is Bat)
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Bat];
        else if (enemy is Zombie)
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Zombie];
        else if (enemy is Werewolf)
            ++DamageSource[Constants.Flurry.DeathStatisticsCause.Werewolf];
        PlayerController.Instance.IsAccelerometerEnabled = true;
    }

    /// <summary>
    /// Logs the run being abandoned, clears it, then rebuilds it through Init.
    /// </summary>
    private void Replay()
    {
        Flurry.LogEventWithParameters("Distance Run", new Dictionary<string, string>(2)
                                                      {
                                                              {"Distance", Distance.ToString()},
                                                              {"Cause", Constants.Flurry.DistanceRunParam.Replay.ToString()}
                                                      });
        Dispose();
        Init();
    }

    /// <summary>
    /// The weapon must be a Firearms, because the cast throws for any other type. Magazine plus
    /// reserve is saved as the persisted ammo, except while the tutorial is showing.
    /// </summary>
    private void PickUpBullets(Weapon weapon, int bulletsCount)
    {
        ((Firearms)weapon).AddRounds(bulletsCount);
        if (!GameUI.Tutorial.IsShow)
            OptionsStorage.SetRounds(weapon.name, weapon.Magazine + weapon.Rounds);
    }

    /// <summary>
    /// Every pickup is disposed and animated on the HUD, even when it had no effect. That covers a
    /// first-aid kit at full health or ammo with no matching firearm.
    /// </summary>
    private void PickUpOnCollect(PickUp pickUp)
    {
        if (pickUp is Ruby)
        {
            // A ruby is added both to this run's count, for statistics, and to the player's own
            // balance.
            _rubiesCollected += pickUp.Value;
            _player.Ruby += pickUp.Value;
            Audio.PlaySoundAudioClip(pickUp.PickupSound);
        }
        else if (pickUp is AidKit)
        {
            if (_player.Health < _player.MaxHealth)
            {
                Audio.PlaySoundAudioClip(pickUp.PickupSound);
                _player.HealthIncrease(10);
            }
        }
        else if (pickUp is BulletsPickup)
        {
            // Ammo goes to the firearm whose BulletsType is of the same class as the pickup. With
            // no such weapon, the ammo is lost.
            var weapon = _player.Weapons.Find(w => w is Firearms && w.BulletsType.GetType() == pickUp.GetType());
            if (weapon != null)
            {
                PickUpBullets(weapon, pickUp.Value);
                Audio.PlayRandomAmmoPickup();
            }
        }
        else if (pickUp is WeaponPickup)
        {
            // Weapons are matched by name. An unknown weapon is created and loaded with the
            // pickup's Value rounds, or one full magazine if Value is 0 or less. A weapon already
            // owned just gains one magazine's worth.
            var weapon = _player.Weapons.Find(w => w.name == pickUp.name);
            var weaponPickup = (WeaponPickup)pickUp;
            if (weapon == null)
            {
                weapon = Weapon.CreateWeapon(weaponPickup, Common);
                PickUpBullets(weapon, pickUp.Value > 0 ? pickUp.Value : weapon.MagazineCapacity);
                Audio.PlaySoundAudioClip(pickUp.PickupSound);
                SelectWeapon(weapon);
                if (!GameUI.Tutorial.IsShow)
                {
                    OptionsStorage.SetPickedWeapon(weaponPickup);
                    if (pickUp is ShotgunPickup)
                        Flurry.LogEventWithParameters("Weapon Found", new Dictionary<string, string>(1)
                                                                      {
                                                                              {"Param", Constants.Flurry.WeaponFoundParam.Shotgun.ToString()}
                                                                      });
                    else if (pickUp is GrenadeLauncherRGP40Pickup)
                        Flurry.LogEventWithParameters("Weapon Found", new Dictionary<string, string>(1)
                                                                      {
                                                                              {"Param", Constants.Flurry.WeaponFoundParam.GrenadeLauncher.ToString()}
                                                                      });
                    // The info table opens half a second after the pickup.
                    this.DelayedStart(ShowWeaponInfo, 0.5f);
                }
            }
            else
                PickUpBullets(weapon, weapon.MagazineCapacity);
            // Once one copy is taken, every other pickup of the same type in the scene is removed.
            foreach (var pickup in FindObjectsOfType(pickUp.GetType()))
            {
                if (pickup == pickUp)
                    continue;
                ((WeaponPickup)pickup).Dispose();
            }
        }

        pickUp.Dispose();
        GameUI.HUD.AnimatePickUp(pickUp);
    }

    /// <summary>
    /// Freezes the game and detaches the tap handler while the table is open, so taps on the table
    /// do not fire the weapon.
    /// </summary>
    private void ShowWeaponInfo()
    {
        Time.timeScale = PauseTimeScale;
        NGUITools.SetActive(GameUI.WeaponInfoTable.gameObject, true);
        GameUI.WeaponInfoTable.Closed += HideWeaponInfo;
        GameUI.WeaponInfoTable.Init();
        PlayerController.Shot -= PlayerControllerOnShot;
    }

    private void HideWeaponInfo(WeaponInfoTable sender)
    {
        Time.timeScale = TimeScale;
        NGUITools.SetActive(sender.gameObject, false);
        sender.Closed -= HideWeaponInfo;
        // The handler is re-added only at the end of the frame, so the tap that closed the table
        // cannot also fire.
        this.DelayedStart(() => PlayerController.Shot += PlayerControllerOnShot, new WaitForEndOfFrame());
    }

    /// <summary>
    /// An empty firearm chosen on the HUD is replaced by the most powerful usable weapon. Cold arms
    /// never need ammo.
    /// </summary>
    private void HudOnSelectWeapon(Weapon weapon)
    {
        if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
            _player.SetWeapon(weapon);
        else
            SelectWeapon(_player.Weapons.GetMostPowerful());
    }

    /// <summary>
    /// Reloads only when the magazine is not full and reserve rounds remain. Otherwise only a click
    /// sound plays.
    /// </summary>
    private void HudOnReloadWeapon(Weapon weapon)
    {
        if (weapon.Magazine != weapon.MagazineCapacity && weapon.Rounds != 0)
            _player.Reload();
        else
            Audio.PlayButtonClick();
    }

    /// <summary>
    /// Updates both the HUD and the player. When the chosen weapon is empty and is already the most
    /// powerful, nothing changes.
    /// </summary>
    private void SelectWeapon(Weapon weapon)
    {
        if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
        {
            GameUI.HUD.SetWeapon(weapon);
            _player.SetWeapon(weapon);
        }
        else
        {
            var mostPowerful = _player.Weapons.GetMostPowerful();
            if (mostPowerful != weapon)
            {
                _player.SetWeapon(mostPowerful);
                GameUI.HUD.SetWeapon(mostPowerful);
            }
        }
    }

    /// <summary>
    /// Draws one hit: a blood effect along the ray, a camera punch in the ray's direction and a
    /// screen-space blood splash.
    /// </summary>
    public void VisualizeDamage(Ray location)
    {
        var blood = FX.Build<Blood>(Common.Blood);
        blood.Splash(location);
        CameraEffects.Punch(location.direction);
        CameraEffects.ShowBloodSplash();
    }

    /// <summary>
    /// Ends the current run. The written markers are zeroed along with the counters, so the next
    /// WriteStatistics adds the new run in full. DamageSource is reset later in Init2.
    /// </summary>
    private void Dispose()
    {
        PlayerCameraTracker.Enabled = false;
        _player.Dispose();
        _roadController.Clear();
        GameUI.HUD.ClearWeapons();
        _killsCount = _killsCountWithMachete = _rubiesCollected = _killsWritten = _rubiesWritten = 0;
        _distanceWritten = 0;
        GameUI.HUD.Hide(0);
    }

    /// <summary>
    /// The intro movie plays at most once, because its flag is cleared before the delayed start.
    /// Replays go straight to Init2.
    /// </summary>
    private void Init()
    {
        if (OptionsStorage.IsShowIntroMovie)
        {
            OptionsStorage.IsShowIntroMovie = false;
            this.DelayedStart(IntroMovie, 0.5f);
        }
        else
            Init2();
    }

    /// <summary>
    /// The order matters: the road is built before the player is placed on its first block, and the
    /// player is initialised before the opening scene and the camera tracker.
    /// </summary>
    private void Init2()
    {
        if (OptionsStorage.Tutorial)
        {
            GameUI.Tutorial.Start += TutorialOnStart;
            GameUI.Tutorial.Stop += TutorialOnStop;
            _isPostTutorialRun = true;
        }
        else
            _isPostTutorialRun = false;

        PlayerPrefs.SetInt("SaveAmountRubies", Constants.SaveAmountRubies);

        _roadController.Init();
        _player.Enabled = true;
        _player.SetBlock(_roadController.Builder.FirstBlock);
        _player.Init();
        Audio.PlayMusicAudioClip(AudioContainer.Instance.GameMusic);
        BeginScene();
        PlayerCameraTracker.Instance.Init();
        PlayerCameraTracker.Enabled = true;
        PlayerCameraTracker.Instance.CurrentCameraViewType = PlayerCameraTracker.CameraViewType.ThirdPerson;
        PlayerController.Instance.Init();

        OptionsStorage.TotalRuns++;

        // Every DeathStatisticsCause gets a zero entry, because the damage handlers increment
        // without checking the key.
        foreach (Constants.Flurry.DeathStatisticsCause cause in Enum.GetValues(typeof(Constants.Flurry.DeathStatisticsCause)).Cast<Constants.Flurry.DeathStatisticsCause>())
            DamageSource[cause] = 0;
    }

    /// <summary>
    /// Gives normal input back to the player when the tutorial ends. It removes all three tutorial
    /// handlers and stops offsetting Distance.
    /// </summary>
    private void TutorialOnStop()
    {
        PlayerController.Swipe += PlayerControllerOnSwipe;
        PlayerController.Shot += PlayerControllerOnShot;
        PlayerController.Shift += PlayerControllerOnShift;

        GameUI.Tutorial.Start -= TutorialOnStart;
        GameUI.Tutorial.Stop -= TutorialOnStop;
        GameUI.Tutorial.Skip -= TutorialOnSkip;
        _isPostTutorialRun = false;
    }

    private void PlayerControllerOnShift(float value)
    {
        _player.Shift(value, 0);
    }

    /// <summary>
    /// The tutorial takes over input, so the swipe, tap and shift handlers are detached until
    /// TutorialOnStop.
    /// </summary>
    private void TutorialOnStart()
    {
        PlayerController.Shot -= PlayerControllerOnShot;
        PlayerController.Swipe -= PlayerControllerOnSwipe;
        PlayerController.Shift -= PlayerControllerOnShift;
        GameUI.Tutorial.Skip += TutorialOnSkip;
    }

    /// <summary>
    /// Hides the HUD and blocks input during the movie. The MovieEnded handler from Start continues
    /// with Init2.
    /// </summary>
    private void IntroMovie()
    {
        GameUI.HUD.Hide(0);
        PlayerController.Instance.Enabled = false;
        GameUI.IntroMovie.Play();
    }

    /// <summary>
    /// Freezes the game and asks for confirmation. It first records whether the game was already
    /// paused.
    /// </summary>
    private void TutorialOnSkip(Tutorial tutorial)
    {
        _pressedSkipOnPause = Mathf.Approximately(Time.timeScale, PauseTimeScale);
        Time.timeScale = PauseTimeScale;
        GameUI.MessageBox.Show2Button("Are you sure you want to skip Game Tutorial?\n(you can always enable it back in the Options screen)", "YES", "NO");
        GameUI.MessageBox.Clicked += TutorialSkipConfirmationMessageBoxOnClicked;
    }

    private void TutorialSkipConfirmationMessageBoxOnClicked(string s)
    {
        GameUI.MessageBox.Clicked -= TutorialSkipConfirmationMessageBoxOnClicked;
        GameUI.MessageBox.Hide();
        // YES turns the tutorial option off and restarts, so the new run starts without the
        // tutorial. NO unfreezes only if the game was not paused before Skip.
        if (s == "YES")
        {
            Time.timeScale = TimeScale;
            GameUI.Tutorial.Hide();
            OptionsStorage.Tutorial = false;
            if (GameUI.WeaponInfoTable.gameObject.activeSelf)
                GameUI.WeaponInfoTable.gameObject.SetActive(false);
            Replay();
        }
        else if (!_pressedSkipOnPause)
            Time.timeScale = TimeScale;
    }

    /// <summary>
    /// Scripted opening with input disabled. The player runs holding a torch during an earthquake
    /// and a film effect. After 3 seconds the torch is thrown, the HUD and weapons appear and
    /// normal running begins.
    /// </summary>
    private void BeginScene()
    {
        Audio.PlaySoundAudioClip(AudioContainer.Instance.CaveCollapse);
        PlayerController.Instance.Enabled = false;

        CameraEffects.StartFilmEffect();
        GameUI.HUD.Hide(0);

        // The torch is destroyed 3 seconds after it is thrown.
        var torch = (GameObject)Instantiate(Common.Torch);

        _player.RunWithItem(torch);
        CameraEffects.Earthquake();

        GameUI.HideBackground(1);
        this.DelayedStart(() =>
                     {
                         _player.ThrowItem(torch);
                         Destroy(torch.gameObject, 3f);
                         GameUI.HUD.Show();
                         CameraEffects.StopFilmEffect();
                         // Each owned weapon is registered with the HUD before the best usable one
                         // is selected.
                         foreach (var weapon in _player.Weapons)
                             GameUI.HUD.SetWeapon(weapon);

                         SelectWeapon(_player.Weapons.GetMostPowerful());
                         _player.Run();
                         // In tutorial mode input stays disabled here and is left to the tutorial.
                         if (!OptionsStorage.Tutorial)
                             PlayerController.Instance.Enabled = true;
                     },
                     3f);
    }

    /// <summary>
    /// The HUD and the resume step share the same delay. A delay of exactly zero resumes
    /// immediately, while the pause dialog's Resume uses 0.5 seconds.
    /// </summary>
    private void PauseOff(float delay = 0)
    {
        isPauseOnRunned = false;
        GameUI.PauseDialog.Hide();
        GameUI.HideBackground(0);
        GameUI.HUD.Show(delay);
        Audio.PlayMusic();
        if (Mathf.Approximately(delay, 0))
            ResumeGame();
        else
            this.DelayedStart(ResumeGame, delay);
    }

    /// <summary>
    /// Restores time first, then gives input back 0.3 seconds later.
    /// </summary>
    private void ResumeGame()
    {
        Audio.PlaySounds();
        Time.timeScale = TimeScale;
        this.DelayedStart(() =>PlayerController.Instance.Enabled = true, 0.3f);    
    }

    /// <summary>
    /// Freezes time, sound and input and shows the pause dialog. Statistics are written only on the
    /// first call until PauseOff clears the flag, so repeated pause calls do not write again.
    /// </summary>
    private void PauseOn()
    {
        GameUI.ShowBackground();
        GameUI.HUD.Hide();
        GameUI.PauseDialog.Show();
        Time.timeScale = PauseTimeScale;
        PlayerController.Instance.Enabled = false;
        Audio.StopSounds();
        Audio.StopMusic();
        if (isPauseOnRunned)
            return;
        WriteStatistics();
        isPauseOnRunned = true;
    }

    /// <summary>
    /// Max fields take this run's value. Total fields add what the run gained since the last call,
    /// so a run that was paused is still counted once.
    /// </summary>
    private void WriteStatistics()
    {
        OptionsStorage.MaxDistance = Player.Instance.Distance;
        // For example, a pause at distance 300 adds 300 and sets the marker to 300. Death at 800
        // then adds only 500, so the total grows by 800 overall.
        OptionsStorage.TotalDistance += Player.Instance.Distance - _distanceWritten;
        OptionsStorage.MaxEnemiesKilled = _killsCount;
        OptionsStorage.TotalKills += _killsCount - _killsWritten;
        OptionsStorage.RubiesCollected = _rubiesCollected;
        OptionsStorage.TotalRubiesCollected += _rubiesCollected - _rubiesWritten;
        OptionsStorage.MaxEnemiesKilledMachete = _killsCountWithMachete;
        _distanceWritten = Player.Instance.Distance;
        _killsWritten = _killsCount;
        _rubiesWritten = _rubiesCollected;
    }

    /// <summary>
    /// Static, so it has no instance cleanup. Callers tear down the run before calling it.
    /// </summary>
    public static void LoadMainMenu()
    {
        Flurry.LogEventWithParameters("Distance Run", new Dictionary<string, string>(2)
                                                      {
                                                              {"Distance", Distance.ToString()},
                                                              {"Cause", Constants.Flurry.DistanceRunParam.MainMenu.ToString()}
                                                      });
        Application.LoadLevel("MainMenu");
    }

    /// <summary>
    /// Resume unpauses directly. Replay and MainMenu ask for confirmation first, because both
    /// discard the run.
    /// </summary>
    private void HUDOnPauseClosed(HUD.Command command)
    {
        switch (command)
        {
            case HUD.Command.Resume:
                PauseOff(0.5f);
                break;
            case HUD.Command.Replay:
                GameUI.MessageBox.Show2Button("Your progress will be lost. Are you sure you want to exit current Game?", "YES", "NO");
                GameUI.MessageBox.Clicked += ReplayConfirmation;
                break;
            case HUD.Command.MainMenu:
                GameUI.MessageBox.Show2Button("Your progress will be lost. Are you sure you want to exit current Game?", "YES", "NO");
                GameUI.MessageBox.Clicked += MainMenuExitConfirmation;
                break;
        }
    }

    /// <summary>
    /// Any answer but YES leaves the game paused. YES unpauses with no delay, then rebuilds the
    /// run.
    /// </summary>
    private void ReplayConfirmation(string s)
    {
        GameUI.MessageBox.Hide();
        GameUI.MessageBox.Clicked -= ReplayConfirmation;
        if (s != "YES")
            return;
        PauseOff();
        Replay();
    }

    /// <summary>
    /// Time.timeScale carries over to the next scene, so ResumeGame restores it before the menu
    /// loads. Otherwise the menu would start frozen.
    /// </summary>
    private void MainMenuExitConfirmation(string s)
    {
        GameUI.MessageBox.Clicked -= MainMenuExitConfirmation;
        if (s == "YES")
        {
            isPauseOnRunned = false;
            GameUI.PauseDialog.Hide(0);
            GameUI.MessageBox.Hide(0);
            Audio.StopMusic(0);
            Audio.StopSounds();
            ResumeGame();
            Dispose();
            LoadMainMenu();
        }
        else
            GameUI.MessageBox.Hide();
    }

    /// <summary>
    /// A kill counts as a machete kill when the machete is the current weapon at the moment of the
    /// kill.
    /// </summary>
    private void EnemyOnDied(Enemy enemy)
    {
        ++_killsCount;
        if (_player.Weapon is Machete)
            ++_killsCountWithMachete;

        // Loot drops only when the bonus roll succeeds and the kill is more than 7 units away from
        // the player.
        if (PickUp.GetBonusProbability() && Vector3.Distance(_player.transform.position, enemy.transform.position) > 7)
        {
            if (enemy is Pedestrian)
            {
                PickUp pickup = null;
                // A first-aid kit (index 0) is possible only at 30 health or below. The upper
                // index grows with the best weapon owned. For example, at 25 health with a shotgun
                // but no launcher, the index is drawn between 0 and 3.
                var minIndex = _player.Health <= 30 ? 0 : 1;

                int maxIndex = _player.Weapons.OfType<GrenadeLauncherRGP40>().Any()
                                       ? 4
                                       : _player.Weapons.OfType<Shotgun>().Any()
                                         ? 3
                                         : _player.Weapons.OfType<Handgun>().Any() ? 2 : 1;

                var randomBonus = NGUITools.RandomRange(minIndex, maxIndex);
                switch (randomBonus)
                {
                    case 0:
                        pickup = PickUp.BuildPickUp<AidKit>(Common.Loot.FirstAid);
                        break;
                    case 1:
                        pickup = PickUp.BuildPickUp<Ruby>(Common.Loot.Ruby);
                        break;
                    case 2:
                        pickup = PickUp.BuildPickUp<HandgunBullets>(Common.Loot.HandgunBullet);
                        break;
                    case 3:
                        pickup = PickUp.BuildPickUp<ShotgunBullets>(Common.Loot.ShotgunBullet);
                        break;
                    case 4:
                        pickup = PickUp.BuildPickUp<GrenadeLauncherBullets>(Common.Loot.GrenadeLauncherBullets);
                        break;
                }

                if (pickup != null)
                {
                    // The drop starts one unit above the enemy, in the block's local space, so it
                    // moves with the block.
                    var position = enemy.Block.transform.InverseTransformPoint(enemy.transform.position) + Vector3.up;
                    pickup.SetBlock(enemy.Block, position);
                    // Bobs the drop two units up and back down once, as two yoyo loops.
                    HOTween.To(pickup.transform, 0.5f, new TweenParms().Prop("localPosition", pickup.transform.localPosition + Vector3.up * 2).Loops(2, LoopType.Yoyo));
                }
            }
            else if (enemy is Flying && enemy.Block is River)
            {
                // Flying enemies over a river drop only a first-aid kit, and only when the player
                // is at 30 health or below.
                if (_player.Health <= 30)
                {
                    var pickup = PickUp.BuildPickUp<AidKit>(Common.Loot.FirstAid);
                    var position = enemy.Block.transform.InverseTransformPoint(enemy.transform.position) + Vector3.up;
                    pickup.SetBlock(enemy.Block, position);
                    // Tweens the kit's local height to 0, settling it onto the block.
                    HOTween.To(pickup.transform, 0.5f, new TweenParms().Prop(
                            "localPosition", new PlugVector3Y(0)));
                }
            }
        }
    }

    /// <summary>
    /// Replay hides the dialog and restarts. MainMenu does the same teardown as the pause menu's
    /// exit, including restoring the time scale.
    /// </summary>
    private void GameOverOnClosed(HUD.Command cmd)
    {
        switch (cmd)
        {
            case HUD.Command.Replay:
                GameUI.GameOverDialog.Hide();
                Replay();
                break;
            case HUD.Command.MainMenu:
                GameUI.GameOverDialog.Hide(0);
                GameUI.MessageBox.Hide(0);
                Audio.StopMusic(0);
                Audio.StopSounds();
                ResumeGame();
                Dispose();
                LoadMainMenu();
                break;
        }
    }

    /// <summary>
    /// Raises Replaying only when a handler is attached.
    /// </summary>
    private void DoReplaying()
    {
        if (Replaying != null)
            Replaying();
    }
}
