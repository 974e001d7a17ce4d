/*
 * Two-sprite toggle whose OnSprite and OffSprite children always show opposite sprite names.
 * Setting Enabled only redraws and does not raise Clicked. A click flips the state, redraws, and
 * then raises Clicked with the new value.
 */
using System;
using UnityEngine;

public class RadioButton : MonoBehaviour
{
	private const string OffSpriteName = "RadioButtonOff";
	private const string OnSpriteName = "RadioButtonOn";

	private bool _enabled;
	public bool Enabled
	{
		get
		{
			return _enabled;
		}

		set
		{
			_enabled = value;
			Init();
		}
	}

	private UISprite _onSprite;
	private UISprite _offSprite;

	public event Action<bool> Clicked;

	private void Awake()
	{
		_onSprite = transform.FindChildRecursively("OnSprite").GetComponent<UISprite>();
		_offSprite = transform.FindChildRecursively("OffSprite").GetComponent<UISprite>();
		UIEventListener.Get(gameObject).onClick += OnButtonClick;
	}

	private void Init()
	{
		_onSprite.spriteName = _enabled ? OnSpriteName : OffSpriteName;
		_offSprite.spriteName = _enabled ? OffSpriteName : OnSpriteName;
	}

	private void OnButtonClick(GameObject go)
	{
		Audio.PlayButtonClick();
		_enabled = !_enabled;
		Init();

	    if (Clicked != null)
		{
	        Clicked(_enabled);
		}
	}
}
