/*
 * Solid block that resets the collision step on landing, dash and roll, so none of them has any
 * lasting effect. Start places it on layer 16 and sets both noPeanut and stoneBlock to true.
 */
using UnityEngine;

public class StoneBlock : ReactionObjectBase
{
    protected override void OnTop()
    {
        collisionStep = COLLISION_STEP.INIT;
    }
    protected override void Dash()
    {
        collisionStep = COLLISION_STEP.INIT;
    }
    protected override void Roll()
    {
        collisionStep = COLLISION_STEP.INIT;
    }

    void Start()
    {
        base.Start();

        MainMenu.SetLayer(this.gameObject, 16);
        noPeanut = stoneBlock = true;
    }
}
