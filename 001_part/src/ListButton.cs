using UnityEngine;

/// <summary>
/// A plain option row that adds nothing beyond the base label.
/// </summary>
public class ListButton : OptionListMenuBase {

	// Use this for initialization
	void Awake () {
		base.Awake();
	}
}
