// Stand-in for the NGUI plug-in's widgets (UIWidget, UILabel, UISprite, UIFilledSprite, UITexture, UIAtlas); not the real NGUI.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the drawn UI elements: holds colour (alpha is its a) and texture.
/// </summary>
public abstract class UIWidget : MonoBehaviour
{
	private Color _color = Color.white;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set { _color = new Color(_color.r, _color.g, _color.b, value); }
	}

	public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
	private string _text = "";

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}
}

public class UISprite : UIWidget
{
	private float _fillAmount = 1f;

	/// <summary>
	/// The atlas the sprite names come from (set by the scene).
	/// </summary>
	public UIAtlas atlas { get; set; }

	public string spriteName { get; set; }

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}

public class UIFilledSprite : UISprite
{
}

public class UITexture : UIWidget
{
}

public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name;
	}

	private List<Sprite> _spriteList = new List<Sprite>();

	public List<Sprite> spriteList
	{
		get { return _spriteList; }
	}
}
