/*
 * Option row that shows one of several localized labels. AddLabel resolves a message ID and
 * appends the text, and SetDisplayLabelIndex shows the entry at that position, which must be below
 * the number of labels added.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Display list.
/// </summary>
public class ListDisplay : OptionListMenuBase {
   	TextMesh			displayText;
    List<string>	    labelList;

	void Awake () {
        labelList = new List<string>();
        displayText = transform.FindChild("Root/Text").GetComponent<TextMesh>();
        base.Awake();
	}
	
	public void AddLabel (string menuLabel) {
        string message = GameSystem.globalData.messageData.GetMessage(menuLabel);
		labelList.Add (message);
	}

    public void SetDisplayLabelIndex (int index) {
        displayText.text = labelList[index];
    }



}
