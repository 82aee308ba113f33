/*
 * A DamageObject on a piston whose grandparent holds the piston collider. Triggers from the piston
 * collider and from trigger colliders of isTrumbo characters are ignored. When the base check sees
 * such a character's body collider, the piston collider is disabled.
 */
using UnityEngine;

public class PistonDamageObject : DamageObject {
	// Use this for initialization
	void Start () {
		// Needs two parent levels above this object; triggers before Start runs compare against
		// null.
		pistonCollider = transform.parent.parent.gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	private GameObject pistonCollider;
	
	protected override void CheckCollision(GameObject other)
	{
		base.CheckCollision(other);
		
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		if( cb && cb.isTrumboBodyCollider(other.gameObject) )
		{
			pistonCollider.collider.enabled = false;
		}
	}
	
	
	protected void OnTriggerEnter( Collider other )
	{
		if( ! CheckEnableTrigger(other) )
			return;
		
		base.OnTriggerEnter(other);
	}
	protected void OnTriggerStay( Collider other )
	{
		if( ! CheckEnableTrigger(other) )
			return;
		
		base.OnTriggerStay(other);
	}
	
	private bool CheckEnableTrigger( Collider other )
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		if( cb && cb.isTrumbo() && other.isTrigger == true )
			return false;
		if( other.gameObject == pistonCollider )
			return false;
		
		return true;
	}
}
