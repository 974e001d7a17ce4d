/*
 * Runs the in-app store panel. Each button maps to a store product id and starts a purchase or a
 * restore through the InAppService singleton. The service's result events are handled only while
 * the object is enabled, and they answer with MessageBox prompts and by crediting rubies or
 * turning ads off in OptionsStorage. Show asks for product data when none is cached, then waits up
 * to WaitTime seconds for it in a coroutine. If the data arrives, the panel shows and the ruby,
 * health and ammo labels keep refreshing; on a timeout a connection message stays up and the back
 * button is re-enabled. _currentPurchaseId carries the chosen product from a click into the later
 * prompt and retry handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class InAppStoreWindow : PanelWindow
{
	private const string ProcessingPurchaseMessage = "Processing purchase...";
	private const string RestoringPurchasesMessage = "Restoring...";
	private const string PurchaseFailMessage = "There was a problem during purchase: {0}.";
	private const string PurchaseSuccessfulMessage = "Purchase successful...";
	private const string RestoreFailMessage = "There was a problem during restore: {0}.";
	private const string RestoreSuccessfulMessage = "Your purchases have been successfully restored.";
	private const string FailMessage = "There was a problem with connection to store. Check connection with Internet!";
	
	/// <summary>
	/// Seconds WaitForPurchaseListCoroutine waits for product data; with its 0.5 s steps that is at
	/// most 30 polls.
	/// </summary>
	private const int WaitTime = 15;
	
	public BackButton BackBtn;
	public UIImageButton Buy10000Rubies;
	public UIImageButton Buy2000Rubies;
	public UIImageButton Buy50000Rubies;
	public UIImageButton BuyRemoveAds;
	public MessageBox MessageBox;
	public GameObject PurchasesPanel;
	public UITable PurchasesTable;
	public UIImageButton RestorePurchases;
	public UIImageButton ScrollLeft;
	public UIImageButton ScrollRight;
	public UILabel TotalRubiesCount;
	public UILabel TotalHealthCount;
	public UILabel TotalHandgunAmmoCount;
	public UILabel TotalShotgunAmmoCount;
	public UILabel TotalGrenadesCount;
    public UILabel Title;
    public UIDraggablePanel PurchasesDraggablePanel;

    /// <summary>
    /// Resting scale of a counter; AnimateCounter resets to it before each pulse so repeated pulses
    /// don't grow the counter.
    /// </summary>
    private readonly Vector3 _counterDefaultScale = 36.15708f*Vector3.one;

	/// <summary>
	/// Set only by WaitForPurchaseListCoroutine: true once product data arrived in time, false
	/// after a timeout. OnApplicationPause uses it to decide whether to retry.
	/// </summary>
	private bool _purchasesIsLoaded;
	
	public event Action<InAppStoreWindow> Closed;

    public GameObject Buy10000RubiesGO;
    public GameObject Buy2000RubiesGO;
    public GameObject Buy50000RubiesGO;
    public GameObject BuyRemoveAdsGO;
	
	/// <summary>
	/// Restore shares BuyBtnClick with the four buy buttons; the handler tells them apart by
	/// comparing the clicked object.
	/// </summary>
	private void Awake()
	{
		UIEventListener.Get(Buy2000Rubies.gameObject).onClick += BuyBtnClick;
		UIEventListener.Get(Buy10000Rubies.gameObject).onClick += BuyBtnClick;
		UIEventListener.Get(Buy50000Rubies.gameObject).onClick += BuyBtnClick;
		UIEventListener.Get(BuyRemoveAds.gameObject).onClick += BuyBtnClick;
		UIEventListener.Get(RestorePurchases.gameObject).onClick += BuyBtnClick;

		BackBtn.Clicked += go => DoClosed();
	}
	
	private void Start()
	{
		var resolution = string.Format("{0}*{1}", Screen.width, Screen.height);
		if (resolution == "720*720")
        {
            CommonResolution.SetBlackBerryQ10InAppStoreResolution(BackBtn, new List<UIImageButton>{ScrollLeft, ScrollRight}, new List<UILabel>{Title}, new List<GameObject>{ PurchasesPanel.transform.GetChild(0).gameObject});
		}
    }
	
	/// <summary>
	/// Service events are attached here and detached in OnDisable, so a disabled window does not
	/// react to purchase results.
	/// </summary>
	private void OnEnable()
	{
		InAppService.Instance.RestoreTransactionsFinishedEvent += InAppServiceOnRestoreTransactionsFinishedEvent;
		InAppService.Instance.RestoreTransactionsFailedEvent += InAppServiceOnRestoreTransactionsFailedEvent;
		InAppService.Instance.Cancel += InAppServiceOnCancel;
		InAppService.Instance.Fail += InAppServiceOnFail;
		InAppService.Instance.Success += InAppServiceOnSuccess;
	}
	
	private void OnDisable()
	{
		InAppService.Instance.RestoreTransactionsFinishedEvent -= InAppServiceOnRestoreTransactionsFinishedEvent;
		InAppService.Instance.RestoreTransactionsFailedEvent -= InAppServiceOnRestoreTransactionsFailedEvent;
		InAppService.Instance.Cancel -= InAppServiceOnCancel;
		InAppService.Instance.Fail -= InAppServiceOnFail;
		InAppService.Instance.Success -= InAppServiceOnSuccess;
	}
	
    /// <summary>
    /// On resume (pause false), if the store is visible but its product data never loaded, Show
    /// runs again to retry the request and the wait.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause || _purchasesIsLoaded || !IsVisible)
        {
            return;
        }

        Show();
    }
	
	/// <summary>
	/// Pulses a counter from the default scale to 1.3 times it and back, as two 0.1 s yo-yo loops
	/// on HOTween's real-time update.
	/// </summary>
	private void AnimateCounter(Transform counter)
	{
		counter.transform.localScale = _counterDefaultScale;
		HOTween.To(counter.transform,
					0.1f,
					new TweenParms().Prop("localScale", _counterDefaultScale*1.3f)
						.Loops(2, LoopType.YoYo)
						.UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
	}
	
	/// <summary>
	/// Turns the message box collider back on, since a timeout in WaitForPurchaseListCoroutine
	/// switched it off, then hides the box and passes this window to Closed listeners.
	/// </summary>
	private void DoClosed()
	{
		MessageBox.collider.enabled = true;
		MessageBox.Hide();
		if (Closed != null)
		{
			Closed(this);
		}
	}
    
   	/// <summary>
   	/// When the device reports network reachability and ads are already off, the remove-ads button
   	/// is hidden and the three ruby buttons are re-spaced to x = -145, 0 and 145, keeping their y
   	/// and z.
   	/// </summary>
   	private void Init()
    {
        if(Application.internetReachability != NetworkReachability.NotReachable)
    	{
            if(OptionsStorage.ShowAds)
            {
            }
            else
            {
                BuyRemoveAdsGO.SetActive(false);
                Buy2000RubiesGO.transform.localPosition = new Vector3(-145f, Buy2000RubiesGO.transform.localPosition.y, Buy2000RubiesGO.transform.localPosition.z);
                Buy10000RubiesGO.transform.localPosition = new Vector3(0f, Buy10000RubiesGO.transform.localPosition.y, Buy10000RubiesGO.transform.localPosition.z);
                Buy50000RubiesGO.transform.localPosition = new Vector3(145f, Buy50000RubiesGO.transform.localPosition.y, Buy50000RubiesGO.transform.localPosition.z);
            }
        }
        
    }
	
	/// <summary>
	/// Init fixes the button layout first. Product data is requested only when the service holds no
	/// purchases, then the wait coroutine is restarted.
	/// </summary>
	public override void Show(float time = 0.5f)
	{
		base.Show(time);
		
        Init();

		AdsManager.HideAllBannerAds();
		
		if (InAppService.Instance.Purchases.Count == 0)
		{
			InAppService.Instance.RequestProductData();
		}
		
        // StopCoroutine by name only stops coroutines started with the string overload, hence the
        // string form on the next line.
        StopCoroutine("WaitForPurchaseListCoroutine");
        StartCoroutine("WaitForPurchaseListCoroutine", time);
	}

    /// <summary>
    /// Polls every 0.5 s of real time while the service is still requesting data. waitTime is
    /// raised before the check, so the first pass has 0.5 and the loading message appears on the
    /// second pass (1.0), only if the request outlasts the first half second.
    /// </summary>
    private IEnumerator WaitForPurchaseListCoroutine(float time)
    {
        float waitTime = 0;
        while (InAppService.Instance.IsRequestingProductData && waitTime < WaitTime)
        {
            waitTime += 0.5f;

            if (Mathf.Approximately(waitTime, 1f))
            {
                MessageShow("Loading store...");
            }

            // Waits on Time.realtimeSinceStartup rather than WaitForSeconds, so the pause runs in
            // unscaled time.
            float pauseEndTime = Time.realtimeSinceStartup + 0.5f;
            while(Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
        }

        // Timeout: the box keeps a connection hint, its collider is turned off, and the back
        // button is reactivated and faded in to full alpha.
        if (waitTime >= WaitTime)
        {
            _purchasesIsLoaded = false;
            MessageShow("Connect to Internet, please...");
            MessageBox.collider.enabled = false;

            BackBtn.gameObject.SetActiveRecursively(true);
            BackBtn.collider.enabled = true;
            HOTween.To(BackBtn.GetComponentInChildren<UILabel>(), 0.5f, new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
            HOTween.To(BackBtn.GetComponentInChildren<UISprite>(), 0.5f, new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
        }
        else
        {
            // Success: base.Show runs a second time, the labels start refreshing, Init runs again
            // 0.2 s after the show time, and the loading box fades out 0.4 s after it.
            _purchasesIsLoaded = true;
            base.Show(time);
            StartCoroutine(InterfaceRefreshCoroutine());
            this.DelayedStartPause(Init, time + 0.2f);
            MessageBox.Hide(time + 0.4f);
        }
    }

    /// <summary>
    /// Runs while IsVisible. Without a Player instance it reads saved values and health shows "-".
    /// With one it reads the live player and counts ammo as Rounds plus Magazine. A weapon that is
    /// not owned shows "-", and SingleOrDefault expects at most one weapon of each type.
    /// </summary>
    private IEnumerator InterfaceRefreshCoroutine()
    {
        while (IsVisible)
        {
            string rubies;
            string health;
            string handgunAmmos;
            string shotgunAmmos;
            string grenadeAmmos;
            if (Player.Instance == null)
            {
                rubies = OptionsStorage.Ruby.ToString();
                health = "-";
                handgunAmmos = OptionsStorage.GetPickedWeapon("Handgun") ? OptionsStorage.GetRounds("Handgun", 0).ToString() : "-";
                shotgunAmmos = OptionsStorage.GetPickedWeapon("Shotgun") ? OptionsStorage.GetRounds("Shotgun", 0).ToString() : "-";
                grenadeAmmos = OptionsStorage.GetPickedWeapon("GrenadeLauncherRGP40") ? OptionsStorage.GetRounds("GrenadeLauncherRGP40", 0).ToString() : "-";
            }
            else
            {
                rubies = Player.Instance.Ruby.ToString();
                health = Player.Instance.Health.ToString();
                Weapon weapon = Player.Instance.Weapons.OfType<Handgun>().SingleOrDefault();
                handgunAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
                weapon = Player.Instance.Weapons.OfType<Shotgun>().SingleOrDefault();
                shotgunAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
                weapon = Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().SingleOrDefault();
                grenadeAmmos = weapon != null ? (weapon.Rounds + weapon.Magazine).ToString() : "-";
            }
            // Each label is assigned only when its text differs.
            if (TotalRubiesCount.text != rubies)
            {
                TotalRubiesCount.text = rubies;
            }
            if (TotalHealthCount.text != health)
            {
                TotalHealthCount.text = health;
            }
            if (TotalHandgunAmmoCount.text != handgunAmmos)
            {
                TotalHandgunAmmoCount.text = handgunAmmos;
            }
            if (TotalShotgunAmmoCount.text != shotgunAmmos)
            {
                TotalShotgunAmmoCount.text = shotgunAmmos;
            }
            if (TotalGrenadesCount.text != grenadeAmmos)
            {
                TotalGrenadesCount.text = grenadeAmmos;
            }
            yield return new WaitForSeconds(0.5f*Time.deltaTime);
        }

    
    }
	
	public override void Hide(float time = 0.5f)
	{
		// Each child Animation is expected to have a StoreIconRotation state; its speed is reset
		// to 1 before the base hide.
		foreach (var animation in transform.GetComponentsInChildren<Animation>())
		{
			animation["StoreIconRotation"].speed = 1;
		}
		base.Hide(time);
    }
	
	/// <summary>
	/// Product id of the last buy click, or of the last failed purchase reported by the service;
	/// null after a restore click.
	/// </summary>
	private string _currentPurchaseId;
	
	/// <summary>
	/// Maps the clicked button to its product id. Remove-ads returns early: it only opens the BUY /
	/// Premium version prompt, and its purchase starts in PurchaseRemoveAdsClicked. Restore leaves
	/// the id null, so the purchase block below is skipped.
	/// </summary>
	private void BuyBtnClick(GameObject go)
	{
		_currentPurchaseId = null;
		if (go == Buy2000Rubies.gameObject)
		{
			_currentPurchaseId = "com.velnobex.canyon.hunter.rubiesn";
		}
		else if (go == Buy10000Rubies.gameObject)
		{
			_currentPurchaseId = "com.velnobex.canyon.hunter.rubies5n";
		}
		else if (go == Buy50000Rubies.gameObject)
		{
			_currentPurchaseId = "com.velnobex.canyon.hunter.rubies25n";
		}
		else if (go == BuyRemoveAds.gameObject)
		{
			_currentPurchaseId = "com.velnobex.canyon.hunter.removeads";
			MessageShow2ButtonWithLink("Buy Remove Ads or download Premium version?");
			MessageBox.Clicked += PurchaseRemoveAdsClicked;
			return;
		}
		else if (go == RestorePurchases.gameObject)
		{
			if (InAppService.Instance.RestoreCompletedTransactions())
			{
				MessageShow(RestoringPurchasesMessage);
			}
			else
			{
				MessageShow1Button(FailMessage);
			}
		}
		
		Debug.LogWarning("BUY " + _currentPurchaseId);
		if (!string.IsNullOrEmpty(_currentPurchaseId))
		{
			// A false result means the request could not start; otherwise the outcome arrives
			// later through the Success, Fail or Cancel events.
			if (InAppService.Instance.Purchase(_currentPurchaseId, 1))
			{
				MessageShow(ProcessingPurchaseMessage);
			}
			else
			{
				MessageShow1Button(FailMessage);
			}
		}
	}
	
	/// <summary>
	/// Detaches itself first. The cases match the label text MessageBox reports, which is the
	/// button names given to MessageShow2ButtonWithLink; any other text does nothing here.
	/// </summary>
	private void PurchaseRemoveAdsClicked(string button)
	{
		MessageBox.Clicked -= PurchaseRemoveAdsClicked;
		switch (button)
		{
			case "BUY":
				if (InAppService.Instance.Purchase(_currentPurchaseId, 1))
				{
					MessageShow(ProcessingPurchaseMessage);
				}
				else
				{
					MessageShow1Button(FailMessage);
				}
				break;
			case "Premium version":
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.velnobex.canyon.hunter.premium");
				break;
		}
	}
	
	private void InAppServiceOnCancel(string id, string message)
	{
		MessageBox.Hide();
	}
	
	/// <summary>
	/// Stores the failed id so that Retry repurchases the same product; Retry and Ok are
	/// MessageShow2Button's default labels.
	/// </summary>
	private void InAppServiceOnFail(string id, string message)
	{
		_currentPurchaseId = id;
		MessageShow2Button(string.Format(PurchaseFailMessage, message));
		MessageBox.Clicked += PurchaseFailedBoxClicked;
	}
	
	private void PurchaseFailedBoxClicked(string button)
	{
		MessageBox.Clicked -= PurchaseFailedBoxClicked;
		switch (button)
		{
			case "Ok":
				MessageBox.Hide();
				break;
			case "Retry":
				if (InAppService.Instance.Purchase(_currentPurchaseId, 1))
				{
					MessageShow(ProcessingPurchaseMessage);
				}
				else
				{
					MessageShow1Button(FailMessage);
				}
				break;
		}
	}
	
	/// <summary>
	/// Credits the product by id. Remove-ads turns ads off and re-runs Init to hide its button; the
	/// ruby packs add 2000, 10000 or 50000 to the saved total. An unknown id changes nothing but
	/// still plays the sound and logs an event with no parameters.
	/// </summary>
	private void InAppServiceOnSuccess(string id, string title, int quantity, bool showMessage)
	{
		Debug.LogError("ServiceSuccess id " + id);
        var eventParams = new Dictionary<string, string>(1);
        switch (id)
		{
			case "com.velnobex.canyon.hunter.removeads":
				OptionsStorage.ShowAds = false;
                Init();
				eventParams.Add("Param", Constants.Flurry.StorePurchaseParam.RemoveAds.ToString());
				break;
			case "com.velnobex.canyon.hunter.rubiesn":
		        OptionsStorage.Ruby += 2000;
		        eventParams.Add("Param", Constants.Flurry.StorePurchaseParam.RubiesN.ToString());
				break;
			case "com.velnobex.canyon.hunter.rubies5n":
		        OptionsStorage.Ruby += 10000;
                eventParams.Add("Param", Constants.Flurry.StorePurchaseParam.Rubies5N.ToString());
				break;
			case "com.velnobex.canyon.hunter.rubies25n":
                OptionsStorage.Ruby += 50000;
                eventParams.Add("Param", Constants.Flurry.StorePurchaseParam.Rubies25N.ToString());
				break;
		}

        // The live player keeps its own Ruby count, so it is overwritten with the saved total; for
        // example 500 saved plus a 2000 pack gives 2500 in both.
        if (Player.Instance != null)
        {
            Player.Instance.Ruby = OptionsStorage.Ruby;
        }
		
        // The cash sound and the analytics event happen whether or not the message is shown.
        if (showMessage)
        {
            MessageShow1Button(PurchaseSuccessfulMessage);
        }
        Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash);
		
		Flurry.LogEventWithParameters("Shop Purchase", eventParams);
	}
	
	private void InAppServiceOnRestoreTransactionsFailedEvent(string message)
	{
		MessageShow2Button(string.Format(RestoreFailMessage, message));
		MessageBox.Clicked += RestoreTransactionsFailedBoxClicked;
	}
	
	private void RestoreTransactionsFailedBoxClicked(string button)
	{
		MessageBox.Clicked -= RestoreTransactionsFailedBoxClicked;
		switch (button)
		{
			case "Ok":
				MessageBox.Hide();
				break;
			case "Retry":
				if (InAppService.Instance.RestoreCompletedTransactions())
				{
					MessageShow(RestoringPurchasesMessage);
				}
				else
				{
					MessageShow1Button(FailMessage);
				}
				break;
		}
	}
	
	/// <summary>
	/// If the restore turned ads off, Init hides the remove-ads button and re-spaces the ruby
	/// buttons.
	/// </summary>
	private void InAppServiceOnRestoreTransactionsFinishedEvent()
	{
        Init();
		MessageShow1Button(RestoreSuccessfulMessage);
	}
	
	/// <summary>
	/// Attached by every MessageShow*Button helper. It detaches itself and hides the box whatever
	/// was pressed, and it runs alongside any specific handler the caller attaches.
	/// </summary>
	private void MessageBoxOnClicked(string s)
	{
		MessageBox.Clicked -= MessageBoxOnClicked;
		MessageBox.Hide();
		print("MessageBox clicked " + s);
	}
	
	private void MessageShow(string message)
	{
	    MessageBox.Show(message);
	}
	
	private void MessageShow1Button(string message, string btnName = "OK")
	{
		MessageBox.Show1Button(message, btnName);
		MessageBox.Clicked += MessageBoxOnClicked;
	}
	
	private void MessageShow2Button(string message, string leftButton = "Retry", string rightButton = "Ok")
	{
		MessageBox.Show2Button(message, leftButton, rightButton);
		MessageBox.Clicked += MessageBoxOnClicked;
	}
	
	private void MessageShow2ButtonWithLink(string message, string leftButton = "BUY", string rightButton = "Premium version")
	{
		MessageBox.Show2ButtonWithLink(message, leftButton, rightButton);
		MessageBox.Clicked += MessageBoxOnClicked;
	}
}
