/*
 * Menu with achievements, leaderboards and back buttons. The first two open the platform social
 * UI, and the back button is forwarded as BackClicked, which passes this window.
 */
using System;
using UnityEngine;

public class GameCenterMenuWindow : PanelWindow
{
    public GameObject AchievmentsBtn;
    public GameObject LeaderboardsBtn;
    public BackButton BackBtn;

    public event Action<GameCenterMenuWindow> BackClicked;

    private void Awake()
    {
        // Добавляем обработчики нажатия для кнопок меню.
        UIEventListener.Get(AchievmentsBtn).onClick += (go) =>
        {
            Audio.PlayButtonClick();
            // The click sound always plays, but the social UI opens only for an authenticated
            // local user. Otherwise the press does nothing more.
            if (Social.localUser.authenticated) Social.ShowAchievementsUI();
        };
        UIEventListener.Get(LeaderboardsBtn).onClick += (go) =>
        {
            Audio.PlayButtonClick();
            if (Social.localUser.authenticated) Social.ShowLeaderboardUI();
        };
        BackBtn.Clicked += (go) => { if (BackClicked != null) BackClicked(this); };
    }
}
