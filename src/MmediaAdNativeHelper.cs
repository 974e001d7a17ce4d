/*
 * Presents a C# facade over an Android ad plugin: each public method casts its enum arguments to
 * int and forwards to the MmediaAdAndroid singleton. The private nested helper wraps a Java object
 * reached through Unity's JNI classes. It is handed to that singleton when the first Instance()
 * call runs the private constructor. Overloads fill in defaults of zero offsets and hide false.
 * Renumbering an enum changes the integer sent to the Android side.
 */
using UnityEngine;

public class MmediaAd {
	/// <summary>
	/// Sent as its integer: 0 to 2 are top, 3 to 5 bottom, 6 to 8 middle, each in the order
	/// centered, left, right.
	/// </summary>
	public enum AdLayout {
		Top_Centered = 0,
		Top_Left = 1,
		Top_Right = 2,
		Bottom_Centered = 3,
		Bottom_Left = 4,
		Bottom_Right = 5,
		Middle_Centered = 6,
		Middle_Left = 7,
		Middle_Right = 8
	}
	
	/// <summary>
	/// Cast to int before crossing to Android, so each value's number is what the plugin receives.
	/// </summary>
	public enum BannerAdType {
		Universal_SmartBanner = 0,
		Universal_Banner_320x50 = 1,
		Tablets_IAB_MRect_300x250 = 2,
		Tablets_IAB_Banner_468x60 = 3,
		Tablets_IAB_LeaderBoard_728x90 = 4,
		Tablets_IAB_SkyScraper_120x600 = 5
	}
	
	public enum SDKLogLevel {
		LOG_LEVEL_NORMAL	= 0,
		LOG_LEVEL_DEBUG		= 1,
		LOG_LEVEL_VERBOSE	= 2
	}
	
	private class MmediaAdNativeHelper : IMmediaAdNativeHelper
	{
		/// <summary>
		/// Set only by CreateInstance; every Call dereferences it, so CreateInstance must run
		/// first.
		/// </summary>
		AndroidJavaObject _plugin;

		public void CreateInstance(string className, string instanceMethod)
		{
			// Finds the Java class by its fully qualified name and keeps the object returned by
			// its static instanceMethod as the plugin.
			AndroidJavaClass cls = new AndroidJavaClass (className);
			_plugin = cls.CallStatic<AndroidJavaObject> (instanceMethod);
		}
		
		public void Call(string methodName, params object[] args)
		{
			// Unity converts the arguments and picks the Java method by name and argument types;
			// any return value is dropped.
			_plugin.Call (methodName, args);
		}
		
