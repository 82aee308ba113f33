/*
 * Keeps one static instance: a later Awake destroys its own GameObject. The static calls forward
 * to the child InfoMessageBar and do nothing while no instance exists.
 */
using UnityEngine;

public class InfoMessage : GfMonoBehaviour {

	static InfoMessage instance = null;

	void Awake() {
		if(!instance) {
			instance = this;
			Setup();
		} else {
			Destroy(gameObject);
		}
	}

	void Setup() {
		infoMessageBar = transform.FindChild("InfoMessageBar").GetComponent<InfoMessageBar>();
	}

	void OnDestroy() {
		// Only the registered instance clears the slot.
		if(instance == this) {
			instance = null;
		}
	}

	InfoMessageBar infoMessageBar;

	public static void SetMessage(string msgID, params PAD_BUTTON_INDEX[] keyList) {
		if(instance) {
			instance.infoMessageBar.SetMessage(msgID, keyList);
		}
	}

	public static void ClearMessage() {
		if(instance) {
			instance.infoMessageBar.Clear();
		}
	}

	public static void RefreshMessage() {
		if(instance) {
			instance.infoMessageBar.RefreshMessage();
		}
	}
}
