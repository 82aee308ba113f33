/*
 * Breakable object on layer 12 that builds its pieces on Awake; Update turns touch, water and
 * enemy-attack collisions back into INIT, so only the other collision steps activate the destroyed
 * model.
 */
using UnityEngine;

public class BreakableObject : CollideObjectBase
{
	// Use this for initialization
	void Awake ()
	{
		base.Awake ();
		MainMenu.SetLayer(this.gameObject, 12);
		notOnGround = true;
		CreatePieces1st ();
	}

	protected new void Update ()
	{
		base.Update ();
		if (collisionStep == COLLISION_STEP.TOUCH ||
            collisionStep == COLLISION_STEP.TOUCH_ANY ||
            collisionStep == COLLISION_STEP.WATER ||
			collisionStep == COLLISION_STEP.ENEMY_ATTACK)
		{
			collisionStep = COLLISION_STEP.INIT;
		}

		if (collisionStep != COLLISION_STEP.INIT)
		{
			ActivateDestroyedModel (true, 1, false, null);
		}
	}

}
