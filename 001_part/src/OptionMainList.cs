/*
 * Builds the option screen's main list and wires each row to the saved system settings.
 * SetupMainList loads the row prefabs and picks one of two row layouts by isCSMode. It
 * instantiates a control under each MenuRootNN child and appends the rows, plus a final reset row,
 * to selectableObjectList in slot order. Each row's left, right or decide callback writes straight
 * into GameSystem.systemSaveData and applies the change at once (volume, quality, screen mode, key
 * type). Quality, resolution and key configuration open sub lists by handing control to them
 * through uiMonopoly, while ApplySaveValue and the reset handler touch only rows that were
 * actually built.
 */
using UnityEngine;




public class OptionMainList : SelectorUI
{
	/// <summary>
	/// Number of MenuRootNN slots read by SetupMainList; it equals the column count of MenuListSet,
	/// since every slot index 0..5 is looked up in the chosen row.
	/// </summary>
	private const int ListMaxLength = 6;
	/// <summary>
	/// Count of quality entries; labels and sub list items OPTION_QUALITY_00..02 come from it, so
	/// the quality sub list's focus index, which goes directly to QualitySettings.SetQualityLevel,
	/// ranges 0..2.
	/// </summary>
	private const int QualityNum = 3;

	/// <summary>
	/// Row kinds a MenuRootNN slot can hold; None leaves the slot empty and adds nothing to the
	/// selectable list.
	/// </summary>
	enum MenuType
	{
		None,
		KeyConfig,
		Resolution,
		WindowMode,
		Quality,
		Bgm,
		Se,
		KeyType,
		Vibration,
	}

	/// <summary>
	/// Offsets from the row's world position at which the quality and resolution sub lists are
	/// instantiated.
	/// </summary>
	[SerializeField]
	Vector3 QualitySubMenuOffset = new Vector3(400, 0, -10.0f);
	[SerializeField]
	Vector3 ResolutionSubMenuOffset = new Vector3(400, 0, -10.0f);

	/// <summary>
	/// Passed to each sub list's SetListSize; only x and y survive the Vector3 initializer.
	/// </summary>
	[SerializeField]
	Vector2 qualitySubListSize = new Vector3(600, 140);
	[SerializeField]
	Vector2 resolutionSubListSize = new Vector3(600, 80);


	/// <summary>
	/// Row layouts: index 0 is used when isCSMode is false, index 1 when true. The second layout
	/// builds only four rows (key type, vibration, BGM, SE) and leaves slots 4 and 5 empty, so its
	/// selectable list holds five entries with the reset row.
	/// </summary>
	private MenuType[,] MenuListSet = new MenuType[,]
	{
		{
			MenuType.KeyConfig,
			MenuType.Resolution,
			MenuType.WindowMode,
			MenuType.Quality,
			MenuType.Bgm,
			MenuType.Se,

		},
		{
			MenuType.KeyType,
			MenuType.Vibration,
			MenuType.Bgm,
			MenuType.Se,
			MenuType.None,
			MenuType.None,
		}
	};
	bool isCSMode;
	/// <summary>
	/// Prefabs loaded in SetupMainList and shared by the Create*Menu methods; they are null until
	/// that call.
	/// </summary>
	UnityEngine.Object listButtonRes;
	UnityEngine.Object listDisplayRes;
	UnityEngine.Object listOnOffBaseRes;
	UnityEngine.Object listSliderBaseRes;
	UnityEngine.Object listReturnDefaultBaseRes;
	UnityEngine.Object listTypeBaseRes;
	UnityEngine.Object padPictureRes;
	/// <summary>
	/// Animator that plays the transition into the key input list; assign it before SetupMainList,
	/// because CreateKeyConfigSubList hands its current value to keyInputList.
	/// </summary>
	public AnimatorScript rootAnimator { get; set; }

	/// <summary>
	/// Each of these stays null unless its row exists in the chosen layout; ApplySaveValue and
	/// defaultMenu_DecidedFunc test them before use.
	/// </summary>
	OptionSubListQuality qualitySubList;
	OptionSubListResolution resolutionSubList;

