using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Displayes Main menu window.
/// </summary>
// ReSharper disable once CheckNamespace
public class MainMenu : PanelWindow
{
    /// <summary>
    /// Options button.
    /// </summary>
    public UIImageButton OptionsButton;

    /// <summary>
    /// Play Button.
    /// </summary>
    public UIImageButton PlayButton;

    /// <summary>
    /// Store button.
    /// </summary>
    public UIImageButton StoreButton;

    /// <summary>
    /// Loading Label.
    /// </summary>
    public UILabel LoadingLabel;

    /// <summary>
    /// Stats Button.
    /// </summary>
    public UIImageButton StatsButton;

    /// <summary>
    /// Game Center Button.
    /// </summary>
    public UIButtonOffset GameCenterButton;

    /// <summary>
    /// Exit game dialog.
    /// </summary>
    public MessageBox ExitGameDialog;

    /// <summary>
    /// Loader sprite.
    /// </summary>
    public UISprite LoaderSprite;

    /// <summary>
    /// Filling sprite.
    /// </summary>
    public UISprite FillingSprite;

    /// <summary>
    /// Black background.
    /// </summary>
    public UISprite BlackBackground;

    /// <summary>
    /// Loader slider.
    /// </summary>
    public UISlider LoaderSlider;

    /// <summary>
    /// Awakes this instance.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = OptionsStorage.FPS;
        UIEventListener.Get(OptionsButton.gameObject).onClick += OptionsButtonOnClick;
        UIEventListener.Get(PlayButton.gameObject).onClick += PlayButtonOnClick;
        UIEventListener.Get(StoreButton.gameObject).onClick += StoreButtonOnClick;
        UIEventListener.Get(StatsButton.gameObject).onClick += StatsButtonOnClick;
        UIEventListener.Get(GameCenterButton.gameObject).onClick += GameCenterButtonOnClick;
        LoadingLabel.GetComponent<UILabel>().enabled = false;
        LoaderSprite.GetComponent<UISprite>().enabled = false;
        FillingSprite.GetComponent<UISprite>().enabled = false;
        BlackBackground.GetComponent<UISprite>().enabled = false;
        Audio.PlayMusicAudioClip(AudioContainer.Instance.MainMenuMusic);

        switch (string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            case "720*720":

                CommonResolution.SetBlackBerryQ10MainMenuResolution(new System.Collections.Generic.List<UIImageButton>
                    {
                        PlayButton,
                        OptionsButton, 
                        StoreButton, 
                        StatsButton
                    });
                break;
            default:
                break;
        }



