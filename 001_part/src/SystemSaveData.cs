/*
 * Serializable system settings: screen, quality, vibration, volumes, key bindings and enabled DLC
 * names. The constructor calls ClearSave, which resets each field to its default and then calls
 * SetDefaultKey. SetDefaultKey fills the inputInfo button table one way when a joystick whose name
 * contains XBOX 360 is connected, and with keyboard keys otherwise. IsEnableDLC reads the list
 * held by GameSystem.systemSaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemSaveDataDefault
{
	public const int DefaultResolutionWidth		= 1280;
	public const int DefaultResolutionHeight	= 720;
	public const int keyTypeMax					= 3;
}

[System.Serializable]
public class SystemSaveData  : SaveDataBase{

	// フィールド -----------------------------------------------------
	public bool isFullScreen;
	public bool isVibration;

	public int qualitySettingsIndex;
	public int keyTypeIndex;

	public int resolutionWidth 	= SystemSaveDataDefault.DefaultResolutionWidth;
	public int resolutionHeight	= SystemSaveDataDefault.DefaultResolutionHeight;

	/// <summary>
	/// BGM 音量
	/// </summary>
	public int bgmVolume = 50;

	/// <summary>
	/// SE 音量
	/// </summary>
	public int seVolume = 50;
	
	/// <summary>
	/// Indexed by PAD_BUTTON_INDEX cast to int. The loop bound in ClearSave has to match this
	/// length of 21.
	/// </summary>
	public InputInfo[] inputInfo = new InputInfo[21];

	//名前リスト
	public List<string> enableDLCNameList = new List<string>();

	//コンストラクタ
	public SystemSaveData() {
		
		//セーブデータを初期化
		ClearSave();
	}
	
	/// <summary>
	/// セーブデータを初期化する
	/// </summary>
	public override void ClearSave()
	{
		// Every entry is rebuilt and disabled, and SetDefaultKey then enables only the buttons it
		// binds. Buttons it does not bind stay disabled.
		for(int i=0 ; i<21 ; i++) {
			inputInfo[i] = new InputInfo();
			inputInfo[i].enable = false;			
		}

		isVibration = true;
		isFullScreen = false;

		this.resolutionWidth	= SystemSaveDataDefault.DefaultResolutionWidth;
		this.resolutionHeight	= SystemSaveDataDefault.DefaultResolutionHeight;

		qualitySettingsIndex = 1;

		this.bgmVolume = 50;
		this.seVolume = 50;
		
		this.keyTypeIndex = 0;

		//名前リスト
		enableDLCNameList = new List<string>();

		// Must come after the loop, because SetInputInfo writes into the entries the loop created.
		SetDefaultKey();
	}

	/// <summary>
	/// Button binding: keyCode is the live key, and defaultKeyCode is kept alongside it as the
	/// default.
	/// </summary>
	void SetInputInfo(PAD_BUTTON_INDEX index, KeyCode keyCode, KeyCode defaultKey) {
		inputInfo[(int)index].enable = true;
		inputInfo[(int)index].inputType = InputType.Button;
		inputInfo[(int)index].joystickIndex = 0;
		inputInfo[(int)index].keyCode = keyCode;
		inputInfo[(int)index].defaultKeyCode = defaultKey;
	}

	/// <summary>
	/// Axis binding: isPositive chooses the axis direction and joystickIndex is stored as given.
	/// keyCode is cleared so only the axis and the keyboard default remain.
	/// </summary>
	void SetInputInfo(PAD_BUTTON_INDEX index,  bool isPositive, int joystickIndex, KeyCode defaultKey) {
		inputInfo[(int)index].enable = true;
		if (isPositive) {
			inputInfo[(int)index].inputType = InputType.AxisPositive;
		} else {
			inputInfo[(int)index].inputType = InputType.AxisNegative;
		}
		inputInfo[(int)index].joystickIndex = joystickIndex;
		inputInfo[(int)index].keyCode = KeyCode.None;
		inputInfo[(int)index].defaultKeyCode = defaultKey;
	}
	
	/// <summary>
	/// Disables an entry and resets it to a button type with no keys.
	/// </summary>
	void RemoveInputInfo(PAD_BUTTON_INDEX index) {
		inputInfo[(int)index].enable = false;
		inputInfo[(int)index].inputType = InputType.Button;
		inputInfo[(int)index].joystickIndex = 0;
		inputInfo[(int)index].keyCode = KeyCode.None;
		inputInfo[(int)index].defaultKeyCode = KeyCode.None;
	}

	/// <summary>
	/// デフォルトの値を設定する
	/// </summary>
	internal void SetDefaultKey() {
		//XBox360コントローラが繋がっているかを調べる
		bool isUseXbox360 = IsUseXbox360Controller();
		
		// For the Xbox pad, directions are axes; for example, right is axis 0 positive and up is
		// axis 1 negative. Actions are joystick buttons, and each entry carries a keyboard
		// default.
		if(isUseXbox360) {
			//XBox360コントローラを使用しているパッドの設定

			//進む
			SetInputInfo(
				PAD_BUTTON_INDEX.B_RIGHT,	true, 0, KeyCode.RightArrow
			);

			//戻る
			SetInputInfo(
				PAD_BUTTON_INDEX.B_LEFT,	false, 0, KeyCode.LeftArrow
			);
			
			//クイックターン
			SetInputInfo(
				PAD_BUTTON_INDEX.B_UP,		false, 1, KeyCode.UpArrow
			);

			//クイックターン
			SetInputInfo(
				PAD_BUTTON_INDEX.B_DOWN,	true, 1, KeyCode.DownArrow
			);

			SetInputInfo(
				PAD_BUTTON_INDEX.B_R_DOWN,	KeyCode.JoystickButton0,		KeyCode.Z
			);
			
			SetInputInfo(
				PAD_BUTTON_INDEX.B_R_LEFT,	KeyCode.JoystickButton2,		KeyCode.X
			);

			// OK shares JoystickButton0 with B_R_DOWN.
			SetInputInfo(
				PAD_BUTTON_INDEX.B_OK,		KeyCode.JoystickButton0,		KeyCode.Return
			);
			
			//Cancelボタン
			SetInputInfo(
				PAD_BUTTON_INDEX.B_CANCEL,	KeyCode.JoystickButton1,		KeyCode.Escape
			);
			SetInputInfo(
				PAD_BUTTON_INDEX.B_R1,		KeyCode.JoystickButton5,		KeyCode.D
			);
			
			// Start and Select both fall back to Space, in this branch and in the keyboard branch.
			SetInputInfo(
				PAD_BUTTON_INDEX.B_START,	KeyCode.JoystickButton7,		KeyCode.Space
			);
			
			SetInputInfo(
				PAD_BUTTON_INDEX.B_SELECT,	KeyCode.JoystickButton6,		KeyCode.Space
			);
		}else{
			//プレイステーション2のコントローラを使っているパッドの設定

			SetInputInfo(
				PAD_BUTTON_INDEX.B_RIGHT,	KeyCode.RightArrow, KeyCode.RightArrow
			);

			//戻る
			SetInputInfo(
				PAD_BUTTON_INDEX.B_LEFT,	KeyCode.LeftArrow, KeyCode.LeftArrow
			);
			
			//クイックターン
			SetInputInfo(
				PAD_BUTTON_INDEX.B_UP,		KeyCode.UpArrow, KeyCode.UpArrow
			);

			//クイックターン
			SetInputInfo(
				PAD_BUTTON_INDEX.B_DOWN,	KeyCode.DownArrow, KeyCode.DownArrow
			);

			SetInputInfo(
				PAD_BUTTON_INDEX.B_R_DOWN,	KeyCode.Z,	KeyCode.Z
			);
			
			SetInputInfo(
				PAD_BUTTON_INDEX.B_R_LEFT,	KeyCode.X,	KeyCode.X
			);

			SetInputInfo(
				PAD_BUTTON_INDEX.B_OK,		KeyCode.Return,	KeyCode.Return
			);
			
			SetInputInfo(
				PAD_BUTTON_INDEX.B_CANCEL,	KeyCode.Escape,	KeyCode.Escape
			);

			SetInputInfo(
				PAD_BUTTON_INDEX.B_R1,		KeyCode.D,	KeyCode.D
			);


			SetInputInfo(
				PAD_BUTTON_INDEX.B_START,	KeyCode.Space, KeyCode.Space
			);
			
			SetInputInfo(
				PAD_BUTTON_INDEX.B_SELECT,	KeyCode.Space, KeyCode.Space
			);
		}
	}

	/// <summary>
	/// Xbox360コントローラが接続されているかどうかを調べます
	/// </summary>
	/// <returns>
	/// true:XBox360コントローラが接続されている
	/// false:XBox360コントローラが接続されていない
	/// </returns>
	public static bool IsUseXbox360Controller() {
		string[] usingDevices = Input.GetJoystickNames();
		if (usingDevices.Length > 0) {
			for (int i = 0; i < usingDevices.Length; i++) {
				// IndexOf is case-sensitive, so only names containing XBOX 360 in capitals match.
				// An empty device list returns false.
				if (usingDevices[i].IndexOf("XBOX 360") > -1) {
					return true;
				}
			}
		}
		return false;
	}

	internal void SetKeyTypeInput() {
		// B_R_DOWN and B_R_LEFT, which SetDefaultKey binds, are among the six entries disabled
		// here.
		RemoveInputInfo(PAD_BUTTON_INDEX.B_L1);
		RemoveInputInfo(PAD_BUTTON_INDEX.B_L2);
		RemoveInputInfo(PAD_BUTTON_INDEX.B_R_UP);
		RemoveInputInfo(PAD_BUTTON_INDEX.B_R_DOWN);
		RemoveInputInfo(PAD_BUTTON_INDEX.B_R_LEFT);
		RemoveInputInfo(PAD_BUTTON_INDEX.B_R_RIGHT);

		switch (keyTypeIndex) {

		case 0:
			//キーボードの位置のままとする
			break;
		case 1:
			break;
		case 2:
			//プレステ2コントローラを使っているパッドの設定
			break;
		default :
			break;
		}
	}

	/// <summary>
	/// DLC情報が有効であるかを調べる
	/// </summary>
	public bool IsEnableDLC(string dlcName) {
		// Exact, case-sensitive string comparison over the list, returning true on the first
		// match.
		foreach (string dlc in GameSystem.systemSaveData.enableDLCNameList) {
			if (dlcName == dlc) {
				return true;
			}
		}
		return false;
	}
}
