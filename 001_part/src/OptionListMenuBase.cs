/*
 * Base of the option rows. Awake takes the first TextMesh found in this object or its children as
 * the label, and SetText shows the localized message for an ID.
 */
using UnityEngine;

/// <summary>
/// Option list menu base.
/// </summary>
public class OptionListMenuBase : SelectableObject {
    TextMesh label;

    public OptionListMenuBase() {
    }

	public void Awake () {
        base.Awake();
        label = GetComponentInChildren<TextMesh>();
	}
	
	public void SetText (string textLabel) {
        string message = GameSystem.globalData.messageData.GetMessage(textLabel);
        label.text = message;
	}
}
