/*
 * Forwards the animator's root-motion callback from this child object to the effect manager on its
 * parent.
 */
using UnityEngine;

public class AnimatorCallbackConnector : GfMonoBehaviour {

	GameControlEffectManager	manager;

	void Start () {
		manager		= transform.parent.gameObject.GetComponent<GameControlEffectManager>();
	}
	public void OnAnimatorMove()
	{
		if (manager) manager.OnAnimatorMove();
	}
}
