/*
 * End-of-run dialog that shows distance, rubies, kills and a title. It reports which of its two
 * buttons was pressed through the ButtonClicked event, as a HUD command.
 */
using System;
using UnityEngine;

public class EndGameDialog : PanelWindow
{
    public UIImageButton ReplayBtn;
    public UIImageButton MainMenuBtn;
    public UILabel Distance;
    public UILabel Rubies;
    public UILabel Killed;
    public UILabel Title;


    public event Action<HUD.Command> ButtonClicked;

    private void Awake()
    {
        UIEventListener.Get(ReplayBtn.gameObject).onClick += OnClick;
        UIEventListener.Get(MainMenuBtn.gameObject).onClick += OnClick;
        // On a screen of exactly 720 by 720 pixels, the dialog layout is adjusted for that square
        // resolution.
        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
        }
    }

    private void OnClick(UnityEngine.GameObject go)
    {
        // Both buttons share this handler, so any object other than the replay button counts as
        // main menu. Replay listeners run before the fullscreen ad is requested.
        if (go == ReplayBtn.gameObject)
        {
            DoButtonClicked(HUD.Command.Replay);
            AdsManager.ShowFullscreenAd("restart");
        }
        else
        {
            DoButtonClicked(HUD.Command.MainMenu);
        }
    }

    private void DoButtonClicked(HUD.Command cmd)
    {
        if (ButtonClicked != null) ButtonClicked(cmd);
    }

    public void Show(float distance, int rubies, int kills, string title)
    {
        // The dialog fades in over 1 second, and the shared background fades in over 15.
        base.Show(1f);

        GameUI.ShowBackground(15);
        // Distance is truncated, not rounded, so 123.9 shows as 123.
        Distance.text = ((int)(distance)).ToString();
        Rubies.text = rubies.ToString();
        Killed.text = kills.ToString();
        Title.text = title;
    }
}
