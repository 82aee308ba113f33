/*
 * Sets up moving-floor collision. When isMoveFloor is set, this object's rigidbody becomes
 * kinematic and a separate proxy object called copyMoveFloor is created on layer 16, under a
 * shared MoveFloorRoot. The proxy carries a box collider copied from this one, plus a MoveFloor
 * component that follows this transform, and the original box collider is turned off. In every
 * other case the component disables itself.
 */
using UnityEngine;

public class LandCollider : GfMonoBehaviour
{
    private GameObject copyMoveFloor;

    [SerializeField] private bool isMoveFloor;

	public LandCollider ()	{	}


    void Awake()
    {
        if (isMoveFloor) {
            // A rigidbody is added if absent, since the following lines set kinematic and gravity
            // on it.
            if (!rigidbody) { gameObject.AddComponent<Rigidbody>(); }
            BoxCollider boxCollider = GetComponent<BoxCollider>();
            // A box collider that is already off means there is no floor to copy, so the component
            // only disables itself.
            if (boxCollider && ! boxCollider.enabled) {
               enabled = false; 
            } else {
                rigidbody.isKinematic = true;
                rigidbody.useGravity = false;

                
                // All proxies share one root found by name, which is created the first time it is
                // missing.
                GameObject moveFloorRoot = GameObject.Find("MoveFloorRoot");
            
            	if (!moveFloorRoot) {
                    moveFloorRoot = new GameObject("MoveFloorRoot");
            	}
     
                copyMoveFloor = new GameObject("copyMoveFloor");
                copyMoveFloor.layer = 16;
                copyMoveFloor.transform.position = transform.position;
                copyMoveFloor.transform.rotation = transform.rotation;
                copyMoveFloor.transform.parent = moveFloorRoot.transform;
                BoxCollider copyBoxCollider = copyMoveFloor.AddComponent<BoxCollider>();
                Rigidbody copyRigidbody = copyMoveFloor.AddComponent<Rigidbody>();
                MoveFloor moveFloor = copyMoveFloor.AddComponent<MoveFloor>();
                moveFloor.SetRoot(transform);
                copyRigidbody.isKinematic = true;
                copyRigidbody.useGravity = false;
                // The proxy does not take this object's scale, so the collider's center and size
                // are multiplied by localScale instead; for example, size (2,1,1) at scale (3,1,1)
                // gives a proxy size of (6,1,1).
                copyBoxCollider.center = Vector3.Scale(boxCollider.center, transform.localScale);
				Vector3 scale = Vector3.one;
				scale.x = boxCollider.size.x * transform.localScale.x;
				scale.y = boxCollider.size.y * transform.localScale.y;
				scale.z = boxCollider.size.z * transform.localScale.z;
                copyBoxCollider.size = scale;
                // Turning the original collider off leaves the proxy as the only floor collider.
                boxCollider.enabled = false;
            }
        }
        else {
            enabled = false;
        }

    }
}
