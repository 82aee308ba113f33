/*
 * Reaction object that puts out its FireController's fire when broken or squashed; squashing also
 * clears the break effect.
 */
using UnityEngine;

public class BurnReactionObjectBase : ReactionObjectBase {

    FireController fireController;

    void Start()
    {
        base.Start();
        fireController = GetComponent<FireController>();
    }

    protected override void BreakCallBack()
    {
        fireController.PutOutFire();
    }

    protected override void SquashCallBack()
    {
        breakEffect = null;
        fireController.PutOutFire();
    }
}
