/*
 * Keeps one persistent object that logs each event raised by MmediaAdAgent for banner,
 * interstitial and prestitial ads, plus ad shown and hidden. Awake keeps the object alive across
 * scene loads and touches the MmediaAd singleton so its native helper gets installed. OnEnable
 * subscribes the handlers to the agent's static events, and OnDisable removes the same seventeen.
 * Each handler only writes to the Unity log, and only while _debug is true.
 */
using UnityEngine;

public class MmediaAdListener : MonoBehaviour {
	
	/// <summary>
	/// Gates all logging below; with it false every handler does nothing.
	/// </summary>
	private bool _debug = true;

	void Awake()
	{
		// Keeps this object alive across scene loads, so the subscriptions made in OnEnable
		// outlive the scene that created it.
		DontDestroyOnLoad(this);
		// Called only for its side effect: the first call builds the MmediaAd singleton, whose
		// constructor hands the Android bridge its JNI helper; the returned instance is discarded.
		MmediaAd.Instance();
	}

	void OnEnable()
	{
		// Subscribing here, paired with OnDisable, makes disabling the component stop the logging
		// and re-enabling resume it.
		MmediaAdAgent.OnReceiveAd += OnReceiveAd;
		MmediaAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
		MmediaAdAgent.OnPresentScreen += OnPresentScreen;
		MmediaAdAgent.OnDismissScreen += OnDismissScreen;
		MmediaAdAgent.OnLeaveApplication += OnLeaveApplication;

		MmediaAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
		MmediaAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		MmediaAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
		MmediaAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
		MmediaAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
		
		MmediaAdAgent.OnReceiveAdPrestitial += OnReceiveAdPrestitial;
		MmediaAdAgent.OnFailedToReceiveAdPrestitial += OnFailedToReceiveAdPrestitial;
		MmediaAdAgent.OnPresentScreenPrestitial += OnPresentScreenPrestitial;
		MmediaAdAgent.OnDismissScreenPrestitial += OnDismissScreenPrestitial;
		MmediaAdAgent.OnLeaveApplicationPrestitial += OnLeaveApplicationPrestitial;
		
		MmediaAdAgent.OnAdShown += OnAdShown;
		MmediaAdAgent.OnAdHidden += OnAdHidden;
	}

	void OnDisable()
	{
		// Must mirror OnEnable one for one, or a static event would keep a handler pointing at
		// this object after it is disabled or destroyed.
		MmediaAdAgent.OnReceiveAd -= OnReceiveAd;
		MmediaAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
		MmediaAdAgent.OnPresentScreen -= OnPresentScreen;
		MmediaAdAgent.OnDismissScreen -= OnDismissScreen;
		MmediaAdAgent.OnLeaveApplication -= OnLeaveApplication;

		MmediaAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		MmediaAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		MmediaAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
		MmediaAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
		MmediaAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
		
		MmediaAdAgent.OnReceiveAdPrestitial -= OnReceiveAdPrestitial;
		MmediaAdAgent.OnFailedToReceiveAdPrestitial -= OnFailedToReceiveAdPrestitial;
		MmediaAdAgent.OnPresentScreenPrestitial -= OnPresentScreenPrestitial;
		MmediaAdAgent.OnDismissScreenPrestitial -= OnDismissScreenPrestitial;
		MmediaAdAgent.OnLeaveApplicationPrestitial -= OnLeaveApplicationPrestitial;
		
		MmediaAdAgent.OnAdShown -= OnAdShown;
		MmediaAdAgent.OnAdHidden -= OnAdHidden;
	}
	
	#region Banner Event Handlers
	/// <summary>
	/// Banner handlers log the event name prefixed with this component's type name.
	/// </summary>
	private void OnReceiveAd()
	{
		if(_debug) Debug.Log(GetType() + " - OnReceiveAd() Fired.");
	}
	
	/// <summary>
	/// err is appended as received; a null err prints nothing after "Error: ".
	/// </summary>
	private void OnFailedToReceiveAd(string err)
	{
		if(_debug) Debug.Log(GetType() + " - OnFailedToReceiveAd() Fired. Error: " + err);
	}
	
	private void OnPresentScreen()
	{
		if(_debug) Debug.Log(GetType() + " - OnPresentScreen() Fired.");
	}
	
	private void OnDismissScreen()
	{
		if(_debug) Debug.Log(GetType() + " - OnDismissScreen() Fired.");
	}
	
	private void OnLeaveApplication()
	{
		if(_debug) Debug.Log(GetType() + " - OnLeaveApplication() Fired.");
	}
	#endregion
	
	#region Interstitial Event Handlers
	/// <summary>
	/// Same logging pattern as the banner handlers.
	/// </summary>
	private void OnReceiveAdInterstitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnReceiveAdInterstitial() Fired.");
	}
	
	private void OnFailedToReceiveAdInterstitial(string err)
	{
		if(_debug) Debug.Log(GetType() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + err);
	}
	
	private void OnPresentScreenInterstitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnPresentScreenInterstitial() Fired.");
	}
	
	private void OnDismissScreenInterstitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnDismissScreenInterstitial() Fired.");
	}
	
	private void OnLeaveApplicationInterstitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnLeaveApplicationInterstitial() Fired.");
	}
	#endregion
	
	#region Prestitial Event Handlers
	/// <summary>
	/// Same logging pattern, for prestitial ads.
	/// </summary>
	private void OnReceiveAdPrestitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnReceiveAdPrestitial() Fired.");
	}
	
	private void OnFailedToReceiveAdPrestitial(string err)
	{
		if(_debug) Debug.Log(GetType() + " - OnFailedToReceiveAdPrestitial() Fired. Error: " + err);
	}
	
	private void OnPresentScreenPrestitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnPresentScreenPrestitial() Fired.");
	}
	
	private void OnDismissScreenPrestitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnDismissScreenPrestitial() Fired.");
	}
	
	private void OnLeaveApplicationPrestitial()
	{
		if(_debug) Debug.Log(GetType() + " - OnLeaveApplicationPrestitial() Fired.");
	}
	#endregion
	
	#region Ad Events
	/// <summary>
	/// These two events carry no ad type, so the log cannot tell which kind of ad changed.
	/// </summary>
	private void OnAdShown()
	{
		if(_debug) Debug.Log(GetType() + " - OnAdShown() Fired.");
	}
	
	private void OnAdHidden()
	{
		if(_debug) Debug.Log(GetType() + " - OnAdHidden() Fired.");
	}
	#endregion
}
