/*
 * Drives the MainMenu scene through the host's typed commands and checks the saved options,
 * records and purchases, the windows on screen, the music, the layout and the ad calls. GameTest
 * gives each test a fresh engine and PlayerPrefs file. This class's constructor then marks the ad
 * session as started with ads on and no rubies, so a load behaves as a return from a run unless
 * NewLaunch clears the launch state first. Ad and link checks read the log lines gathered by
 * OnLogged, and only while it is subscribed. The local Click waits 0.1 s after each command, so
 * the click's frames have run before anything is asserted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The MainMenu scene's jobs (open, play, options, store, in-app store, stats, game center, exit,
/// the 720x720 layout, ads) and the rules they rest on, driven as the program drives them.
/// </summary>
public class MainMenuTests : GameTest
{
	/// <summary>
	/// This list fills only between a test's subscribing and unsubscribing OnLogged, and
	/// BannerShown and the link check read it.
	/// </summary>
	readonly List<string> _log = new List<string>();

	/// <summary>
	/// The base constructor runs first, so these values go into this test's fresh prefs file.
	/// </summary>
	public MainMenuTests()
	{
		OptionsStorage.Started = true;
		OptionsStorage.ShowAds = true;
		OptionsStorage.Ruby = 0;
	}

	/// <summary>
	/// As at a new launch of the program: no ad session, no Appodeal client and no banner yet (they
	/// are statics that outlive a test).
	/// </summary>
	static void NewLaunch()
	{
		// This clears the started flag, so the next MainMenu load starts an ad session instead of
		// showing a fullscreen ad.
		OptionsStorage.Started = false;
		// Any banner left from an earlier test is hidden before the static clients are dropped.
		MmediaAdAndroid.Instance().HideBannerAd();
		// Nulling these static fields through reflection makes the next use build new services and
		// a new Appodeal client.
		typeof(AdsManager).GetField("_services", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(Appodeal).GetField("_client", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>
	/// This requires both the window's own flag and its object being active in the hierarchy.
	/// </summary>
	static bool Visible<T>() where T : PanelWindow
	{
		var window = Find<T>();
		return window.IsVisible && window.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Find uses Single, so the lookup fails unless exactly one MessageBox is in the scene.
	/// </summary>
	static MessageBox Dialog
	{
		get { return Find<MessageBox>(); }
	}

	/// <summary>
	/// First throws if no scene object is named Audio.
	/// </summary>
	static AudioSource Music()
	{
		return EngineHost.AllSceneObjects().First(go => go.name == "Audio").GetComponent<AudioSource>();
	}

	/// <summary>
	/// Whether a banner is on screen, as the log tells it: an ad SDK showed one and has not hidden it since.
	/// </summary>
	bool BannerShown()
	{
		// Either ad SDK counts, and each is judged by its own pair of shown and hidden lines.
		return Shows("Appodeal: Banner Shown", "Appodeal: hide") || Shows("OnAdShown", "OnAdHidden");
	}

	bool Shows(string shown, string hidden)
	{
		// FindLastIndex gives -1 for a missing line. A shown line with no hidden line gives 0 or
		// more against -1, which counts as shown. Neither line gives -1 against -1, which does
		// not. A log of shown, hidden, shown gives 2 against 1, which counts as shown.
		return _log.FindLastIndex(l => l.Contains(shown)) > _log.FindLastIndex(l => l.Contains(hidden));
	}

	void OnLogged(string type, string text)
	{
		_log.Add(text);
	}

	void Click(string name)
	{
		Do("click " + name);
		Wait(0.1f);
	}

	[Fact]
	public void OpeningTheMenu_PlaysMusic_ShowsTheBanner_AndStartsTheAdSessionOnFirstRunOnly()
	{
		NewLaunch();
		// Subscribing only around the load keeps the log to what the launch writes.
		EngineHost.Logged += OnLogged;
		Load("MainMenu");
		EngineHost.Logged -= OnLogged;

		Assert.True(Visible<MainMenu>());
		Assert.Same(AudioContainer.Instance.MainMenuMusic, Music().clip);
		Assert.True(Music().isPlaying);
		Assert.True(OptionsStorage.Started);
		Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL), "the session preloads the fullscreen ad");
		Assert.True(BannerShown());
		Assert.Equal(Vector3.one, Find<MainMenu>().StatsButton.transform.localScale);

		// Later entries (back from a run) show a fullscreen ad instead of starting a session.
		OptionsStorage.FullscreenAdsCallsCount = 0;
		Load("MainMenu");
		Assert.Equal(1, OptionsStorage.FullscreenAdsCallsCount);
		AssertNoErrors();
	}

	[Fact]
	public void OpeningTheMenu_WithAdsRemoved_ShowsNoBannerAndStartsNoSession()
	{
		NewLaunch();
		OptionsStorage.ShowAds = false;
		EngineHost.Logged += OnLogged;
		Load("MainMenu");
		EngineHost.Logged -= OnLogged;

		Assert.True(Visible<MainMenu>());
		Assert.False(BannerShown());
		Assert.False(Appodeal.isLoaded(Appodeal.INTERSTITIAL));
		AssertNoErrors();
	}

	[Fact]
	public void Play_ShowsTheLoader_ThenLoadsTheLevel()
	{
		Load("MainMenu");
		var menu = Find<MainMenu>();
		// Do is used so the loader is checked before any frame passes.
		Do("click PlayButton");
		Assert.True(menu.LoaderSprite.enabled && menu.FillingSprite.enabled && menu.LoadingLabel.enabled && menu.BlackBackground.enabled);
		// At 0.4 s the fill is past half and the scene is still MainMenu. By 0.7 s the Level scene
		// is loaded.
		Wait(0.4f);
		Assert.Equal(0f, menu.PlayButton.transform.FindChild("Icon").GetComponent<UISprite>().alpha);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.True(menu.FillingSprite.fillAmount > 0.5f);

		Wait(0.3f);
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.NotNull(Find<Player>());
		AssertNoErrors();
	}

	[Fact]
	public void Options_ControlsWriteTheSavedOptions_AndBackReturnsToTheMenu()
	{
		OptionsStorage.CrosshairType = HUD.CrosshairType.Crosshair;
		OptionsStorage.IsCustomCrosshair = false;
		OptionsStorage.MusicVolume = 0.8f;
		OptionsStorage.SoundVolume = 1f;
		OptionsStorage.Tutorial = true;
		Load("MainMenu");
		Click("OptionsButton");
		var options = Find<OptionsMenu>();
		Assert.True(Visible<OptionsMenu>());
		Assert.False(Find<MainMenu>().gameObject.activeSelf);
		Assert.Equal("Crosshair", options.CrosshairImageSelector.Image);

		// One step right from Crosshair gives Crosshair2, marks the crosshair as custom and saves
		// 1 under the Crosshair key.
		Click("RightArrow");
		Assert.Equal(HUD.CrosshairType.Crosshair2, OptionsStorage.CrosshairType);
		Assert.True(OptionsStorage.IsCustomCrosshair);
		Assert.Equal(1, PlayerPrefs.GetInt("Crosshair"));
		// The second step left passes Crosshair, where the step right began, and lands on
		// WaterRipples3Circle.
		Click("LeftArrow");
		Click("LeftArrow");
		Assert.Equal(HUD.CrosshairType.WaterRipples3Circle, OptionsStorage.CrosshairType);

		// NGUI sets the slider's value as the thumb is dragged.
		options.MusicUISlider.sliderValue = 0.3f;
		options.SoundUISlider.sliderValue = 0.4f;
		Assert.Equal(0.3f, OptionsStorage.MusicVolume);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicValue", 0f));
		Assert.Equal(0.3f, Music().volume);
		Assert.Equal(0.4f, OptionsStorage.SoundVolume);
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("SoundValue", 0f));

		// Each click toggles the tutorial flag, and the saved value follows it.
		Click("TurorialRadioButton");
		Assert.False(OptionsStorage.Tutorial);
		Assert.Equal(0, PlayerPrefs.GetInt("Tutorial"));
		Click("TurorialRadioButton");
		Assert.True(OptionsStorage.Tutorial);

		Click("Controls/BackButton");
		Wait(0.5f);
		Assert.False(options.gameObject.activeSelf);
		Assert.True(Visible<MainMenu>());
		AssertNoErrors();
	}

	[Fact]
	public void ResetOptions_AsksFirst_NoKeepsTheOptions_YesRestoresTheDefaults()
	{
		OptionsStorage.CrosshairType = HUD.CrosshairType.WaterRipples1Circle;
		OptionsStorage.IsCustomCrosshair = true;
		OptionsStorage.MusicVolume = 0.2f;
		OptionsStorage.SoundVolume = 0.3f;
		OptionsStorage.Tutorial = false;
		Load("MainMenu");
		Click("OptionsButton");
		var options = Find<OptionsMenu>();

		// NO must leave every option as set above. YES must restore music 0.8, sound 1, the
		// tutorial on and the plain Crosshair, and refresh the controls.
		Click("ResetButton");
		Assert.True(Dialog.gameObject.activeSelf);
		Assert.Equal("Are you sure you want to reset all game options?", Dialog.MessageLabel.text);
		Click("NO");
		Assert.Equal(0.2f, OptionsStorage.MusicVolume);
		Assert.Equal(0.3f, OptionsStorage.SoundVolume);
		Assert.False(OptionsStorage.Tutorial);
		Assert.Equal(HUD.CrosshairType.WaterRipples1Circle, OptionsStorage.CrosshairType);
		Wait(0.5f);
		Assert.False(Dialog.gameObject.activeSelf);

		Click("ResetButton");
		Click("YES");
		Assert.Equal(0.8f, OptionsStorage.MusicVolume);
		Assert.Equal(1f, OptionsStorage.SoundVolume);
		Assert.True(OptionsStorage.Tutorial);
		Assert.Equal(HUD.CrosshairType.Crosshair, OptionsStorage.CrosshairType);
		Assert.False(OptionsStorage.IsCustomCrosshair);
		Assert.Equal(0.8f, options.MusicUISlider.sliderValue);
		Assert.Equal("Crosshair", options.CrosshairImageSelector.Image);
		Assert.True(options.TurorialRadioButton.Enabled);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("MusicValue", 0f));
		AssertNoErrors();
	}

	[Fact]
	public void Store_ShowsSavedCounts_Scrolls_SellsHealthOnlyInARun_AndGoesBack()
	{
		OptionsStorage.Ruby = 500;
		PlayerPrefs.SetInt("Picked_Handgun", 1);
		OptionsStorage.SetRounds("Handgun", 30);
		Load("MainMenu");
		Click("StoreButton");
		var store = Find<StoreWindow>();
		Assert.True(Visible<StoreWindow>());
		// Only the picked Handgun shows its count; the unpicked Shotgun and the health outside a
		// run show a dash.
		Assert.Equal("500", store.TotalRubiesCount.text);
		Assert.Equal("30", store.TotalHandgunAmmoCount.text);
		Assert.Equal("-", store.TotalShotgunAmmoCount.text);
		Assert.Equal("-", store.TotalHealthCount.text);

		var panel = store.PurchasesPanel.transform;
		var x = panel.localPosition.x;
		// Scrolling right moves the panel left, and scrolling left brings it back to within 3
		// decimals.
		Click("PurchasesRightBtn");
		Assert.True(panel.localPosition.x < x);
		Click("PurchasesLeftBtn");
		Assert.Equal(x, panel.localPosition.x, 3);

		// Health is sold only in a run, so nothing is charged here.
		Click("HealthBtn");
		Assert.Equal("You can buy health pack only from game!", Dialog.MessageLabel.text);
		Assert.Equal(500, OptionsStorage.Ruby);
		Click("OK");

		Click("StoreWindow/BackBtn");
		Wait(0.5f);
		Assert.False(store.gameObject.activeSelf);
		Assert.True(Visible<MainMenu>());
		AssertNoErrors();
	}

	[Theory]
	[InlineData("HandgunAmmoBtn", "Handgun", 50, "Handgun Ammo")]
	[InlineData("ShotgunAmmoBtn", "Shotgun", 100, "Shotgun Ammo")]
	[InlineData("GrenadesBtn", "GrenadeLauncherRGP40", 200, "Grenades")]
	public void Store_SellsTenRoundsOfAPickedWeaponAtItsPrice_AndOffersRubiesWhenShort(string button, string weapon, int price, string item)
	{
		// The rubies equal one price, so the first sale spends them all and the second is refused.
		OptionsStorage.Ruby = price;
		OptionsStorage.SetRounds(weapon, 5);
		Load("MainMenu");
		Click("StoreButton");

		// A weapon never picked up gets no ammo.
		Click(button);
		Assert.Contains("You do not have", Dialog.MessageLabel.text);
		Assert.Equal(price, OptionsStorage.Ruby);
		Click("OK");
		Wait(0.5f);

		// Once the weapon is marked as picked, a buy charges the price and adds ten rounds: 5 + 10
		// = 15.
		PlayerPrefs.SetInt("Picked_" + weapon, 1);
		Click(button);
		Assert.Equal(0, OptionsStorage.Ruby);
		Assert.Equal(15, OptionsStorage.GetRounds(weapon));
		Assert.False(Dialog.gameObject.activeSelf);

		// With 0 rubies the dialog quotes the price and item, leaves the rounds at 15, and YES
		// opens the in-app store in place of the store.
		Click(button);
		Assert.Equal(string.Format("You need {0} rubies to buy {1} but you only have 0 rubies. Would you like to get more Rubies?", price, item), Dialog.MessageLabel.text);
		Assert.Equal(15, OptionsStorage.GetRounds(weapon));
		Click("YES");
		Assert.True(Visible<InAppStoreWindow>());
		Assert.False(Find<StoreWindow>().gameObject.activeSelf);
		AssertNoErrors();
	}

	void OpenInAppStore()
	{
		Load("MainMenu");
		Click("StoreButton");
		Click("InAppStoreBtn");
		// The in-app store window takes a moment to open, and one second is enough here.
		Wait(1f);
		Assert.True(Visible<InAppStoreWindow>());
	}

	[Theory]
	[InlineData("Buy2000Rubies", InAppPurchasesIds.RubiesPack2000, 2000)]
	public void InAppStore_UnpaidPurchaseGrantsNothing_ACompletedOneGrantsTheRubiesOnce(string button, string id, int rubies)
	{
		OptionsStorage.Ruby = 7;
		OpenInAppStore();

		// Do is used so the processing message is read before any frame passes.
		Do("click " + button);
		Assert.Equal("Processing purchase...", Dialog.MessageLabel.text);
		Wait(0.2f);
		// Without CompletePurchaseForTest the purchase fails after a short wait and grants
		// nothing, leaving 7 rubies.
		Assert.Equal("There was a problem during purchase: no payment was made.", Dialog.MessageLabel.text);
		Assert.Equal(7, OptionsStorage.Ruby);
		Click("Ok");

		// The completed purchase grants 7 + 2000 = 2009 rubies once and updates the window's
		// counter.
		InAppService.Instance.CompletePurchaseForTest(id);
		Wait(0.5f);
		Assert.Equal(7 + rubies, OptionsStorage.Ruby);
		Assert.Equal("Purchase successful...", Dialog.MessageLabel.text);
		Assert.Equal((7 + rubies).ToString(), Find<InAppStoreWindow>().TotalRubiesCount.text);
		// The game logs each grant at error level.
		Assert.Equal(new[] { "ServiceSuccess id " + id }, Errors);
	}

	[Fact]
	public void InAppStore_RemoveAds_OffersThePremiumLink_AndOnlyACompletedPurchaseTurnsAdsOff()
	{
		OpenInAppStore();
		var store = Find<InAppStoreWindow>();
		EngineHost.Logged += OnLogged;

		Click("BuyRemoveAds");
		Assert.Equal("Buy Remove Ads or download Premium version?", Dialog.MessageLabel.text);
		// The premium choice only logs an Application.OpenURL line, which the log check finds.
		Click("Premium version");
		Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=com.velnobex.canyon.hunter.premium", _log);

		Click("BuyRemoveAds");
		// BUY fails unpaid as other purchases do, so ads stay on and the button stays.
		Click("BUY");
		Wait(0.2f);
		Assert.Equal("There was a problem during purchase: no payment was made.", Dialog.MessageLabel.text);
		Assert.True(OptionsStorage.ShowAds);
		Assert.True(store.BuyRemoveAds.gameObject.activeSelf);
		Click("Ok");

		// The completed purchase turns ads off and hides the button. The three ruby packs are laid
		// out again at -145, 0 and 145.
		InAppService.Instance.CompletePurchaseForTest(InAppPurchasesIds.RemoveAds);
		Assert.False(OptionsStorage.ShowAds);
		Assert.False(store.BuyRemoveAds.gameObject.activeSelf);
		Assert.Equal(new[] { -145f, 0f, 145f }, new[] { store.Buy2000Rubies, store.Buy10000Rubies, store.Buy50000Rubies }.Select(b => b.transform.localPosition.x));
		EngineHost.Logged -= OnLogged;
		Assert.Equal(new[] { "ServiceSuccess id " + InAppPurchasesIds.RemoveAds }, Errors);
	}

	[Fact]
	public void InAppStore_RestoreFinishesHavingRestoredNothing_AndBackReturnsToTheStore()
	{
		OptionsStorage.Ruby = 40;
		OpenInAppStore();

		// Do is used so the restoring message is read before any frame passes.
		Do("click RestorePurchases");
		Assert.Equal("Restoring...", Dialog.MessageLabel.text);
		Wait(0.2f);
		// The restore reports success while changing neither the rubies nor the ads flag.
		Assert.Equal("Your purchases have been successfully restored.", Dialog.MessageLabel.text);
		Assert.Equal(40, OptionsStorage.Ruby);
		Assert.True(OptionsStorage.ShowAds);
		Click("OK");

		Click("BackBtn");
		Wait(0.5f);
		Assert.False(Find<InAppStoreWindow>().gameObject.activeSelf);
		Assert.True(Visible<StoreWindow>());

		// The back key held for a few frames goes back one window, not on through the store.
		Click("InAppStoreBtn");
		Wait(1f);
		// The key is held over several frames of the 0.1 s wait, yet only one window closes.
		EngineHost.SetKey(KeyCode.Escape, true);
		Wait(0.1f);
		EngineHost.SetKey(KeyCode.Escape, false);
		Assert.False(Find<InAppStoreWindow>().gameObject.activeSelf);
		Assert.True(Visible<StoreWindow>());
		AssertNoErrors();
	}

	[Fact]
	public void InAppStore_ThatTimedOutLoading_LoadsAgainWhenTheAppResumes()
	{
		Load("MainMenu");
		Click("StoreButton");
		// The finally block clears this variable so later tests run without it.
		Environment.SetEnvironmentVariable("GAME_REACHABILITY", "none");
		try
		{
			Click("InAppStoreBtn");
			Wait(16f);
			// After 16 s of game time without loading, the store shows this message.
			Assert.Equal("Connect to Internet, please...", Dialog.MessageLabel.text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_REACHABILITY", null);
		}
		// The resume command, run after the variable is cleared, loads the purchases and closes
		// the message.
		Do("resume");
		Wait(2f);
		Assert.NotEmpty(InAppService.Instance.Purchases);
		Assert.False(Dialog.gameObject.activeSelf);
		Assert.True(Visible<InAppStoreWindow>());
		AssertNoErrors();
	}

	[Fact]
	public void Stats_ShowSavedRecords_AndResetAsksFirst()
	{
		// Records are written before the load so the stats window reads them when it opens.
		OptionsStorage.MaxDistance = 1234.9f;
		OptionsStorage.MaxEnemiesKilled = 56;
		OptionsStorage.MaxEnemiesKilledMachete = 12;
		OptionsStorage.RubiesCollected = 40;
		OptionsStorage.TotalDistance = 9876.5f;
		OptionsStorage.TotalKills = 321;
		OptionsStorage.TotalRuns = 12;
		OptionsStorage.TotalRubiesCollected = 77;
		OptionsStorage.SaveAmountRubies = 6000;
		OptionsStorage.Ruby = 300;
		Load("MainMenu");
		Click("StatsButton");
		var stats = Find<StatsWindow>();
		Assert.True(Visible<StatsWindow>());
		var labels = new[] { stats.MaxRunDistance, stats.MaxKilled, stats.TotalRunDistance, stats.TotalKilled, stats.RubiesCount, stats.TotalRunsCount, stats.TotalRubiesCollected };
		// Distances are shown cut to ints: 1234.9 shows as 1234 and 9876.5 as 9876. The rubies
		// label shows Ruby.
		Assert.Equal(new[] { "1234", "56", "9876", "321", "300", "12", "77" }, labels.Select(l => l.text));

		Click("ResetButton");
		Assert.Equal("Are you sure you would like to reset all statistics?", Dialog.MessageLabel.text);
		Click("NO");
		Assert.Equal(12, OptionsStorage.TotalRuns);
		Assert.Equal("1234", stats.MaxRunDistance.text);

		Click("ResetButton");
		Click("YES");
		// YES zeroes every label, the machete and run ruby records and the rubies. It also resets
		// the Save-me price to 3000.
		Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "0" }, labels.Select(l => l.text));
		Assert.Equal(0, OptionsStorage.MaxEnemiesKilledMachete);
		Assert.Equal(0, OptionsStorage.RubiesCollected);
		Assert.Equal(0, OptionsStorage.Ruby);
		Assert.Equal(3000, OptionsStorage.SaveAmountRubies);

		Click("StatsWindow/BackButton");
		Wait(0.5f);
		Assert.False(stats.gameObject.activeSelf);
		Assert.True(Visible<MainMenu>());
		AssertNoErrors();
	}

	[Fact]
	public void GameCenter_OpensFromItsButton_WithoutSignInOpensNothing_AndBackReturns()
	{
		Load("MainMenu");
		EngineHost.Logged += OnLogged;
		Click("GameCenterButton");
		Assert.True(Visible<GameCenterMenuWindow>());
		Assert.False(Find<MainMenu>().gameObject.activeSelf);

		Click("AchievmentsBtn");
		Click("LeaderboardsBtn");
		// The stub user is never signed in, so neither button calls a Social.Show method. The
		// click sound still plays.
		Assert.False(Social.localUser.authenticated);
		Assert.DoesNotContain(_log, l => l.StartsWith("Social.Show"));
		Assert.True(Audio.IsPlaying(AudioContainer.Instance.ButtonClick));
		EngineHost.Logged -= OnLogged;

		Click("GameCenterMenuWindow/BackBtn");
		Wait(0.5f);
		Assert.False(Find<GameCenterMenuWindow>().gameObject.activeSelf);
		Assert.True(Visible<MainMenu>());
		AssertNoErrors();
	}

	[Fact]
	public void Escape_AsksToExit_NoStays_YesQuits()
	{
		Load("MainMenu");
		Do("key Escape");
		Assert.True(Dialog.gameObject.activeSelf);
		Assert.Equal("Are you sure you want to exit game?", Dialog.MessageLabel.text);
		Click("NO");
		Wait(0.5f);
		// NO only closes the dialog; YES sets QuitRequested.
		Assert.False(EngineHost.QuitRequested);
		Assert.False(Dialog.gameObject.activeSelf);

		Do("key Escape");
		Click("YES");
		Assert.True(EngineHost.QuitRequested);
		AssertNoErrors();
	}

	static void AssertAnchor(Component c, float x, float y)
	{
		// Offsets are compared to 3 decimals.
		var offset = c.GetComponent<UIAnchor>().relativeOffset;
		Assert.Equal(x, offset.x, 3);
		Assert.Equal(y, offset.y, 3);
	}

	[Fact]
	public void SmallSquareScreen_LaysOutEachWindowForTheQ10()
	{
		// The square size replaces the default 1280x720 before the scene loads, so each window
		// lays itself out for it.
		EngineHost.SetScreenSize(720, 720);
		Load("MainMenu");
		var menu = Find<MainMenu>();
		Assert.Equal(new Vector3(0.45f, 0.45f, 0f), menu.StatsButton.transform.localScale);
		AssertAnchor(menu.StatsButton, 0f, 0.07f);
		Assert.Equal(new Vector3(-100f, 45f, 0f), menu.PlayButton.transform.parent.localPosition);
		Assert.Equal(0.65f * Vector3.one, menu.PlayButton.transform.localScale);
		Assert.Equal(0.65f * Vector3.one, menu.OptionsButton.transform.localScale);
		Assert.Equal(0.65f * Vector3.one, menu.StoreButton.transform.localScale);
		Assert.Equal(0.7f * Vector3.one, Dialog.transform.localScale);

		var stats = Find<StatsWindow>();
		Assert.Equal(new Vector3(65, 65, 1), stats.Title.transform.localScale);
		Assert.All(new[] { stats.MaxRunDistance, stats.MaxKilled, stats.TotalRunDistance, stats.TotalKilled, stats.TotalRunsCount, stats.TotalRubiesCollected },
			l => Assert.Equal(new Vector3(35, 35, 1), l.transform.localScale));
		Assert.Equal(0.45f * Vector3.one, stats.ResetButton.transform.localScale);
		AssertAnchor(stats.ResetButton, 0f, -0.06f);
		Assert.Equal(new Vector3(0.45f, 0.38f, 0.45f), stats.BackButton.transform.localScale);
		AssertAnchor(stats.BackButton, 0.11f, -0.062f);

		Click("OptionsButton");
		var options = Find<OptionsMenu>();
		Assert.Equal(new Vector3(321, 92, 1), options.Title.transform.localScale);
		AssertAnchor(options.Title.transform, 0.01f, -0.04f);
		Assert.Equal(0.8f * Vector3.one, options.Controls.localScale);
		Assert.Equal(new Vector3(-175f, 110f, 0f), options.Controls.localPosition);
		Assert.Equal(0.4f * Vector3.one, options.BackButton.transform.localScale);
		Click("Controls/BackButton");

		Click("StoreButton");
		var store = Find<StoreWindow>();
		Assert.Equal(new Vector3(65, 65, 1), store.Title.transform.localScale);
		Assert.Equal(new Vector3(0.45f, 0.38f, 0.45f), store.InAppStoreBtn.transform.localScale);
		AssertAnchor(store.InAppStoreBtn, -0.246f, -0.056f);
		AssertAnchor(store.BackBtn, 0.01f, -0.06f);
		AssertAnchor(store.ScrollLeft, 0.115f, 0.2f);
		AssertAnchor(store.ScrollRight, -0.115f, 0.2f);
		var counters = new[] { store.TotalRubiesCount, store.TotalHealthCount, store.TotalHandgunAmmoCount, store.TotalShotgunAmmoCount, store.TotalGrenadesCount };
		for (var i = 0; i < counters.Length; i++)
		{
			// The counters step 92 units right from -160, so index 4 sits at -160 + 4 * 92 = 208.
			Assert.Equal(new Vector3(-160f + i * 92f, -200f, 0f), counters[i].transform.parent.localPosition);
		}
		var purchases = store.PurchasesPanel.transform.GetChild(0);
		Assert.Equal(0.7f * Vector3.one, purchases.localScale);
		Assert.Equal(new Vector3(-340f, 140f, 0f), purchases.localPosition);

		Click("InAppStoreBtn");
		Wait(1f);
		var inApp = Find<InAppStoreWindow>();
		Assert.Equal(new Vector3(65, 65, 1), inApp.Title.transform.localScale);
		Assert.Equal(new Vector3(50, 182, 0), inApp.Title.transform.localPosition);
		Assert.Equal(new Vector3(0.45f, 0.38f, 0.45f), inApp.BackBtn.transform.localScale);
		AssertAnchor(inApp.BackBtn, 0.01f, -0.06f);
		AssertAnchor(inApp.ScrollLeft, 0.115f, 0.2f);
		AssertAnchor(inApp.ScrollRight, -0.115f, 0.2f);
		Assert.Equal(0.7f * Vector3.one, inApp.PurchasesPanel.transform.GetChild(0).localScale);
		AssertNoErrors();
	}

	[Fact]
	public void FullscreenAd_ShowsThroughAppodeal_AndNoneOnceAdsAreRemoved()
	{
		NewLaunch();
		Load("MainMenu");
		// This handler counts fullscreen ads shown through Appodeal.
		var shown = 0;
		AppodealAd.Instance().FullscreenShown += () => shown++;

		// The services take turns by weight; call 0 falls to Appodeal.
		OptionsStorage.FullscreenAdsCallsCount = 0;
		AdsManager.ShowFullscreenAd("pause");
		Assert.Equal(1, shown);
		Assert.True(Appodeal.isLoaded(Appodeal.INTERSTITIAL), "the next ad is preloaded");

		// With ads removed, the same call at index 0 shows nothing, and the count stays 1.
		OptionsStorage.ShowAds = false;
		OptionsStorage.FullscreenAdsCallsCount = 0;
		AdsManager.ShowFullscreenAd("pause");
		Assert.Equal(1, shown);
		AssertNoErrors();
	}
}
