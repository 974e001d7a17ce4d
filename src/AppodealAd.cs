/*
 * Wraps the Appodeal SDK in one Unity component that callers reach through the static Instance.
 * Initialize passes the key to the SDK and registers this object for banner, interstitial and
 * video callbacks, so it should run before any cache or show call. Banner methods turn a
 * BannerPosition into the SDK's matching banner constant. Interstitial and video are handled
 * together as "fullscreen", and both kinds raise the same Fullscreen events. Instance returns null
 * until Awake has run.
 */
using System;
using UnityEngine;

public class AppodealAd : MonoBehaviour, IBannerAdListener, IInterstitialAdListener, IRewardedVideoAdListener, IVideoAdListener {

	/// <summary>
	/// Set in Awake from this object's own component; if several scene objects carry it, each Awake
	/// overwrites it, so the last one to wake is kept.
	/// </summary>
	private static AppodealAd _instance;

	private void Awake () {
		_instance = GetComponent<AppodealAd>();
	}

	public event Action FullscreenLoaded;
	public event Action FullscreenFailedToLoad;
	public event Action FullscreenShown;
	public event Action FullscreenClosed;
	public event Action BannerShown;
	public event Action BannerLoaded;
	public event Action BannerFailedToLoad;


	public static AppodealAd Instance() {
		return _instance;
	}
	public enum BannerPosition {
		Top,
		Center,
		Bottom
	}

	public void Initialize(string appKey,bool isTestMode) {
		Appodeal.initialize(appKey, 255);
		Appodeal.setTesting(isTestMode);
		Appodeal.setLogging (true);
		Appodeal.setBannerCallbacks (this);
		Appodeal.setInterstitialCallbacks (this);
		Appodeal.setVideoCallbacks (this);
	}

	public void PreloadBannerAd(BannerPosition bannerPosition) {
		// A value outside the three cases matches nothing, so no banner is cached; ShowBannerAd
		// and HideBanner behave the same way.
		switch (bannerPosition) {
		case BannerPosition.Top:
			Appodeal.cache (Appodeal.BANNER_TOP);
			break;
		case BannerPosition.Center:
			Appodeal.cache (Appodeal.BANNER_CENTER);
			break;
		case BannerPosition.Bottom:
			Appodeal.cache (Appodeal.BANNER_BOTTOM);
			break;
		}
	}
	public void ShowBannerAd(BannerPosition bannerPosition) {
		switch (bannerPosition) {
		case BannerPosition.Top:
			Appodeal.show (Appodeal.BANNER_TOP);
			break;
		case BannerPosition.Center:
			Appodeal.show (Appodeal.BANNER_CENTER);
			break;
		case BannerPosition.Bottom:
			Appodeal.show (Appodeal.BANNER_BOTTOM);
			break;
		}
	}
	public void HideBanner(BannerPosition bannerPosition) {
		switch (bannerPosition) {
		case BannerPosition.Top:
			Appodeal.hide (Appodeal.BANNER_TOP);
			break;
		case BannerPosition.Center:
			Appodeal.hide (Appodeal.BANNER_CENTER);
			break;
		case BannerPosition.Bottom:
			Appodeal.hide (Appodeal.BANNER_BOTTOM);
			break;
		}
	}
	/// <summary>
	/// Caches both fullscreen kinds so that ShowFullscreenAd can fall back from one to the other.
	/// </summary>
	public void PreloadFullscreenAd() {
		Appodeal.cache (Appodeal.INTERSTITIAL);
		Appodeal.cache (Appodeal.VIDEO);
	}
	public void ShowFullscreenAd() {
		// Tries in order: loaded video, loaded interstitial, then video and interstitial by
		// isPrecache; if none of them matches, nothing is shown and no event fires.
		if (Appodeal.isLoaded(Appodeal.VIDEO))
		{
			Appodeal.show(Appodeal.VIDEO);
		}
		else if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
		{
			Appodeal.show(Appodeal.INTERSTITIAL);
		}
		else if (Appodeal.isPrecache (Appodeal.VIDEO)) {
			Appodeal.show (Appodeal.VIDEO);
		}
		else if (Appodeal.isPrecache (Appodeal.INTERSTITIAL)) {
			Appodeal.show (Appodeal.INTERSTITIAL);
		}
	}
	public bool IsFullscreenReady {
		get { 
			// Checks only isLoaded, so this can be false while ShowFullscreenAd would still show
			// an ad that passes isPrecache.
			return Appodeal.isLoaded (Appodeal.VIDEO) || Appodeal.isLoaded (Appodeal.INTERSTITIAL);
		}
	}
	public bool IsBannerAdsReady(BannerPosition bannerPosition) {
		switch (bannerPosition)
		{
		case BannerPosition.Top:
			return Appodeal.isLoaded(Appodeal.BANNER_TOP);
		case BannerPosition.Center:
			return Appodeal.isLoaded(Appodeal.BANNER_CENTER);
		case BannerPosition.Bottom:
			return Appodeal.isLoaded(Appodeal.BANNER_BOTTOM);
		}
		// Reached only for values outside the enum.
		return false;
	}


