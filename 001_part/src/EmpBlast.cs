/*
 * A damage collider whose sphere radius grows from startRadius toward endRadius during the early
 * part of its damage time.
 */
using UnityEngine;

public class EmpBlast : DamageColliderBase
{
	private SphereCollider		damageCollider;
	
	[SerializeField]
	private	float				startRadius = 1f;
	[SerializeField]
	private	float				endRadius = 2f;

	private void Start()
	{
		damageCollider = collider as SphereCollider;
		damageCollider.radius = startRadius;
		base.Start();
	}

	private void Update()
	{
		UpdateRadius();
		base.Update();
	}

	private void UpdateRadius()
	{
		// r starts at 0.5 and caps at 1 once time reaches an eighth of damageTime. For example,
		// damageTime 8 and time 0.5 give r 0.75, which makes the radius 1.75 with the default
		// radii.
		float			r = ( time * 4 / damageTime ) + 0.5f;
		r = Mathf.Min( r, 1 );
		float			radius = damageCollider.radius;
		radius = Mathf.Lerp( startRadius, endRadius, r );
		damageCollider.radius = radius;
	}

	public override void Contact( Collider other )
	{
		base.Contact( other );
	}
}
