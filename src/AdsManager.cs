using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Shows fullscreen and banner ads through AppodealAd and MmediaAd as Constants.DefaultAdsConfig sets
/// out, and none once remove-ads was bought. In that configuration every service has the same weight,
/// shows at every place the callers name from the first call on, and has its banner at the top
/// ("top-KEY"), so the services of a kind simply take turns. Services with no client here are skipped;
/// the address in the configuration is never contacted and no remote configuration is fetched.
/// </summary>
public static class AdsManager
{
	private class AdService
	{
		public bool IsAppodeal;
		public bool IsBanner;
	}

	private static List<AdService> _services;
	private static string _appodealKey;
	private static bool _isDebug;
	private static AppodealAd _appodeal;

	public static void StartSession(bool isDebug)
	{
		if (!OptionsStorage.ShowAds)
		{
			return;
		}
		_isDebug = isDebug;
		_services = new List<AdService>();
		string bannerApId = null;
		string interstitialApId = null;
		XmlDocument document = new XmlDocument();
		document.LoadXml(Constants.DefaultAdsConfig);
		foreach (XmlNode node in document.SelectNodes("/services/service"))
		{
			string code = node["code"].InnerText;
			if (!code.StartsWith("appodeal-") && !code.StartsWith("millenial-"))
			{
				continue;
			}
			AdService service = new AdService();
			service.IsAppodeal = code.StartsWith("appodeal-");
			service.IsBanner = code.EndsWith("-banner");
			_services.Add(service);
			// A banner's key starts with its position, "top-KEY"; the other keys have no '-'.
			string key = node["init"].InnerText;
			key = key.Substring(key.IndexOf('-') + 1);
			if (service.IsAppodeal)
			{
				_appodealKey = key;
			}
			else if (service.IsBanner)
			{
				bannerApId = key;
			}
			else
			{
				interstitialApId = key;
			}
		}
		MmediaAd.Instance().Init(bannerApId, null, interstitialApId);
		foreach (AdService service in _services)
		{
			Use(service, false);
		}
	}

	public static void ShowFullscreenAd(string place)
	{
		if (_services == null || !OptionsStorage.ShowAds)
		{
			return;
		}
		int call = OptionsStorage.FullscreenAdsCallsCount;
		OptionsStorage.FullscreenAdsCallsCount = call + 1;
		Use(Pick(false, call), true);
	}

	public static void ShowBannerAd(string place)
	{
		if (_services == null || !OptionsStorage.ShowAds)
		{
			return;
		}
		int call = OptionsStorage.BannerAdsCallsCount;
		OptionsStorage.BannerAdsCallsCount = call + 1;
		HideAllBannerAds();
		Use(Pick(true, call), true);
	}

	public static void HideAllBannerAds()
	{
		if (_services == null)
		{
			return;
		}
		foreach (AdService service in _services)
		{
			if (!service.IsBanner)
			{
				continue;
			}
			if (!service.IsAppodeal)
			{
				MmediaAd.Instance().HideBannerAd();
			}
			else if (GetAppodeal() != null)
			{
				GetAppodeal().HideBanner(AppodealAd.BannerPosition.Top);
			}
		}
	}

	/// <summary>
	/// Preloads the service's ad, or shows it and preloads the next one.
	/// </summary>
	private static void Use(AdService service, bool show)
	{
		if (service.IsAppodeal)
		{
			AppodealAd appodeal = GetAppodeal();
			if (appodeal == null)
			{
				return;
			}
			if (!service.IsBanner)
			{
				if (show)
				{
					appodeal.ShowFullscreenAd();
				}
				appodeal.PreloadFullscreenAd();
			}
			else if (show)
			{
				appodeal.ShowBannerAd(AppodealAd.BannerPosition.Top);
			}
			else
			{
				appodeal.PreloadBannerAd(AppodealAd.BannerPosition.Top);
			}
		}
		else if (!service.IsBanner)
		{
			if (show)
			{
				MmediaAd.Instance().ShowInterstitialAd();
			}
			MmediaAd.Instance().LoadInterstitialAd(true);
		}
		else if (show)
		{
			MmediaAd.Instance().ShowBannerAd();
		}
		else
		{
			MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.Universal_SmartBanner, MmediaAd.AdLayout.Top_Centered, true);
		}
	}

	/// <summary>
	/// The scene's AppodealAd; one that has not been initialized yet (a new scene's) is initialized
	/// first, so that the SDK's notices reach it.
	/// </summary>
	private static AppodealAd GetAppodeal()
	{
		AppodealAd appodeal = AppodealAd.Instance();
		if (appodeal != null && appodeal != _appodeal)
		{
			appodeal.Initialize(_appodealKey, _isDebug);
			_appodeal = appodeal;
		}
		return appodeal;
	}

	/// <summary>
	/// The service of the kind whose turn this call is.
	/// </summary>
	private static AdService Pick(bool banner, int call)
	{
		List<AdService> kind = _services.FindAll(service => service.IsBanner == banner);
		return kind[call % kind.Count];
	}
}
