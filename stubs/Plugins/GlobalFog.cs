// Stand-in for Standard Assets' GlobalFog image effect: holds the fog settings, draws nothing.
using UnityEngine;

public class GlobalFog : MonoBehaviour {
	public float globalDensity = 1f;
	public Color globalFogColor = new Color(0.5f, 0.5f, 0.5f);
}
