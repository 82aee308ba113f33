/*
 * Freezes an enclosed object inside a breakable ice block. Start disables its collider and makes
 * its rigidbody kinematic. BreakCallBack restores physics, wakes the body and squashes it if it is
 * a reaction object itself.
 */
using UnityEngine;

public class IcedCar : ReactionObjectBase
{
	[SerializeField] GameObject includeObject;
	
	protected void Start ()
	{
		base.Start();
		
        // Nothing is frozen unless both this block and the included object have colliders.
        if ( includeObject && includeObject.collider && collider ) {
            includeObject.collider.enabled = false;
            if ( includeObject.rigidbody )
                includeObject.rigidbody.isKinematic = true;
        }
	}
	
	protected override void BreakCallBack()
	{
		//デフォルトの同じデフォルトの設定
		if(!includeObject)
		{
			return;
		}
		if(includeObject.collider)
		{
			includeObject.collider.enabled = true;
		}
		if(includeObject.rigidbody)
		{
			includeObject.rigidbody.isKinematic = false;
			includeObject.rigidbody.WakeUp();
		}

		ReactionObjectBase component = includeObject.GetComponent<ReactionObjectBase>();
		if(component)
		{
			component.SetSquash();
		}
	}
}
