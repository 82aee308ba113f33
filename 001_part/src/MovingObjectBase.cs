/*
 * Base for objects that move until they hit something breakable.
 */
using UnityEngine;

public class MovingObjectBase : GfMonoBehaviour
{
    #region	Private Members
    protected ACTION_STEP actionStep					= ACTION_STEP.RUN;

    protected enum ACTION_STEP : byte {
		RUN = 0,
		HIT_INIT,
		HIT_WAIT,
		END
	}
    #endregion	// Private Members.

	private void OnCollisionEnter(Collision other)
	{
		// Only the first hit on an object that has a BreakableObject component, while still in
		// RUN, moves the step to HIT_INIT; no later step is advanced in this class.
		if(actionStep == ACTION_STEP.RUN) {
			if(other.transform.GetComponent<BreakableObject>()) {
				actionStep	= ACTION_STEP.HIT_INIT;
			}
		}
	}
}
