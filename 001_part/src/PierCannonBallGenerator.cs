/*
 * Fires a copy of the cannonBall prefab at a fixed speed so that it lands on a target point. Shot
 * takes the horizontal distance and signed yaw from both positions with height removed. It then
 * solves the projectile equation for the launch angle and picks the higher or lower arc. Finally
 * it gives that velocity to every child Rigidbody of the copy and destroys the copy after the
 * expected flight time plus a delay.
 */
using UnityEngine;

public class PierCannonBallGenerator : CollideObjectBase {
	[SerializeField]
	private GameObject cannonBall;
	
	[SerializeField]
	private float initVelocity = 100.0f;
	
	[SerializeField]
	private float deleteMilliSecond = 500.0f;
	
	[SerializeField]
	private bool useBigAngle = true;
	
	public void Shot(Transform target)
	{
		if( ! cannonBall )
			return;
		
		Vector3 forward = new Vector3(1,0,0);
		Vector3 other = target.position;
		Vector3 self = transform.position;
		other.y = 0;
		self.y = 0;
		
		Vector3 direction = other-self;
		float rot = Vector3.Angle(forward, direction);
		Vector3 Force = Vector3.Cross(Vector3.Normalize(forward), Vector3.Normalize(direction));
		// Vector3.Angle is unsigned (0 to 180), so the sign of the cross product's y picks the
		// side and gives a signed yaw.
		if( Force.y < 0 )
			rot *= -1.0f;
		
		float x   =  (direction).magnitude;
		float y = target.position.y - transform.position.y;
		float g   =  Physics.gravity.y;
		float v   =  initVelocity; // 射出速度
		
		// From y = x·tanθ + g·x²/(2v²)·(1+tan²θ), dividing by tmpA gives tan²θ + tmpB·tanθ + tmpC
		// = 0.
		float tmpA = (g * x * x) / (2 * v * v);
		
		float tmpB = x / tmpA;;
		
		float tmpC = -(y / tmpA) + 1.0f;
		
		// tmpD is a quarter of the discriminant, and the roots are -tmpB/2 ± √tmpD. A negative
		// value means no angle reaches the target at this speed.
		float tmpD = tmpB * tmpB / 4.0f - tmpC;
		
		
		if( tmpD < 0 )	// tmpDは0以上になること
			return;
		
		float rad1 = Mathf.Sqrt(tmpD) - tmpB /2.0f;
		float rad2 = - Mathf.Sqrt(tmpD) - tmpB /2.0f;
		float ang1 = Mathf.Atan( rad1 );
		float ang2 = Mathf.Atan( rad2 );
		
		float ShotAngle = 0;
		if( useBigAngle )
		{
			ShotAngle = ang1>ang2 ? ang1 : ang2; //	２種類の解を放物線の頂点が高いほうにする
		}else{
			ShotAngle = ang1<ang2 ? ang1 : ang2; //	２種類の解を放物線の頂点が低いほうにする
		}
		
		// 生成と初速度を代入
		GameObject bullet = (GameObject)Instantiate(cannonBall, transform.position, Quaternion.identity);
		bullet.SetActive(true);
        Vector3 force = new Vector3(initVelocity,0,0);
		force = Quaternion.Euler(0f, 0f, ShotAngle*Mathf.Rad2Deg ) * force;
		force = Quaternion.Euler(0f, rot, 0f ) * force;
		
		// Flight time is the horizontal distance divided by the horizontal speed v·cosθ;
		// deleteMilliSecond is converted to seconds.
		float shotTime = x / (initVelocity * Mathf.Cos(ShotAngle));
		Destroy(bullet, shotTime + deleteMilliSecond/1000.0f);
		// Velocity goes to the child Rigidbodies; any Rigidbody on the root object itself is not
		// set.
		for( int i=0; i<bullet.transform.childCount; ++i )
		{
			Transform child = bullet.transform.GetChild(i);
			Rigidbody mr = child.gameObject.GetComponent<Rigidbody>();
			if( mr )
			{
				mr.velocity = force;
			}
		}
	}
}
