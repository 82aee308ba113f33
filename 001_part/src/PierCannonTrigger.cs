/*
 * Fires the linked generator at the target only on the first entry by a character whose isTrumbo()
 * is true; isShot then ignores every later entry.
 */
using UnityEngine;

public class PierCannonTrigger : GfMonoBehaviour {
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	[SerializeField]
	private PierCannonBallGenerator generator;
	[SerializeField]
	private Transform target;
	
	private bool isShot = false;
	
	void OnTriggerEnter(Collider other)
	{
		if( isShot )
			return;
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		if( cb && cb.isTrumbo() && generator && target )
		{
			generator.Shot(target);
			isShot = true;
		}
	}
}
