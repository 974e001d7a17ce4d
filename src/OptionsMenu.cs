/*
 * Options panel that connects its widgets to OptionsStorage in both directions. Start subscribes a
 * handler to each widget, and each handler writes the new value straight into OptionsStorage,
 * which persists it. RefreshControls copies the stored values back into the widgets; it runs on
 * Start, on every Show and after the reset dialog closes, so the panel always shows the saved
 * state. The reset flow subscribes to the confirm dialog only while it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionsMenu : PanelWindow
{
    /// <summary>
    /// Raised when the back button is clicked; the panel does not hide itself, so the subscriber
    /// decides what happens next.
    /// </summary>
    public event Action<OptionsMenu> BackPressed; 

    public ImageSelector CrosshairImageSelector;
    public UISlider MusicUISlider;
    public UISlider SoundUISlider;
    public RadioButton TurorialRadioButton;
    public BackButton BackButton;
    public UIImageButton ResetButton;
    public MessageBox ResetConfirmDialog;
    
    public Transform Controls;
    
    
	public GameObject Title;

    UIPanel _panel;
        
    void Start ()
    {
        CrosshairImageSelector.ImageChanged += CrosshairImageSelectorOnImageChanged;
        TurorialRadioButton.Clicked += TurorialRadioButtonOnClicked;
        SoundUISlider.onValueChange += SoundUISliderOnValueChange;
        MusicUISlider.onValueChange += MusicUISliderOnValueChange;
        
        UIEventListener.Get(ResetButton.gameObject).onClick += ResetOnClick;
        
        BackButton.Clicked += BackButtonOnClicked;
        
        RefreshControls();
		
		// Compares the formatted screen size, for example "720*720", to switch to a special layout
		// routine for square screens.
		if ("720*720" == string.Format("{0}*{1}", Screen.width, Screen.height))
		{
			CommonResolution.SetBlackBerryQ10OptionResolution(BackButton, new List<GameObject>(){Title, gameObject.transform.GetChild(0).gameObject});
		}
    }

     /// <summary>
     /// Pushes stored options into the widgets; the crosshair enum is passed by its member name,
     /// which the selector uses as the image name.
     /// </summary>
     void RefreshControls()
    {
        CrosshairImageSelector.Image = OptionsStorage.CrosshairType.ToString();
        TurorialRadioButton.Enabled = OptionsStorage.Tutorial;
        SoundUISlider.sliderValue = OptionsStorage.SoundVolume;
        MusicUISlider.sliderValue = OptionsStorage.MusicVolume;
    }

    void BackButtonOnClicked(BackButton backButton)
    {
        if (BackPressed != null)
        {
            BackPressed(this);
        }
    }

    private void ResetOnClick(GameObject go)
    {
        Audio.PlayButtonClick();
        ResetConfirmDialog.Show2Button("Are you sure you want to reset all game options?", "YES", "NO");
        // Subscribes after showing the dialog; ConfirmOnButtonClicked removes the handler, so each
        // press of reset gets exactly one answer.
        ResetConfirmDialog.Clicked += ConfirmOnButtonClicked;
    }

    private void ConfirmOnButtonClicked(string button)
    {
        // Unsubscribes first so a later dialog use does not call this handler again.
        ResetConfirmDialog.Clicked -= ConfirmOnButtonClicked;
        if (button == "YES")
        {
            OptionsStorage.Reset();
        }
        ResetConfirmDialog.Hide(0.5f);
        
        // Refreshes even on "NO", which is harmless and keeps the widgets in sync after a reset.
        RefreshControls();
    }

    void CrosshairImageSelectorOnImageChanged(string image)
    {
        // Enum.Parse requires the image name to equal a CrosshairType member name; any other name
        // throws ArgumentException.
        OptionsStorage.CrosshairType = (HUD.CrosshairType)Enum.Parse(typeof(HUD.CrosshairType), image);
        OptionsStorage.IsCustomCrosshair = true;
    }

    void MusicUISliderOnValueChange(float val)
    {
        // Updates both the saved value and the live audio volume, then plays the menu music so the
        // change is heard at once.
        OptionsStorage.MusicVolume = Audio.MusicVolume = val;
        Audio.PlayMusicAudioClip(AudioContainer.Instance.MainMenuMusic);
    }

    void SoundUISliderOnValueChange(float val)
    {
        OptionsStorage.SoundVolume = val;
    }

    void TurorialRadioButtonOnClicked(bool state)
    {
        OptionsStorage.Tutorial = state;
    }

    public override void Show(float time = 0.5f)
    {
        // Refreshes after the base Show so values changed elsewhere since the last visit appear.
        base.Show(time);

        RefreshControls();
    }
}
