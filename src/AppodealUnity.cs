/*
 * Declares ad kinds, target platforms, delegate shapes for native callbacks (one carrying a reward
 * amount and name), and listener interfaces for banner and video ad events; nothing here has
 * behaviour.
 */
using AOT;

public enum AdsTypes
{
	Banner,
	Fullscreen,
	Rewarded
}

public enum Platform
{
	Desktop,
	IOS,
	Android
}

delegate void AppodealNativeDelegate();

delegate void AppodealRewardedVideoDidFinishDelegate(int amount, string name);

public interface IBannerAdListener
{
	void onBannerLoaded();
	void onBannerFailedToLoad();
	void onBannerShown();
	void onBannerClicked();
}

public interface IVideoAdListener
{
	void onVideoLoaded();
	void onVideoFailedToLoad();
	void onVideoShown();
	void onVideoFinished();
	void onVideoClosed();
}
