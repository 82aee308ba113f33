/*
 * Makes a breakable wall whose Start, after the base setup, sets the destroy sound name and the
 * noPeanut flag.
 */
using UnityEngine;

/// <summary>
/// ガラスの壁.
/// </summary>
public class GlassWall : ReactionObjectBase {
    private void Start()
    {
        base.Start();
        destroySoundName = "Break_Glass";
        noPeanut = true;
    }
}
