/*
 * Action button that only an uppercut presses: CheckBreakStep accepts UPPERCUT alone, GetBrakState
 * reports it, and landing on top does nothing.
 */
using UnityEngine;

public class UppercutButton : ActionButtonBase
{
    protected void Start()
    {
        base.Start();
        // Set after base.Start so it replaces any animation name the base assigns.
        this.animationName = "Take 001";
    }

    protected override void OnTopEnterState(GameObject gameObject){}
    protected override bool CheckBreakStep(COLLISION_STEP step)
    {
        if (step == COLLISION_STEP.UPPERCUT)
        {
            return true;
        }
        return false;
    }

    protected override COLLISION_STEP GetBrakState()
    {
        return COLLISION_STEP.UPPERCUT;
    }
}
