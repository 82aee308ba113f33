/*
 * Key configuration list. Awake builds ten OptionKeyInput rows from one prefab, labels them
 * OPTION_KEY_00 to 09 and binds row i to configMenuTable[i]; deciding a row passes the UI layer to
 * that row. SetDefault and ApplySaveValue redraw all rows from the save data, so
 * selectableObjectList[i] must be the row built for configMenuTable[i]. Closing plays ConfigOut on
 * rootAnimator, which has to be assigned from outside, and only then ends control of the layer.
 */
using UnityEngine;

public class OptionKeyInputList : SbuListController {

	public OptionKeyInputList () {
	}

	/// <summary>
	/// Must not exceed the length of configMenuTable, which holds ten entries.
	/// </summary>
	const int ConfigKeyNum 		= 10;	// 設定するキーの数.
	PAD_BUTTON_INDEX[]		configMenuTable = new PAD_BUTTON_INDEX[] {
		PAD_BUTTON_INDEX.B_UP,
		PAD_BUTTON_INDEX.B_DOWN,
		PAD_BUTTON_INDEX.B_LEFT,
		PAD_BUTTON_INDEX.B_RIGHT,
		PAD_BUTTON_INDEX.B_R_LEFT,
		PAD_BUTTON_INDEX.B_R_DOWN,
		PAD_BUTTON_INDEX.B_R1,
		PAD_BUTTON_INDEX.B_START,
		PAD_BUTTON_INDEX.B_OK,
		PAD_BUTTON_INDEX.B_CANCEL
	};

	public AnimatorScript rootAnimator {
		get;
		set;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () {
		base.Awake();

		Object obj = Resources.Load ("Prefabs/GUI/Option/KeyInputListMenu");
		for (int i = 0; i < ConfigKeyNum; i++) {
			SubListMenu	menu = AddMenu ("OPTION_KEY_" + i.ToString ("00"), obj);
            OptionKeyInput optionKeyInput = menu.GetComponent<OptionKeyInput>();

			optionKeyInput.SetKeyInfo(i, configMenuTable[i]);
			menu.DecidedFunc += menu_DecidedFunc;
		}
		
		Object cursorObj = Resources.Load("Prefabs/GUI/Option/OptionSubListCursor02");
		SetupCursor(cursorObj);
		SetCursorVisible(false);
	}

	void menu_DecidedFunc () {
		Debug.Log("decide");
		// Uses the focused row; a row without an OptionKeyInput is ignored.
		OptionKeyInput optionKeyInput = selectableObjectList[focusIndex].GetComponent<OptionKeyInput>();

		if (optionKeyInput) {
			uiMonopoly.SetNextController(optionKeyInput);
		}
	}
	
	public override void OnEnableUI () {
		base.OnEnableUI();
		SetCursorVisible(true);
		UpdateCursorPos();
        PAD_BUTTON_INDEX[] infoMessageButtonIndexList = new PAD_BUTTON_INDEX[2];
        infoMessageButtonIndexList[0] = PAD_BUTTON_INDEX.B_OK;
        infoMessageButtonIndexList[1] = PAD_BUTTON_INDEX.B_CANCEL;
        InfoMessage.SetMessage("OPTION_INFO_00", infoMessageButtonIndexList);
	}
	
	public override void OnDisableUI () {
		//	静的クラスで保持するinfoMessageをクリア.
		InfoMessage.ClearMessage ();
		base.OnDisableUI();
		SetCursorVisible(false);
	}
	
	public override void	SetsOpenClose (bool isOpen, bool isUseAnimation) {
		
	}


	protected override void		SetMenuClose () {
		
		PlayAndWaitAnime (rootAnimator, "ConfigOut", string.Empty, SetClose);
		
	}


	void	SetClose () {		SetsOpenClose(false, true);
		
		uiMonopoly.EndControllThisLayer ();
	}


	/// <summary>
	/// Sets the default.
	/// </summary>
	 internal void SetDefault () {
        SystemSaveData systemSaveData = GameSystem.systemSaveData;

		// Resets the stored bindings first so that each row below is redrawn from the defaults.
		systemSaveData.SetDefaultKey ();

		for (int i = 0; i < ConfigKeyNum; i++) {
            OptionKeyInput optionKeyInput = selectableObjectList[i].GetComponent<OptionKeyInput>();
            optionKeyInput.SetKeyInfo(i, configMenuTable[i]);
		}
	} 

	/// <summary>
	/// Redraws the rows from whatever the save data now holds, without changing it.
	/// </summary>
	internal void ApplySaveValue () {
		for (int i = 0; i < ConfigKeyNum; i++) {
			OptionKeyInput optionKeyInput = selectableObjectList[i].GetComponent<OptionKeyInput>();
			optionKeyInput.SetKeyInfo(i, configMenuTable[i]);
		}
	}
}
