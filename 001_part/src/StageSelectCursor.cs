/*
 * Stage select cursor whose Start only calls UICursor's Start.
 */
using UnityEngine;

public class StageSelectCursor : UICursor
{
	new protected void Start()
	{
		base.Start();
	}

	void CursorMoveStartEvent(){
	}
}
