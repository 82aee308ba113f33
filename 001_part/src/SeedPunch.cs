/*
 * A seed variant whose growth swings a punch. Its Start replaces SeedPlatform's and does not call
 * it, so no audio source is added, and the platform is the collision child with its collider left
 * as found. The DamageObject on the Punch node is armed only while expand plays. idleB only counts
 * PlatformTime down and does not react to landing.
 */
using UnityEngine;

public class SeedPunch : SeedPlatform
{
	private DamageObject damageCollider;
	
	// Use this for initialization
	protected void Start()
	{
		animatorScript = gameObject.GetComponent<AnimatorScript>();
		animatorScript.SetUpdateFunc( "Base.idleA", WaitWater, 0 );
		animatorScript.SetUpdateFunc( "Base.idleB", PlatformTimeWait, 0 );
		animatorScript.SetUpdateFunc( "Base.responce", ResponceUpdate, 0 );
		animatorScript.SetStartFunc( "Base.expand", Expand, 0 );
		animatorScript.SetEndFunc( "Base.expand", ExpandEnd, 0 );
		animatorScript.SetStartFunc( "Base.wilt", Wilt , 0 );
		animatorScript.SetStartFunc( "Base.shake", Shake, 0 );
		
		animatorScript.AddUpdateEndFunc( AnimatorScritpLast, 0 );
		
		GameObject node = transform.FindChild("normal").gameObject;
		playformObject = node.transform.FindChild("collision").gameObject;
		// Follows a fixed child path to the Punch node. Player damage, enemy damage and gimmick
		// switching all start off.
		damageCollider = node.transform.FindChild("SeedRoot").FindChild("Stem01").FindChild("Stem02").FindChild("Stem03").FindChild("Stem04").FindChild("Stem05").FindChild("Stem06").FindChild("Stem07").FindChild("Punch").gameObject.GetComponent<DamageObject>();;
		playformCollider = playformObject.GetComponent<BoxCollider>();
		damageCollider.enablePlayerDamage = false;
		damageCollider.enableEnemyDamage = false;
		damageCollider.eneableGimmikcSwitch = false;

		ResetPlatformTimeWait();
	}
	
	protected override void PlatformTimeWait()
	{
		UpdatePlatformTime();
	}
	
	protected override void Expand()
	{
		SoundControl.PlaySE( "P_Plant_Grow" );
		if( expandEfect ){
			Instantiate(expandEfect, transform.position, transform.rotation);
		}
		damageCollider.enablePlayerDamage = true;
		damageCollider.enableEnemyDamage = true;
		damageCollider.eneableGimmikcSwitch = true;
	}

	protected void ExpandEnd()
	{
		damageCollider.enablePlayerDamage = false;
		damageCollider.enableEnemyDamage = false;
		damageCollider.eneableGimmikcSwitch = false;
	}
	
	/// <summary>
	/// Unlike the base Wilt, this one leaves the collider untouched. It only resets the time and
	/// plays the shrink sound.
	/// </summary>
	protected override void Wilt()
	{
		ResetPlatformTimeWait();
		SoundControl.PlaySE( "P_Plant_Shrink" );
	}

	/// <summary>
	/// Start hook for the shake state, which plays Before_Shrink.
	/// </summary>
	protected void Shake()
	{
		SoundControl.PlaySE( "Before_Shrink" );
	}

}
