using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// A run of the Level scene as the program starts it, and what the tests of the run do in it:
/// taps and swipes through the host, things put on the road as the builders put them.
/// </summary>
public abstract class RunTest : GameTest
{
	protected RunTest()
	{
		OptionsStorage.Tutorial = false;
		OptionsStorage.Ruby = 0;
		OptionsStorage.Deathmode = false;
		OptionsStorage.IsCanShoot = true;
		OptionsStorage.ZoneChangeDistance = 2000;
	}

	protected static Player Hero
	{
		get { return Player.Instance; }
	}

	protected static PlayerModelController Model
	{
		get { return Hero.GetComponentInChildren<PlayerModelController>(); }
	}

	/// <summary>
	/// Loads the Level and waits out the opening scene: the hero runs, the HUD and input are on.
	/// </summary>
	protected void StartRun()
	{
		Load("Level");
		Wait(3.5f);
	}

	protected static GroundResources Canyon
	{
		get { return (GroundResources)Find<RoadController>().ResourcesDict["Canyon"]; }
	}

	protected static Vector3 AheadInBlock(float metres)
	{
		return Hero.Block.transform.InverseTransformPoint(Hero.transform.position + Hero.transform.forward * metres);
	}

	/// <summary>
	/// An orc standing ahead, a metre to the right of the hero, as a builder puts one.
	/// </summary>
	protected static Orc OrcAhead(float metres)
	{
		var orc = Enemy.BuildEnemy<Orc>(Canyon);
		orc.SetPlace(Hero.Place, Hero.transform.localPosition + new Vector3(1, 0, metres));
		return orc;
	}

	protected void Tap(Vector3 world)
	{
		var screen = Camera.main.WorldToScreenPoint(world);
		Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", screen.x, screen.y));
	}

	/// <summary>
	/// A tap on the enemy's chest; a firearm fires when its clip's shot event comes.
	/// </summary>
	protected void Attack(Enemy enemy)
	{
		Tap(enemy.transform.position + Vector3.up);
		Wait(0.2f);
	}

	/// <summary>
	/// The hero runs into a road stone (10 health).
	/// </summary>
	protected void HitStone()
	{
		var health = Hero.Health;
		Decoration.Build(Canyon.Stone[0]).SetBlock(Hero.Block, AheadInBlock(2), Quaternion.identity);
		for (var i = 0; i < 30 && Hero.Health == health; i++)
		{
			Wait(Program.Step);
		}
	}

	/// <summary>
	/// Earlier hits bring health to 10, and a stone takes the rest: Save-me opens.
	/// </summary>
	protected void Die()
	{
		if (Hero.Health > 10)
		{
			Hero.HealthDecrease(Hero.Health - 10);
		}
		HitStone();
		Assert.Equal(0, Hero.Health);
	}

	protected static bool Visible(PanelWindow window)
	{
		return window.IsVisible && window.gameObject.activeInHierarchy;
	}

	protected static bool Paused
	{
		get { return Time.timeScale < 0.001f; }
	}

	protected void Click(string name)
	{
		Do("click " + name);
		Wait(0.1f);
	}
}

/// <summary>
/// The player's jobs in a run: swipes, drags, taps, weapons, pickups, loot and the camera.
/// </summary>
public class PlayerTests : RunTest
{
	[Fact]
	public void SwipeUp_JumpsAndSwipeDown_CrouchesTheRunningPlayer()
	{
		StartRun();
		var body = Hero.transform.FindChild("Body").GetComponent<CapsuleCollider>();
		Do("swipe up");
		Assert.Equal(Player.PlayerState.Jump, Hero.State);
		Assert.True(Model.animation.IsPlaying("Jump1"));
		Wait(0.3f);
		Assert.True(Hero.transform.localPosition.y > 0.5f);
		Wait(1.2f);
		Assert.Equal(Player.PlayerState.Run, Hero.State);
		Assert.Equal(0f, Hero.transform.localPosition.y, 1);

		Do("swipe down");
		Assert.Equal(Player.PlayerState.Crouch, Hero.State);
		Assert.True(Model.animation.IsPlaying("CrouchBegin1"));
		Assert.Equal(Vector3.zero, body.center);
		Wait(1.5f);
		Assert.Equal(Player.PlayerState.Run, Hero.State);
		Assert.Equal(new Vector3(0, 1, 0), body.center);
		AssertNoErrors();
	}

