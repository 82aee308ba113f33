/**
* @file	EventStageClear.cs
* @brief	ステージクリアー
* @date	2013/11/11
*/
using UnityEngine;

public class EventStageClear : EventBase {
	private void Update() {
		
		ACTION_STEP actionStep = this.actionStep;	//v[ʒu
		switch( actionStep ) {
			case ACTION_STEP.INIT:
				// Reports the clear and freezes the player's commands. The object then destroys
				// itself, so this fires once.
				GameControl.GetInstance.SetStageClear(false, string.Empty);
				GameControl.GetInstance.Player.SetFreezeCommand();
				Destroy( gameObject );
				break;
		}
	}
}
