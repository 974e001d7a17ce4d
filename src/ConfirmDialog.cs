/*
 * Yes/no dialog that reports the clicked button through the ButtonClicked event and fades all its
 * widgets in or out. Awake wires up the YesBtn and NoBtn click handlers and caches the widgets, so
 * Show and Hide rely on Awake having run first.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class ConfirmDialog : MonoBehaviour
{
    public enum Result
    {
        Yes,

        No
    }

    private IEnumerable<UIWidget> _widgets;

    public event Action<ConfirmDialog, Result> ButtonClicked;

    private void Awake()
    {
        UIEventListener.Get(transform.FindChildRecursively("YesBtn").gameObject).onClick += go => DoButtonClicked(Result.Yes);
        UIEventListener.Get(transform.FindChildRecursively("NoBtn").gameObject).onClick += go => DoButtonClicked(Result.No);

        // The widgets are gathered only once here, so widgets added later are not faded.
        _widgets = transform.GetComponentsInChildren<UIWidget>();
    }

    private void DoButtonClicked(Result result)
    {
        if (ButtonClicked != null) 
            ButtonClicked(this, result);
    }

    public void Show()
    {
        foreach (var widget in _widgets)
        {
            widget.alpha = 0;
            HOTween.To(widget, 0.5f, "alpha", 1);
        }
    }

    public void Hide()
    {
        foreach (var widget in _widgets)
        {
            widget.alpha = 1;
            HOTween.To(widget, 0.5f, "alpha", 0);
        }
    }
}
