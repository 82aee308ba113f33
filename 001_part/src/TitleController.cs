/*
 * Runs the title screen. Awake clears every save slot and spawns the option controller; Start then
 * finds the sub-controllers and wires up the menu selector. A sequence advanced in the layer
 * update waits for the title intro, then any key, then the start blink, then the menu open
 * animation, and finally gives input to the menu selector. Choosing a menu item hands control to
 * the matching sub-controller, and re-enabling this UI restarts the sequence at the menu open
 * step. Escape quits, waiting for any save in progress.
 */
using UnityEngine;

public class TitleController : UIControl {

	private enum Seq{
		TitleInWait,
		AnyButtonWait,
		WaitButtonBlink,
		OpenMenu,
		MenuSelectWait,
	}
	private enum MenuIndex{
		Play,
		Config,
		DLC,
		Leaderboards,
	};


	void Awake()
	{
		base.Awake();

		// セーブデータはクリア
		for (int idx=0; idx<GameSystem.instance.saveDataArray.Length; idx++) {
			GameSystem.instance.saveDataArray[idx].ClearSave();
		}

		// OptionControllerを作る
		UnityEngine.Object optionObj = Resources.Load ("Prefabs/GUI/OptionController");
		GameObject.Instantiate(optionObj);
	}
	
	void Start()
	{
		base.Start();

		SetupTitle();
	}
	

	private SaveController saveController;
	private OptionController optionController;
	private LeaderboardControl leaderboardControl;
	private DLCSelectControl dlcSelectControl;

	private Animator titleMain;

	private SelectorUI menuSelector;
	private Animator menuRootAnimator;

	private bool exitRequest = false;
	
	/// <summary>
	/// Starts at TitleInWait, the enum's first value.
	/// </summary>
	Seq seq;

	private bool isFirstSetup = true;

	void SetupTitle()
	{
		saveController = GameObject.FindObjectOfType<SaveController>();
		optionController = GameObject.FindObjectOfType<OptionController>();
		leaderboardControl = GameObject.FindObjectOfType<LeaderboardControl>();
		dlcSelectControl = GameObject.FindObjectOfType<DLCSelectControl>();

		//メインアニメーション
		titleMain = transform.FindChild("title").GetComponent<Animator>();

		menuSelector = transform.Find("menu").GetComponent<SelectorUI>();
		menuSelector.KeyUpdate += this.menu_KeyUpdate;
		menuSelector.DecidedFunc += this.menu_DecidedFunc;
		menuSelector.OnEnable += this.menuSelector_OnEnable;

		//メニュールート
		menuRootAnimator = transform.Find("menu").GetComponent<Animator>();

		LayerUpdate += TitleController_LayerUpdate;
	}

	public override void OnEnableUI()
	{
		// Only the first enable plays the intro. Later enables, such as returning from a sub-menu,
		// go straight to waiting on the menu open animation.
		if(isFirstSetup)
		{
			isFirstSetup = false;
			titleMain.Play("title_in");
		}
		else
		{
			//メニュー待ち
			seq = Seq.OpenMenu;
		}
	}

	void Update()
	{
		base.Update();

		if(Input.GetKeyDown(KeyCode.Escape))
		{
			exitRequest = true;
		}

		// The request is never cleared, so while a save is busy, Quit is retried every frame until
		// the save finishes.
		if(exitRequest)
		{
			if(GameSystem.saveManager)
			{
				if(!GameSystem.isSaveBusy)
				{
					Application.Quit();
				}
			}
			else
			{
				Application.Quit();
			}
		}
	}

	void TitleController_LayerUpdate(UIBase obj)
	{
		switch(seq)
		{
		case Seq.TitleInWait:
			if(titleMain.GetCurrentAnimatorStateInfo(0).IsName("title_idle"))
			{
				seq = Seq.AnyButtonWait;
			}
			break;

		case Seq.AnyButtonWait:
			if(GamePadControl.anyKeyDown)
			{
				titleMain.Play("title_start");
				SoundControl.PlaySE(SoundControl.SE_ID.UI_Decide);
				seq = Seq.WaitButtonBlink;
			}
			break;

		case Seq.WaitButtonBlink:
			var titleState = titleMain.GetCurrentAnimatorStateInfo(0);
			// Waits until the start animation has played through once, at normalized time 1.
			if(titleState.IsName("title_start") && (titleState.normalizedTime >= 1.0f))
			{
				menuRootAnimator.Play("menu_open");
				seq = Seq.OpenMenu;
			}
			break;

		case Seq.OpenMenu:
			if(menuRootAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
			{
				seq = Seq.MenuSelectWait;
				// Control goes to the selector only after the menu animation ends, and the
				// previous focus is kept.
				menuSelector.ForceRefreshCursorPos( menuSelector.focusIndex );
				uiMonopoly.SetNextController(menuSelector);
			}
			break;

		case Seq.MenuSelectWait:
			break;
		}
	}

	void menuSelector_OnEnable (UIBase obj)
	{
		menuSelector.ForceRefreshCursorPos(menuSelector.focusIndex);

		PAD_BUTTON_INDEX[] infoButtons = new PAD_BUTTON_INDEX[2];
		infoButtons[0] = PAD_BUTTON_INDEX.B_OK;
		InfoMessage.SetMessage("TITLE_INFO_00" , infoButtons );
	}

	void menu_DecidedFunc( SelectorUI selectorUI , SelectableObject obj )
	{
		//メッセージ消す
		InfoMessage.ClearMessage();
		
		//プレイ
		if(menuSelector.focusIndex == (int)MenuIndex.Play)
		{
			if(saveController)
			{
				menuSelector.SetNextController(saveController);
			}
		}
		//コンフィグ
		else if(menuSelector.focusIndex == (int)MenuIndex.Config)
		{
			if(optionController)
			{
				menuSelector.SetNextController(optionController);
			}
		}
		else if(menuSelector.focusIndex == (int)MenuIndex.DLC)
		{
			if(dlcSelectControl)
			{
				menuSelector.SetNextController(dlcSelectControl);
			}
		}
		//リーダーボード
		else if(menuSelector.focusIndex == (int)MenuIndex.Leaderboards)
		{
			if(leaderboardControl)
			{
				menuSelector.SetNextController(leaderboardControl);
			}
		}
			

		menuSelector.HideForcus();
	}

	void menu_KeyUpdate( UIBase obj)
	{
		//下
		if(GamePadControl.GetButtonDown(PAD_BUTTON.DOWN))
		{
			menuSelector.SetNext();
		}
		//上
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.UP))
		{
			menuSelector.SetPrev();
		}
		//決定
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.OK))
		{
			menuSelector.Decide();
		}
	}
}
