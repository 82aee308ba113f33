/*
 * Wakes its rigidbody at start so it simulates from the first frame.
 */
using UnityEngine;

public class Crate : ReactionObjectBase {
	
	void Start () {
		base.Start();
		rigidbody.WakeUp();
	}
}
