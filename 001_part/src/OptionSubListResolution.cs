/*
 * Resolution sub list with a confirm step. Choosing an item previews that size through
 * AspectControl and hands control to a yes/no SystemWindow made in Awake. Decid stores the size on
 * yes, or re-applies the screen through AspectControl on no. When control returns, OnEnableUI sees
 * waitResolutionSelect and closes the list. ResolutionList holds the width and height pairs
 * indexed by focusIndex.
 */
using UnityEngine;


public class OptionSubListResolution : OptionSubList
{
	public const int ResolutionNum = 5;


	[SerializeField]
	Vector2[]ResolutionList;

	[SerializeField]
	Vector3 windowOffset = new Vector3(0.0f, 0.0f, 0.0f);



	SystemWindow	systemWindow;


	/// <summary>
	/// Set when the confirm window takes control; the next OnEnableUI uses it to close the list.
	/// </summary>
	bool waitResolutionSelect = false;

	public ListDisplay menuBase;

	protected void Awake()
	{
		base.Awake();

		var prefab = Resources.Load("Prefabs/GUI/SystemWindow");

		// Needs an OptionController in the scene; the confirm window is parented to it, offset by
		// windowOffset.
		var parentSys = GameObject.FindObjectOfType<OptionController>();
		var obj = GameObject.Instantiate(prefab, parentSys.transform.position + windowOffset, Quaternion.identity) as GameObject;
		systemWindow = obj.GetComponent<SystemWindow>();
		systemWindow.transform.parent = parentSys.transform;
		systemWindow.AddMessage("OPTION_WIN_SIZE_CONFIRM_WAIT");
		systemWindow.Setup(Decid, true, true);



		DecidedFunc += new System.Action<SelectorUI, SelectableObject>(OptionSubListResolution_DecidedFunc);
	}

	void Decid(bool isYes)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;


		// On no, the saved width and height stay as before and the parameterless AspectControl
		// call re-applies the screen after the preview.
		if (isYes == false)
		{
			AspectControl.SetResolutionAndCameraRect();
		}
		else
		{
			systemSaveData.resolutionWidth = (int)ResolutionList[focusIndex].x;
			systemSaveData.resolutionHeight = (int)ResolutionList[focusIndex].y;
			menuBase.SetDisplayLabelIndex(focusIndex);
		}
	}

	void OptionSubListResolution_DecidedFunc(SelectorUI selectorUI, SelectableObject obj)
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		AspectControl.SetResolutionAndCameraRect((int)ResolutionList[focusIndex].x, (int)ResolutionList[focusIndex].y);
		uiMonopoly.SetNextController(systemWindow);
		waitResolutionSelect = true;
		
	}




	public override void OnEnableUI()
	{
		base.OnEnableUI();
		if (waitResolutionSelect)
		{
			waitResolutionSelect = false;
			SetsOpenClose(false, true);
			uiMonopoly.EndControllThisLayer();


		}
	}

	internal void SetDefault()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		systemSaveData.isFullScreen = false;
		systemSaveData.resolutionWidth = 1280;
		systemSaveData.resolutionHeight = 720;
		ForceRefreshCursorPos(0);
		menuBase.SetDisplayLabelIndex(focusIndex);
	}

	/// <summary>
	/// Finds the entry whose integer width and height equal the saved ones, e.g. saved 1280×720
	/// matches an entry (1280, 720); with no match an error is logged and the cursor and label stay
	/// as they were.
	/// </summary>
	internal void ApplySaveValue()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		for (int i = 0; i < ResolutionList.Length; ++i)
		{
			if ((int)ResolutionList[i].x == systemSaveData.resolutionWidth
				&& (int)ResolutionList[i].y == systemSaveData.resolutionHeight)
			{
				ForceRefreshCursorPos(i);
				menuBase.SetDisplayLabelIndex(focusIndex);
				return;
			}

		}
		Debug.Log("Error:Apply Resolution");

	}

}
