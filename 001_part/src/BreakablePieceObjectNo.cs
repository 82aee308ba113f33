/*
 * Debris piece moved by hand rather than by physics: after its delay frames it copies the initial
 * velocities, then each unpaused frame moves by velocity, adds gravity to the vertical speed and
 * adds the angular velocity to its Euler angle, and it is destroyed once CheckWaitTime reports its
 * 2 s timer done.
 */
using UnityEngine;

public class BreakablePieceObjectNo : BreakablePieceObjectBase
{
	Vector3 velocity;
	Vector3 angularVelocity;
	Vector3 angle;
	float deathTimer = 2f;

	// Update is called once per frame
	void Update ()
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			if (--delayFrame < 0)
			{
				actionStep = ACTION_STEP.WAIT;
			}
			break;

		case ACTION_STEP.WAIT:
			velocity = initVelocity;
			angularVelocity = InitAngularVelocity;
			actionStep = ACTION_STEP.EXEC;
			break;

		case ACTION_STEP.EXEC:
			if (GameControl.GetInstance.isGamePause == false)
			{
				float dt = Time.deltaTime;
				transform.position += velocity * dt;
				transform.rotation = Quaternion.Euler(angle);

				velocity = new Vector3(velocity.x, velocity.y + (Physics.gravity.y * dt), velocity.z);
				angle += angularVelocity;
			}
			if (GameControl.CheckWaitTime(ref deathTimer) == true)
			{
				actionStep = ACTION_STEP.END;
			}
			break;
			
		case ACTION_STEP.END:
			Destroy (this.gameObject);
			break;
		}
	}
}
