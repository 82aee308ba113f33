/*
 * Physics-driven debris piece. Update steps it from INIT (counting down delayFrame) to IGNORE
 * (adding a rigidbody with mass 0.1 if needed), WAIT (enabling collisions and applying the initial
 * velocities) and EXEC, and it is destroyed in END once it falls below y = -300 or leaves view.
 */
using UnityEngine;

public class BreakablePieceObject : BreakablePieceObjectBase
{
	const int PIECE_MAX = 200;
	const float FALL_VELOCITY_X = 20f;
	const float FALL_VELOCITY_Y = 5f;
	const float FALL_VELOCITY_Z = 20f;
    static BreakablePieceObject[] collisionList = new BreakablePieceObject[PIECE_MAX];
	static int collisionListIndex = 0;
	int collisionId;
	bool fallForce;

    public bool enableFallForce { get; set; }

	void SetFallForce ()
	{
		rigidbody.velocity = new Vector3(Random.Range(-FALL_VELOCITY_X, FALL_VELOCITY_X), Random.Range(0f, FALL_VELOCITY_Y), Random.Range(-FALL_VELOCITY_Z, FALL_VELOCITY_Z));
	}

	void OnCollisionEnter(Collision other)
	{
		// Only the first collision scatters the piece, and only while enableFallForce is set, with
		// a random velocity of up to ±20 on x and z and 0 to 5 upward.
		if (fallForce == false && enableFallForce == true)
		{
			SetFallForce ();
			fallForce = true;
		}
	}

	void CreateCollision ()
	{
		rigidbody.isKinematic = false;
		rigidbody.useGravity = rigidbody.detectCollisions = true;
		if (collider)
		{
			collider.enabled = true;
		}

		// Slots in the static 200-entry list are reused in turn: the 201st piece takes slot 0 and
		// sets its previous holder to END, so at most 200 colliding pieces live at once.
		int collisionID = collisionListIndex++;
		collisionId = collisionID;
		if (collisionList [collisionID])
		{
			collisionList [collisionID].actionStep = ACTION_STEP.END;
		}
		collisionList [collisionID] = this;

		if (PIECE_MAX <= collisionListIndex)
		{
			collisionListIndex = 0;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			if (--delayFrame < 0)
			{
                actionStep = ACTION_STEP.IGNORE;
			}
			break;

        case ACTION_STEP.IGNORE:
            if (!rigidbody)
            {
                gameObject.AddComponent<Rigidbody>();
                rigidbody.useGravity = false;
            }
            rigidbody.mass = 0.1f;
            actionStep = ACTION_STEP.WAIT;
            break;

		case ACTION_STEP.WAIT:
			CreateCollision ();
			rigidbody.velocity = initVelocity;
			rigidbody.angularVelocity = initAngularVelocity;
			rigidbody.useGravity = true;
			actionStep = ACTION_STEP.EXEC;
			break;
			
		case ACTION_STEP.EXEC:
			if (transform.position.y < -300)
			{
				actionStep = ACTION_STEP.END;
			}
			break;

		case ACTION_STEP.END:
			collisionList [collisionId] = null;
			Destroy (this.gameObject);
			break;
		}
	}

	void OnBecameInvisible ()
	{
		if (actionStep == ACTION_STEP.EXEC)
		{
			actionStep = ACTION_STEP.END;
		}
	}
}
