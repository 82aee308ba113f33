/**
* @file	EventCamera.cs
* @brief	カメライベント
* @date	2014/3/4
*/
using UnityEngine;


public class EventCamera : EventBoxBase {
	public bool isFixed = false;
	
	//C
	// Inspector -----------------------------
	[SerializeField] public bool cutDirControl;
	[SerializeField] public bool cutSmoothSpeedScaleControl = false ;
	[SerializeField] public float smoothTime = 0.5f;
	// --------------------------------------
	//ɂ鍀 ----------------	
	//ɂ鍀 ~----------------	
	
	public bool isOverride {
		get {
			// Reports the public isFixed flag.
			return isFixed;
		}
	}

	/// <summary>
	/// Returns the inspector offset. The controller argument is not read.
	/// </summary>
	public Vector3 GetEventCameraOffset( GameCameraControl controler ) {
		Vector3 offsetVec = Vector3.zero;
		
		offsetVec = offset;
		
		return offsetVec;
	}
}
