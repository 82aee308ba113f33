/*
 * A flower that grows when watered and gives out a peanut. HitWater only sets a request. The idleA
 * update turns that request into the HitWater animator trigger, and the update-end callback clears
 * it again. Entering expand plays a sound and an effect, and the expand update spawns the peanut.
 */
using UnityEngine;

public class SeedFlower : GfMonoBehaviour, EffectGimmickInterface
{
	protected AnimatorScript animatorScript;
	private bool hitWaterRequest = false;
	[SerializeField]
	private GameObject expandEfect;
	
	// Use this for initialization
	protected void Start()
	{
		animatorScript = gameObject.GetComponent<AnimatorScript>();
		animatorScript.SetUpdateFunc( "Base.idleA", WaitWater, 0 );
		
		animatorScript.SetStartFunc( "Base.idleB", FlowerHitStart, 0 );
		animatorScript.SetEndFunc( "Base.idleB", FlowerHitEnd, 0 );
		
		animatorScript.SetStartFunc( "Base.expand", Expand, 0 );
		animatorScript.SetUpdateFunc( "Base.expand", ExpandUpdate, 0 );
		animatorScript.AddUpdateEndFunc( AnimatorScritpLast, 0 );
	}
	
	// Update is called once per frame
	protected void Update()
	{
	}
	
	protected void WaitWater()
	{
		if( hitWaterRequest ){
			animatorScript.SetTrigger( "HitWater" );
			hitWaterRequest = false;
		}
	}
	
	public virtual void HitSpark( GameObject hitObject )
	{
	}
	
	protected virtual void Expand()
	{
		SoundControl.PlaySE( "Flower" );
		if( expandEfect ){
			GameObject effect = Instantiate( expandEfect ) as GameObject;
			effect.transform.position = transform.position;
		}
	}
	
	private bool get = false;
	
	/// <summary>
	/// get is never reset, so each flower spawns one peanut, 3 units above itself, once expand
	/// passes 0.2 of its normalized time.
	/// </summary>
	protected virtual void ExpandUpdate()
	{
		if( !get ){
			if( animatorScript.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.2f ){
				Vector3 pos = transform.position;
				pos.y += 3.0f;
				GameControl.GetInstance.CreatePeanut( pos, 1, false, null );
				get = true;
			}
		}
	}
	
	protected virtual void FlowerHitStart()
	{
	}
	
	protected virtual void FlowerHitEnd()
	{
	}
	
	/// <summary>
	/// Clears the water request after each animator update pass, so a request that idleA did not
	/// consume in that pass is dropped.
	/// </summary>
	private void AnimatorScritpLast( AnimatorScript animator )
	{
		hitWaterRequest = false;
	}
	
	public void HitWater( GameObject hitObject )
	{
		hitWaterRequest = true;
	}
}
