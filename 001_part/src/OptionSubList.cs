/*
 * Option sub list that chooses the single-line or multi-line item prefab, then adds the item
 * through the base AddMenu.
 */
using UnityEngine;


public class OptionSubList : SbuListController
{

	public SubListMenu AddMenu(string label, bool isMultiLine)
	{
		UnityEngine.Object obj = null;
		if (isMultiLine)
		{
			obj = Resources.Load("Prefabs/GUI/Option/SubListMenuMulti");
		}
		else
		{
			obj = Resources.Load("Prefabs/GUI/Option/SubListMenuSingle");
		}
		SubListMenu menu = base.AddMenu(label, obj);
		return menu;
	}
}
