/**
* @file	EventBoxBase.cs
* @brief	EventBaseEƂȂN饹
* @date	2013/3/11
*/
using UnityEngine;

public class EventBoxBase : GfMonoBehaviour {
	
	//C
	// Inspector -----------------------------
	[SerializeField] protected Vector3 offset = new Vector3(0.0f, 0.0f, 0.0f);
	// ---------------------------------------
	private void Awake() {
		// Event boxes are put on layer 15 and their mesh is hidden, so only the volume matters
		// during play.
		gameObject.layer = 15;
		
		MeshRenderer renderer = GetComponent<MeshRenderer>();
		if( renderer ) {
			renderer.enabled = false;
		}
	}
}
