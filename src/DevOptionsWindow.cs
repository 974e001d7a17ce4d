/*
 * Developer settings panel: when shown, it copies the current tuning values from OptionsStorage,
 * Game and Constants into its sliders, checkbox and labels. The back button writes some of those
 * values back, hides the panel and returns to the pause dialog. Show must run before the back
 * button is used, so that the controls hold real values.
 */
using UnityEngine;

public class DevOptionsWindow : PanelWindow
{
    public UnityEngine.GameObject BackButton;
    public CustomSlider BulletsCount;
    public CustomSlider GameSpeed;
    public UICheckbox GodMode;
    public UILabel BonusFreqLow;
    public UILabel BonusFreqHigh;
    public CustomSlider EnemyMultiplier;
    public CustomSlider EnemySpeedCoeff;
    public CustomSlider FPS;
    public CustomSlider MaxEnemiesCanyon;
    public CustomSlider MaxEnemiesMines;
    public CustomSlider MinDistShotgun;
    public CustomSlider MinDistGrenades;
    public CustomSlider ZoneChangeDistance;


    private void Awake()
    {
        UIEventListener.Get(BackButton).onClick += BackOnClick;
    }

    public override void Show(float time = 0.5f)
    {
        base.Show(time);

        BulletsCount.Value = OptionsStorage.BulletsCount;
        // Time scale is shown as a percentage. A scale of 1.5 reads as 150 on the slider, and
        // BackOnClick divides by 100 to get 1.5 back.
        GameSpeed.Value = Game.TimeScale * 100;
        GodMode.isChecked = Constants.IsGodMode;
        // BonusFreq is read at indexes 0 and 1, so it needs at least two entries. Both are shown
        // as plain text only.
        BonusFreqLow.text = OptionsStorage.BonusFreq[0].ToString();
        BonusFreqHigh.text = OptionsStorage.BonusFreq[1].ToString();
        EnemyMultiplier.Value = OptionsStorage.EnemyMultiplier;
        // The speed modifier is also shown as a percentage, so 0.8 reads as 80.
        EnemySpeedCoeff.Value = OptionsStorage.EnemySpeedModifier * 100;
        FPS.Value = OptionsStorage.FPS;
        MaxEnemiesCanyon.Value = OptionsStorage.MaxEnemiesCanyon;
        MaxEnemiesMines.Value = OptionsStorage.MaxEnemiesMines;
        MinDistShotgun.Value = OptionsStorage.ShotgunDistanceAvailability;
        MinDistGrenades.Value = OptionsStorage.GrenadeDistanceAvailability;
        ZoneChangeDistance.Value = OptionsStorage.ZoneChangeDistance;
    }

    void BackOnClick(UnityEngine.GameObject go)
    {
        // Integer settings are truncated from the slider value, so 12.7 is stored as 12. Only the
        // settings assigned in this method are written back.
        OptionsStorage.BulletsCount = (int) BulletsCount.Value;
        Game.TimeScale = GameSpeed.Value / 100f;
        Constants.IsGodMode = GodMode.isChecked;
        OptionsStorage.MaxEnemiesCanyon = (int) MaxEnemiesCanyon.Value;
        OptionsStorage.MaxEnemiesMines = (int) MaxEnemiesMines.Value;
        OptionsStorage.ZoneChangeDistance = ZoneChangeDistance.Value;

        Hide(0.5f);
        GameUI.PauseDialog.Show();
    }
}
