/**
* @file	EventGameOver.cs
* @brief	ゲームオーバー
* @date	2014/3/7
*/
using UnityEngine;


public class EventGameOver : EventBase {
	private void Update() {
		
		ACTION_STEP actionStep = this.actionStep;	//v[ʒu
		switch( actionStep ) {
		case ACTION_STEP.INIT:
			// Kills the main character once and drops back to DUMMY, so it repeats only if INIT is
			// set again.
			GameControl.GetInstance.MainCharacter.Suicide();
			this.actionStep = ACTION_STEP.DUMMY;
			break;
		}
	}
}
