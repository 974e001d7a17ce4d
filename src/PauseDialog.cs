/*
 * Pause menu that plays a click sound and turns the Resume, Replay and Main Menu buttons, and the
 * Escape key, into a PauseClosed command. For the store or options windows it hides itself and
 * reappears when they close. The dev options button is detached and destroyed on wake.
 */
using System;
using UnityEngine;

public class PauseDialog : PanelWindow
{
    public UIImageButton Resume;
    public UIImageButton Replay;
    public UIImageButton MainMenu;
    public UIImageButton Store;
    public UIImageButton Options;
    public UIImageButton DevOptionsBtn;

    public event Action<HUD.Command> PauseClosed;

    private void OnModeSwitchClicked()
    {
        Hide();
        GameUI.DevOptions.Show();
    }

    private void OnPauseClosed(HUD.Command command)
    {
        Audio.PlayButtonClick();
        if (PauseClosed != null) PauseClosed(command);
    }

    private void OnPauseMainMenuButtonClicked()
    {
        OnPauseClosed(HUD.Command.MainMenu);
    }

    private void OnPauseReplayButtonClicked()
    {
        OnPauseClosed(HUD.Command.Replay);
    }

    private void OnPauseResumeButtonClicked()
    {
        OnPauseClosed(HUD.Command.Resume);
    }

    private void OnStoreButtonClicked()
    {
        Audio.PlayButtonClick();

        Hide();
        var storeWindow = GameUI.StoreWindow;
        storeWindow.Show();
        // The handler is added after the store is shown, and StoreOnClosed removes it, so later
        // store closes do not reopen this dialog.
        storeWindow.Closed += StoreOnClosed;
    }

    private void StoreOnClosed(StoreWindow sender)
    {
        Audio.PlayButtonClick();

        sender.Closed -= StoreOnClosed;
        sender.Hide();
        Show();
    }

    private void Awake()
    {
        UIEventListener.Get(Resume.gameObject).onClick += go => OnPauseResumeButtonClicked();
        UIEventListener.Get(Replay.gameObject).onClick += go => OnPauseReplayButtonClicked();
        UIEventListener.Get(MainMenu.gameObject).onClick += go => OnPauseMainMenuButtonClicked();
        UIEventListener.Get(Store.gameObject).onClick += go => OnStoreButtonClicked();
        UIEventListener.Get(Options.gameObject).onClick += go => OnOptionsButtonClicked();

        DevOptionsBtn.transform.parent = null;
        Destroy(DevOptionsBtn.gameObject);

        // Registered once on wake, so each Back press in options hides them and shows this dialog
        // again.
        GameUI.Options.BackPressed += menu =>
        {
            GameUI.Options.Hide();
            Show();
        };

        // A screen of exactly 720 by 720 pixels gets a separate layout from CommonResolution.
        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10LevelResolution(gameObject);
        }
    }

    private void OnOptionsButtonClicked()
    {
        Audio.PlayButtonClick();

        Hide();
        GameUI.Options.Show();
    }

    private void Update()
    {
        // Escape acts as the Main Menu button, but only while the pause dialog object is active.
        if (Input.GetKeyDown(KeyCode.Escape) && GameUI.PauseDialog.gameObject.activeSelf)
        {
            OnPauseClosed(HUD.Command.MainMenu);
        }
    }
}
