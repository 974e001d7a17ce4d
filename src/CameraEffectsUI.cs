using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// GameUI panel over the game view: the blood splash of a hit and the film frame of the opening
/// scene. Its fades run in real time, so they also end while the game is paused.
/// </summary>
public class CameraEffectsUI : PanelWindow
{
    private const float BloodSplashTime = 1f;
    private const float FilmFadeTime = 0.5f;

    public UISprite BloodSplash;
    public UISprite FilmFrame;

    private void Awake()
    {
        BloodSplash.alpha = 0;
        FilmFrame.alpha = 0;
    }

    /// <summary>
    /// Shows the splash at once and fades it out.
    /// </summary>
    public void ShowBloodSplash()
    {
        HOTween.Kill(BloodSplash);
        BloodSplash.alpha = 1;
        HOTween.To(BloodSplash, BloodSplashTime, new TweenParms().Prop("alpha", 0f)
            .Ease(EaseType.EaseInCirc)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void ShowFilm(bool value)
    {
        HOTween.Kill(FilmFrame);
        HOTween.To(FilmFrame, FilmFadeTime, new TweenParms().Prop("alpha", value ? 1f : 0f)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }
}