	public void onBannerLoaded() {
		print("Banner loaded");
		// The null check skips the call when nothing is subscribed, because invoking an event with
		// no handlers throws.
		if (BannerLoaded!=null) {
			BannerLoaded();
		}
	}

	public void onBannerFailedToLoad() {
		print("Banner failed");
		if (BannerFailedToLoad!=null) {
			BannerFailedToLoad();
		}
	}
	public void onBannerShown() {
		print("Banner opened");
		if (BannerShown!=null) {
			BannerShown();
		}
	}
	public void onBannerClicked() {
		print("banner clicked");
	}

	public void onInterstitialLoaded() {
		print("Interstitial loaded");
		if (FullscreenLoaded!=null) {
			FullscreenLoaded();
		}
	}
	public void onInterstitialFailedToLoad() {
		print("Interstitial failed");
		if (FullscreenFailedToLoad!=null) {
			FullscreenFailedToLoad();
		}
	}
	public void onInterstitialShown() {
		print("Interstitial opened");
		if (FullscreenShown!=null) {
			FullscreenShown();
		}
	}
	public void onInterstitialClosed() {
		print("Interstitial closed");
		if (FullscreenClosed!=null) {
			FullscreenClosed();
		}
	}
	public void onInterstitialClicked() {
		print("Interstitial clicked");
	}

	/// <summary>
	/// Raises the same Fullscreen events as the interstitial callbacks, so subscribers can't tell
	/// which kind loaded.
	/// </summary>
	public void onVideoLoaded() {
		print("Video loaded");
		if (FullscreenLoaded!=null) {
			FullscreenLoaded();
		}
	}
	public void onVideoFailedToLoad() {
		print("Video failed");
		if (FullscreenFailedToLoad!=null) {
			FullscreenFailedToLoad();
		}
	}
	public void onVideoShown() {
		print("Video opened");
		if (FullscreenShown!=null) {
			FullscreenShown();
		}
	}
	public void onVideoClosed() {
		print("Video closed");
		if (FullscreenClosed!=null) {
			FullscreenClosed();
		}
	}
	public void onVideoFinished() {
		print("Video finished");
	}

	/// <summary>
	/// The rewarded video callbacks only log and raise no event.
	/// </summary>
	public void onRewardedVideoLoaded() {
		print("Rewarded Video loaded");
	}
	public void onRewardedVideoFailedToLoad() {
		print("Rewarded Video failed");
	}
	public void onRewardedVideoShown() {
		print("Rewarded Video opened");
	}
	public void onRewardedVideoClosed() {
		print("Rewarded Video closed");
	}
	public void onRewardedVideoFinished(int amount, string name) {
		print("Rewarded Video finished: Reward: " + amount+name);
	}
}
