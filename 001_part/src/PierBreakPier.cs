/*
 * A pier that breaks when a cannon ball reaches it. Pieces are created in Awake. OnTriggerEnter
 * looks for a PierCannonBall on the entering object or any ancestor, and when one is found Update
 * spawns a prefab and activates the destroyed model.
 */
using UnityEngine;

public class PierBreakPier : CollideObjectBase
{
	private	bool	isBreakObject					=false;
	
	void	Awake()
	{
		CreatePieces1st();			// 破片を作成する.
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	protected void	Update()
	{
		base.Update();
			
		if( isBreakObject ) {
			// Update runs this spawn and ActivateDestroyedModel whenever isBreakObject is set.
			MainMenu.CreateInstance( MainMenu.PREFAB.FIELD_MAX,
			                  		transform.position,
			                  		new Quaternion() );
			ActivateDestroyedModel(true, 1, false, null);
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		GameObject obj = other.gameObject;
		
		BoxCollider boxCollider = obj.GetComponent<BoxCollider>();
		if(boxCollider)
		{
			// Done for any entering object that has a BoxCollider, before it is known whether that
			// object is a cannon ball.
			boxCollider.isTrigger = true;
		}
		
        // Climbs the parent chain, so a child collider of a cannon ball also counts; the loop ends
        // at the first match or at the root.
        while(obj != null)
        {
			PierCannonBall pierCannonBall = obj.GetComponent<PierCannonBall>();
			if(pierCannonBall)
			{
    	        isBreakObject	= true;
    	        break;
			}
			
            Transform pTransform = obj.transform.parent;
            if(!pTransform)
                break;
            obj = pTransform.gameObject;
	    }
    }
}
