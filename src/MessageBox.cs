/*
 * Modal message overlay with four buttons whose visibility is set through their UIPanel alpha.
 * Each Show variant stops running fades, shows the text and background, and picks which buttons
 * are visible. A button click, or Escape while the box is active, raises Clicked with a label
 * string, and callers switch on that text. Hide fades everything out in real time and then
 * deactivates the object, or does both at once when the time is zero.
 */
using System;
using Holoville.HOTween;
using UnityEngine;

public class MessageBox : MonoBehaviour
{
	public UIImageButton Btn1;
	public UIImageButton Btn2;
	public UIImageButton Btn3;
    public UIImageButton DownPremVersBtn;
	public UISprite Background;
	public UISprite Frame;
	public UILabel MessageLabel;
	public UILabel Btn1Label;
	public UILabel Btn2Label;
	public UILabel Btn3Label;
	
	public event Action<string> Clicked;

	/// <summary>
	/// Btn1's label position captured in Awake; Show2Button restores it after Show2ButtonWithLink
	/// has moved the label to (0, 7, 0).
	/// </summary>
	private Vector3 _btn1LabelPosition;
	
	private void Awake()
	{
		_btn1LabelPosition = Btn1.transform.FindChild("Label").localPosition;
		UIEventListener.Get(Btn1.gameObject).onClick += DoClicked;
		UIEventListener.Get(Btn2.gameObject).onClick += DoClicked;
		UIEventListener.Get(Btn3.gameObject).onClick += DoClicked;
        UIEventListener.Get(DownPremVersBtn.gameObject).onClick += DoClicked;

        var resolution = string.Format("{0}*{1}", Screen.width, Screen.height);

        if (resolution == "720*720")
        {
            gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }
	
	/// <summary>
	/// Reports the text of the first UILabel under the clicked button, so listeners match on
	/// visible button text; each button therefore needs a UILabel child.
	/// </summary>
	private void DoClicked(GameObject button)
	{
		Audio.PlayButtonClick();
		if (Clicked != null)
		{
			Clicked(button.GetComponentInChildren<UILabel>().text);
		}
	}
	
	/// <summary>
	/// Progress variant: all four buttons are made transparent, so only the text shows.
	/// </summary>
	public void Show(string message)
	{
        StopTween();
        MessageLabel.alpha = 1;
		MessageLabel.text = message;
        Background.alpha = 1;
		NGUITools.SetActive(this.gameObject, true);
        Btn2.GetComponent<UIPanel>().alpha = Btn3.GetComponent<UIPanel>().alpha = DownPremVersBtn.GetComponent<UIPanel>().alpha =
            Btn1.GetComponent<UIPanel>().alpha = 0;
        Btn1.transform.FindChild("Icon").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Only Btn2 is visible, labelled btnName.
	/// </summary>
	public void Show1Button(string message, string btnName = "OK")
	{
        StopTween();
        MessageLabel.alpha = 1;
		MessageLabel.text = message;
        Background.alpha = 1;
		NGUITools.SetActive(this.gameObject, true);
        Btn1.GetComponent<UIPanel>().alpha = Btn3.GetComponent<UIPanel>().alpha = DownPremVersBtn.GetComponent<UIPanel>().alpha = 0;
        Btn2.GetComponent<UIPanel>().alpha = 1;
		Btn2Label.text = btnName;
        Btn1.transform.FindChild("Icon").gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Btn1 and Btn3 are visible with the given labels; Btn1's icon is shown again and its label
	/// put back at the stored position.
	/// </summary>
	public void Show2Button(string message, string leftBtnName = "YES", string rightBtnName = "NO")
	{
        StopTween();
        MessageLabel.alpha = 1;
		MessageLabel.text = message;
        Background.alpha = 1;
        NGUITools.SetActive(this.gameObject, true);
        Btn1.GetComponent<UIPanel>().alpha = Btn3.GetComponent<UIPanel>().alpha = 1;
        Btn1Label.text = leftBtnName;
        Btn1.transform.FindChild("Icon").gameObject.SetActive(true);
        Btn1.transform.FindChild("Label").localPosition = _btn1LabelPosition;
		Btn3Label.text = rightBtnName;
        Btn2.GetComponent<UIPanel>().alpha = 0 ;
        DownPremVersBtn.GetComponent<UIPanel>().alpha = 0;
	}

    /// <summary>
    /// Btn1 without its icon, plus DownPremVersBtn, are visible; only Btn1's label text is set
    /// here, and that label moves to (0, 7, 0).
    /// </summary>
    public void Show2ButtonWithLink(string message, string leftBtnName = "BUY", string rightBtnName = "Premium version")
	{
        StopTween();
        MessageLabel.alpha = 1;
		MessageLabel.text = message;
        Background.alpha = 1;
        NGUITools.SetActive(this.gameObject, true);
        Btn1.GetComponent<UIPanel>().alpha = DownPremVersBtn.GetComponent<UIPanel>().alpha = 1;
        Btn1Label.text = leftBtnName;
        Btn1.transform.FindChild("Icon").gameObject.SetActive(false);
        Btn1.transform.FindChild("Label").transform.localPosition =  new Vector3(0, 7, 0);
        Btn2.GetComponent<UIPanel>().alpha = Btn3.GetComponent<UIPanel>().alpha = 0;
    }
	
	/// <summary>
	/// A time near zero hides at once. Otherwise every part fades to alpha 0 on HOTween's real-time
	/// update, and the object is deactivated when the label fade completes.
	/// </summary>
	public void Hide(float time = 0.5f)
	{
		if (!Mathf.Approximately(time, 0))
		{
            HOTween.To(Background, time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
			HOTween.To(Btn1.GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
			HOTween.To(Btn2.GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
			HOTween.To(Btn3.GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
            HOTween.To(DownPremVersBtn.GetComponent<UIPanel>(), time, new TweenParms().Prop("alpha", 0).UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
            HOTween.To(MessageLabel, time, new TweenParms().Prop("alpha", 0).OnComplete(() => NGUITools.SetActive(this.gameObject, false))
				.UpdateType(UpdateType.DelayedCallRealtimeNoSmoothing));
		}
		else
		{
            Background.alpha = 0;
			Btn1.GetComponent<UIPanel>().alpha = 0;
			Btn2.GetComponent<UIPanel>().alpha = 0;
			Btn3.GetComponent<UIPanel>().alpha = 0;
            DownPremVersBtn.GetComponent<UIPanel>().alpha = 0;
            MessageLabel.alpha = 0;
			NGUITools.SetActive(this.gameObject, false);
		}
	}

    /// <summary>
    /// Killing these tweens lets a Show right after a timed Hide stay visible; otherwise the label
    /// fade would still complete and deactivate the newly shown box.
    /// </summary>
    void StopTween()
    {
        HOTween.Kill(Background);
        HOTween.Kill(Btn1.GetComponent<UIPanel>());
        HOTween.Kill(Btn2.GetComponent<UIPanel>());
        HOTween.Kill(Btn3.GetComponent<UIPanel>());
        HOTween.Kill(DownPremVersBtn.GetComponent<UIPanel>());
        HOTween.Kill(MessageLabel);
    }

    /// <summary>
    /// Escape while the box is active reports "NO". Handlers that switch on other labels ignore it,
    /// while one-shot handlers still detach.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if(gameObject.activeSelf)
            {
                if (Clicked != null)
                {
                    Clicked("NO");
                }
            }
        }
    }
}