	ListSlider bgmSlider;
	ListSlider seSlider;
	ListOnOff windowModeSwitch;
	ListOnOff vibrationModeSwitch;

	ListKeyType keyTypeList;
	OptionKeyInputList keyInputList;

	GameObject padPictureObject;


	void Awake()
	{
		base.Awake();
	}

	/// <summary>
	/// Run once before the list is used. Slot i maps to the child "MenuRoot" plus i as two digits,
	/// e.g. slot 3 becomes MenuRoot03, whose row kind is MenuListSet[layout, 3]; with isCSMode
	/// false that is Quality.
	/// </summary>
	public void SetupMainList(bool isCSMode)
	{
		this.isCSMode = isCSMode;
		listButtonRes = Resources.Load("Prefabs/GUI/Option/ListButtonBase");
		listDisplayRes = Resources.Load("Prefabs/GUI/Option/ListDisplayBase");
		listOnOffBaseRes = Resources.Load("Prefabs/GUI/Option/ListOnOffBase");
		listSliderBaseRes = Resources.Load("Prefabs/GUI/Option/ListSliderBase");
		listReturnDefaultBaseRes = Resources.Load("Prefabs/GUI/Option/ListReturnDefaultBase");
		listTypeBaseRes = Resources.Load("Prefabs/GUI/Option/ListTypeBase");
		padPictureRes = Resources.Load("Prefabs/GUI/Option/SubListPadPicture");

		for( int i=0; i<ListMaxLength; ++i)
		{
			// Every child MenuRoot00..MenuRoot05 has to exist, even for None slots, because
			// .gameObject is read before the switch.
			var menuRoot = transform.FindChild("MenuRoot" + i.ToString("00")).gameObject;
			OptionListMenuBase menu = null;

			switch( MenuListSet[(isCSMode ? 1 : 0), i] )
			{
			case MenuType.None:	break;
			case MenuType.KeyConfig:
				menu = CreateKeyConfigMenu(menuRoot);
				break;
			case MenuType.Resolution:
				menu = CreateResolutionMenu(menuRoot);
				break;
			case MenuType.Quality:	
				menu = CreateQualityMenu(menuRoot);
				break;
			case MenuType.WindowMode:	
				menu = CreateWindowModeMenu(menuRoot);
				break;
			case MenuType.Bgm:	
				menu = CreateBGMSliderMenu(menuRoot);
				break;
			case MenuType.Se:	
				menu = CreateSeSliderMenu(menuRoot);
				break;
			case MenuType.Vibration:
				menu = CreateVibrationMenu(menuRoot);
				break;
			case MenuType.KeyType:	
				menu = CreateKeyTypeMenu(menuRoot);
				break;
			default:
				break;
			}

			// Unity's object test; None slots leave menu null and add nothing, so list indices
			// follow only the built rows.
			if (menu)
			{	
				selectableObjectList.Add(menu);
			}
	


		}



		// The reset row sits under DefaultRoot instead of a numbered slot and is appended after
		// all slot rows, making it the last selectable entry.
		var resetRoot = transform.FindChild("DefaultRoot").gameObject;
		var resetMenu = CreateReturnDefaultMenu(resetRoot);
		selectableObjectList.Add(resetMenu);

		// Runs after every row is built so that the fields it checks are already set.
		ApplySaveValue();
	}

