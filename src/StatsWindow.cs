/*
 * Shows best and total run statistics from OptionsStorage and refreshes the labels every time the
 * window is shown. Reset asks for confirmation in the main menu message box, and on YES it clears
 * the stored statistics and redraws the labels. Back is passed on as BackPressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsWindow : PanelWindow
{
    public UILabel MaxRunDistance;
    public UILabel MaxKilled;

    public UILabel TotalRunDistance;
    public UILabel TotalKilled;

    public UILabel RubiesCount;

    public UILabel TotalRunsCount;
    public UILabel TotalRubiesCollected;
    public UILabel Title;

    public BackButton BackButton;
    public UIButtonOffset GameCenterButton;
    public UIImageButton ResetButton;

    public event Action<StatsWindow> BackPressed;

    private void Awake()
    {
        BackButton.Clicked += BackButtonOnClicked;

        UIEventListener.Get(ResetButton.gameObject).onClick += go =>
        {
            Audio.PlayButtonClick();
            ResetStatistic();
        };

        if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
        {
            CommonResolution.SetBlackBerryQ10StatsResolution(
                BackButton
                , ResetButton
                , new List<UILabel>() { Title, MaxRunDistance, MaxKilled, TotalRunDistance, TotalKilled, TotalRunsCount, TotalRubiesCollected });
        }
    }

    private void BackButtonOnClicked(BackButton backButton)
    {
        if (BackPressed != null)
            BackPressed(this);
    }

    private void ResetStatistic()
    {
        MainMenuUI.Instance.MessageBox.Show2Button("Are you sure you would like to reset all statistics?", "YES", "NO");
        // The handler is added after the box is shown and removed in
        // ResetConfirmationButtonClicked on any answer, so each reset request listens for exactly
        // one click.
        MainMenuUI.Instance.MessageBox.Clicked += ResetConfirmationButtonClicked;
    }

    private void ResetConfirmationButtonClicked(string button)
    {
        // The string must match the label passed to Show2Button, and NO or any other answer only
        // closes the box.
        if (button == "YES")
        {
            OptionsStorage.ResetStatistic();
            RefreshValue();
        }
        MainMenuUI.Instance.MessageBox.Clicked -= ResetConfirmationButtonClicked;
        MainMenuUI.Instance.MessageBox.Hide();
    }

    /// <summary>
    /// Returns from the game center window by hiding it and showing the stats again, which also
    /// refreshes the labels.
    /// </summary>
    private void GameCenterOnBackClicked(GameCenterMenuWindow gameCenterMenuWindow)
    {
        gameCenterMenuWindow.Hide();
        Show();
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(time);
        RefreshValue();
    }

    private void RefreshValue()
    {
        // The int cast truncates distances, so 123.9 shows as 123.
        MaxRunDistance.text = string.Format("{0}", (int)OptionsStorage.MaxDistance);
        MaxKilled.text = OptionsStorage.MaxEnemiesKilled.ToString();

        TotalRunDistance.text = string.Format("{0}", (int)OptionsStorage.TotalDistance);
        TotalKilled.text = OptionsStorage.TotalKills.ToString();

        RubiesCount.text = OptionsStorage.Ruby.ToString();

        TotalRunsCount.text = OptionsStorage.TotalRuns.ToString();
        TotalRubiesCollected.text = OptionsStorage.TotalRubiesCollected.ToString();
    }


}
