/**
* @file	EventBase.cs
* @brief	イベント基底
* @date	2014/3/4
*/
using UnityEngine;


public class EventBase : GfMonoBehaviour {
	
	public enum ACTION_STEP : byte {
		DUMMY,
		INIT,
		WAIT,
		END,
		DELETE,
		RESPAWN,
		DESTROY,
	}
	
	protected const float RESPAWN_DISTANCE = 20.0f;
	protected ACTION_STEP actionStep;
	
	public ACTION_STEP ActionStep {
		get {
			return actionStep;
		}
		set {
			actionStep = value;
		}
	}
	
	protected bool CheckRespawn() {
		// True when GetDistance2 to this object exceeds 20 × 20 = 400.
		return ( RESPAWN_DISTANCE * RESPAWN_DISTANCE )< GameControl.GetInstance.MainCharacter.GetDistance2( gameObject );
	}
	
	protected void Awake(){
		// Objects with a trigger collider go on layer 15, and all others, including those with no
		// collider, go on layer 16.
		MainMenu.SetLayer( gameObject, ( collider != null && collider.isTrigger ) ? 15 : 16 );
	}
}
