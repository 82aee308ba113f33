/*
 * Each frame this cannon aims itself so the shot arcs through the target with its apex h above the
 * target. It sets the launch speed and barrel angle from the flight time and turns rootObject to
 * face the target. Start passes the target to the base so it travels with the launch.
 */
using UnityEngine;

public class PlayerCannonTarget : PlayerCannonBase
{
	[SerializeField]
	private GameObject target;
	
	[SerializeField]
	private GameObject rootObject;
	
	[SerializeField]
	private float h=50;
	
	void Start()
	{
		enableZmove = true;
		targetPosObject = target;
	}
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
		
		CalAngle();
	}
	
	private void CalAngle()
	{
		if( ! target )
			return;
		
		Vector3 targetPos = target.transform.position;
		Vector3 myPosition = transform.position;
		targetPos.y = 0;
		myPosition.y = 0;
		float S = (targetPos - myPosition).magnitude;
		
		float yOffset = transform.position.y - target.transform.position.y;
		
		float G = -Physics.gravity.y;
		
	    // Vertical launch speed is √(2G(h−yOffset)), the rise from the cannon to the apex. F is
	    // the rise time plus the fall time √(2h/G) from the apex down to the target.
	    float F = (Mathf.Sqrt(2*G*(h-yOffset)) + Mathf.Sqrt(2*G*h)) / G;
		// Speed combines the horizontal part S/F with the vertical part; H is the elevation
		// atan(vertical/horizontal).
		float V = Mathf.Sqrt(S/F*(S/F)+2*G*(h-yOffset));
		float H = Mathf.Atan(F*Mathf.Sqrt(2*G*(h-yOffset))/S);
		
		initVelocity = V;
		

		
		
		
		
		
		
		Vector3 forward = new Vector3(1,0,0);
		Vector3 direction = targetPos-myPosition;
		direction.Normalize();
		float rot = Vector3.Angle(forward, direction);
		
		// The base fires along local +y, so an elevation of H degrees is a z rotation of H−90. For
		// example, 90 gives 0, straight up.
		targetAngle =  H*Mathf.Rad2Deg-90;
		if( rootObject )
		{
			Vector3 angle = Vector3.zero;
			// Vector3.Angle is unsigned, so the target's z side picks the sign of the yaw.
			if( targetPos.z > myPosition.z )
			{
				angle.y = -rot;
			}else{
				angle.y = rot;
			}
			rootObject.transform.eulerAngles = angle;
		}
	}
}
