/*
 * Runs the pause menu. OnEnableUI alternates between opening and clearing a flag. Opening plays
 * the back-in animation, clears focus, registers an input gate, plays a sound, and then gives the
 * selector control with item 0 focused. DecidedFunction only records the chosen action and ends
 * the selector's layer. This controller's LayerUpdate then carries the action out and resets it.
 * Resume plays the back-out animation before ending this layer and raising its event; the other
 * actions just raise their events.
 */
using UnityEngine;

public class PauseController : UIControl {
	private SelectorUI pauseMenu;

	//GUI.PauseController用
	enum Action
	{
		Resume = 0,
		Retry,
		Retire,
		ReturnTitle,
		None,
	}
	/// <summary>
	/// Set by DecidedFunction and consumed by PauseController_LayerUpdate; while it is not None,
	/// CheckInputEnable reports input as disabled.
	/// </summary>
	Action nextAction = Action.None;

	private Animator rootAnimator;

	public delegate void SelectFunc(PauseController pauseController);

	public event SelectFunc resumeEventHandle;
	public event SelectFunc retryEventHandle;
	public event SelectFunc retireEventHandle;
	public event SelectFunc returnTitleEventHandle;

	/// <summary>
	/// True from the opening call of OnEnableUI until the following call, which only clears it.
	/// </summary>
	bool waitSelector = false;

	protected new void Awake() {
		base.Awake();

		var menuRoot = this.transform.FindChild("Pause/pause_menu");
		this.pauseMenu = menuRoot.GetComponent<SelectorUI>();

		this.rootAnimator = this.transform.FindChild("Pause").GetComponent<Animator>();
		this.LayerUpdate += this.PauseController_LayerUpdate;
		this.pauseMenu.KeyUpdate += this.MenuInput;
		this.pauseMenu.DecidedFunc += this.DecidedFunction;

	}

	void Start() {
		// Before the tutorial is cleared, "menu_3" (Retire in DecidedFunction) is hidden and made
		// unselectable; this runs before base.Start.
		if (!GameSystem.saveData.isClearTutorial) {
			this.pauseMenu["menu_3"].disableSelect = true;
			this.pauseMenu["menu_3"].gameObject.SetActive(false);
		}

		base.Start();
	}

	public override void OnEnableUI()
	{
		if (!this.waitSelector) {
			this.PlayAndWaitAnime(this.rootAnimator, "pause_back_in", "pause_back_idle", this.OpenEndMenu);
			this.pauseMenu.ClearForcus();

			this.uiMonopoly.InputEnableCheck += CheckInputEnable;
			this.waitSelector = true;
			SoundControl.PlaySE("Pause");

		} else {
			this.waitSelector = false;
		}
	}

	void OpenEndMenu() {
		this.pauseMenu.ForceRefreshCursorPos(0);
		this.SetNextController(this.pauseMenu);
	}

	bool CheckInputEnable() {
		//アクションが未選択の場合のみ入力許可
		return this.nextAction == Action.None;
	}

	void Resume() {
		// The layer is ended before the resume event fires.
		this.EndControllThisLayer();

		if (this.resumeEventHandle != null) {
			this.resumeEventHandle(this);
		}
	}

	void Retry() {
		if (this.retryEventHandle != null) {
			this.retryEventHandle(this);
		}
	}

	void Retire() {
		if (this.retireEventHandle != null) {
			this.retireEventHandle(this);
		}
	}

	void ReturnTitle() {
		if (this.returnTitleEventHandle != null) {
			this.returnTitleEventHandle(this);
		}
	}

	private void PauseController_LayerUpdate(UIBase obj) {
		switch (this.nextAction) {
		case Action.Resume:
			// Resume waits for the back-out animation; nextAction is reset right after this call,
			// so the animation is requested only once.
			this.PlayAndWaitAnime(this.rootAnimator, "pause_back_out", "", () => {
				this.Resume();
			});
			break;

		case Action.Retry:
			this.Retry();
			break;

		case Action.Retire:
			this.Retire();
			break;

		case Action.ReturnTitle:
			this.ReturnTitle();
			break;
		}

		this.nextAction = Action.None;
	}

	void MenuInput(UIBase uiLayer) {
		SelectorUI menu = uiLayer as SelectorUI;

		if (GamePadControl.GetButtonDown(PAD_BUTTON.UP)) {
			menu.SetPrev();
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.DOWN)) {
			menu.SetNext();
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.OK)) {
			menu.Decide();
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.START) || Input.GetKeyDown(KeyCode.Escape)) {
			// START, Escape and cancel all focus the first item and decide it, which
			// DecidedFunction maps to Resume.
			menu.ForceRefreshCursorPos(0);
			menu.Decide();
		} else if (GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL)) {
			menu.ForceRefreshCursorPos(0);
			menu.Decide();
		}
	}

	void DecidedFunction(SelectorUI selectorUI, SelectableObject selectableObject) {

		// Items are matched by reference against name lookups. An unmatched item leaves nextAction
		// at None, yet the selector's layer still ends.
		if (selectableObject == this.pauseMenu["menu_1"]) {
			nextAction = Action.Resume;
		} else if (selectableObject == this.pauseMenu["menu_2"]) {
			nextAction = Action.Retry;
		} else if (selectableObject == this.pauseMenu["menu_3"]) {
			nextAction = Action.Retire;
		} else if (selectableObject == this.pauseMenu["menu_4"]) {
			nextAction = Action.ReturnTitle;
		}
		selectorUI.EndControllThisLayer();
	}
}
