// Stand-in for the Appodeal ads SDK's Unity API (Appodeal and its listener interfaces); not the real SDK.

/// <summary>
/// Static entry of the SDK; every call goes to the client the project's AppodealAdsClientFactory makes.
/// </summary>
public class Appodeal
{
	public const int INTERSTITIAL = 1;
	public const int VIDEO = 2;
	public const int BANNER_BOTTOM = 4;
	public const int BANNER_TOP = 8;
	public const int BANNER_CENTER = 16;

	private static IAppodealAdsClient _client;

	private static IAppodealAdsClient getInstance()
	{
		if (_client == null)
		{
			_client = AppodealAdsClientFactory.GetAppodealAdsClient();
		}
		return _client;
	}

	public static void initialize(string appKey, int adTypes)
	{
		getInstance().initialize(appKey, adTypes);
	}

	public static void setTesting(bool test)
	{
		getInstance().setTesting(test);
	}

	public static void setLogging(bool logging)
	{
		getInstance().setLogging(logging);
	}

	public static void setBannerCallbacks(IBannerAdListener listener)
	{
		getInstance().setBannerCallbacks(listener);
	}

	public static void setInterstitialCallbacks(IInterstitialAdListener listener)
	{
		getInstance().setInterstitialCallbacks(listener);
	}

	public static void setVideoCallbacks(IVideoAdListener listener)
	{
		getInstance().setVideoCallbacks(listener);
	}

	public static void cache(int adTypes)
	{
		getInstance().cache(adTypes);
	}

	public static bool show(int adTypes)
	{
		return getInstance().show(adTypes);
	}

	public static void hide(int adTypes)
	{
		getInstance().hide(adTypes);
	}

	public static bool isLoaded(int adTypes)
	{
		return getInstance().isLoaded(adTypes);
	}

	public static bool isPrecache(int adTypes)
	{
		return getInstance().isPrecache(adTypes);
	}
}

public interface IAppodealAdsClient
{
	void initialize(string appKey, int adTypes);
	void setTesting(bool test);
	void setLogging(bool logging);
	void setBannerCallbacks(IBannerAdListener listener);
	void setInterstitialCallbacks(IInterstitialAdListener listener);
	void setVideoCallbacks(IVideoAdListener listener);
	void cache(int adTypes);
	bool show(int adTypes);
	void hide(int adTypes);
	bool isLoaded(int adTypes);
	bool isPrecache(int adTypes);
}

// AndroidAppodealClient calls a listener's methods by name, as the Java side does.
public interface IInterstitialAdListener
{
}

public interface IRewardedVideoAdListener
{
}
