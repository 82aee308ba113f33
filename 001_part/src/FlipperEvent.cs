/*
 * Passes player contact to the Flippers component looked up from this object's hierarchy. A
 * half-second cooldown keeps a held contact from firing every frame. It also records the z
 * rotation at the end of each frame.
 */
using UnityEngine;

public class FlipperEvent : SpringObjectBase
{
	private float		delayTime	= 0.0f;
	public  float		oldRotationZ;
	
	private Flippers	flipper;

	protected void Start()
	{
		base.Start();
		
		Transform parent = transform.Find("../../");
		if( parent ){ flipper = parent.gameObject.GetComponent<Flippers>(); }
	}

	protected void Update()
	{
		base.Update();
		
		delayTime -= Time.deltaTime;
		delayTime = Mathf.Max( delayTime, 0.0f );
	}
	
	private void LateUpdate()
	{
		oldRotationZ = transform.rotation.eulerAngles.z;
	}

	protected void OnCollisionEnter( Collision collision )
	{
		SetFlipEvent( collision );
	}

	protected void OnCollisionStay( Collision collision )
	{
		SetFlipEvent( collision );
	}

	void SetFlipEvent( Collision collision )
	{
		// Update lowers delayTime and clamps it at zero, so contacts are ignored for 0.5 seconds
		// after each forwarded hit.
		if( delayTime > 0.0f ){ return; } // ディレイタイムが0.0f以下の場合、アクションしない
		
		// Only the current player object sets off the flipper.
		if( GameControl.GetInstance.Player.gameObject == collision.gameObject )
		{
			if( flipper )
			{
				CharacterBase player = collision.gameObject.GetComponent<CharacterBase>();
				
				if( player )
				{
					flipper.CollidePlayer( player );
					delayTime = 0.5f;
				}
			}
		}
	}
}
