using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Shows fullscreen and banner ads through AppodealAd and MmediaAd as Constants.DefaultAdsConfig sets
/// out, and none once remove-ads was bought. Services with no client here are skipped; the address in
/// the configuration is never contacted and no remote configuration is fetched.
/// </summary>
public static class AdsManager
{
	private class AdService
	{
		public bool IsAppodeal;
		public bool IsBanner;
		public string Key;
		public AppodealAd.BannerPosition Position = AppodealAd.BannerPosition.Bottom;
		public int Weight;
		public int StartFrom;
		public readonly Dictionary<string, int> Locations = new Dictionary<string, int>();
	}

	// Indexed by AppodealAd.BannerPosition (Top, Center, Bottom).
	private static readonly MmediaAd.AdLayout[] MillennialLayouts =
	{
		MmediaAd.AdLayout.Top_Centered, MmediaAd.AdLayout.Middle_Centered, MmediaAd.AdLayout.Bottom_Centered
	};

	private static List<AdService> _services;
	private static string _appodealKey;
	private static bool _isDebug;
	private static AppodealAd _appodeal;

	public static void StartSession(bool isDebug)
	{
		if (_services != null || !OptionsStorage.ShowAds)
		{
			return;
		}
		_isDebug = isDebug;
		_services = ReadConfig(Constants.DefaultAdsConfig);

		string bannerApId = null;
		string interstitialApId = null;
		foreach (AdService service in _services)
		{
			if (service.IsAppodeal)
			{
				if (_appodealKey == null)
				{
					_appodealKey = service.Key;
				}
			}
			else if (service.IsBanner)
			{
				bannerApId = service.Key;
			}
			else
			{
				interstitialApId = service.Key;
			}
		}
		if (bannerApId != null || interstitialApId != null)
		{
			MmediaAd.Instance().Init(bannerApId, null, interstitialApId);
		}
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
		AdService service = Pick(false, place, call);
		if (service != null)
		{
			Use(service, true);
		}
	}

	public static void ShowBannerAd(string place)
	{
		if (_services == null || !OptionsStorage.ShowAds)
		{
			return;
		}
		int call = OptionsStorage.BannerAdsCallsCount;
		OptionsStorage.BannerAdsCallsCount = call + 1;
		AdService service = Pick(true, place, call);
		if (service != null)
		{
			HideAllBannerAds();
			Use(service, true);
		}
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
				GetAppodeal().HideBanner(service.Position);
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
				appodeal.ShowBannderAd(service.Position);
			}
			else
			{
				appodeal.PreloadBannderAd(service.Position);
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
			MmediaAd.Instance().LoadBannerAd(MmediaAd.BannerAdType.Universal_SmartBanner, MillennialLayouts[(int)service.Position], true);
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
	/// The service due at this call: among those whose location allows it (every Nth call there, from
	/// the startfrom call on), the services take turns in proportion to their weights.
	/// </summary>
	private static AdService Pick(bool banner, string place, int call)
	{
		List<AdService> due = new List<AdService>();
		int unit = 0;
		foreach (AdService service in _services)
		{
			// A service that lists locations shows only there (an unlisted place reads as 0).
			int every = 1;
			if (service.Locations.Count > 0)
			{
				service.Locations.TryGetValue(place, out every);
			}
			if (service.IsBanner == banner && service.Weight > 0 && every > 0 && call >= service.StartFrom
				&& (call - service.StartFrom) % every == 0)
			{
				due.Add(service);
				unit = Gcd(unit, service.Weight);
			}
		}
		int total = 0;
		foreach (AdService service in due)
		{
			total += service.Weight / unit;
		}
		int turn = total > 0 ? call % total : 0;
		foreach (AdService service in due)
		{
			turn -= service.Weight / unit;
			if (turn < 0)
			{
				return service;
			}
		}
		return null;
	}

	private static int Gcd(int a, int b)
	{
		return b == 0 ? a : Gcd(b, a % b);
	}

	private static List<AdService> ReadConfig(string xml)
	{
		List<AdService> services = new List<AdService>();
		XmlDocument document = new XmlDocument();
		document.LoadXml(xml);
		foreach (XmlNode node in document.SelectNodes("/services/service"))
		{
			string code = node["code"].InnerText.Trim();
			if (!code.StartsWith("appodeal-") && !code.StartsWith("millenial-"))
			{
				continue;
			}
			AdService service = new AdService();
			service.IsAppodeal = code.StartsWith("appodeal-");
			service.IsBanner = code.EndsWith("-banner");
			service.Weight = int.Parse(node["weight"].InnerText.Trim());
			foreach (string entry in node["location"].InnerText.Split(','))
			{
				string[] pair = entry.Split(':');
				if (pair.Length != 2)
				{
					continue;
				}
				string name = pair[0].Trim();
				int value = int.Parse(pair[1].Trim());
				if (name == "startfrom")
				{
					service.StartFrom = value;
				}
				else
				{
					service.Locations[name] = value;
				}
			}
			// A banner's key may start with its position: "top-KEY".
			string key = node["init"].InnerText.Trim();
			int dash = key.IndexOf('-');
			AppodealAd.BannerPosition position;
			if (service.IsBanner && dash > 0 && Enum.TryParse(key.Substring(0, dash), true, out position))
			{
				service.Position = position;
				key = key.Substring(dash + 1);
			}
			service.Key = key;
			services.Add(service);
		}
		return services;
	}
}