	[Fact]
	public void Drag_ShiftsTheLane_GoingOnFromTheLastDrag_UpToTheRoadsEdge()
	{
		StartRun();
		// 100 pixels shift by half the way to the edge: 0.5 of 80% of the half-width (6 m road).
		Do("swipe right");
		Wait(0.1f);
		Assert.Equal(1.2f, Hero.transform.localPosition.x, 2);
		Do("swipe right");
		Do("swipe right");
		Wait(0.1f);
		Assert.Equal(2.4f, Hero.transform.localPosition.x, 2);
		Do("swipe left");
		Wait(0.1f);
		Assert.Equal(1.2f, Hero.transform.localPosition.x, 2);
		AssertNoErrors();
	}

	[Fact]
	public void Tap_WithTheMachete_SlashesTheEnemyInFront_ButNotFromTheRightStrip()
	{
		StartRun();
		var orc = OrcAhead(1.5f);
		var shots = 0;
		PlayerController.Shot += position => shots++;
		Do("tap 1200 300");
		Assert.False(Model.animation.IsPlaying("RunMacheteSlashMiddle"));

		Attack(orc);
		// The finger's release is one tap: one slash.
		Assert.Equal(1, shots);
		Assert.True(Model.animation.IsPlaying("RunMacheteSlashMiddle"));
		Assert.Equal(Enemy.States.Die, orc.State);
		Assert.Contains(Find<HUD>().BottomLeft.GetComponentsInChildren<BladeTrail>(), t => t.Enabled);
		AssertNoErrors();
	}

	[Fact]
	public void Tap_AimsTheFirearm_AndTheClipsShotEventFiresIt()
	{
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 10);
		StartRun();
		var handgun = (Handgun)Hero.Weapon;
		var orc = OrcAhead(10);
		Tap(orc.transform.position + Vector3.up);
		Assert.True(Model.animation.IsPlaying("RunHandgunShoot"));
		Assert.Equal(1f, Find<HUD>().Crosshair.GetComponentInChildren<UISprite>().alpha);
		Assert.Equal(8, handgun.Magazine);
		Assert.Equal(Enemy.States.Idle, orc.State);

