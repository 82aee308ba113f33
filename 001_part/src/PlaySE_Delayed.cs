/*
 * Waits until the game is playing, then starts this object's idle AudioSource once and removes
 * itself.
 */
using UnityEngine;

public class PlaySE_Delayed : MonoBehaviour {
	void Update () {
		GameControl gc = GameControl.GetInstance;
		if (gc && gc.isGamePlaying()) {
			AudioSource audioS = GetComponent<AudioSource>();
			if (audioS && !audioS.isPlaying) {
				audioS.Play();
				Destroy(this);
			}
		}
	}
}
