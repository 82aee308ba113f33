/*
 * Option row with menuSize switches found under Root/Switch/1/Root and up. SetSelectIndex plays
 * active on the chosen switch and no_active on the rest, so an index outside 0 to menuSize-1
 * leaves every switch inactive; Awake starts on index 0.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List key type.
/// </summary>
public class ListKeyType : OptionListMenuBase {
    [SerializeField]
    int menuSize = 3;

    Animator[] menuAnimator;
	int				selectIndex;

    bool            isOn;

	void Awake () {
        base.Awake();
        menuAnimator = new Animator[menuSize];
        for (int i = 0; i < menuSize; i++) {
            menuAnimator[i] = transform.FindChild("Root/Switch/" + (i + 1).ToString() + "/Root").GetComponent<Animator>();
        }
        SetSelectIndex(0);
	}

    public void SetSelectIndex (int index) {
        selectIndex = index;
        UpdateSelectStatus();
    }

	void UpdateSelectStatus () {
		for (int i = 0; i < menuSize; i++) {
			menuAnimator [i].Play (selectIndex == i ? "active" : "no_active");
		}
	}



}
