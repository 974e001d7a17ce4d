/*
 * Plays a run's dialogs through the RunTest helpers and the host's commands, then checks what the
 * game wrote: OptionsStorage and PlayerPrefs values, the hero's ruby, health and distance,
 * Time.timeScale, the player controller and which windows are active. Each test starts from a
 * fresh engine and PlayerPrefs file, so every value not set at its top begins at its default.
 * Prices, totals and records are traced as exact sums, so a change to a price or a counting rule
 * shows up as a wrong number. Each test ends by requiring the Errors list to be empty, or to hold
 * exactly the grant line of a completed purchase.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The dialogs of a run: Save-me, game over (statistics and achievements), pause, the HUD's ruby
/// button and the tutorial's skip.
/// </summary>
public class DialogTests : RunTest
{
	/// <summary>
	/// Each use reads GameUI.MessageBox again instead of keeping one reference across the scenes a
	/// test loads.
	/// </summary>
	static MessageBox Box
	{
		get { return GameUI.MessageBox; }
	}

	[Fact]
	public void HealthAtZero_OpensSaveMe_AndRubiesReviveAtAPriceThatDoubles()
	{
		// This leaves rubies for more than one revive. The first revive costs 3000, so 7000 remain
		// after the click.
		OptionsStorage.Ruby = 10000;
		StartRun();
		Die();
		var saveMe = Find<SaveMeDialog>();
		Assert.True(Visible(saveMe));
		Assert.Equal("3000", saveMe.AmountRubies.text);
		Assert.True(Paused);
		Assert.False(PlayerController.Instance.Enabled);
		Assert.True(OptionsStorage.Deathmode);

		// Reviving charges the shown price (10000 - 3000 = 7000) and doubles the next price to
		// 6000. It also refills health to 100, clears death mode, restores the time scale and
		// gives control back.
		Click("SaveMeBtn");
		Assert.Equal(7000, Hero.Ruby);
		Assert.Equal(6000, OptionsStorage.SaveAmountRubies);
		Assert.Equal(100, Hero.Health);
		Assert.False(saveMe.gameObject.activeSelf);
		Assert.False(OptionsStorage.Deathmode);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerController.Instance.Enabled);
		// Two seconds without harm.
		HitStone();
		Assert.Equal(100, Hero.Health);
		// After two seconds the same stone costs 10 health (100 to 90), so the grace period has
		// ended.
		Wait(2f);
		HitStone();
		Assert.Equal(90, Hero.Health);

		// A second death shows the doubled price left by the first revive.
		Die();
		Assert.Equal("6000", saveMe.AmountRubies.text);
		AssertNoErrors();
	}

	/// <summary>
	/// A price of 49152000 still doubles on a revive, but one ruby more stays as it is. The
	/// 100000000 rubies cover either price, so the charge equals the price in both rows.
	/// </summary>
	[Theory]
	[InlineData(49152000, 98304000)]
	[InlineData(49152001, 49152001)]
	public void SaveMePrice_StopsDoublingAtItsCap(int price, int next)
	{
		OptionsStorage.Ruby = 100000000;
		StartRun();
		OptionsStorage.SaveAmountRubies = price;
		Die();
		Click("SaveMeBtn");
		Assert.Equal(100000000 - price, Hero.Ruby);
		Assert.Equal(next, OptionsStorage.SaveAmountRubies);
		AssertNoErrors();
	}

	[Fact]
	public void SaveMe_WithoutEnoughRubies_OffersTheInAppStore_WhosePurchaseRevivesChargingOnce()
	{
		// 100 rubies is short of the 3000 price, so the Save-me button asks about the in-app store
		// instead of reviving.
		OptionsStorage.Ruby = 100;
		StartRun();
		Die();
		var saveMe = Find<SaveMeDialog>();
		Click("SaveMeBtn");
		Assert.False(saveMe.gameObject.activeSelf);
		// The middle of the message holds the missing amount, so only the text around it is
		// checked.
		Assert.StartsWith("You need ", Box.MessageLabel.text);
		Assert.EndsWith(" more Rubies. Would you like to get more Rubies?", Box.MessageLabel.text);
		Assert.Equal(100, Hero.Ruby);
		Click("NO");
		Assert.True(Visible(saveMe));

		Click("SaveMeBtn");
		Click("YES");
		Wait(1.5f);
		var store = Find<InAppStoreWindow>();
		Assert.True(Visible(store));
		// The grant gives 100 + 10000 = 10100. Closing the store then completes the revive,
		// charging 3000 and leaving 7100.
		InAppService.Instance.CompletePurchaseForTest(InAppPurchasesIds.RubiesPack10000);
		Assert.Equal(10100, Hero.Ruby);
		Click("InAppStoreWindow/BackBtn");
		Assert.False(store.gameObject.activeSelf);
		Assert.Equal(7100, Hero.Ruby);
		Assert.Equal(100, Hero.Health);
		Assert.Equal(6000, OptionsStorage.SaveAmountRubies);
		Assert.Equal(1f, Time.timeScale);

		// A later Save-me charges its doubled price once (7100 - 6000), not once per earlier revive.
		Wait(2f);
		Die();
		Click("SaveMeBtn");
		Assert.Equal(1100, Hero.Ruby);
		Assert.Equal(100, Hero.Health);
		Assert.False(Box.gameObject.activeSelf);
		// The only error allowed is the line the game logs at error level for the one grant.
		Assert.Equal(new[] { "ServiceSuccess id " + InAppPurchasesIds.RubiesPack10000 }, Errors);
	}

	[Fact]
	public void SkippingSaveMe_EndsTheRun_GameOverShowsIt_AndTheStatisticsAreWritten()
	{
		// These earlier records and totals let the asserts show that totals gain the run exactly
		// once and that records are only raised.
		OptionsStorage.TotalDistance = 1000;
		OptionsStorage.TotalKills = 3;
		OptionsStorage.MaxEnemiesKilled = 50;
		OptionsStorage.TotalRubiesCollected = 20;
		StartRun();
		// One orc is killed, and one ruby is placed in the hero's block ahead of it, to be
		// collected as the hero runs on.
		Attack(OrcAhead(1.5f));
		PickUp.BuildPickUp(CommonResources.Instance.PickUps.Ruby).SetBlock(Hero.Block, AheadInBlock(2));
		Wait(0.5f);
		// A pause writes the statistics too; the totals still take the run once.
		Click("PauseImageBtn");
		Click("Resume");
		Wait(0.8f);
		Die();
		// Skipping the Save-me ends the run, and the wait gives the game-over dialog time to open.
		Click("SkipBtn");
		Wait(1f);

		var gameOver = Find<EndGameDialog>();
		var distance = Hero.Distance;
		Assert.True(Visible(gameOver));
		Assert.False(Find<SaveMeDialog>().gameObject.activeSelf);
		Assert.False(Hero.gameObject.activeSelf);
		Assert.False(PlayerController.Instance.Enabled);
		// The distance label shows the distance cut to an int.
		Assert.Equal(((int)distance).ToString(), gameOver.Distance.text);
		Assert.Equal("1", gameOver.Rubies.text);
		Assert.Equal("1", gameOver.Killed.text);
		// The title may be any of three lines, so any of them passes.
		Assert.Contains(gameOver.Title.text, new[] { "Avoid rocks and stones\n on your way!", "Look sharp!", "The rock is too hard!" });

		// The fresh prefs hold no earlier maximum, so this run's distance becomes the record. The
		// total is 1000 + distance, taken once even though the pause also wrote the statistics.
		Assert.Equal(distance, OptionsStorage.MaxDistance);
		Assert.Equal(1000 + distance, OptionsStorage.TotalDistance, 2);
		// The record of 50 stays because the run killed only 1. The totals become 3 + 1 = 4 kills
		// and 20 + 1 = 21 rubies, and the one kill also counts toward the machete record.
		Assert.Equal(50, OptionsStorage.MaxEnemiesKilled);
		Assert.Equal(4, OptionsStorage.TotalKills);
		Assert.Equal(1, OptionsStorage.MaxEnemiesKilledMachete);
		Assert.Equal(1, OptionsStorage.RubiesCollected);
		Assert.Equal(21, OptionsStorage.TotalRubiesCollected);
		AssertNoErrors();
	}

	/// <summary>
	/// 9 kills and 9999 units unlock nothing. 10 and 10000 unlock the ten-kill and 10000-run
	/// achievements. 25000 unlocks both run achievements. The weapon column only marks that weapon
	/// as picked before the run.
	/// </summary>
	[Theory]
	[InlineData(9, 9999f, null)]
	[InlineData(10, 10000f, "Shotgun")]
	[InlineData(0, 25000f, "GrenadeLauncherRGP40")]
	public void Death_UnlocksTheAchievementsWhoseThresholdsTheRunReached(int macheteKills, float distance, string weapon)
	{
		if (weapon != null)
		{
			PlayerPrefs.SetInt("Picked_" + weapon, 1);
		}
		StartRun();
		// Every kill in the loop is made with the machete selected.
		Click("MacheteBtn");
		for (var i = 0; i < macheteKills; i++)
		{
			Attack(OrcAhead(1.5f));
		}
		Die();
		// Distance is written between the death and the skip, so the achievements read this value
		// when the run ends.
		Hero.Distance = distance;
		Click("SkipBtn");

		Assert.Equal(macheteKills >= 10, OptionsStorage.Kill10EnemyMacheteUnlocked);
		// No row reaches 50 machete kills or 100 kills, so these stay locked in every case.
		Assert.False(OptionsStorage.Kill50EnemyMacheteUnlocked);
		Assert.False(OptionsStorage.Kill100EnemyUnlocked);
		Assert.Equal(distance >= 10000, OptionsStorage.Run10000Unlocked);
		Assert.Equal(distance >= 25000, OptionsStorage.Run25000Unlocked);
		Assert.Equal(weapon == "Shotgun", OptionsStorage.ShotgunFoundUnlocked);
		Assert.Equal(weapon == "GrenadeLauncherRGP40", OptionsStorage.GrenadeLauncherFoundUnlocked);
		AssertNoErrors();
	}

	[Theory]
	[InlineData("ReplayBtn", "Level")]
	[InlineData("MainMenuBtn", "MainMenu")]
	public void GameOver_ReplayStartsANewRun_MainMenuLeavesTheLevel(string button, string scene)
	{
		StartRun();
		Die();
		Click("SkipBtn");
		Wait(1f);
		Click(button);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		if (scene == "Level")
		{
			Assert.False(Find<EndGameDialog>().gameObject.activeSelf);
			Assert.True(Hero.gameObject.activeSelf);
			Assert.Equal(100, Hero.Health);
			// The first run counted 1, so the replay makes 2.
			Assert.Equal(2, OptionsStorage.TotalRuns);
			// 3.5 s is enough, as the asserts show, for the HUD, control and the Run state to come
			// back after the new run starts.
			Wait(3.5f);
			Assert.True(Visible(Find<HUD>()));
			Assert.True(PlayerController.Instance.Enabled);
			Assert.Equal(Player.PlayerState.Run, Hero.State);
		}
		else
		{
			Assert.NotNull(Find<MainMenu>());
		}
		AssertNoErrors();
	}

	[Fact]
	public void Pause_FreezesTheRun_AndResumeGoesOn()
	{
		StartRun();
		var pause = Find<PauseDialog>();
		Click("PauseImageBtn");
		Assert.True(Visible(pause));
		Assert.False(Find<HUD>().gameObject.activeSelf);
		Assert.True(Paused);
		Assert.False(PlayerController.Instance.Enabled);
		// The distance must not move while paused; it is compared to 2 decimals.
		var distance = Hero.Distance;
		Wait(1f);
		Assert.Equal(distance, Hero.Distance, 2);

		Click("Resume");
		Assert.False(pause.gameObject.activeSelf);
		Wait(0.8f);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerController.Instance.Enabled);
		Assert.True(Visible(Find<HUD>()));
		// In 0.8 s after Resume the hero covers more than 2 units, so the run goes on.
		Assert.True(Hero.Distance > distance + 2);
		AssertNoErrors();
	}

	/// <summary>
	/// Each command is sent twice. NO keeps the pause and the Level scene; YES leaves to the row's
	/// scene. In the pause, Escape acts as the main-menu button does.
	/// </summary>
	[Theory]
	[InlineData("click Replay", "Level")]
	[InlineData("click MainMenu", "MainMenu")]
	[InlineData("key Escape", "MainMenu")]
	public void Pause_ReplayAndMainMenu_AskFirst_NoKeepsThePause(string command, string scene)
	{
		StartRun();
		Click("PauseImageBtn");
		// Do serves a key as well as a click. The short wait lets the message box open before it
		// is read.
		Do(command);
		Wait(0.1f);
		Assert.True(Box.gameObject.activeSelf);
		Assert.Equal("Your progress will be lost. Are you sure you want to exit current Game?", Box.MessageLabel.text);
		Click("NO");
		Wait(0.5f);
		Assert.False(Box.gameObject.activeSelf);
		Assert.True(Visible(Find<PauseDialog>()));
		Assert.True(Paused);
		Assert.Equal("Level", Application.loadedLevelName);

		Do(command);
		Wait(0.1f);
		Click("YES");
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
		if (scene == "Level")
		{
			Assert.False(Find<PauseDialog>().gameObject.activeSelf);
			// A replay starts over, with distance under 2 and a second counted run.
			Assert.True(Hero.Distance < 2);
			Assert.Equal(2, OptionsStorage.TotalRuns);
		}
		AssertNoErrors();
	}

	[Fact]
	public void Pause_OpensTheStoreAndTheOptions_AndTheirBackReturnsToThePause()
	{
		StartRun();
		var pause = Find<PauseDialog>();
		Click("PauseImageBtn");
		// Each window hides the pause while open, and its back button returns to the pause, still
		// paused.
		Click("Store");
		Assert.True(Visible(Find<StoreWindow>()));
		Assert.False(pause.gameObject.activeSelf);
		Click("StoreWindow/BackBtn");
		Assert.False(Find<StoreWindow>().gameObject.activeSelf);
		Assert.True(Visible(pause));

		Click("Options");
		Assert.True(Visible(Find<OptionsMenu>()));
		Assert.False(pause.gameObject.activeSelf);
		Click("Controls/BackButton");
		Assert.False(Find<OptionsMenu>().gameObject.activeSelf);
		Assert.True(Visible(pause));
		Assert.True(Paused);
		AssertNoErrors();
	}

	[Fact]
	public void HudRubyButton_AsksFirst_ThenOpensTheInAppStore_AndClosingItResumesTheRun()
	{
		StartRun();
		// The ruby button pauses the run while its question is open, and NO resumes at once.
		Click("GetRubiesButton");
		Assert.Equal("Would you like to get more Rubies?", Box.MessageLabel.text);
		Assert.True(Paused);
		Assert.False(PlayerController.Instance.Enabled);
		Click("NO");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerController.Instance.Enabled);

		Click("GetRubiesButton");
		Click("YES");
		Wait(1.5f);
		var store = Find<InAppStoreWindow>();
		Assert.True(Visible(store));
		Assert.True(Paused);
		// Closing the in-app store opened from the HUD resumes the run and shows the HUD again.
		Click("InAppStoreWindow/BackBtn");
		Assert.False(store.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(PlayerController.Instance.Enabled);
		Assert.True(Visible(Find<HUD>()));
		AssertNoErrors();
	}

	[Fact]
	public void TutorialRun_ShowsTheTutorial_AndItsSkipAsksFirst_YesStartsARunWithoutIt()
	{
		// With the tutorial on, loading the level starts a tutorial run.
		OptionsStorage.Tutorial = true;
		Load("Level");
		var tutorial = GameUI.Tutorial;
		// This polls in half-second steps, at most 20 times (10 s of game time), until the
		// tutorial shows.
		for (var i = 0; i < 20 && !tutorial.IsShow; i++)
		{
			Wait(0.5f);
		}
		Assert.True(tutorial.IsShow);
		Assert.IsType<Machete>(Hero.Weapon);
		// The pause button stays hidden during the tutorial and only returns after the skip.
		Assert.False(Find<HUD>().PauseImageBtn.gameObject.activeSelf);
		Assert.Contains("TUTORIAL", tutorial.Label.text);

		Click("SkipButton");
		Assert.Equal("Are you sure you want to skip Game Tutorial?\n(you can always enable it back in the Options screen)", Box.MessageLabel.text);
		Assert.True(Paused);
		Click("NO");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(tutorial.IsShow);

		Click("SkipButton");
		// YES turns the tutorial off in both OptionsStorage and PlayerPrefs, then restarts the run
		// near zero distance.
		Click("YES");
		Assert.False(tutorial.IsShow);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.False(OptionsStorage.Tutorial);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Assert.True(Hero.Distance < 2);
		Wait(3.5f);
		Assert.True(Find<HUD>().PauseImageBtn.gameObject.activeSelf);
		Assert.True(PlayerController.Instance.Enabled);
		Assert.Equal(Player.PlayerState.Run, Hero.State);
		AssertNoErrors();
	}
}
