/*
 * Keeps a numeric value in step with a slider ranging from FromValue to ToValue, and shows it in
 * the label using the label's starting text as a format string.
 */
using UnityEngine;

public class CustomSlider : MonoBehaviour
{
    public UILabel Label;
    public UISlider Slider;
    public bool IsInt = true;

    public float FromValue = 0f;
    public float ToValue;
    private string _initialLabelText;
    private float _difference;

    private float _value;

    public float Value
    {
        get { return _value; }
        set
        {
            _value = value;
            Start();
        }
    }

    private void Awake()
    {
        _initialLabelText = Label.text;
    }

    /// <summary>
    /// Maps the value to a slider position between 0 and 1. For example, with FromValue 10, ToValue
    /// 20 and a value of 15, sliderValue becomes 0.5.
    /// </summary>
    private void Start()
    {
        _difference = ToValue - FromValue;

        Label.text = string.Format(_initialLabelText, _value);
        Slider.sliderValue = (_value - FromValue)/_difference;
    }

    private void OnSliderChange()
    {
        // The inverse mapping: with IsInt set, a slider at 0.37 across 0 to 10 gives 3.7, which is
        // stored as 4.
        _value = FromValue + Slider.sliderValue * _difference;
        if (IsInt)
            _value = Mathf.RoundToInt(_value);
        Label.text = string.Format(_initialLabelText, _value);

    }
}
