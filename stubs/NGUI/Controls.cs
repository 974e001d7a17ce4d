// Stand-in for the NGUI plug-in's panels and controls (UIPanel, UISlider, UICheckbox, UIDraggablePanel, UIAnchor, ...); not the real NGUI.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	private float _alpha = 1f;

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}
}

public class UISlider : MonoBehaviour
{
	public delegate void OnValueChange(float val);

	[System.NonSerialized]
	public OnValueChange onValueChange;

	private float _sliderValue = 1f;

	/// <summary>
	/// Value 0..1; a change raises onValueChange.
	/// </summary>
	public float sliderValue
	{
		get { return _sliderValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (val == _sliderValue)
			{
				return;
			}
			_sliderValue = val;
			if (onValueChange != null)
			{
				onValueChange(val);
			}
		}
	}
}

public class UICheckbox : MonoBehaviour
{
	private bool _isChecked = true;

	public bool isChecked
	{
		get { return _isChecked; }
		set { _isChecked = value; }
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// UI units the panel moves per unit of scroll.
	private const float ScrollDistance = 100f;

	/// <summary>
	/// Scrolls the content horizontally: a positive delta moves the panel left.
	/// </summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy)
		{
			return;
		}
		Vector3 position = transform.localPosition;
		transform.localPosition = new Vector3(position.x - delta * ScrollDistance, position.y, position.z);
	}
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
}

public class UITable : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
}

public class UIButtonOffset : MonoBehaviour
{
}
