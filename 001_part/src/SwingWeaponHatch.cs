/*
 * Floor reaction that hides floorObject and runs the base reaction only on the first call; later
 * calls return at once.
 */
using UnityEngine;

public class SwingWeaponHatch : ReactionFloor
{
    [SerializeField]
    private GameObject floorObject;
    private bool isSetReaction = false;

    // 床を非表示にするように変更 
    protected override void SetReaction()
    {
        if (isSetReaction)
            return;

        if (floorObject)
            floorObject.SetActive(false);

        base.SetReaction();
        // The flag is set after the base reaction has run.
        isSetReaction = true;
    }
}
