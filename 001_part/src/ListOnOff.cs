/*
 * On/off option row. Awake fills both switch labels with the OPTION_ON and OPTION_OFF messages and
 * shows the stored state, and SetOnOff records a new state and replays the animations.
 */
using UnityEngine;

/// <summary>
/// List on off.
/// </summary>
public class ListOnOff : OptionListMenuBase {
    TextMesh onText;
    TextMesh offText;

    AnimatorScript onRootAnimator;
    AnimatorScript offRootAnimator;

    bool            isOn;

	void Awake () {
        base.Awake();
        onText = transform.FindChild("Root/Switch/On/Root/Text").GetComponent<TextMesh>();
        offText = transform.FindChild("Root/Switch/Off/Root/Text").GetComponent<TextMesh>();

        onText.text = GameSystem.globalData.messageData.GetMessage("OPTION_ON");
        offText.text = GameSystem.globalData.messageData.GetMessage("OPTION_OFF");

        onRootAnimator = transform.FindChild("Root/Switch/On/Root").GetComponent<AnimatorScript>();
        offRootAnimator = transform.FindChild("Root/Switch/Off/Root").GetComponent<AnimatorScript>();
        UpdateOnOffStatus(isOn);
	}

    public void SetOnOff(bool isOn) {
        this.isOn = isOn;
        UpdateOnOffStatus(isOn); 
    }

    /// <summary>
    /// Exactly one side plays active: true lights On and false lights Off, which is also the first
    /// look because isOn starts false.
    /// </summary>
    void UpdateOnOffStatus (bool isOn) {
        onRootAnimator.Play(isOn ? "active" : "no_active", 0);
        offRootAnimator.Play(!isOn ? "active" : "no_active", 0);
    }
}
