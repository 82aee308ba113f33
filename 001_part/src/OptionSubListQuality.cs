/*
 * Quality sub list: choosing an item closes the list, returns control, saves the focus index and
 * applies it as the Unity quality level. Reset and load move the cursor to 0 or the saved index.
 */
using UnityEngine;

public class OptionSubListQuality : OptionSubList
{

	public ListDisplay menuBase;

	protected void Awake()
	{
		base.Awake();
		DecidedFunc += new System.Action<SelectorUI, SelectableObject>(OptionSubListQuality_DecidedFunc);
	}

	/// <summary>
	/// The true argument tells Unity to apply expensive quality changes as well; focusIndex doubles
	/// as the quality level and the row label index.
	/// </summary>
	void OptionSubListQuality_DecidedFunc(SelectorUI selectorUI, SelectableObject obj)
	{
		SetsOpenClose(false, true);
		uiMonopoly.EndControllThisLayer();
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		systemSaveData.qualitySettingsIndex = focusIndex;
		menuBase.SetDisplayLabelIndex(focusIndex);
		QualitySettings.SetQualityLevel(focusIndex,true);
	}

	public override void OnEnableUI()
	{
		base.OnEnableUI();
	}




	/// <summary>
	/// Resets to item 0 and applies level 0 exactly as a choice would.
	/// </summary>
	internal void SetDefault()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		ForceRefreshCursorPos(0);
		systemSaveData.qualitySettingsIndex = focusIndex;
		QualitySettings.SetQualityLevel(focusIndex,true);
		menuBase.SetDisplayLabelIndex(focusIndex);
	}

	internal void ApplySaveValue()
	{
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		// Moves the cursor only; the quality level itself is not applied here.
		ForceRefreshCursorPos(systemSaveData.qualitySettingsIndex);
		menuBase.SetDisplayLabelIndex(focusIndex);
	}
}
