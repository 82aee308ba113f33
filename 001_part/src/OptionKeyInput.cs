/*
 * One row of the key configuration screen. SetKeyInfo binds the row to a pad button and shows the
 * current binding's icon and localized name. While the row holds the UI layer, each KeyUpdate
 * polls eight joystick axes and then every KeyCode. The first input found is written into the save
 * data, clashing bindings are reset and every sibling row is redrawn. After the cursor's select
 * animation, the next LayerUpdate hides the cursor and hands control back.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionKeyInput : UIBase {

	public OptionKeyInput () {
	}

	int menuIndex;
	PAD_BUTTON_INDEX buttonIndex;
	TextMesh	buttonNameText;
	GameObject	keyInputWaitCursor;
    SpriteRenderer iconSprite;
	/// <summary>
	/// Set by the select animation's callback; from then on KeyUpdate ignores input until
	/// LayerUpdate hands control back.
	/// </summary>
	bool exitRequest;
	Animator cursorAnimator;
    const int axisNum = 8;
    /// <summary>
    /// An axis counts only beyond 0.8 in either direction, so a resting or slightly moved stick is
    /// not captured.
    /// </summary>
    float       axisEnableMinValue = 0.8f;

	void Awake () {
		base.Awake();
		Object obj = Resources.Load("Prefabs/GUI/Option/OptionSubListCursor03");
		keyInputWaitCursor = Instantiate(obj) as GameObject;
		cursorAnimator = keyInputWaitCursor.transform.FindChild("root").GetComponent<Animator>();
		keyInputWaitCursor.SetActive(false);
		keyInputWaitCursor.transform.parent = transform;
		keyInputWaitCursor.transform.localPosition = new Vector3(0f, 0f, 0f);
		
		buttonNameText = transform.FindChild("text01").GetComponent<TextMesh>();

		KeyUpdate	+= OptionKeyInput_KeyUpdate;
		LayerUpdate	+= OptionKeyInput_LayerUpdate;

        iconSprite = gameObject.transform.FindChild("KeyIcon/root/button").GetComponent<SpriteRenderer>();
		
		
	}

	private void OptionKeyInput_LayerUpdate (UIBase obj) {
		if (exitRequest) {
			exitRequest = false;
			keyInputWaitCursor.SetActive(false);
			uiMonopoly.EndControllThisLayer();
		}
	}
	
	private void OptionKeyInput_KeyUpdate (UIBase obj) {
		if (exitRequest) {
			return;
		}

        // Axes are checked before keys, so an axis past the threshold wins when both happen in the
        // same frame.
        for (int i = 0; i < axisNum; i++) {
            string axis = "Axis" + (i + 1).ToString();
            float value = Input.GetAxis(axis);
            if (Mathf.Abs(value) > axisEnableMinValue) {
                InputInfo   newInfo = GameSystem.systemSaveData.inputInfo[(int)buttonIndex];
                InputInfo   lastInfo = GameSystem.systemSaveData.inputInfo[(int)buttonIndex];
				int  axisIndex = i;
                if (value < 0) {
                    newInfo.inputType = InputType.AxisNegative;
                } else {
                    newInfo.inputType = InputType.AxisPositive;
                }
                // joystickIndex is zero-based: Axis3 is stored as 2.
                newInfo.joystickIndex = axisIndex;
				SetNextInfo(buttonIndex, ref newInfo, ref lastInfo);
                PlayAndWaitAnime(cursorAnimator, "select", string.Empty, setExitRequest);
                return;
            }
        }

        // Scans every KeyCode value, so any key, mouse button or joystick button pressed this
        // frame can be bound, and the first one found wins.
        foreach (KeyCode keyCode in System.Enum.GetValues(typeof(KeyCode))) {
			if (Input.GetKeyDown (keyCode)) {
				InputInfo   newInfo = GameSystem.systemSaveData.inputInfo[(int)buttonIndex];
				InputInfo   lastInfo = GameSystem.systemSaveData.inputInfo[(int)buttonIndex];
				newInfo.inputType = InputType.Button;
				newInfo.keyCode = keyCode;
				SetNextInfo(buttonIndex, ref newInfo, ref lastInfo);
                PlayAndWaitAnime(cursorAnimator, "select", string.Empty, setExitRequest);
                return;

			}
		}
	}

	void setExitRequest () {
		exitRequest = true;
	}

    void SetNextInfo(PAD_BUTTON_INDEX setButtonIndex, ref InputInfo nextInfo, ref InputInfo lastInfo) {
        GameSystem.systemSaveData.inputInfo[(int)setButtonIndex] = nextInfo;
		// Conflicts are resolved after the new binding is stored, and then every row is redrawn
		// because resets may have changed other rows.
		CheckNotPossibleInput(setButtonIndex, ref lastInfo);
		UpdateKeyInfoAll();
	}

	/// <summary>
	/// Compares every ordered pair of buttons and resets the second one, j, to its default key when
	/// InputInfo.Equals reports both bindings equal. Pairs of a button with itself, pairs involving
	/// L_STICK and action/system pairs are skipped, so for example B_R1 may share a key with B_OK.
	/// </summary>
	void CheckNotPossibleInput (PAD_BUTTON_INDEX setButtonIndex, ref InputInfo lastInfo) {
		for (int i=0 ;i< ((int)PAD_BUTTON_INDEX.LENGTH);i++) {

			InputInfo info1 = GameSystem.systemSaveData.inputInfo[i];
			for (int j=0 ;j< (int)PAD_BUTTON_INDEX.LENGTH;j++) {
				InputInfo  info2 = GameSystem.systemSaveData.inputInfo[j];

				// The just-set button is reset only when it clashes with a button that holds its
				// own default key. Example: if B_OK is set to B_UP's default key, B_OK goes back
				// to its default, but if B_UP held that key as a remap, B_UP is reset instead.
				if ((int)setButtonIndex == j) {
					if (info1.inputType != InputType.Button
					    || info1.keyCode != info1.defaultKeyCode) {
						// 特定のキーは、特殊処理を行わない.
						continue;
					}
				}

				if (i == j)	 {
					continue;
				}

				if ((int)PAD_BUTTON_INDEX.L_STICK == i || (int)PAD_BUTTON_INDEX.L_STICK == j) {
					continue;
				}

				// アクションボタンとシステムボタンの入力不可チェックは行わない
				if ((IsActionButton((PAD_BUTTON_INDEX)i) && IsSystemButton((PAD_BUTTON_INDEX)j))
				    || (IsActionButton((PAD_BUTTON_INDEX)j) && IsSystemButton((PAD_BUTTON_INDEX)i))) {
					continue;
				}


				if (info1.Equals(info2)) {
					// 同じボタンを割り当てようとした場合は、デフォルトに戻す
					info2.inputType 	= InputType.Button;
					info2.keyCode 		= info2.defaultKeyCode;
					Debug.Log((PAD_BUTTON_INDEX)i + "/" + (PAD_BUTTON_INDEX)j);
					GameSystem.systemSaveData.inputInfo[j] = info2;

					Debug.Log((PAD_BUTTON_INDEX)j + ":" + info2.keyCode);
				}

			}
		}
	}




	public override void OnEnableUI() {
		// 詳細メッセージセット
        InfoMessage.SetMessage("OPTION_INFO_01", null);
		base.OnEnableUI();
		keyInputWaitCursor.SetActive(true);
	}

	public override void OnDisableUI() {
		base.OnDisableUI();
		InfoMessage.ClearMessage();
	}

	public void UpdateKeyInfoAll() {
		// Redraws every OptionKeyInput under the same parent, this row included, and then
		// refreshes the info message.
		OptionKeyInput[] list = transform.parent.GetComponentsInChildren<OptionKeyInput>();
		
		foreach (var item in list) {
			item.UpdateKeyInfo();
		}
		InfoMessage.RefreshMessage();
	}
	
	public void UpdateKeyInfo() {
        SetKeyInfo(menuIndex, buttonIndex);
    }

    /// <summary>
    /// Inputs the key view.
    /// </summary>
    /// <param name="index">キーデータのIDX.</param>
    public void	SetKeyInfo (int menuIndex, PAD_BUTTON_INDEX index) {
		this.menuIndex = menuIndex;
        buttonIndex = index;
        InputInfo info = GameSystem.systemSaveData.inputInfo[(int)buttonIndex];
		GlobalData globalData = GameSystem.globalData;

		// ボタン部分のアニメーション.
		Animator animator = transform.FindChild("KeyIcon/root").GetComponent<Animator>();
        // Only the four direction buttons have an icon animation, and for the others the icon
        // sprite is hidden. Any button outside these ten makes the lookup throw
        // KeyNotFoundException.
        Dictionary<PAD_BUTTON_INDEX, string>  iconAnimationTable = new Dictionary<PAD_BUTTON_INDEX, string>();
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_UP, "UP");
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_DOWN, "DOWN");
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_LEFT, "LEFT");
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_RIGHT, "RIGHT");
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_R_DOWN, string.Empty);
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_R_LEFT, string.Empty);
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_R1, string.Empty);
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_START, string.Empty);
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_OK, string.Empty);
        iconAnimationTable.Add(PAD_BUTTON_INDEX.B_CANCEL, string.Empty);

        if (iconAnimationTable[index] != string.Empty) {
            iconSprite.enabled = true;
            animator.Play(iconAnimationTable[index]);
        } else {
            iconSprite.enabled = false;
        }

		string buttonName = string.Empty;
		if (!info.enable) {
			buttonName = string.Empty;
		} else if (info.inputType == InputType.Button) {
			buttonName = GetKeyCodeNameMessageID(info.keyCode);
		} else {
            // Each axis gets two names: positive is joystickIndex*2+1 and negative is one more, so
            // axis index 2 pulled negative shows JOYSTICK_06.
            int index1 = info.joystickIndex * 2 + 1;
            if (info.inputType == InputType.AxisNegative) {
				index1 += 1;
			}
            buttonName = "JOYSTICK_" + index1.ToString("00");
        }

		if (buttonName != string.Empty) {
			string buttonNameLabel = globalData.messageData.GetMessage (buttonName);
			buttonNameText.text = buttonNameLabel;
		} else {
			buttonNameText.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Message ID for a key name, e.g. KeyCode.Space gives KEYNAME_SPACE.
	/// </summary>
	public static string GetKeyCodeNameMessageID(KeyCode keyCode) {
		return "KEYNAME_" + keyCode.ToString ().ToUpper ();
	}

	bool IsActionButton (PAD_BUTTON_INDEX index) {
	
		if (index == PAD_BUTTON_INDEX.B_R_LEFT
		    || index == PAD_BUTTON_INDEX.B_R_DOWN
		    || index == PAD_BUTTON_INDEX.B_R1
		    || index == PAD_BUTTON_INDEX.B_L1) {
			return true;
		}
		return false;
	}

	bool IsSystemButton (PAD_BUTTON_INDEX index) {
	
		if (index == PAD_BUTTON_INDEX.B_OK
		    || index == PAD_BUTTON_INDEX.B_CANCEL) {
			return true;
		}
		return false;
	}
}