		/// <summary>
		/// Looks up the method by explicit JNI signature so a single argument is passed with an
		/// exact type; any returned object is discarded, and its local reference and the argument
		/// array are freed.
		/// </summary>
		public void Call(string methodName, string signature, object arg)
		{
			System.IntPtr methodID = AndroidJNI.GetMethodID (_plugin.GetRawClass (), methodName, signature);
			object[] args = new object[] { arg };
			jvalue[] jniArgs = AndroidJNIHelper.CreateJNIArgArray(args);
			// CallObjectMethod hands back a local reference; deleting it at once keeps repeated
			// calls from filling the JNI local-reference table.
			AndroidJNI.DeleteLocalRef (AndroidJNI.CallObjectMethod (_plugin.GetRawObject (), methodID, jniArgs));
			AndroidJNIHelper.DeleteJNIArgArray(args, jniArgs);
		}
		
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return _plugin.Call<ReturnType>(methodName, args);
		}
	}
	
	#region Instance class implementation
	private static MmediaAd _instance = null;
	public static MmediaAd Instance()
	{
		if (_instance == null)
		{
			_instance = new MmediaAd();
		}
		return _instance;
	}
	
	/// <summary>
	/// Private, so Instance() is the only way in; construction installs a fresh native helper on
	/// the Android bridge.
	/// </summary>
	private MmediaAd()
	{
		MmediaAdAndroid.Instance().SetNativeHelper(new MmediaAdNativeHelper());
	}
	#endregion
	
	#region General Init APIs
	/// <summary>
	/// Sets all three ids in one call; the setters below change one id each.
	/// </summary>
	public void Init(string bannerApId, string rectangleApId, string interstitialApId)
	{
		MmediaAdAndroid.Instance().Init(bannerApId, rectangleApId, interstitialApId);
	}
	
	public void SetBannerApId(string apId)
	{
		MmediaAdAndroid.Instance().SetBannerApId(apId);
	}
	
	public void SetRectangleApId(string apId)
	{
		MmediaAdAndroid.Instance().SetRectangleApId(apId);
	}
	
	public void SetInterstitialApId(string apId)
	{
		MmediaAdAndroid.Instance().SetInterstitialApId(apId);
	}
	#endregion
	
	#region Banner Ad APIs
	public void LoadBannerAd(BannerAdType adType, AdLayout layout)
	{
		// Offsets default to 0, 0 and hide to false.
		MmediaAdAndroid.Instance().LoadBannerAd((int)adType, (int)layout, 0, 0, false);
	}
	
	public void LoadBannerAd(BannerAdType adType, AdLayout layout, bool hide)
	{
		MmediaAdAndroid.Instance().LoadBannerAd((int)adType, (int)layout, 0, 0, hide);
	}	
	
	public void LoadBannerAd(BannerAdType adType, AdLayout layout, int offsetX, int offsetY, bool hide)
	{
		MmediaAdAndroid.Instance().LoadBannerAd((int)adType, (int)layout, offsetX, offsetY, hide);
	}
	
	/// <summary>
	/// Places the banner by explicit top and left instead of a layout, through the bridge's
	/// four-argument overload; hide defaults to false.
	/// </summary>
	public void LoadBannerAd(BannerAdType adType, int top, int left)
	{
		MmediaAdAndroid.Instance().LoadBannerAd((int)adType, top, left, false);
	}
	
	public void LoadBannerAd(BannerAdType adType, int top, int left, bool hide)
	{
		MmediaAdAndroid.Instance().LoadBannerAd((int)adType, top, left, hide);
	}
	
	public void RefreshBannerAd()
	{
		MmediaAdAndroid.Instance().RefreshBannerAd();
	}

	public void ShowBannerAd()
	{
		MmediaAdAndroid.Instance().ShowBannerAd();
	}
	
	public void HideBannerAd()
	{
		MmediaAdAndroid.Instance().HideBannerAd();
	}

	/// <summary>
	/// Offsets default to 0, 0.
	/// </summary>
	public void RepositionBannerAd(AdLayout layout)
	{
		MmediaAdAndroid.Instance().RepositionBannerAd((int)layout, 0, 0);
	}
	
	public void RepositionBannerAd(AdLayout layout, int offsetX, int offsetY)
	{
		MmediaAdAndroid.Instance().RepositionBannerAd((int)layout, offsetX, offsetY);
	}
	
	public void DestroyBannerAd()
	{
		MmediaAdAndroid.Instance().DestroyBannerAd();
	}
	#endregion
	
	#region Interstitial Ad APIs
	public void LoadInterstitialAd()
	{
		// hide defaults to false.
		MmediaAdAndroid.Instance().LoadInterstitialAd(false);
	}
	
	public void LoadInterstitialAd(bool hide)
	{
		MmediaAdAndroid.Instance().LoadInterstitialAd(hide);
	}
		
	public void ShowInterstitialAd()
	{
		MmediaAdAndroid.Instance().ShowInterstitialAd();
	}
	#endregion
	
	#region Misc APIs
	/// <summary>
	/// Returns whatever the Android side reports.
	/// </summary>
	public string GetDeviceId()
	{
		return MmediaAdAndroid.Instance().GetDeviceId();
	}
	#endregion
	
	#region Developer Experience Enhancement APIs
	public void SetSDKLogLevel(MmediaAd.SDKLogLevel logLevel)
	{
		MmediaAdAndroid.Instance().SetSDKLogLevel((int)logLevel);
	}
	#endregion
}
