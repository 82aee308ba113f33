using UnityEngine;

public class GravityControl : MonoBehaviour {

	[SerializeField]
	private float GRAVITY_RATE = 0.5f;

	void OnTriggerEnter(Collider other){

		// Only the player's body changes the gravity, not its attack colliders or other objects.
		if (other != GameControl.GetInstance.Player.CurrentCollider) return;

		float changeGravity = -1f * 9.8f * GRAVITY_RATE;
		// The ratio uses the old Physics.gravity, so this must stay above the assignment below.
		CharacterBase.GravityRate = Mathf.Sqrt (changeGravity / Physics.gravity.y);

		Physics.gravity = new Vector3 (0f,  changeGravity, 0f);

	}

	void OnTriggerExit(Collider other){

		if (other != GameControl.GetInstance.Player.CurrentCollider) return;

		CharacterBase.GravityRate = 1f;

		Physics.gravity = new Vector3 (0f, -1f * 9.8f * 4f, 0f);

	}


}