        if (!OptionsStorage.Started)
        {
#if UNITY_IPHONE || UNITY_ANDROID
            AdsManager.StartSession(Debug.isDebugBuild);
#endif
            OptionsStorage.Started = true;
        }
        else
        {
            AdsManager.ShowFullscreenAd("mainmenu");
        }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Flurry.StartSession();
    }

    /// <summary>
    /// Ends the analytics session on quit.
    /// </summary>
    void OnApplicationQuit()
    {
        Flurry.EndSession();
    }

    /// <summary>
    /// Game center button on click.
    /// </summary>
    /// <param name="go"></param>
    private void GameCenterButtonOnClick(GameObject go)
    {
        Flurry.LogEvent("GameCenter button in main menu clicked");
        MainMenuUI.Instance.GameCenterMenuPanel.BackClicked += GameCenterOnBackClicked;
        MainMenuUI.Instance.GameCenterMenuPanel.Show();
        Hide();
    }

    /// <summary>
    /// Returns from the Game Center window to the menu.
    /// </summary>
    /// <param name="gameCenterMenuWindow"></param>
    private void GameCenterOnBackClicked(GameCenterMenuWindow gameCenterMenuWindow)
    {
        MainMenuUI.Instance.GameCenterMenuPanel.BackClicked -= GameCenterOnBackClicked;
        gameCenterMenuWindow.Hide();
        Show();
    }

    /// <summary>
    /// Options on OnBack pressed.
    /// </summary>
    /// <param name="optionsMenu"></param>
    private void OptionsOnBackPressed(OptionsMenu optionsMenu)
    {
        MainMenuUI.Instance.Options.BackPressed -= OptionsOnBackPressed;
        MainMenuUI.Instance.Options.Hide();
        Show();
    }

    /// <summary>
    /// Returns from the store to the menu.
    /// </summary>
    /// <param name="storeWindow"></param>
    private void StoreOnClosed(StoreWindow storeWindow)
    {
        MainMenuUI.Instance.Store.Closed -= StoreOnClosed;
        MainMenuUI.Instance.Store.Hide();
        Show();
    }

    /// <summary>
    /// Opens the stats window.
    /// </summary>
    /// <param name="go"></param>
    private void StatsButtonOnClick(GameObject go)
    {
        Audio.PlayButtonClick();
        Flurry.LogEvent("Stats button in main menu clicked");
        Hide();
        MainMenuUI.Instance.StatsWindow.Show();
        MainMenuUI.Instance.StatsWindow.BackPressed += StatsOnClosed;
    }

    /// <summary>
    /// Returns from the stats window to the menu.
    /// </summary>
    private void StatsOnClosed(StatsWindow sender)
    {
        Audio.PlayButtonClick();
        MainMenuUI.Instance.StatsWindow.BackPressed -= StatsOnClosed;
        MainMenuUI.Instance.StatsWindow.Hide();
        Show();
    }

    /// <summary>
    /// Hides the menu, fading its panel out.
    /// </summary>
    public override void Hide(float time = 0.5f)
    {
        GetComponent<UIPanel>().alpha = 1f;
        HOTween.To(GetComponent<UIPanel>(), time, "alpha", 0);
        base.Hide(time);
    }

    /// <summary>
    /// Shows the menu, with the banner while ads are on, fading its panel in.
    /// </summary>
    public override void Show(float time = 0.5f)
    {
        base.Show(time);
        if(OptionsStorage.ShowAds)
        AdsManager.ShowBannerAd(string.Empty);
        GetComponent<UIPanel>().alpha = 0f;
        HOTween.To(GetComponent<UIPanel>(), time, "alpha", 1);
    }
    
    /// <summary>
    /// Quits on YES from the exit dialog; either answer closes it.
    /// </summary>
    /// <param name="button"></param>
    private void ConfirmOnButtonClicked(string button)
    {
        ExitGameDialog.Clicked -= ConfirmOnButtonClicked;
        if (button == "YES")
        {
            Application.Quit();
        }
        ExitGameDialog.Hide();
    }

    /// <summary>
    /// Shows the loading indicator.
    /// </summary>
    private void ShowLoading()
    {
        BlackBackground.GetComponent<UISprite>().enabled = true;
        HOTween.To(OptionsButton.GetComponentInChildren<UISprite>(), 0f, "alpha", 0);
        HOTween.To(OptionsButton.GetComponentInChildren<UILabel>(), 0f, "alpha", 0);
        HOTween.To(OptionsButton.transform.FindChild("Icon").GetComponent<UISprite>(), 0f, "alpha", 0);

        HOTween.To(PlayButton.GetComponentInChildren<UISprite>(), 0f, "alpha", 0);
        HOTween.To(PlayButton.GetComponentInChildren<UILabel>(), 0f, "alpha", 0);
        HOTween.To(PlayButton.transform.FindChild("Icon").GetComponent<UISprite>(), 0f, "alpha", 0);

        HOTween.To(StoreButton.GetComponentInChildren<UISprite>(), 0f, "alpha", 0);
        HOTween.To(StoreButton.GetComponentInChildren<UILabel>(), 0f, "alpha", 0);
        HOTween.To(StoreButton.transform.FindChild("Icon").GetComponent<UISprite>(), 0f, "alpha", 0);

        HOTween.To(StatsButton.GetComponentInChildren<UISprite>(), 0f, "alpha", 0);
        HOTween.To(StatsButton.GetComponentInChildren<UILabel>(), 0f, "alpha", 0);
        HOTween.To(StatsButton.transform.FindChild("Icon").GetComponent<UISprite>(), 0f, "alpha", 0);
        LoadingLabel.alpha = 0f;
        LoadingLabel.GetComponent<UILabel>().enabled = true;
        LoaderSprite.GetComponent<UISprite>().enabled = true;
        FillingSprite.GetComponent<UISprite>().enabled = true;
        HOTween.To(LoadingLabel, 1f, "alpha", 1);
        HOTween.To(FillingSprite, 0.55f, new TweenParms().Prop("fillAmount", 1).Ease(EaseType.Linear));
    }

    /// <summary>
    /// Opens the options.
    /// </summary>
    /// <param name="go"></param>
    private void OptionsButtonOnClick(GameObject go)
    {
        Flurry.LogEvent("Options button in main menu clicked");
        Audio.PlayButtonClick();
        Hide();
        MainMenuUI.Instance.Options.Show();
        MainMenuUI.Instance.Options.BackPressed += OptionsOnBackPressed;
    }

    /// <summary>
    /// Shows the loader, then loads the level.
    /// </summary>
    /// <param name="go"></param>
    private void PlayButtonOnClick(GameObject go)
    {
        AdsManager.HideAllBannerAds();
        Flurry.LogEvent("Play button in main menu clicked");
        Audio.PlayButtonClick();
        ShowLoading();
        this.DelayedStart(() => Application.LoadLevel("Level"), 0.5f);
    }

    /// <summary>
    /// Opens the store.
    /// </summary>
    /// <param name="go"></param>
    private void StoreButtonOnClick(GameObject go)
    {
        Flurry.LogEvent("Shop button in main menu clicked");
        Audio.PlayButtonClick();
        Hide();
        MainMenuUI.Instance.Store.Show();
        MainMenuUI.Instance.Store.Closed += StoreOnClosed;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && MainMenuUI.Instance.MainMenuWindow.gameObject.activeSelf && !ExitGameDialog.gameObject.activeSelf)
        {
            ExitGameDialog.Show2Button("Are you sure you want to exit game?", "YES","NO");
            ExitGameDialog.Clicked += ConfirmOnButtonClicked;
        }
    }
}
