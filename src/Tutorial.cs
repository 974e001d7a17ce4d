/*
 * Runs the in-game tutorial as a chain of prompts. A typical step shows a label and a looping
 * finger or arrow tween, nearly freezes play by setting Time.timeScale to 1e-07, and subscribes a
 * handler to a PlayerController or HUD event. When the expected swipe, tap or button press
 * arrives, the handler performs the action, restores Game.TimeScale, unsubscribes, and often
 * queues the next step with DelayedStart. Show equips the machete and starts Intro, which then
 * listens to BlockBase.Enter so that level blocks trigger steps; weapon pickups are routed through
 * CollectWeapon. The strafe steps lead to GoodLuck and then to Hide, which unsubscribes the shared
 * handlers, restores the HUD and logs completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
	public UISprite Finger;
	public UILabel  Label;

	public UISprite Phone;
	public UISprite Arrow;

	public UIButtonOffset SkipButton;

	/// <summary>
	/// Finger resting position, captured in Awake; every finger step starts its tween from it and
	/// puts the finger back there when it ends.
	/// </summary>
	private Vector3 _defaultFingerPosition;

	/// <summary>
	/// Machete kills counted by SlashWithMacheteFinish; CheckForZombies keeps polling while this is
	/// below 2.
	/// </summary>
	private int _zombiesKilled;
	/// <summary>
	/// Enemy hits with the handgun, reset on each handgun pickup; the hit that brings it to 2
	/// queues the reload step.
	/// </summary>
	private int _handgunHits;
	/// <summary>
	/// Weapon the reload step waits for; CheckWeaponReload compares by reference and ignores
	/// reloads of any other weapon.
	/// </summary>
	private Weapon _weaponToReload;
	/// <summary>
	/// Filled by RunCrossRoad from the inventory just before the shotgun and grenade launcher are
	/// removed.
	/// </summary>
	private bool _haveShotgun;
	private bool _haveGrenadelauncher;
	/// <summary>
	/// Set when the TutorialSwipe block starts the strafe steps, so that re-entering it does
	/// nothing until RunCrossRoad clears it.
	/// </summary>
	private bool _isSwipeRoadRun;

	/// <summary>
	/// Start is raised from Show and Stop from Hide; Skip only reports the skip button, and any
	/// actual skipping is left to subscribers.
	/// </summary>
	public event Action              Start;
	public event Action              Stop;
	public event Action<Tutorial>    Skip;

	/// <summary>
	/// True from the end of Show until Hide.
	/// </summary>
	public bool IsShow
	{
		get;
		private set;
	}

	private void Awake()
	{
		// Read in Awake, before any tween has moved the finger.
		_defaultFingerPosition = Finger.transform.localPosition;

		UIEventListener.Get(SkipButton.gameObject).onClick += sender =>
		{
			DoSkipTutorial();
		};
	}

	/// <summary>
	/// For each pickup type, the weapon switch is queued at 0.3 s and the info table at 0.5 s, so
	/// the switch is scheduled ahead of the table that freezes play.
	/// </summary>
	private void CollectWeapon(PickUp pickUp)
	{
		if (pickUp is HandgunPickup)
		{
			// Restarts the two-hit count for the handgun shooting steps that follow this pickup.
			this._handgunHits = 0;

			this.DelayedStart(() =>
			{
				SwitchToWeapon<Handgun>();
			}, 0.3f);

			this.DelayedStart(() =>
			{
				this.ShowWeaponInfo();
			}, 0.5f);
		}

		if (pickUp is ShotgunPickup)
		{
			this.DelayedStart(() =>
			{
				SwitchToWeapon<Shotgun>();
			}, 0.3f);

			this.DelayedStart(() =>
			{
				this.ShowWeaponInfo();
			}, 0.5f);
		}

		if (pickUp is GrenadeLauncherRGP40Pickup)
		{
			this.DelayedStart(() =>
			{
				SwitchToWeapon<GrenadeLauncherRGP40>();
			}, 0.3f);

			this.DelayedStart(() =>
			{
				this.ShowWeaponInfo();
			}, 0.5f);
		}
	}

	private void ShowWeaponInfo()
	{
		// The near-zero time scale holds gameplay still while the table is open; HideWeaponInfo
		// restores Game.TimeScale.
		Time.timeScale = 1e-07f;
				
		NGUITools.SetActive(GameUI.WeaponInfoTable.gameObject, true);
		// HideWeaponInfo removes this handler, so each showing adds exactly one subscription.
		GameUI.WeaponInfoTable.Closed += HideWeaponInfo;

		GameUI.WeaponInfoTable.Init();
	}

	/// <summary>
	/// Hides the table, then branches on the equipped weapon to queue the matching shooting step 1
	/// s later.
	/// </summary>
	private void HideWeaponInfo(WeaponInfoTable sender)
	{
		Time.timeScale = Game.TimeScale;

		NGUITools.SetActive(sender.gameObject, false);
		sender.Closed -= HideWeaponInfo;

		if (Player.Instance.Weapon is Handgun)
		{
			OptionsStorage.SetPickedWeapon(CommonResources.Instance.PickUps.Handgun);
		
			Player.Instance.LeaveCreateBlockWithoutAnimals = 0F;
			
			// The two handgun prompts are queued one second apart. The second subscribes another
			// Shot handler, so two taps are expected before _handgunHits reaches 2.
			this.DelayedStart(() =>
			{
				this.ShootWithHandgun("Tap on the monster to shoot");
			}, 1F);
			
			this.DelayedStart(() =>
			{
				this.ShootWithHandgun("\nGood shot! Try again...");
			}, 2F);
		}
		else if (Player.Instance.Weapon is Shotgun)
		{
			this.DelayedStart(() =>
				{
					this.ShootWithShotgun("Tap on the monsters to shoot");
				}, 1F);
		}
		else if (Player.Instance.Weapon is GrenadeLauncherRGP40)
		{
			this.DelayedStart(() =>
				{
					this.ShootWithGrenadeLauncher("Tap on the group of monsters to kill them all!");
				}, 1F);
		}
	}

	/// <summary>
	/// Does nothing if a T is already equipped; otherwise Single throws unless the inventory holds
	/// exactly one T.
	/// </summary>
	private static void SwitchToWeapon<T>() where T : Weapon
	{
		if (!(Player.Instance.Weapon is T))
		{
			Player.Instance.SetWeapon(Player.Instance.Weapons.OfType<T>().Single());
			GameUI.HUD.SetWeapon(Player.Instance.Weapon);
		}
	}

	private void DoStart()
	{
		if (Start != null)
		{
			Start();
		}
	}

	private void DoStop()
	{
		if (Stop != null)
		{
			Stop();
		}
	}

	/// <summary>
	/// Hides ads and HUD controls, forces the machete, raises Start, begins the intro and
	/// subscribes to pickups; IsShow becomes true only after the intro coroutine has started.
	/// </summary>
	public void Show()
	{
		AdsManager.HideAllBannerAds();

		gameObject.SetActive(true);

		Finger.gameObject.SetActive(false);
		Arrow.gameObject.SetActive(false);
		Phone.gameObject.SetActive(false);

		GameUI.HUD.IsPauseShow           = false;
		GameUI.HUD.IsGetRubiesShow       = false;
		GameUI.HUD.IsWeaponButtonsEnabled = false;

		Player.Instance.SetWeapon(Player.Instance.Weapons.OfType<Machete>().Single());
		GameUI.HUD.SetWeapon(Player.Instance.Weapon);

		PlayerController.Instance.Enabled = true;

		this.DoStart();

		// Compares the exact resolution as text, e.g. a 720 by 720 screen formats to "720*720";
		// any other size skips this adjustment.
		if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
		{
			CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
		}

		// Block steps begin only when Intro subscribes to BlockBase.Enter after its 3-second wait,
		// so blocks entered during the intro trigger nothing.
		StartCoroutine(this.Intro());

		IsShow = true;

		// Pickups feed tutorial steps until Hide removes this handler.
		PickUp.Collect += CollectWeapon;

		Flurry.LogEventWithParameters("Tutorial", new Dictionary<string, string>(1)
		{
				{
					"Param", Constants.Flurry.TutorialParam.Started.ToString()
				}
		});

		// Stays true until GoodLuck; StartTutorialBlockEnter runs RunCrossRoad only once it is
		// false.
		Game.IsTutorialRun = true;
	}

	private IEnumerator Intro()
	{
		Label.gameObject.active = true;
		Label.text              = "\nTUTORIAL\n\nFollow 1 minute instructions...";
		yield return new WaitForSeconds(3f);

		Label.text = string.Empty;

		BlockBase.Enter += StartTutorialBlockEnter;
	}

	/// <summary>
	/// Reacts only to the player entering a block. The checks are separate ifs rather than
	/// else-ifs, so every matching case runs.
	/// </summary>
	private void StartTutorialBlockEnter(BlockBase blockBase, Mobility mobility)
	{
		if (mobility is Player)
		{
			if (blockBase is Threshold)
			{
				ThresholdJump();
			}
			if (blockBase is Overhang)
			{
				OverhangCrouch();
			}

			if (blockBase is PitFork && blockBase.name == "TutorialPitFork")
			{
				PitJump("Swipe to Jump\n(you will loose 10% of health\nif you fall into the pit)");
			}

			if (blockBase is PitFork && blockBase.name == "TutorialPitFork2")
			{
				PitJump("Swipe to Jump\n(you will loose 10% of health\nif you fall into the pit)");
			}

			if (blockBase is RiverIn)
			{
				PitJump("Swipe to Jump\n(or swim into the river)");
			}

			// The flag is set before SwipeRight runs, so the strafe sequence starts once per pass
			// through the tutorial.
			if (blockBase != null && blockBase.name == "TutorialSwipe" && _isSwipeRoadRun == false)
			{
				if (_isSwipeRoadRun)
				{
					return;
				}

				this._isSwipeRoadRun = true;

				this.SwipeRight();
			}

			// After GoodLuck clears Game.IsTutorialRun, the next block the player enters runs
			// RunCrossRoad. That method unsubscribes this handler, so it runs only once.
			if (blockBase != null && !Game.IsTutorialRun)
			{
				this.RunCrossRoad();
			}
		}
	}

	/// <summary>
	/// Finger tween loops endlessly from the rest position up by 0.3 × Screen.height, e.g. 324
	/// units on a 1080-pixel-tall screen; TimeScaleIndependentUpdate keeps it moving while play is
	/// frozen.
	/// </summary>
	private void ThresholdJump()
	{
		Label.text = "Swipe to Jump";
		NGUITools.SetActive(Finger.gameObject, true);
		this.SkipButton.gameObject.SetActive(false);

		Finger.enabled = true;
		Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
		HOTween.To(
			Finger.transform,
			1f,
			new TweenParms()
				.Prop("localPosition", this._defaultFingerPosition + new Vector3(0f, Screen.height * 0.3f, 0f))
				.Loops(-1)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);

		PlayerController.Swipe += ThresholdJumpFinish;

		Time.timeScale = 1e-07f;
	}

	/// <summary>
	/// Any swipe other than Up is ignored, leaving the handler subscribed and play frozen until the
	/// player swipes up.
	/// </summary>
	private void ThresholdJumpFinish(FingerGestures.SwipeDirection swipeDirection)
	{
		if (swipeDirection == FingerGestures.SwipeDirection.Up)
		{
			Player.Instance.Jump(1.5f);

			Time.timeScale = Game.TimeScale;

			PlayerController.Swipe -= ThresholdJumpFinish;

			Finger.enabled                       = false;
			Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);

			Label.text                           = string.Empty;
			NGUITools.SetActive(this.SkipButton.gameObject, true);
			this.SkipButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Same pattern as ThresholdJump, but the finger moves downward and the step waits for a Down
	/// swipe.
	/// </summary>
	private void OverhangCrouch()
	{
		Label.text = "Swipe to Slide";
		
		NGUITools.SetActive(Finger.gameObject, true);
		this.SkipButton.gameObject.SetActive(false);

		Finger.enabled = true;
		Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
		HOTween.To(
			Finger.transform,
			1f,
			new TweenParms()
				.Prop("localPosition", this._defaultFingerPosition + new Vector3(0f, -Screen.height * 0.3f, 0f))
				.Loops(-1)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);

		PlayerController.Swipe += OverhangCrouchFinish;

		Time.timeScale = 1e-07f;
	}

	private void OverhangCrouchFinish(FingerGestures.SwipeDirection swipeDirection)
	{
		if (swipeDirection == FingerGestures.SwipeDirection.Down)
		{
			Player.Instance.Crouch(2);

			Time.timeScale = Game.TimeScale;

			PlayerController.Swipe -= OverhangCrouchFinish;

			Finger.enabled                       = false;
			Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);

			Label.text = string.Empty;

			// Reset before the coroutine starts, since the coroutine checks the count at once.
			_zombiesKilled = 0;

			StartCoroutine(this.CheckForZombies());

			SkipButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Polls every frame for a living TutorialZombie within 3 units of the player. It shows the
	/// slash prompt on the first match and ends; SlashWithMacheteFinish restarts it until two kills
	/// are counted.
	/// </summary>
	private IEnumerator CheckForZombies()
	{
		while (_zombiesKilled < 2)
		{
			// Where is lazy, so the filter runs when Any is called, over a list snapshot taken
			// this frame.
			var zombies = NGUITools.FindActive<TutorialZombie>().ToList().Where(z => z.State != Enemy.States.Die && Vector3.Distance(Player.Instance.transform.position, z.transform.position) < 3);

			if (zombies.Any())
			{
				this.SlashWithMachete();
				yield break;
			}

			yield return null;
		}
	}

	private void SlashWithMachete()
	{
		Label.text = "Tap on the monster\nto kill him with Machete";
		SkipButton.gameObject.SetActive(false);

		PlayerController.Shot += SlashWithMacheteFinish;
		print("PlayerController.Shot += SlashWithMacheteFinish;");

		Time.timeScale = 1e-07f;
	}

	/// <summary>
	/// Casts up to 50 units through the tap point. If no enemy trigger is hit, the handler stays
	/// subscribed and play stays frozen, but the skip button is still re-enabled below.
	/// </summary>
	private void SlashWithMacheteFinish(Vector2 position)
	{
		var ray = Camera.main.ScreenPointToRay(position);

		RaycastHit[] hits = Physics.RaycastAll(ray, 50f, Constants.SolidEnemyTargetLayerMask);

		// Only the first enemy trigger along the ray counts as a kill.
		foreach (var hit in hits)
		{
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				_zombiesKilled++;

				Time.timeScale = Game.TimeScale;

				Player.Instance.Attack(position);

				Label.text = string.Empty;

				PlayerController.Shot -= SlashWithMacheteFinish;
				print("PlayerController.Shot -= SlashWithMacheteFinish;");

				// After the first kill, polling restarts for the second zombie; after the second
				// kill nothing further starts here.
				if (_zombiesKilled != 2)
				{
					StartCoroutine(this.CheckForZombies());
				}
				break;
			}
		}

		SkipButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Each call adds one Shot subscription, and each enemy hit removes one.
	/// </summary>
	private void ShootWithHandgun(string message)
	{
		Label.text = message;
		SkipButton.gameObject.SetActive(false);

		print("PlayerController.Shot += ShootWithHandgunFinish;");
		PlayerController.Shot += ShootWithHandgunFinish;

		Time.timeScale = 1e-07f;
	}

	private void ShootWithHandgunFinish(Vector2 position)
	{
		var ray = Camera.main.ScreenPointToRay(position);

		RaycastHit[] hits = Physics.RaycastAll(ray, 50F, Constants.SolidEnemyTargetLayerMask);

		foreach (var hit in hits)
		{
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				Time.timeScale = Game.TimeScale;

				Player.Instance.Attack(position);

				GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

				Label.text = string.Empty;

				PlayerController.Shot -= ShootWithHandgunFinish;
				print("PlayerController.Shot -= ShootWithHandgunFinish;");

				// Pre-increment, so the second hit sees 2 and queues the reload prompt 0.5 s
				// later.
				if ((++_handgunHits) == 2)
				{
					this.DelayedStart(() =>
					{
						this.ReloadHandgunWeapon();
					}, 0.5F);
				}

				break;
			}
		}

		SkipButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Enables the weapon buttons, remembers the current weapon, and moves the arrow level with the
	/// handgun button. The arrow then bounces back and forth by half its x scale.
	/// </summary>
	private void ReloadHandgunWeapon()
	{
		Label.text  = "Great!\nNow click on the Weapon button to reload it manually";

		Time.timeScale = 1e-07f;

		GameUI.HUD.ReloadWeapon += CheckWeaponReload;
		GameUI.HUD.IsWeaponButtonsEnabled = true;

		_weaponToReload = Player.Instance.Weapon;

		this.Arrow.gameObject.active = true;
		Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.HandgunBtn.transform.position.y, Arrow.transform.position.z);
		HOTween.To(
			Arrow.transform,
			0.5f,
			new TweenParms()
				.Prop("localPosition", Arrow.transform.localPosition + new Vector3(Arrow.transform.localScale.x / 2, 0f, 0f))
				.Loops(-1, LoopType.Yoyo)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);
	}

	/// <summary>
	/// The bounce here is Screen.width / 30 in integer arithmetic, e.g. 64 for a width of 1920 and
	/// 33 for a width of 1000.
	/// </summary>
	private void ReloadShotgunWeapon()
	{
		Label.text  = "Use Weapon button\nto reload it manually";

		Time.timeScale = 1e-07f;

		GameUI.HUD.ReloadWeapon += CheckWeaponReload;
		GameUI.HUD.IsWeaponButtonsEnabled = true;

		this._weaponToReload = Player.Instance.Weapon;

		this.Arrow.gameObject.active = true;
		Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.ShotgunBtn.transform.position.y, Arrow.transform.position.z);
		HOTween.To(
			Arrow.transform,
			0.5f,
			new TweenParms()
				.Prop("localPosition", Arrow.transform.localPosition + new Vector3(Screen.width / 30, 0F, 0F))
				.Loops(-1, LoopType.Yoyo)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);
	}

	/// <summary>
	/// On the expected weapon it ends the reload step. Only a shotgun reload continues, to the
	/// weapon-switch step 1 s later; a handgun reload ends the chain here.
	/// </summary>
	private void CheckWeaponReload(Weapon weapon)
	{
		if (weapon == _weaponToReload)
		{
			GameUI.HUD.ReloadWeapon -= CheckWeaponReload;
			Label.text              = string.Empty;

			Time.timeScale = Game.TimeScale;

			GameUI.HUD.IsWeaponButtonsEnabled = false;

			HOTween.Kill(Arrow.transform);
			Arrow.gameObject.active = false;

			if (this._weaponToReload is Shotgun)
			{
				this.DelayedStart(() =>
				{
					SwitchWeapon();
				}, 1f);
			}
		}
	}

	/// <summary>
	/// Unlike the handgun step, this leaves the skip button as it is.
	/// </summary>
	private void ShootWithShotgun(string message)
	{
		Label.text = message;

		PlayerController.Shot += ShootWithShotgunFinish;
		Time.timeScale = 1e-07f;
	}

	private void ShootWithShotgunFinish(Vector2 position)
	{
		var ray = Camera.main.ScreenPointToRay(position);

		RaycastHit[] hits = Physics.RaycastAll(ray, 50f, Constants.SolidEnemyTargetLayerMask);

		foreach (var hit in hits)
		{
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				Time.timeScale = Game.TimeScale;

				PlayerController.Shot -= ShootWithShotgunFinish;

				// The reload prompt is queued 2 s after the hit, before the attack itself runs.
				this.DelayedStart(() =>
				{
					this.ReloadShotgunWeapon();
				}, 2F);

				Player.Instance.Attack(position);

				GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

				Label.text = string.Empty;
				break;
			}
		}
	}

	/// <summary>
	/// Points the arrow at the handgun button; SwitchWeaponFinish accepts only a Handgun selection.
	/// </summary>
	private void SwitchWeapon()
	{
		Label.text = "Choose another Weapon by clicking on the button";

		Time.timeScale                    = 1e-07f;
		GameUI.HUD.IsWeaponButtonsEnabled = true;

		GameUI.HUD.SelectWeapon += SwitchWeaponFinish;

		this.Arrow.gameObject.active = true;
		Arrow.transform.position = new Vector3(Arrow.transform.position.x, GameUI.HUD.HandgunBtn.transform.position.y, Arrow.transform.position.z);
		HOTween.To(
			Arrow.transform, 
			0.5f,
			new TweenParms()
				.Prop("localPosition", Arrow.transform.localPosition + new Vector3(Screen.width / 30, 0F, 0F))
				.Loops(-1, LoopType.Yoyo)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);
	}

	private void SwitchWeaponFinish(Weapon weapon)
	{
		// Selecting any other weapon is ignored, so play stays frozen with the prompt shown.
		if (weapon is Handgun)
		{
			Label.text = string.Empty;

			Time.timeScale                    = Game.TimeScale;
			GameUI.HUD.IsWeaponButtonsEnabled = false;

			GameUI.HUD.SelectWeapon -= SwitchWeaponFinish;

			Arrow.gameObject.active = false;
			HOTween.Kill(Arrow.transform);
		}
	}

	/// <summary>
	/// After a hit, the grenade launcher step queues no follow-up.
	/// </summary>
	private void ShootWithGrenadeLauncher(string message)
	{
		Label.text = message;

		PlayerController.Shot += ShootWithGrenadeLauncherFinish;

		Time.timeScale = 1e-07f;
	}

	private void ShootWithGrenadeLauncherFinish(Vector2 position)
	{
		var ray  = Camera.main.ScreenPointToRay(position);
		var hits = Physics.RaycastAll(ray, 50F, Constants.SolidEnemyTargetLayerMask);

		foreach (var hit in hits)
		{
			if (Enemy.IsTargetTrigger(hit.collider))
			{
				Time.timeScale = Game.TimeScale;

				PlayerController.Shot -= ShootWithGrenadeLauncherFinish;

				Player.Instance.Attack(position);

				GameUI.HUD.ShowCrosshair(Camera.main.ScreenToViewportPoint(position));

				Label.text = string.Empty;
				break;
			}
		}
	}

	/// <summary>
	/// Uses the same upward finger tween and Up-swipe completion as ThresholdJump, with a
	/// caller-supplied message.
	/// </summary>
	private void PitJump(string message)
	{
		Label.text = message;

		NGUITools.SetActive(Finger.gameObject, true);
		this.SkipButton.gameObject.SetActive(false);

		Finger.enabled = true;
		Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
		HOTween.To(
			Finger.transform,
			1f,
			new TweenParms()
				.Prop("localPosition", this._defaultFingerPosition + new Vector3(0f, Screen.height * 0.3f, 0f))
				.Loops(-1)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);

		PlayerController.Swipe += PitJumpFinish;

		Time.timeScale = 1e-07f;
	}

	private void PitJumpFinish(FingerGestures.SwipeDirection swipeDirection)
	{
		if (swipeDirection == FingerGestures.SwipeDirection.Up)
		{
			Player.Instance.Jump(1.5f);

			Time.timeScale = Game.TimeScale;

			PlayerController.Swipe -= PitJumpFinish;

			Finger.enabled                       = false;
			Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);

			Label.text                           = string.Empty;
			this.SkipButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Removes the grenade launcher and shotgun if the player has them, re-selecting a fallback
	/// after each removal. It ends on the handgun, saves its ammunition, and closes the
	/// block-driven part of the tutorial.
	/// </summary>
	private void RunCrossRoad()
	{
		PlayerController.Instance.Enabled = true;

		_haveShotgun           = Player.Instance.Weapons.Has<Shotgun>();
		_haveGrenadelauncher            = Player.Instance.Weapons.Has<GrenadeLauncherRGP40>();

		if (_haveGrenadelauncher)
		{
			var weapon = Player.Instance.Weapons.Get<GrenadeLauncherRGP40>();
			Player.Instance.RemoveWeapon(weapon);
			GameUI.HUD.RemoveWeapon(weapon);

			this.SelectWeapon(Player.Instance.Weapons.Get<Shotgun>());
		}

		if (_haveShotgun)
		{
			var weapon = Player.Instance.Weapons.Get<Shotgun>();
			Player.Instance.RemoveWeapon(weapon);
			GameUI.HUD.RemoveWeapon(weapon);

			this.SelectWeapon(Player.Instance.Weapons.Get<Handgun>());
		}

		// SelectWeapon switches to the most powerful weapon instead if the handgun has no
		// ammunition.
		this.SelectWeapon(Player.Instance.Weapons.Get<Handgun>());
		// Saves magazine plus rounds under the handgun pickup's name, e.g. 6 + 24 stores 30.
		OptionsStorage.SetRounds(CommonResources.Instance.PickUps.Handgun.name, Player.Instance.Weapons.Get<Handgun>().Magazine + Player.Instance.Weapons.Get<Handgun>().Rounds);

		this._isSwipeRoadRun = false;
		BlockBase.Enter -= StartTutorialBlockEnter;
		OptionsStorage.Tutorial = false;
	}

	/// <summary>
	/// The strafe steps do not freeze time. The finger slides left from rest by 0.3 × Screen.width.
	/// </summary>
	private void SwipeLeft()
	{
		Label.text = "Swipe left anywhere on the screen to strafe left";

		NGUITools.SetActive(Finger.gameObject, true);
		this.SkipButton.gameObject.SetActive(false);

		Finger.enabled = true;
		Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
		HOTween.To(
			Finger.transform,
			1f,
			new TweenParms()
				.Prop("localPosition", _defaultFingerPosition + new Vector3(-Screen.width * 0.3f, 0, 0))
				.Loops(-1)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);

		this.Arrow.gameObject.active = true;
		// The arrow is turned 180 degrees to point left here, and turned back 180 degrees when the
		// step ends.
		this.Arrow.transform.Rotate(0, 0, 180);
		this.Arrow.transform.localPosition = new Vector3(-40f, 9.5f, 0);

		// Shift moves the player live during the swipe; ShiftEnd decides whether the step is
		// complete.
		PlayerController.Shift += SwipeLeftFinish;
		PlayerController.ShiftEnd += SwipeLeftFinishEnd;
	}

	private void SwipeLeftFinish(float offset)
	{
		this.PlayerControllerOnShift(offset);
		SkipButton.gameObject.SetActive(true);
	}

	private void SwipeLeftFinishEnd(float offset)
	{
		// Only a final offset below -0.5 completes the step; a shorter swipe leaves both handlers
		// in place for another try.
		if (offset < -0.5f)
		{
			PlayerController.Shift -= SwipeLeftFinish;
			PlayerController.ShiftEnd -= SwipeLeftFinishEnd;

			Finger.enabled                       = false;
			Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);

			Arrow.gameObject.active = false;
			Arrow.transform.Rotate(0, 0, 180);

			Label.text = string.Empty;
			NGUITools.SetActive(SkipButton.gameObject, true);

			this.DelayedStart(() =>
			{
				this.GoodLuck();
			}, 1F);
		}
	}

	private void SwipeRight()
	{
		Label.text = "Swipe right anywhere on the screen to strafe right";

		NGUITools.SetActive(Finger.gameObject, true);
		this.SkipButton.gameObject.SetActive(false);

		Finger.enabled = true;
		// Starts 0.3 × Screen.width left of rest and slides back to rest, drawing a rightward
		// swipe.
		Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z) - new Vector3(Screen.width * 0.3f, 0, 0);
		HOTween.To(
			Finger.transform,
			1f,
			new TweenParms()
				.Prop("localPosition", _defaultFingerPosition)
				.Loops(-1)
				.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		);

		this.Arrow.gameObject.active = true;
		this.Arrow.transform.localPosition = new Vector3(40f, 9.5f, 0);

		PlayerController.Shift += SwipeRightFinish;
		PlayerController.ShiftEnd += SwipeRightFinishEnd;
	}

	private void SwipeRightFinish(float offset)
	{
		this.PlayerControllerOnShift(offset);
		SkipButton.gameObject.SetActive(true);
	}

	private void SwipeRightFinishEnd(float offset)
	{
		// Only an offset above 0.5 completes the step; the left strafe follows 1 s later.
		if (offset > 0.5f)
		{
			PlayerController.Shift -= SwipeRightFinish;
			PlayerController.ShiftEnd -= SwipeRightFinishEnd;

			Finger.enabled                       = false;
			Finger.transform.localPosition = new Vector3(this._defaultFingerPosition.x, this._defaultFingerPosition.y, this._defaultFingerPosition.z);
			HOTween.Kill(Finger.transform);
			NGUITools.SetActive(Finger.gameObject, false);

			Arrow.gameObject.active = false;

			Label.text = string.Empty;
			NGUITools.SetActive(SkipButton.gameObject, true);

			this.DelayedStart(() =>
			{
				this.SwipeLeft();
			}, 1F);
		}
	}

	/// <summary>
	/// Clears Game.IsTutorialRun so that the next block entered runs RunCrossRoad, and hides the
	/// tutorial 3 s later.
	/// </summary>
	private void GoodLuck()
	{
		Game.IsTutorialRun = false;
		Label.text = "You are ready to Escape!\nGood Luck!";

		this.DelayedStart(this.Hide, 3f);
	}

	/// <summary>
	/// Equips the weapon if it has ammunition or is Coldarms. Otherwise it switches to the most
	/// powerful weapon, unless that is the same empty weapon. For example, a firearm with 0 rounds
	/// and 0 in the magazine falls back.
	/// </summary>
	private void SelectWeapon(Weapon weapon)
	{
		if (weapon.Rounds + weapon.Magazine > 0 || weapon is Coldarms)
		{
			GameUI.HUD.SetWeapon(weapon);
			Player.Instance.SetWeapon(weapon);
		}
		else
		{
			var mostPowerful = Player.Instance.Weapons.GetMostPowerful();
			if (mostPowerful != weapon)
			{
				Player.Instance.SetWeapon(mostPowerful);
				GameUI.HUD.SetWeapon(mostPowerful);
			}
		}
	}

	/// <summary>
	/// Removing a delegate that was never added leaves a C# event unchanged, so these
	/// unsubscriptions are harmless at any point. Hide also resets the player's Distance to 0 and
	/// logs completion.
	/// </summary>
	public void Hide()
	{
		BlockBase.Enter    -= StartTutorialBlockEnter;
		PlayerController.Shift -= PlayerControllerOnShift;

		PickUp.Collect -= CollectWeapon;

		this.DoStop();

		GameUI.HUD.IsPauseShow            = true;
		GameUI.HUD.IsGetRubiesShow        = true;
		GameUI.HUD.IsWeaponButtonsEnabled = true;

		NGUITools.SetActive(gameObject, false);

		IsShow = false;

		Player.Instance.Distance = 0;

		if (OptionsStorage.ShowAds)
		{
			AdsManager.ShowBannerAd(string.Empty);
		}

		Flurry.LogEventWithParameters("Tutorial", new Dictionary<string, string>(1)
		{
			{
				"Param", Constants.Flurry.TutorialParam.Completed.ToString()
			}
		});
	}

	/// <summary>
	/// Applies the swipe offset as a lateral shift, with 0 for the second component.
	/// </summary>
	private void PlayerControllerOnShift(float value)
	{
		Player.Instance.Shift(value, 0);
	}

	private void DoSkipTutorial()
	{
		if (Skip != null)
		{
			Skip(this);
		}
	}
}
