using UnityEngine;

/// <summary>
/// オプションメニューのキーコンフィグ項目.
/// </summary>
public class OptionKeyInputMenu : SubListMenu {

	/// <summary>
	/// A config entry that adds nothing beyond SubListMenu.
	/// </summary>
	public OptionKeyInputMenu () {
	}

	
}