		Wait(0.2f);
		Assert.Equal(7, handgun.Magazine);
		Assert.Equal(9, OptionsStorage.GetRounds("Handgun"));
		Assert.Equal(Enemy.States.Die, orc.State);
		// The trail that reached the orc is gone.
		Assert.Empty(Object.FindObjectsOfType(typeof(TrailRenderer)));
		AssertNoErrors();
	}

	[Fact]
	public void WeaponButtons_SelectAWeapon_AndTheActiveOnesButtonReloadsIt()
	{
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 10);
		StartRun();
		var hud = Find<HUD>();
		var handgun = (Handgun)Hero.Weapon;
		Click("MacheteBtn");
		Assert.IsType<Machete>(Hero.Weapon);
		Assert.Equal(Color.white, hud.MacheteBtn.transform.FindChild("Weapon").GetComponent<UISprite>().color);
		Assert.Equal(0.55f, hud.HandgunBtn.transform.FindChild("Weapon").GetComponent<UISprite>().color.a, 2);

		Click("HandgunBtn");
		Assert.Same(handgun, Hero.Weapon);
		Attack(OrcAhead(10));
		Attack(OrcAhead(10));
		Assert.Equal(6, handgun.Magazine);
		Click("HandgunBtn");
		Assert.True(Model.animation.IsPlaying("RunHandgunReload"));
		Assert.Equal(8, handgun.Magazine);
		Assert.Equal(0, handgun.Rounds);
		Assert.True(Hero.IsReloading);
		// The reload lasts as long as its clip (0.5 s), not the run's.
		Wait(0.5f);
		Assert.False(Hero.IsReloading);
		AssertNoErrors();
	}

	[Fact]
	public void GrenadeLauncher_ReloadsThroughTheMagazineAnimationEvents()
	{
		PlayerPrefs.SetInt("Picked_GrenadeLauncherRGP40", 1);
		OptionsStorage.SetRounds("GrenadeLauncherRGP40", 8);
		StartRun();
		var launcher = (GrenadeLauncherRGP40)Hero.Weapon;
		Attack(OrcAhead(15));
		Assert.Equal(5, launcher.Magazine);
		var old = launcher.MagazineGO;

		Click("GrenadeLauncherBtn");
		Assert.True(Model.animation.IsPlaying("RunGrenadeLauncherReload"));
		Assert.Equal(6, launcher.Magazine);
		Assert.Equal(1, launcher.Rounds);
		Wait(0.2f);
		Assert.Same(Hero.LeftPalm, old.transform.parent);
		Wait(0.2f);
		Assert.Same(Hero.Block.transform, old.transform.parent);
		Wait(0.2f);
		Assert.NotSame(old, launcher.MagazineGO);
		Assert.Same(Hero.LeftPalm, launcher.MagazineGO.transform.parent);
		Wait(0.2f);
		Assert.Same(launcher.transform.FindChild("Magazine"), launcher.MagazineGO.transform.parent);
		Wait(1f);
		Assert.False(old.Enabled);
		Assert.True(launcher.MagazineGO.Enabled);
		AssertNoErrors();
	}

	[Fact]
	public void EmptyMagazine_Reloads_AndNoRoundsLeft_FallsBackToTheStrongestWeaponWithRounds()
	{
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		PlayerPrefs.SetInt("Picked_Shotgun", 1);
		OptionsStorage.SetRounds("Handgun", 10);
		OptionsStorage.SetRounds("Shotgun", 3);
		StartRun();
		var shotgun = (Shotgun)Hero.Weapon;
		Attack(OrcAhead(10));
		Attack(OrcAhead(10));
		Assert.Equal(0, shotgun.Magazine);
		Wait(0.6f);
		Assert.Equal(1, shotgun.Magazine);
		Assert.Equal(0, shotgun.Rounds);

		Attack(OrcAhead(10));
		Wait(0.6f);
		Assert.IsType<Handgun>(Hero.Weapon);
		// An empty gun's button selects the strongest weapon with rounds instead.
		Click("ShotgunBtn");
		Assert.IsType<Handgun>(Hero.Weapon);
		AssertNoErrors();
	}

	[Fact]
	public void Pickups_RubyAddsRubies_AidKitHeals_AmmoAddsRounds()
	{
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 10);
		OptionsStorage.Ruby = 7;
		StartRun();
		var common = CommonResources.Instance;
		var ruby = PickUp.BuildPickUp(common.PickUps.Ruby);
		ruby.SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.5f);
		Assert.Equal(8, Hero.Ruby);
		Assert.Equal(8, OptionsStorage.Ruby);
		Assert.False(ruby.Enabled);

		HitStone();
		Assert.Equal(90, Hero.Health);
		PickUp.BuildPickUp(common.PickUps.FirstAid).SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.5f);
		Assert.Equal(100, Hero.Health);

		PickUp.BuildPickUp(common.PickUps.HandgunBullet).SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.5f);
		var handgun = Hero.Weapons.OfType<Handgun>().Single();
		Assert.Equal(11, handgun.Magazine + handgun.Rounds);
		Assert.Equal(11, OptionsStorage.GetRounds("Handgun"));

		// Rounds for a firearm the player does not own go nowhere.
		PickUp.BuildPickUp(common.PickUps.ShotgunBullet).SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.5f);
		Assert.Equal(2, Hero.Weapons.Count);
		Assert.Equal(0, OptionsStorage.GetRounds("Shotgun"));
		AssertNoErrors();
	}

	[Fact]
	public void NewWeaponPickup_OpensTheWeaponInfoTable_WhoseTapClosesItAndResumesTheRun()
	{
		StartRun();
		PickUp.BuildPickUp(CommonResources.Instance.PickUps.Shotgun).SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.4f);
		Assert.IsType<Shotgun>(Hero.Weapon);
		// A new weapon off the road comes with one full magazine.
		Assert.Equal(Hero.Weapon.MagazineCapacity, Hero.Weapon.Magazine + Hero.Weapon.Rounds);
		Assert.True(OptionsStorage.GetPickedWeapon("Shotgun"));

		Wait(0.5f);
		var table = Find<WeaponInfoTable>();
		Assert.True(table.gameObject.activeSelf);
		Assert.True(Paused);
		Assert.True(table.transform.FindChild("Shotgun").gameObject.activeSelf);
		Assert.False(table.transform.FindChild("Machete").gameObject.activeSelf);
		// Taps on the table do not shoot.
		Do("tap 640 300");
		Assert.False(Model.animation.IsPlaying("RunShotgunShoot"));

		Click("WeaponInfoTable");
		Assert.False(table.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Do("tap 640 300");
		Assert.True(Model.animation.IsPlaying("RunShotgunShoot"));
		AssertNoErrors();
	}

	[Fact]
	public void EnemyLoot_DropsOnAWinningRollOnlyBeyondSevenMetres_ThenSkipsAtLeastOneKill()
	{
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 30);
		StartRun();
		var counter = typeof(PickUp).GetField("_bonusFrequencyCounter", BindingFlags.NonPublic | BindingFlags.Static);

		counter.SetValue(null, 0);
		Assert.Empty(LootOfKilling(OrcAhead(5)));

		counter.SetValue(null, 0);
		var orc = OrcAhead(12);
		var loot = LootOfKilling(orc).Single();
		// At full health with a handgun: rubies or handgun rounds, left on the orc's block.
		Assert.True(loot is Ruby || loot is HandgunBullets);
		Assert.Same(orc.Block.transform, loot.transform.parent);
		Assert.Empty(LootOfKilling(OrcAhead(12)));
		AssertNoErrors();
	}

	PickUp[] LootOfKilling(Orc orc)
	{
		var before = Object.FindObjectsOfType(typeof(PickUp)).Cast<PickUp>().Where(p => p.Enabled).ToList();
		Attack(orc);
		Assert.Equal(Enemy.States.Die, orc.State);
		return Object.FindObjectsOfType(typeof(PickUp)).Cast<PickUp>().Where(p => p.Enabled).Except(before).ToArray();
	}

	[Fact]
	public void Camera_FollowsThePlayer_AndAHitPunchesItAndSplashesBlood()
	{
		StartRun();
		var camera = Camera.main.transform;
		var tracker = Find<PlayerCameraTracker>();
		var blood = Find<CameraEffectsUI>().BloodSplash;
		var start = camera.position.z;
		Wait(1f);
		Assert.True(camera.position.z > start + 5);
		Assert.InRange(Hero.transform.position.z - camera.position.z, 0f, 5f);

		HitStone();
		Assert.True(blood.alpha > 0.9f);
		Assert.True(tracker.DeltaPosition.y > 0.01f, "the stone's hit pushes the camera up");
		Wait(1.2f);
		Assert.Equal(0f, blood.alpha, 2);
		Assert.Equal(0f, tracker.DeltaPosition.magnitude, 2);
		AssertNoErrors();
	}
}
