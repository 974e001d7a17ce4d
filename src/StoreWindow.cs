/*
 * Shop that spends rubies on a health pack or on ten rounds of handgun, shotgun or grenade ammo,
 * and that links to an in-app purchase window. Each purchase works in two modes: during a run it
 * reads and changes Player.Instance, otherwise it uses the values saved in OptionsStorage. A buy
 * click first checks that the item can be used, then Pay deducts the price, the item is granted
 * and a "Shop Buy" analytics event is logged. While the window is visible a coroutine copies the
 * current rubies, health and ammo into the labels, and each message box handler unsubscribes
 * itself after one click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;
using UnityEngine;

public class StoreWindow : PanelWindow
{
    public UILabel TotalRubiesCount;
    public UILabel TotalHealthCount;
    public UILabel TotalHandgunAmmoCount;
    public UILabel TotalShotgunAmmoCount;
    public UILabel TotalGrenadesCount;
    public UILabel Title;

    public UIImageButton HealthBtn;
    public UIImageButton HandgunAmmoBtn;
    public UIImageButton ShotgunAmmoBtn;
    public UIImageButton GrenadesBtn;
    public BackButton BackBtn;
    public UIImageButton InAppStoreBtn;
    public MessageBox MessageBox;    
    public UIImageButton ScrollLeft;
    public UIImageButton ScrollRight;
    public GameObject PurchasesPanel;

    /// <summary>
    /// Child window for buying rubies. This window hides while it is open and reopens when it
    /// raises Closed.
    /// </summary>
    public InAppStoreWindow InAppStore;


    public event Action<StoreWindow> Closed;

    /// <summary>
    /// Rest scale for the counters that AnimateCounter pulses.
    /// </summary>
    private readonly Vector3 _counterDefaultScale = 36.15708f * Vector3.one;

    private void Awake()
    {
        UIEventListener.Get(HealthBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(HandgunAmmoBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(ShotgunAmmoBtn.gameObject).onClick += BuyBtnClick;
        UIEventListener.Get(GrenadesBtn.gameObject).onClick += BuyBtnClick;
        BackBtn.Clicked += go =>
        {
            DoClosed();
        };

        // Without a network connection the in-app button is removed instead of wired up, and the
        // in-app window then opens only from the buy-rubies dialog.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            UIEventListener.Get(InAppStoreBtn.gameObject).onClick += InAppStoreOpen;
        }
        else
        {
            Destroy(InAppStoreBtn.gameObject);
            InAppStoreBtn.transform.parent = null;
        }

        UIEventListener.Get(ScrollLeft.gameObject).onClick += go =>
        {
            // Each arrow scrolls the purchases panel by 0.3 in its direction.
            PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(-0.3f);
        };

        UIEventListener.Get(ScrollRight.gameObject).onClick += go =>
        {
            PurchasesPanel.GetComponent<UIDraggablePanel>().Scroll(0.3f);
        };

        // The in-app window is activated once and then hidden instantly, so it starts in a hidden
        // state.
        NGUITools.SetActive(InAppStore.gameObject, true);
        InAppStore.Hide(0);
    }

    private void Start()
    {
        // Only a screen of exactly 720 by 720 pixels gets the alternate layout for the buttons,
        // the title, the counter groups and the first child of the purchases panel.
        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10StoreResolution(BackBtn
                ,new List<UIImageButton> {InAppStoreBtn, ScrollLeft, ScrollRight}
                ,new List<UILabel> {Title}
                ,new List<Transform> { TotalRubiesCount.transform.parent, TotalHealthCount.transform.parent, TotalHandgunAmmoCount.transform.parent, TotalShotgunAmmoCount.transform.parent, TotalGrenadesCount.transform.parent }
                , new List<GameObject> { PurchasesPanel.transform.GetChild(0).gameObject });
        }
    }

    private void BuyBtnClick(GameObject go)
    {
        // Health can only be bought during a run, because it changes Player.Instance directly.
        if (go == HealthBtn.gameObject)
        {
            if (Player.Instance == null)
            {
                ShowMessage(@"You can buy health pack only from game!");
                return;
            }
            // Only exact equality with MaxHealth blocks the purchase; any lower value allows it.
            if (Player.Instance.Health == Player.Instance.MaxHealth)
            {
                ShowMessage(@"Your health is 100% full. You can't buy more health");
                return;
            }
            if (!Pay(100, "Health Pack"))
                return;

            // A health pack costs 100 rubies and passes 10 to HealthIncrease.
            Player.Instance.HealthIncrease(10);
            
            var param = new Dictionary<string, string>(1);
            param.Add("Param", Constants.Flurry.StoreBuyParam.HealthPack.ToString());
            Flurry.LogEventWithParameters("Shop Buy", param);
        }
        else if (go == HandgunAmmoBtn.gameObject)
        {
            if (Player.Instance != null)
            {
                // SingleOrDefault returns null when the player has no handgun and throws if the
                // list holds more than one.
                var handgun = Player.Instance.Weapons.OfType<Handgun>().SingleOrDefault();
                if (handgun == null)
                {
                    ShowMessage(@"You do not have handgun yet. You can't buy Ammo for it now.");
                    return;
                }

                // Availability is checked before Pay, so rubies are deducted only when the rounds
                // can be granted.
                if (!Pay(50, "Handgun Ammo"))
                    return;

                handgun.AddRounds(10);
            }
            else
            {
                // Outside a run, weapons are keyed in OptionsStorage by class name, and stored
                // rounds default to 0, so 25 saved rounds become 35.
                var handgun = typeof(Handgun).Name;
                if (!OptionsStorage.GetPickedWeapon(handgun))
                {
                    ShowMessage(@"You do not have handgun yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(50, "Handgun Ammo"))
                    return;

                OptionsStorage.SetRounds(handgun, OptionsStorage.GetRounds(handgun, 0) + 10);
            }            

            // The event is logged in both modes, and only after a successful payment.
            var param = new Dictionary<string, string>(1);
            param.Add("Param", Constants.Flurry.StoreBuyParam.Handgun.ToString());
            Flurry.LogEventWithParameters("Shop Buy", param);            
        }
        else if (go == ShotgunAmmoBtn.gameObject)
        {
            if (Player.Instance != null)
            {
                var shotgun = Player.Instance.Weapons.OfType<Shotgun>().SingleOrDefault();
                if (shotgun == null)
                {
                    ShowMessage(@"You do not have shotgun yet. You can't buy Ammo for it now.");
                    return;
                }

                // Shotgun ammo costs 100 rubies for 10 rounds, twice the handgun price.
                if (!Pay(100, "Shotgun Ammo"))
                    return;

                shotgun.AddRounds(10);
            }
            else
            {
                var shotgun = typeof (Shotgun).Name;
                if (!OptionsStorage.GetPickedWeapon(shotgun))
                {
                    ShowMessage(@"You do not have shotgun yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(100, "Shotgun Ammo"))
                    return;

                OptionsStorage.SetRounds(shotgun, OptionsStorage.GetRounds(shotgun, 0) + 10);
            }
            
            var param = new Dictionary<string, string>(1);
            param.Add("Param", Constants.Flurry.StoreBuyParam.Shotgun.ToString());                  
            Flurry.LogEventWithParameters("Shop Buy", param);
        }
        else if (go == GrenadesBtn.gameObject)
        {
            if (Player.Instance != null)
            {
                var grenadeLauncher = Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().SingleOrDefault();
                if (grenadeLauncher == null)
                {
                    ShowMessage(@"You do not have grenade launcher yet. You can't buy Ammo for it now.");
                    return;
                }

                // Grenades cost 200 rubies for 10 rounds.
                if (!Pay(200, "Grenades"))
                    return;

                grenadeLauncher.AddRounds(10);
            }
            else
            {
                var grenadeLauncher = typeof (GrenadeLauncherRGP40).Name;
                if (!OptionsStorage.GetPickedWeapon(grenadeLauncher))
                {
                    ShowMessage(@"You do not have grenade launcher yet. You can't buy Ammo for it now.");
                    return;
                }

                if (!Pay(200, "Grenades"))
                    return;

                // Same update of saved rounds as in the handgun branch, keyed by the launcher's
                // class name.
                OptionsStorage.SetRounds(grenadeLauncher, OptionsStorage.GetRounds(grenadeLauncher, 0) + 10);
            }            
            
            var param = new Dictionary<string, string>(1);
            param.Add("Param", Constants.Flurry.StoreBuyParam.Grenade.ToString());                   
            Flurry.LogEventWithParameters("Shop Buy", param);
        }
    }

    /// <summary>
    /// Takes the price from the in-run balance when Player.Instance exists, otherwise from the
    /// saved balance, and plays the cash sound on success. When the balance is short nothing is
    /// deducted. With 80 rubies and a price of 100, the dialog reads "You need 100 rubies to buy
    /// ... but you only have 80 rubies" and offers the in-app store.
    /// </summary>
    private bool Pay(int required, string purchaseName)
    {
        if (Player.Instance != null)
        {
            if (Player.Instance.Ruby >= required)
            {
                Player.Instance.Ruby -= required;
                Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash, false, 0f, 1f);
                return true;
            }
        }       
        else
        {
            if (OptionsStorage.Ruby >= required)
            {
                OptionsStorage.Ruby -= required;
                Audio.PlaySoundAudioClip(AudioContainer.Instance.Cash, false, 0f, 1f);
                return true;
            }
        }

        // The balance is read from the same source as above, so the message shows the balance that
        // was checked.
        var count = Player.Instance != null ? Player.Instance.Ruby : OptionsStorage.Ruby;
        ShowBuyRubiesDialog(string.Format("You need {0} rubies to buy {1} but you only have {2} rubies. Would you like to get more Rubies?", required, purchaseName, count));
        return false;
    }

    public override void Show(float time = 0.5f)
    {
        // Banner ads are hidden while the store is shown, and Hide shows them again when ads are
        // enabled.
        base.Show(time);        
        AdsManager.HideAllBannerAds();

        // workaround regarding disabilitation animations when game pause is ON
        var animList = transform.GetComponentsInChildren<Animation>(true);
        foreach (var animation in animList)
        {
            // With a timeScale of 0.5 the speed becomes 2, so the rotation still plays at its
            // normal real-time rate.
            animation["StoreIconRotation"].speed = 1f/Time.timeScale;
        }

        // A new refresh coroutine starts on each show and ends once IsVisible turns false.
        StartCoroutine(InterfaceRefreshCoroutine());
    }

    private void OnEnable()
    {
    }

    public override void Hide(float time = 0.5f)
    {
        // workaround regarding disabilitation animations when game pause is ON
        var animList = transform.GetComponentsInChildren<Animation>();
        foreach (var animation in animList)
        {
            // Normal speed is restored before hiding, so the scaled-time compensation does not
            // carry over.
            animation["StoreIconRotation"].speed = 1f;
        }

        if (OptionsStorage.ShowAds)
        {
            AdsManager.ShowBannerAd(string.Empty);
        }
        base.Hide(time);
    }

    private IEnumerator InterfaceRefreshCoroutine()
    {
        // The loop ends after Hide with a time of 0, or when a fade-out completes, since either
        // one clears IsVisible.
        while (IsVisible)
        {
            string rubies;
            string health;
            string handgunAmmos;
            string shotgunAmmos;
            string grenadeAmmos;

            // Outside a run there is no health to show. Ammo counts are the saved rounds, or "-"
            // when GetPickedWeapon is false for that weapon.
            if (Player.Instance == null)
            {
                rubies = OptionsStorage.Ruby.ToString();
                health = "-";
                handgunAmmos = OptionsStorage.GetPickedWeapon(typeof (Handgun).Name) ? OptionsStorage.GetRounds(typeof (Handgun).Name, 0).ToString() : "-";
                shotgunAmmos = OptionsStorage.GetPickedWeapon(typeof (Shotgun).Name) ? OptionsStorage.GetRounds(typeof (Shotgun).Name, 0).ToString() : "-";
                grenadeAmmos = OptionsStorage.GetPickedWeapon(typeof(GrenadeLauncherRGP40).Name) ? OptionsStorage.GetRounds(typeof (GrenadeLauncherRGP40).Name, 0).ToString() : "-";                
            }
            else
            {
                rubies = Player.Instance.Ruby.ToString();
                health = Player.Instance.Health.ToString();

                var handgun = Player.Instance.Weapons.OfType<Handgun>().SingleOrDefault();
                // During a run the count is reserve plus loaded rounds, so 20 Rounds and 6
                // Magazine show as 26.
                handgunAmmos = handgun != null ? (handgun.Rounds + handgun.Magazine).ToString() : "-";

                var shotgun = Player.Instance.Weapons.OfType<Shotgun>().SingleOrDefault();
                shotgunAmmos = shotgun != null ? (shotgun.Rounds + shotgun.Magazine).ToString() : "-";

                var grenadeLauncher = Player.Instance.Weapons.OfType<GrenadeLauncherRGP40>().SingleOrDefault();
                grenadeAmmos = grenadeLauncher != null ? (grenadeLauncher.Rounds + grenadeLauncher.Magazine).ToString() : "-";
            }

            // A label is assigned only when its text differs, so unchanged values are not
            // rewritten on every pass.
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

            yield return new WaitForSeconds(.5f*Time.deltaTime);
        }
    }

    private void AnimateCounter(Transform counter)
    {
        counter.transform.localScale = _counterDefaultScale;
        // Scales up to 1.3 times the rest size, about 47.0, and the two-loop yoyo brings it back
        // to rest. Unscaled time lets the pulse play while the game is paused.
        HOTween.To(counter.transform, 0.1f, new TweenParms().Prop("localScale", _counterDefaultScale*1.3f).Loops(2, LoopType.Yoyo).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    private void DoClosed()
    {
        if (Closed != null) Closed(this);
    }

    private void InAppStoreOpen(GameObject button)
    {
        Audio.PlayButtonClick();

        // The store hides itself and reopens through InAppStoreOnClosed, which also restarts the
        // label refresh.
        Hide();
        InAppStore.Show();
        InAppStore.Closed += InAppStoreOnClosed;

        var param = new Dictionary<string, string>(1);
        // A null button means the call came from the buy-rubies dialog; any other button logs the
        // event without a source.
        if (button != null && button == InAppStoreBtn.gameObject)
        {
            param.Add("Source", Constants.Flurry.InAppClickSourceParam.RubiesPlus.ToString());
        }
        else if (button == null)
        {
            param.Add("Source", Constants.Flurry.InAppClickSourceParam.Dialog.ToString());
        }
        Flurry.LogEventWithParameters("InApp clicked", param);
    }

    private void InAppStoreOnClosed(InAppStoreWindow appStoreWindow)
    {
        // The handler is removed before the store reopens, so each opening of the in-app window
        // adds exactly one handler.
        appStoreWindow.Closed -= InAppStoreOnClosed;
        appStoreWindow.Hide();
        Show();
    }

    private void ShowBuyRubiesDialog(string message)
    {
        MessageBox.Show2Button(message, "YES", "NO");
        MessageBox.Clicked += ShowBuyRubiesDialogClicked;
    }

    private void ShowBuyRubiesDialogClicked(string result)
    {
        // The handler is removed before hiding, so it runs once per dialog, and only YES opens the
        // in-app store.
        MessageBox.Clicked -= ShowBuyRubiesDialogClicked;
        MessageBox.Hide();
        if (result == "YES")
        {
            InAppStoreOpen(null);
        }            
    }

    private void ShowMessage(string message)
    {
        MessageBox.Show1Button(message, "OK");
        // Paired with MessageBoxOnClicked, which removes itself on the first click, so repeated
        // messages do not stack handlers.
        MessageBox.Clicked += MessageBoxOnClicked;
    }

    private void MessageBoxOnClicked(string s)
    {
        MessageBox.Clicked -= MessageBoxOnClicked;
        MessageBox.Hide();
    }
}
