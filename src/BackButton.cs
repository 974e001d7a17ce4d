using System;
using UnityEngine;

/// <summary>
/// Raises Clicked on a UI tap or when the Escape/Back key is pressed, playing the click sound
/// first.
/// </summary>
public class BackButton : MonoBehaviour
{
	public event Action<BackButton> Clicked;
		
	private void Awake()
	{
		UIEventListener.Get(gameObject).onClick += go =>
		{
			OnClicked();
		};
	}
	
	private void OnClicked()
	{
		Audio.PlayButtonClick();
	
		if (Clicked != null)
		{
			Clicked(this);
		}
	}
	
	private void Update()
	{
        // GetKey fires on every frame the key is held, so Clicked can be raised several times for
        // one press.
        if (Input.GetKey(KeyCode.Escape))
		{
			OnClicked();
		}
	}	
}
