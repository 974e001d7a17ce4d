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
        // GetKeyDown fires only in the frame the key goes down, so one press raises Clicked once.
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			OnClicked();
		}
	}	
}
