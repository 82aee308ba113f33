/*
 * Forwards trigger and collision contacts to the player's collide check, but only while a game
 * control instance is present.
 */
using UnityEngine;

public class CollideToPlayer : MonoBehaviour {
	void OnTriggerEnter(Collider other){
		if(GameControl.GetInstance){
			// Trigger contacts carry no Collision data, so null is passed in its place.
			GameControl.GetInstance.Player.CheckCollideObject(other, null);
		}		
	}
	void OnCollisionEnter(Collision other){
        if (GameControl.GetInstance)
        {
            GameControl.GetInstance.Player.CheckCollideObject(other.collider, other);
        }
	}
}