	/// <summary>
	/// Plain button row; deciding it plays the ConfigIn animation and then passes control to the
	/// key input list built alongside it.
	/// </summary>
	OptionListMenuBase CreateKeyConfigMenu(GameObject root)
	{
		GameObject obj = GameObject.Instantiate(listButtonRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		OptionListMenuBase menu = obj.GetComponent<OptionListMenuBase>();
		menu.SetText("OPTION_KEY_CONFIG");
		menu.DecidedFunc += new System.Action(keyConfigMenu_DecidedFunc);

		CreateKeyConfigSubList();

		return menu;
	}

	void CreateKeyConfigSubList()
	{
		var listRes = Resources.Load("Prefabs/GUI/Option/KeyInputList");

		// The path climbs to this object's parent, so KeyInputListRoot is a sibling of this list;
		// CreateKeyTypeMenu places the pad picture under the same root.
		var root = transform.FindChild("../KeyInputListRoot");


		GameObject subObj = GameObject.Instantiate(listRes, root.position, Quaternion.identity) as GameObject;
		subObj.transform.parent = root;
		keyInputList = subObj.GetComponent<OptionKeyInputList>();
		keyInputList.rootAnimator = rootAnimator;
	}



	void keyConfigMenu_DecidedFunc()
	{
		// Control passes to keyInputList only when the ConfigIn animation ends, through the
		// StartKeyInputList callback.
		PlayAndWaitAnime(rootAnimator, "ConfigIn", string.Empty, StartKeyInputList);
	}

	void StartKeyInputList()
	{
		uiMonopoly.SetNextController(keyInputList);
	}










	/// <summary>
	/// The row shows one of five resolution labels; label 0 here is only a starting value until
	/// ApplySaveValue selects the label whose entry matches the saved width and height.
	/// </summary>
	OptionListMenuBase CreateResolutionMenu(GameObject root)
	{
		GameObject obj = GameObject.Instantiate(listDisplayRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		ListDisplay menu = obj.GetComponent<ListDisplay>();
		menu.SetText("OPTION_RESOLUTION");
		// Five labels, the same count OptionSubListResolution.ResolutionNum gives the sub list, so
		// a sub list focus index also indexes these labels.
		for (int i = 0; i < 5; ++i)
		{
			menu.AddLabel("OPTION_RESOLUTION_" + i.ToString("00"));
		}
		menu.SetDisplayLabelIndex(0);
		menu.DecidedFunc += new System.Action(resolutionMenu_selectFunc);

		var listRes =  Resources.Load("Prefabs/GUI/Option/SubListResolution");

		Vector3 offset = menu.transform.position + ResolutionSubMenuOffset;

		offset = CreateResolutionSubList(menu, listRes, offset);

		return menu;
	}

	/// <summary>
	/// Creates the sub list under the row, closed; a confirmed choice is reported back through
	/// menuBase.SetDisplayLabelIndex. Returns subMenuPos unchanged.
	/// </summary>
	Vector3 CreateResolutionSubList(ListDisplay menuBase, UnityEngine.Object subListRes, Vector3 subMenuPos)
	{
		GameObject subObj = GameObject.Instantiate(subListRes, subMenuPos, Quaternion.identity) as GameObject;
		resolutionSubList = subObj.GetComponent<OptionSubListResolution>();
		resolutionSubList.transform.parent = menuBase.transform;
		resolutionSubList.menuBase = menuBase;
		resolutionSubList.SetListSize(resolutionSubListSize);
		resolutionSubList.SetupCursor(Resources.Load("Prefabs/GUI/Option/OptionSubListCursor01"));

		for (int i = 0; i < OptionSubListResolution.ResolutionNum; ++i)
		{
			resolutionSubList.AddMenu("OPTION_RESOLUTION_" + i.ToString("00"), false);

		}

		// Starts closed; resolutionMenu_selectFunc opens it when the row is decided.
		resolutionSubList.SetsOpenClose(false, false);
		return subMenuPos;
	}


	OptionListMenuBase CreateQualityMenu(GameObject root)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		GameObject obj = GameObject.Instantiate(listDisplayRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		ListDisplay menu = obj.GetComponent<ListDisplay>();
		menu.SetText("OPTION_QUALITY");
		menu.DecidedFunc += new System.Action(qualityMenu_selectFunc);
		for (int i = 0; i < QualityNum; ++i)
		{
			menu.AddLabel("OPTION_QUALITY_" + i.ToString("00"));
		}
		// The row starts on the saved quality index, expected in 0..2.
		menu.SetDisplayLabelIndex(systemSaveData.qualitySettingsIndex);

		var listRes = Resources.Load("Prefabs/GUI/Option/SubListQuality");

		Vector3 offset = menu.transform.position + QualitySubMenuOffset;

		offset = CreateQualitySubList(menu, listRes, offset);

		return menu;
	}

	/// <summary>
	/// Built like the resolution sub list but with multi-line items: item i shows OPTION_QUALITY_0i
	/// on its first line and OPTION_QUALITY_0i_00 on line index 1.
	/// </summary>
	Vector3 CreateQualitySubList(ListDisplay menuBase, UnityEngine.Object subListRes, Vector3 subMenuPos)
	{
		GameObject subObj = GameObject.Instantiate(subListRes, subMenuPos, Quaternion.identity) as GameObject;
		qualitySubList = subObj.GetComponent<OptionSubListQuality>();
		qualitySubList.transform.parent = menuBase.transform;
		qualitySubList.SetListSize(qualitySubListSize);
		qualitySubList.SetupCursor(Resources.Load("Prefabs/GUI/Option/OptionSubListCursor00"));
		qualitySubList.menuBase = menuBase;
		for (int i = 0; i < QualityNum; ++i)
		{
			var menu = qualitySubList.AddMenu("OPTION_QUALITY_" + i.ToString("00"), true);
			menu.SetText("OPTION_QUALITY_" + i.ToString("00") + "_00", 1);
		}

		qualitySubList.SetsOpenClose(false, false);
		return subMenuPos;
	}


	/// <summary>
	/// On/off row for screen mode: the left side means full screen, the right side windowed.
	/// </summary>
	OptionListMenuBase CreateWindowModeMenu(GameObject root)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		GameObject obj = GameObject.Instantiate(listOnOffBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		ListOnOff OptionOnOffMenu = obj.GetComponent<ListOnOff>();
		OptionOnOffMenu.SetText("OPTION_WINDOW_MODE");
		OptionOnOffMenu.LeftDecidedFunc += new System.Action(windowModeMenu_LeftDecidedFunc);
		OptionOnOffMenu.RightDecidedFunc += new System.Action(windowModeMenu_RightDecidedFunc);
		// Lets left and right input fire the side callbacks; the key type, vibration and slider
		// rows set the same flag.
		OptionOnOffMenu.enableSideDecide = true;

		windowModeSwitch = OptionOnOffMenu;
		windowModeSwitch.SetOnOff(systemSaveData.isFullScreen);
		return OptionOnOffMenu;
	}


	/// <summary>
	/// Updates the switch and the saved flag, then re-applies the screen through AspectControl; the
	/// left handler does the same with true.
	/// </summary>
	void windowModeMenu_RightDecidedFunc()
	{
		windowModeSwitch.SetOnOff(false);
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		systemSaveData.isFullScreen = false;
		AspectControl.SetResolutionAndCameraRect();
	}
	void windowModeMenu_LeftDecidedFunc()
	{
		windowModeSwitch.SetOnOff(true);
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		
		systemSaveData.isFullScreen = true;
		AspectControl.SetResolutionAndCameraRect();
	}



	/// <summary>
	/// Key type row plus the pad picture that illustrates the selected type; the picture goes under
	/// KeyInputListRoot beside the key input list and is refreshed by SetPadText.
	/// </summary>
	OptionListMenuBase CreateKeyTypeMenu(GameObject root)
	{
		GameObject obj = GameObject.Instantiate(listTypeBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		ListKeyType newListType = obj.GetComponent<ListKeyType>();
		newListType.SetText("OPTION_KEY_TYPE");
		newListType.LeftDecidedFunc += new System.Action(keyTypeMenu_LeftDecidedFunc);
		newListType.RightDecidedFunc += new System.Action(keyTypeMenu_RightDecidedFunc);
		newListType.enableSideDecide = true;
		keyTypeList = newListType;


		var root2 = transform.FindChild("../KeyInputListRoot");
		padPictureObject = GameObject.Instantiate(padPictureRes, root2.transform.position, Quaternion.identity) as GameObject;
		padPictureObject.transform.parent = root2;

		return newListType;
	}


	/// <summary>
	/// Steps forward through key types 0..2 with wrap, e.g. 2 becomes 3 and then 0. SetKeyTypeInput
	/// runs after the index changes, then the row and pad picture are refreshed to match.
	/// </summary>
	void keyTypeMenu_RightDecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		systemSaveData.keyTypeIndex++;
		if (systemSaveData.keyTypeIndex >= 3)
		{
			systemSaveData.keyTypeIndex = 0;
		}
		systemSaveData.SetKeyTypeInput();
		keyTypeList.SetSelectIndex(systemSaveData.keyTypeIndex);
		SetPadText(systemSaveData.keyTypeIndex);
	}
	/// <summary>
	/// Steps back with wrap, e.g. 0 becomes -1 and then 2.
	/// </summary>
	void keyTypeMenu_LeftDecidedFunc()
	{
		
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		systemSaveData.keyTypeIndex--;
		if (systemSaveData.keyTypeIndex < 0)
		{
			systemSaveData.keyTypeIndex = 2;
		}
		systemSaveData.SetKeyTypeInput();
		keyTypeList.SetSelectIndex(systemSaveData.keyTypeIndex);
		SetPadText(systemSaveData.keyTypeIndex);
	}

	/// <summary>
	/// Shows key type index 0..2 to the player as 1..3. For index 1 the Animator plays state "type
	/// 2", the label becomes the PAD_PICTURE_LABEL message followed by 2, and children
	/// text00..text04 get messages PAD_KEY_TYPE_01_00 through PAD_KEY_TYPE_01_04.
	/// </summary>
	void SetPadText(int index)
	{
		var animator = padPictureObject.transform.FindChild("root/PadPicture/root").GetComponent<Animator>();
		animator.Play("type " + (index+1));

		string message = GameSystem.globalData.messageData.GetMessage("PAD_PICTURE_LABEL");

		var label = padPictureObject.transform.FindChild("root/Label").GetComponent<TextMesh>();
		label.text = message + (index+1);
		
		for (int i=0; i<5; ++i)
		{
			string text = GameSystem.globalData.messageData.GetMessage("PAD_KEY_TYPE_" + index.ToString("00") + "_" + i.ToString("00"));
			var szTextMesh = padPictureObject.transform.FindChild("root/text" + i.ToString("00")).GetComponent<TextMesh>();
			szTextMesh.text = text;
		}
	}







	/// <summary>
	/// Vibration on/off row; left turns it on and right off, each written at once to save data.
	/// </summary>
	OptionListMenuBase CreateVibrationMenu(GameObject root)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		GameObject obj = GameObject.Instantiate(listOnOffBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		ListOnOff OptionOnOffMenu = obj.GetComponent<ListOnOff>();
		OptionOnOffMenu.SetText("OPTION_VIBRATION");
		OptionOnOffMenu.SetOnOff(systemSaveData.isVibration);
		OptionOnOffMenu.LeftDecidedFunc += new System.Action(vibrationModeMenu_LeftDecidedFunc);
		OptionOnOffMenu.RightDecidedFunc += new System.Action(vibrationMenu_RightDecidedFunc);
		OptionOnOffMenu.enableSideDecide = true;

		vibrationModeSwitch = OptionOnOffMenu;
		return OptionOnOffMenu;
	}
	void vibrationMenu_RightDecidedFunc()
	{
		vibrationModeSwitch.SetOnOff(false);
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		
		systemSaveData.isVibration = false;
	}
	void vibrationModeMenu_LeftDecidedFunc()
	{
		vibrationModeSwitch.SetOnOff(true);
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		
		systemSaveData.isVibration = true;
	}


	/// <summary>
	/// BGM slider starting from the saved bgmVolume; left and right step it by one.
	/// </summary>
	OptionListMenuBase CreateBGMSliderMenu(GameObject root)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		GameObject obj = GameObject.Instantiate(listSliderBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		OptionListMenuBase systemSlider = obj.GetComponent<OptionListMenuBase>();
		systemSlider.SetText("OPTION_BGM");
		systemSlider.LeftDecidedFunc += new System.Action(bgmMenu_LeftDecidedFunc);
		systemSlider.RightDecidedFunc += new System.Action(bgmMenu_RightDecidedFunc);
		systemSlider.enableSideDecide = true;


		// The slider prefab's OptionListMenuBase component is used as a ListSlider for SetValue,
		// AddValue and value.
		bgmSlider = systemSlider as ListSlider;
		bgmSlider.SetValue(systemSaveData.bgmVolume);
		return systemSlider;
	}

	/// <summary>
	/// Steps the slider by 1, then reads slider.value back instead of adding to the saved number,
	/// so the sound volume and save data both take the value the slider ends on, e.g. 50 becomes 51
	/// and VolumeBGM 0.51.
	/// </summary>
	void bgmMenu_RightDecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		bgmSlider.AddValue(1);
		SoundControl.GetInstance.VolumeBGM = bgmSlider.value / 100.0f;
		systemSaveData.bgmVolume = bgmSlider.value;
	}



	void bgmMenu_LeftDecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		bgmSlider.AddValue(-1);
		SoundControl.GetInstance.VolumeBGM = bgmSlider.value / 100.0f;
		systemSaveData.bgmVolume = bgmSlider.value;
	}








