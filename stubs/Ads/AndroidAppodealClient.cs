// Stand-in for the Appodeal ads SDK's Android client (AndroidAppodealClient); not the real SDK: no network, the ads live in memory.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Caches, shows and hides ads in memory and calls the registered listeners by name, as the Java side
/// does. Video notices go through the project's AppodealVideoCallbacks proxy. A fullscreen ad closes
/// as soon as it is shown (nobody is there to watch it); a banner stays shown until hidden.
/// </summary>
public class AndroidAppodealClient : IAppodealAdsClient
{
	private int _types;
	private int _loaded;
	private int _shown;
	private bool _testing;
	private bool _logging;
	private IBannerAdListener _banner;
	private IInterstitialAdListener _interstitial;
	private AppodealVideoCallbacks _video;

	public void initialize(string appKey, int adTypes)
	{
		// Without an app key no ad type can load.
		_types = string.IsNullOrEmpty(appKey) ? 0 : adTypes;
		Log("initialize " + appKey + " " + adTypes);
	}

	public void setTesting(bool test)
	{
		_testing = test;
	}

	public void setLogging(bool logging)
	{
		_logging = logging;
	}

	public void setBannerCallbacks(IBannerAdListener listener)
	{
		_banner = listener;
	}

	public void setInterstitialCallbacks(IInterstitialAdListener listener)
	{
		_interstitial = listener;
	}

	public void setVideoCallbacks(IVideoAdListener listener)
	{
		_video = listener == null ? null : new AppodealVideoCallbacks(listener);
	}

	public void cache(int adTypes)
	{
		foreach (int type in Split(adTypes & ~_loaded))
		{
			if ((_types & type) != 0)
			{
				_loaded |= type;
				Notify(type, "Loaded");
			}
			else
			{
				Notify(type, "FailedToLoad");
			}
		}
	}

	public bool show(int adTypes)
	{
		bool shown = false;
		foreach (int type in Split(adTypes & _loaded))
		{
			shown = true;
			if (type == Appodeal.INTERSTITIAL || type == Appodeal.VIDEO)
			{
				_loaded &= ~type;
				Notify(type, "Shown");
				if (type == Appodeal.VIDEO)
				{
					Notify(type, "Finished");
				}
				Notify(type, "Closed");
			}
			else if ((_shown & type) == 0)
			{
				_shown |= type;
				Notify(type, "Shown");
			}
		}
		return shown;
	}

	public void hide(int adTypes)
	{
		if ((_shown & adTypes) != 0)
		{
			_shown &= ~adTypes;
			Log("hide " + adTypes);
		}
	}

	public bool isLoaded(int adTypes)
	{
		return adTypes != 0 && (_loaded & adTypes) == adTypes;
	}

	public bool isPrecache(int adTypes)
	{
		// Precache ads are a network's cheaper fill; cache() here loads only regular ones.
		return false;
	}

	private static IEnumerable<int> Split(int adTypes)
	{
		for (int type = 1; type <= Appodeal.BANNER_CENTER; type <<= 1)
		{
			if ((adTypes & type) != 0)
			{
				yield return type;
			}
		}
	}

	private void Notify(int type, string what)
	{
		string kind = type == Appodeal.INTERSTITIAL ? "Interstitial" : type == Appodeal.VIDEO ? "Video" : "Banner";
		object listener = type == Appodeal.INTERSTITIAL ? (object)_interstitial : type == Appodeal.VIDEO ? (object)_video : _banner;
		Log(kind + " " + what);
		if (listener != null)
		{
			MethodInfo method = listener.GetType().GetMethod("on" + kind + what, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method.Invoke(listener, null);
		}
	}

	private void Log(string text)
	{
		if (_logging)
		{
			Debug.Log((_testing ? "Appodeal (test): " : "Appodeal: ") + text);
		}
	}
}
