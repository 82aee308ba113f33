/*
 * Sits two levels under a punch seed and forwards HitWater to the first EffectGimmickInterface
 * component on its grandparent. Start needs that grandparent to exist. Sparks are ignored.
 */
using UnityEngine;

public class SeedPunchEvent : GfMonoBehaviour, EffectGimmickInterface
{
	private GameObject parentObject = null;

	// Use this for initialization
	protected void Start()
	{
		parentObject = transform.parent.parent.gameObject;
	}

	public void HitWater( GameObject hitObject )
	{
		if( parentObject ){
			EffectGimmickInterface eBase = parentObject.GetComponent(typeof(EffectGimmickInterface)) as EffectGimmickInterface;
			if( eBase != null ){
				eBase.HitWater(hitObject);
			}
		}
	}
	
	public void HitSpark( GameObject hitObject )
	{
	}
}
