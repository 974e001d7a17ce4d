/*
 * Base for panels that fade a UIPanel's alpha in or out, where a time of 0 switches instantly, and
 * that keep IsVisible in step with the game object's active state.
 */
using Holoville.HOTween;
using UnityEngine;

public abstract class PanelWindow : MonoBehaviour
{
    public bool IsVisible
    {
        get { return _isVisible; }
        private set
        {
            _isVisible = value;
            gameObject.SetActive(value);
        }
    }

    private bool _isVisible;

    public virtual void Show(float time = 0.5f)
    {
        gameObject.SetActive(true);

        // Any running fade is stopped first, so an earlier fade-out cannot finish later and clear
        // IsVisible.
        HOTween.Kill(GetComponent<UIPanel>());
        if (Mathf.Approximately(time, 0f))
        {
            GetComponent<UIPanel>().alpha = 1;
        }
        else
        {
            HOTween.To(GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 1).UpdateType(UpdateType.TimeScaleIndependentUpdate));
        }

        IsVisible = true;
    }

    public virtual void Hide(float time = 0.5f)
    {
        gameObject.SetActive(false);

        HOTween.Kill(GetComponent<UIPanel>());
        if (Mathf.Approximately(time, 0f))
        {
            GetComponent<UIPanel>().alpha = 0;
            IsVisible = false;
        }
        else
        {
            // Unscaled-time tweens keep fading while the game is paused, and IsVisible stays true
            // until this fade completes.
            HOTween.To(GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.TimeScaleIndependentUpdate)
                .OnComplete(() => IsVisible = false));
        }
    }
}
