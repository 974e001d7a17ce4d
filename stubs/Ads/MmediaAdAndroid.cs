// Stand-in for the Millennial Media SDK's Unity parts (MmediaAdAndroid, MmediaAdAgent, IMmediaAdNativeHelper); not the real SDK: no network, the ads live in memory.
using System;

/// <summary>
/// The project's bridge to the Java side; there is no Java side here, so nothing calls it.
/// </summary>
public interface IMmediaAdNativeHelper
{
}

/// <summary>
/// Android bridge. There is no Java VM here, so the native helper is not used: the ads are held in
/// memory and their notices are sent to MmediaAdAgent. An interstitial closes as soon as it
/// is shown; a banner stays shown until hidden.
/// </summary>
public class MmediaAdAndroid
{
	private const int RectangleAdType = 2;

	private static MmediaAdAndroid _instance;

	private string _bannerApId;
	private string _rectangleApId;
	private string _interstitialApId;
	private bool _bannerLoaded;
	private bool _bannerShown;
	private bool _interstitialLoaded;

	public static MmediaAdAndroid Instance()
	{
		if (_instance == null)
		{
			_instance = new MmediaAdAndroid();
		}
		return _instance;
	}

	public void SetNativeHelper(IMmediaAdNativeHelper helper)
	{
	}

	public void Init(string bannerApId, string rectangleApId, string interstitialApId)
	{
		_bannerApId = bannerApId;
		_rectangleApId = rectangleApId;
		_interstitialApId = interstitialApId;
	}

	public void SetBannerApId(string apId)
	{
		_bannerApId = apId;
	}

	public void SetRectangleApId(string apId)
	{
		_rectangleApId = apId;
	}

	public void SetInterstitialApId(string apId)
	{
		_interstitialApId = apId;
	}

	public void LoadBannerAd(int adType, int layout, int offsetX, int offsetY, bool hide)
	{
		LoadBanner(adType, hide);
	}

	public void LoadBannerAd(int adType, int top, int left, bool hide)
	{
		LoadBanner(adType, hide);
	}

	public void RefreshBannerAd()
	{
		if (_bannerLoaded)
		{
			MmediaAdAgent.Send("OnReceiveAd", null);
		}
	}

	public void ShowBannerAd()
	{
		if (_bannerLoaded && !_bannerShown)
		{
			_bannerShown = true;
			MmediaAdAgent.Send("OnAdShown", null);
		}
	}

	public void HideBannerAd()
	{
		if (_bannerShown)
		{
			_bannerShown = false;
			MmediaAdAgent.Send("OnAdHidden", null);
		}
	}

	public void RepositionBannerAd(int layout, int offsetX, int offsetY)
	{
		// Nothing is drawn here, so a position changes nothing.
	}

	public void DestroyBannerAd()
	{
		HideBannerAd();
		_bannerLoaded = false;
	}

	public void LoadInterstitialAd(bool hide)
	{
		if (string.IsNullOrEmpty(_interstitialApId))
		{
			MmediaAdAgent.Send("OnFailedToReceiveAdInterstitial", "no interstitial APID");
			return;
		}
		_interstitialLoaded = true;
		MmediaAdAgent.Send("OnReceiveAdInterstitial", null);
		if (!hide)
		{
			ShowInterstitialAd();
		}
	}

	public void ShowInterstitialAd()
	{
		if (_interstitialLoaded)
		{
			_interstitialLoaded = false;
			MmediaAdAgent.Send("OnPresentScreenInterstitial", null);
			MmediaAdAgent.Send("OnDismissScreenInterstitial", null);
		}
	}

	public string GetDeviceId()
	{
		// No device here to identify.
		return string.Empty;
	}

	public void SetSDKLogLevel(int logLevel)
	{
		// The native SDK's log level; there is no native SDK here.
	}

	private void LoadBanner(int adType, bool hide)
	{
		string apId = adType == RectangleAdType ? _rectangleApId : _bannerApId;
		if (string.IsNullOrEmpty(apId))
		{
			MmediaAdAgent.Send("OnFailedToReceiveAd", "no banner APID");
			return;
		}
		_bannerLoaded = true;
		MmediaAdAgent.Send("OnReceiveAd", null);
		if (!hide)
		{
			ShowBannerAd();
		}
	}
}

/// <summary>
/// Receives the SDK's notices by name, as the Java side sends them, and raises them as static events.
/// </summary>
public static class MmediaAdAgent
{
	public static event Action OnReceiveAd;
	public static event Action<string> OnFailedToReceiveAd;
	public static event Action OnPresentScreen;
	public static event Action OnDismissScreen;
	public static event Action OnLeaveApplication;
	public static event Action OnReceiveAdInterstitial;
	public static event Action<string> OnFailedToReceiveAdInterstitial;
	public static event Action OnPresentScreenInterstitial;
	public static event Action OnDismissScreenInterstitial;
	public static event Action OnLeaveApplicationInterstitial;
	public static event Action OnReceiveAdPrestitial;
	public static event Action<string> OnFailedToReceiveAdPrestitial;
	public static event Action OnPresentScreenPrestitial;
	public static event Action OnDismissScreenPrestitial;
	public static event Action OnLeaveApplicationPrestitial;
	public static event Action OnAdShown;
	public static event Action OnAdHidden;

	internal static void Send(string message, string error)
	{
		Action handler = null;
		Action<string> failed = null;
		switch (message)
		{
		case "OnReceiveAd":
			handler = OnReceiveAd;
			break;
		case "OnFailedToReceiveAd":
			failed = OnFailedToReceiveAd;
			break;
		case "OnAdShown":
			handler = OnAdShown;
			break;
		case "OnAdHidden":
			handler = OnAdHidden;
			break;
		case "OnReceiveAdInterstitial":
			handler = OnReceiveAdInterstitial;
			break;
		case "OnFailedToReceiveAdInterstitial":
			failed = OnFailedToReceiveAdInterstitial;
			break;
		case "OnPresentScreenInterstitial":
			handler = OnPresentScreenInterstitial;
			break;
		case "OnDismissScreenInterstitial":
			handler = OnDismissScreenInterstitial;
			break;
		}
		if (handler != null)
		{
			handler();
		}
		if (failed != null)
		{
			failed(error);
		}
	}
}
