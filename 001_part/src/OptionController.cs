/*
 * Runs an option screen whose main list does the actual editing. Awake finds the list, hooks its
 * per-frame key handler and focus-change callback, spawns a cursor under the list and gives the
 * list the root animator. OnEnableUI alternates between two states. The first call plays "In" and
 * then hands control to the list. The next call resets the state, asks for a system save when a
 * save manager exists, and ends this layer. While the list has control, MainListUpdate turns pad
 * input into list actions, and cancel plays "Out" before ending the list's layer.
 */
using UnityEngine;

public class OptionController : UIControl {
	[SerializeField]
	private float cursorMoveWaitMax = 0.3f;

	private OptionMainList mainList;
	private GameObject cursor;

	private AnimatorScript rootAnimator;

	/// <summary>
	/// Counts down by frame time in MainListUpdate; left and right act only once it is at or below
	/// zero.
	/// </summary>
	private float cursorMoveWait = 0f;

	[SerializeField]
	private bool isCsMode = false;

	private enum Status
	{
		Init = 0,
		WaitMainList,
	}
	/// <summary>
	/// Toggled by every OnEnableUI call: Init opens the menu and moves to WaitMainList, and
	/// WaitMainList saves, closes and returns to Init.
	/// </summary>
	Status status = Status.Init;

	protected new void Awake()
	{
		base.Awake();
		// Used below as the parent transform of the spawned cursor.
		var menuRoot = this.transform.FindChild("Root/MainList");
		this.mainList = this.transform.FindChild("Root/MainList").GetComponent<OptionMainList>();
		this.mainList.KeyUpdate += this.MainListUpdate;
		this.mainList.ForcusChangeFunc += this.mainList_ForcusChangeFunc;

		Object prefab = Resources.Load("Prefabs/GUI/Option/OptionCursor");

		cursor = Instantiate(prefab) as GameObject;
		cursor.transform.parent = menuRoot;

		rootAnimator = transform.Find("Root").GetComponent<AnimatorScript>();

		this.mainList.rootAnimator = rootAnimator;
	}

	protected new void Start()
	{
		base.Start();
		this.mainList.SetupMainList(this.isCsMode);
		this.UpdateCursorPos();
	}

	public override void OnEnableUI()
	{
		if (status == Status.Init) {
			status = Status.WaitMainList;
			OpenMenu();

		} else {
			status = Status.Init;

			if (GameSystem.saveManager != null) {
				GameSystem.instance.SaveSystemSaveRequest();
			}
			this.EndControllThisLayer();
		}
	}

	/// <summary>
	/// The branches are exclusive and checked in order, so up/down wins over OK. Up/down is ignored
	/// while OK, SELECT or RISE is held, and left/right is ignored while JUMP or DASH is held. When
	/// isContinueSideInput is true, held left/right keeps firing; otherwise only a fresh press
	/// does. The wait is restarted only by focus changes, so a side step that moves focus blocks
	/// further side steps for cursorMoveWaitMax seconds (0.3 by default).
	/// </summary>
	protected virtual void MainListUpdate(UIBase uiLayer) 
	{
		cursorMoveWait -= Time.deltaTime;
		if (GamePadControl.GetButtonDown(PAD_BUTTON.DOWN, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.OK | PAD_BUTTON.SELECT | PAD_BUTTON.RISE, false)) {
			this.mainList.SetNext();
		}
		else if (GamePadControl.GetButtonDown(PAD_BUTTON.UP, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.OK | PAD_BUTTON.SELECT | PAD_BUTTON.RISE, false)) {
			this.mainList.SetPrev();
		}
		else if (GamePadControl.GetButtonDown(PAD_BUTTON.OK, true)) {
			this.mainList.Decide();
		}
		else if (GamePadControl.GetButton(PAD_BUTTON.RIGHT, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.JUMP | PAD_BUTTON.DASH_BTN, false)
			&& mainList.isContinueSideInput) {

			if (cursorMoveWait <= 0f) {
				this.mainList.SideDecide(SelectorUI.SideDir.Right);
			}
		}
		else if (GamePadControl.GetButton(PAD_BUTTON.LEFT, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.JUMP | PAD_BUTTON.DASH_BTN, false)
			&& mainList.isContinueSideInput) {

			if (cursorMoveWait <= 0f) {
				this.mainList.SideDecide(SelectorUI.SideDir.Left);
			}
		}
		else if (GamePadControl.GetButtonDown(PAD_BUTTON.RIGHT, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.JUMP | PAD_BUTTON.DASH_BTN, false)
			&& !mainList.isContinueSideInput) {

			if (cursorMoveWait <= 0f) {
				this.mainList.SideDecide(SelectorUI.SideDir.Right);
			}

		}
		else if (GamePadControl.GetButtonDown(PAD_BUTTON.LEFT, true) 
			&& !GamePadControl.GetButton(PAD_BUTTON.JUMP | PAD_BUTTON.DASH_BTN, false)
			&& !mainList.isContinueSideInput) {

			if (cursorMoveWait <= 0f) {
				this.mainList.SideDecide(SelectorUI.SideDir.Left);
			}
		}

		else if (GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL, true)) {
			this.CloseMenu();
		}
	}

	void OpenMenu() {
		PlayAndWaitAnime(rootAnimator, "In", "", OpenMenuWait);
	}
	/// <summary>
	/// Runs when "In" has finished; the cursor is re-snapped after control passes to the list.
	/// </summary>
	void OpenMenuWait() {
		SetNextController(this.mainList);
		UpdateCursorPos();
	}

	void CloseMenu() {
		InfoMessage.ClearMessage();
		PlayAndWaitAnime(rootAnimator, "Out", "", CloseWait);
	}

	/// <summary>
	/// Ends only the list's layer; this controller's own layer is ended in the non-Init branch of
	/// OnEnableUI.
	/// </summary>
	void CloseWait() {
		this.mainList.EndControllThisLayer();

	}

	private void mainList_ForcusChangeFunc(SelectorUI selectorUI, SelectableObject selectableObject) {
		UpdateCursorPos();
		cursorMoveWait = cursorMoveWaitMax;
	}

	private void UpdateCursorPos()
	{
		// Places the cursor at the world position of the focused item; this needs the list to be
		// filled, so the first call comes after SetupMainList in Start.
		this.cursor.transform.position = this.mainList[this.mainList.focusIndex].transform.position;
	}

}
