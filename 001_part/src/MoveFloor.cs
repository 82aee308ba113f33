/*
 * Keeps the kinematic proxy collider made by LandCollider matched to its source transform each
 * physics step.
 */
using UnityEngine;

public class MoveFloor : GfMonoBehaviour {

    private Transform parent;

    public void SetRoot( Transform parent)
    {
        this.parent = parent;
    }

    void FixedUpdate()
    {
        if (rigidbody && parent) {
            // The body is moved with MovePosition and MoveRotation rather than by setting the
            // transform; nothing happens until SetRoot has been called.
            rigidbody.MovePosition(parent.position);
            rigidbody.MoveRotation(parent.rotation);
        }
    }

}
