/*
 * Option slider holding a value clamped to 0..100 (default 50), shown as text and as a knob
 * shifted sideways from sliderCenter.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List slider.
/// </summary>
public class ListSlider : OptionListMenuBase {
    GameObject slider;
    TextMesh	textMesh;

	int			_value = 50;
	public int	value { 
		get { return _value; }
		private set { _value = value; }
	} 

    [SerializeField]
    Vector3 sliderCenter = new Vector3(100, 0, -10);
    [SerializeField]
    int slideWidht = 300;
	void Awake () {
        base.Awake();

        textMesh = transform.FindChild("Root/Text").GetComponent<TextMesh>();
        slider = transform.FindChild("Root/SliderRoot/Slider").gameObject;
        // Reparenting makes the knob's localPosition relative to this row.
        slider.transform.parent = transform;
        UpdateSliderPos();
	}


	public void AddValue (int addValue) {
		value += addValue;
        SetValue(value);
	}

	public void SetValue (int value) {
		this.value = value;
		
		this.value = Mathf.Clamp(value, 0, 100);
		
		UpdateSliderPos();
	}

    void UpdateSliderPos() {
        Vector3 pos = sliderCenter;
        // With slideWidht 300 the knob moves ±150. Value 0 gives -150 (x = -50), 50 gives 0 (x =
        // 100), and 100 gives +150 (x = 250).
        float valueOffsetX = (value / 100.0f * slideWidht) - (slideWidht / 2);
        textMesh.text = value.ToString();
        pos.x += valueOffsetX;
        slider.transform.localPosition = pos;
    }
}
