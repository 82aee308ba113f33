/*
 * A breakable doughnut piece. Breaking one piece tells its parent tower to loosen every doughnut
 * under it, and each loosened piece then breaks itself after a random delay.
 */
using UnityEngine;

/// <summary>
/// ドーナツ
/// </summary>
public class Doughnut : ReactionObjectBase
{
	private	bool			setTowerBreak	= false;
	private DoughnutTower	rootObject;
	private	float			breakTime;

	protected void Start()
	{
		base.Start();
	
		Transform parent = transform.parent;
		if( parent ){ rootObject = parent.gameObject.GetComponent<DoughnutTower>(); }

		// The integer overload of Random.Range excludes its maximum, so the delay is 3 or 4
		// seconds.
		breakTime    = Random.Range( 3, 5 );
	}
	
	protected void Update()
	{
		base.Update();

		if( setTowerBreak )
		{
			breakTime -= Time.deltaTime;
			// Calling the base break directly skips this class's override, so a timed break does
			// not notify the tower again.
			if( breakTime <= 0.0f ){ base.SetBreak(); }
		}
	}

    public override bool SetBreak()
    {
    	if( rootObject )
    	{
    		rootObject.SetTowerBreak();
    		collisionStep = COLLISION_STEP.INIT;
    	}
    	base.SetBreak();
    	return false;
    }

	public void SetTowerBreak( GameObject parent )
	{
		rigidbody.constraints = RigidbodyConstraints.None;
		Vector3 velocity = GetPieceVelocity( parent );
		// The piece is pushed opposite to the vector from GetPieceVelocity, and the same vector is
		// reused as its spin.
		rigidbody.velocity = -velocity;
		rigidbody.angularVelocity = velocity;
		setTowerBreak = true;
	}
}
