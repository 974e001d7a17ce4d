/*
 * Dialog for saving the player. Skip raises SkipSaveMe and the other button raises BuyRubies
 * through ButtonClicked, while showing the dialog sets death mode, may show a banner ad and
 * displays the stored rescue price.
 */
using System;
using UnityEngine;

public class SaveMeDialog : PanelWindow
{
    public UIImageButton SkipBtn;
    public UIImageButton SaveMeBtn;
    public UILabel AmountRubies;

    public event Action<HUD.Command> ButtonClicked;

    private void Awake()
    {
        UIEventListener.Get(SkipBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(SaveMeBtn.gameObject).onClick += OnClick;

        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
        }
    }

    private void OnClick(GameObject go)
    {
        if (go == SkipBtn.gameObject)
        {
            DoButtonClicked(HUD.Command.SkipSaveMe);
        }
        else
        {
            DoButtonClicked(HUD.Command.BuyRubies);
        }
    }

    private void DoButtonClicked(HUD.Command cmd)
    {
        if (ButtonClicked != null) ButtonClicked(cmd);
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(time);

        if (OptionsStorage.ShowAds)
        {
            AdsManager.ShowBannerAd(string.Empty);
        }

        OptionsStorage.Deathmode = true;
        // The price is read from OptionsStorage on each show, so a changed amount appears the next
        // time the dialog opens.
        AmountRubies.text = OptionsStorage.SaveAmountRubies.ToString();
    }
}
