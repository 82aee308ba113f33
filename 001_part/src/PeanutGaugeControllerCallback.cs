/*
 * Forwards CallContinueCountUpAction to countUpAction subscribers; with no subscribers nothing
 * happens.
 */
using UnityEngine;

public class PeanutGaugeControllerCallback : GfMonoBehaviour {
	public event System.Action countUpAction;

	private void CallContinueCountUpAction() {
		if (this.countUpAction != null) {
			this.countUpAction();
		}
	}
}