	/// <summary>
	/// Built like the BGM slider but driving VolumeSE and seVolume.
	/// </summary>
	OptionListMenuBase CreateSeSliderMenu(GameObject root)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		GameObject obj = GameObject.Instantiate(listSliderBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		OptionListMenuBase systemSlider = obj.GetComponent<OptionListMenuBase>();
		systemSlider.SetText("OPTION_SE");

		systemSlider.LeftDecidedFunc += new System.Action(seSliderMenu_LeftDecidedFunc);
		systemSlider.RightDecidedFunc += new System.Action(seSliderMenu_RightDecidedFunc);
		systemSlider.enableSideDecide = true;

		seSlider = systemSlider as ListSlider;;
		seSlider.SetValue(systemSaveData.seVolume);
		return systemSlider;
	}

	void seSliderMenu_RightDecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		seSlider.AddValue(1);
		SoundControl.GetInstance.VolumeSE = seSlider.value / 100.0f;
		systemSaveData.seVolume = seSlider.value;
	}

	void seSliderMenu_LeftDecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		seSlider.AddValue(-1);
		SoundControl.GetInstance.VolumeSE = seSlider.value / 100.0f;
		systemSaveData.seVolume = seSlider.value;
	}

	/// <summary>
	/// True only when the focused row carries a ListSlider component, which among rows built here
	/// means the BGM or SE row.
	/// </summary>
	public bool isContinueSideInput
	{
		get
		{
			return this[focusIndex].GetComponent<ListSlider>() != null;
		}
	}


	/// <summary>
	/// Decide-only row that restores defaults through defaultMenu_DecidedFunc.
	/// </summary>
	OptionListMenuBase CreateReturnDefaultMenu(GameObject root)
	{
		GameObject obj = GameObject.Instantiate(listReturnDefaultBaseRes, root.transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = root.transform;
		OptionListMenuBase OPTION_MENU_ITEM_RESET = obj.GetComponent<OptionListMenuBase>();
		OPTION_MENU_ITEM_RESET.SetText("OPTION_SET_DEFAULT");
		OPTION_MENU_ITEM_RESET.DecidedFunc += new System.Action(defaultMenu_DecidedFunc);

		return OPTION_MENU_ITEM_RESET;
	}


	/// <summary>
	/// Opens the sub list and hands input to it; the sub list closes itself and ends its layer
	/// after a choice.
	/// </summary>
	void qualityMenu_selectFunc()
	{
		qualitySubList.SetsOpenClose(true, true);
		uiMonopoly.SetNextController(qualitySubList);
	}

	void resolutionMenu_selectFunc()
	{
		resolutionSubList.SetsOpenClose(true, true);
		uiMonopoly.SetNextController(resolutionSubList);
	}



	/// <summary>
	/// Restores defaults only for rows that exist: quality 0, resolution through its sub list,
	/// windowed, vibration on, both volumes 50, key config defaults and key type 0.
	/// Screen.SetResolution runs last so it sees the width, height and screen flag after the
	/// resolution and window blocks have written them.
	/// </summary>
	void defaultMenu_DecidedFunc()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		if (qualitySubList)
		{
			qualitySubList.SetDefault();
		}

		if (resolutionSubList)
		{
			resolutionSubList.SetDefault();
		}

		if (windowModeSwitch)
		{
			// Also written by resolutionSubList.SetDefault; set here too so the switch shows the
			// windowed state.
			systemSaveData.isFullScreen = false;
			windowModeSwitch.SetOnOff(systemSaveData.isFullScreen);
		}
		if (vibrationModeSwitch)
		{
			systemSaveData.isVibration = true;
			vibrationModeSwitch.SetOnOff(systemSaveData.isVibration);
		}

		if (bgmSlider)
		{
			// The default volume is 50 on the 0..100 scale.
			bgmSlider.SetValue(50);
			SoundControl.GetInstance.VolumeBGM = bgmSlider.value / 100.0f;
			systemSaveData.bgmVolume = bgmSlider.value;
		}
		if (seSlider)
		{
			// As with BGM, 50 gives a volume of 0.5.
			seSlider.SetValue(50);
			SoundControl.GetInstance.VolumeSE = seSlider.value / 100.0f;
			systemSaveData.seVolume = seSlider.value;
		}

		if (keyInputList)
		{
			keyInputList.SetDefault();
		}
		if (keyTypeList)
		{
			systemSaveData.keyTypeIndex = 0;
			keyTypeList.SetSelectIndex(systemSaveData.keyTypeIndex);
			SetPadText(systemSaveData.keyTypeIndex);
		}

		Screen.SetResolution(systemSaveData.resolutionWidth, systemSaveData.resolutionHeight, systemSaveData.isFullScreen);
	}


	/// <summary>
	/// Pushes saved values into the built rows without writing save data; quality and resolution
	/// are only shown, while volumes are also sent to SoundControl.
	/// </summary>
	void ApplySaveValue()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;

		if (qualitySubList)
		{
			qualitySubList.ApplySaveValue();
		}

		if (resolutionSubList)
		{
			resolutionSubList.ApplySaveValue();
		}

		if (windowModeSwitch)
		{
			windowModeSwitch.SetOnOff(systemSaveData.isFullScreen);
		}
		if (vibrationModeSwitch)
		{
			vibrationModeSwitch.SetOnOff(systemSaveData.isVibration);
		}

		if (bgmSlider)
		{
			bgmSlider.SetValue(systemSaveData.bgmVolume);
			// The volume reaches SoundControl only when an instance is present; the slider shows
			// the saved value either way.
			if (SoundControl.GetInstance)
			{
				SoundControl.GetInstance.VolumeBGM = bgmSlider.value / 100.0f;
			}
		}
		if (seSlider)
		{
			seSlider.SetValue(systemSaveData.seVolume);
			if (SoundControl.GetInstance)
			{
				SoundControl.GetInstance.VolumeSE = seSlider.value / 100.0f;
			}
		}

		if (keyInputList)
		{
			keyInputList.ApplySaveValue();
		}
		if (keyTypeList)
		{
			keyTypeList.SetSelectIndex(systemSaveData.keyTypeIndex);
			SetPadText(systemSaveData.keyTypeIndex);
		}
	}


	public override void OnEnableUI()
	{
		base.OnEnableUI();
		// Shows the option help message with OK and cancel buttons while this list has control;
		// OnDisableUI clears it before the base class disables.
		InfoMessage.SetMessage("OPTION_INFO_00", PAD_BUTTON_INDEX.B_OK, PAD_BUTTON_INDEX.B_CANCEL);
	}

	public override void OnDisableUI()
	{
		InfoMessage.ClearMessage();
		base.OnDisableUI();
	}

}
