/*
 * Keeps the listed objects' physics off until any collider enters this trigger, then turns it on
 * and destroys itself so it fires only once.
 */
using UnityEngine;

/// <summary>
/// 
/// placeholderのPhysicsを起動させるクラス
/// 
/// </summary>
public class PhysicsControl : MonoBehaviour {

	public GameObject[] objs;

	void SetActiveChildren ( bool flg ) {

		for (int i = 0; i < objs.Length; ++i) {
	
			GameObject obj = objs [i];

			Rigidbody rb = obj.rigidbody;
			if (rb) {
				rb.isKinematic = !(flg);
				rb.detectCollisions = flg;
			}

			// This includes colliders on the object itself.
			Collider[] colliders = obj.GetComponentsInChildren<Collider> ();
			foreach (Collider col in colliders) {
				col.enabled = flg;
			}
		}
	}

	void Awake () {
		SetActiveChildren (false);
	}

	void OnTriggerEnter (Collider other) {
		SetActiveChildren (true);

		Destroy (this.gameObject);
	}
}
