/*
 * At start, sets the rigidbody's velocity, if there is one, to initVelocity plus a random offset.
 * Each axis of the offset is drawn between its min and max.
 */
using UnityEngine;

public class ForceInitializer : GfMonoBehaviour
{
	public Vector3	initVelocity;
	public Vector3	randomVelocityMax;
	public Vector3	randomVelocityMin;

	private void Start()
	{
		if( rigidbody )
		{
			Vector3	random = new Vector3( Random.Range( randomVelocityMin.x, randomVelocityMax.x ),
										  Random.Range( randomVelocityMin.y, randomVelocityMax.y ),
										  Random.Range( randomVelocityMin.z, randomVelocityMax.z ) );
			
			rigidbody.velocity = initVelocity + random;
		}
	}
}
