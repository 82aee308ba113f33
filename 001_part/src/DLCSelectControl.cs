/*
 * Title menu that lists the loaded DLC and toggles each one with OK; Cancel saves the system save
 * data and leaves the layer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// タイトルのDLCメニュー. 読み込んだDLCの有効・無効を切り替え、閉じる時にシステムセーブします.
/// </summary>
public class DLCSelectControl : UIBase {
	/// <summary>選択中のDLC.</summary>
	int focusIndex;

	void Awake() {
		base.Awake();
		KeyUpdate += DLCSelectControl_KeyUpdate;
	}

	void DLCSelectControl_KeyUpdate(UIBase obj) {
		// Rebuilt on each key update, so focusIndex indexes the keys in their current order.
		List<string> dlcNames = new List<string>(GameSystem.globalData.dlcList.Keys);

		if (GamePadControl.GetButtonDown(PAD_BUTTON.DOWN) && focusIndex < dlcNames.Count - 1) {
			focusIndex++;
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.UP) && focusIndex > 0) {
			focusIndex--;
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.OK) && focusIndex < dlcNames.Count) {
			// 有効・無効を切り替えます.
			string dlcName = dlcNames[focusIndex];
			List<string> enableList = GameSystem.systemSaveData.enableDLCNameList;
			// Remove returns true when the name was listed, so enable is true only for a name that
			// was not.
			bool enable = !enableList.Remove(dlcName);
			if (enable) {
				enableList.Add(dlcName);
			}
			GameSystem.globalData.dlcList[dlcName].SetDLCActive(enable);
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL)) {
			GameSystem.instance.SaveSystemSaveRequest();
			EndControllThisLayer();
		}
	}
}
