/*
 * Shows movieTexture on this object's material and plays it looping from Start.
 */
using UnityEngine;

public class MoviePlay : GfMonoBehaviour {
	[SerializeField] private MovieTexture movieTexture;

	// Use this for initialization
	void Start () {
		renderer.material.mainTexture = movieTexture;
		movieTexture.Play ();
		movieTexture.loop = true;
	}
}
