using UnityEngine;

/// <summary>
/// Copies the hinge motor speed into this rigidbody's angular velocity. A hinge among the siblings
/// overrides one found among the parent's siblings.
/// </summary>
public class Spinner : GfMonoBehaviour {

	// Use this for initialization
	void Start () {
		//親の中の回転ジョイントを検索し速度取得
		for(int i = 0;i < transform.parent.parent.childCount;i++)
		{
			HingeJoint hinge = transform.parent.parent.GetChild(i).GetComponent<HingeJoint>();
			if(hinge)
			{
				// The motor targetVelocity (degrees per second) is converted to radians per second for angularVelocity.
				rigidbody.angularVelocity = new Vector3(0,0,hinge.motor.targetVelocity * Mathf.Deg2Rad);
				break;
			}
		}

		//兄弟の中の回転ジョイントを検索し速度取得
		for(int i = 0;i < transform.parent.childCount;i++)
		{
			HingeJoint hinge = transform.parent.GetChild(i).GetComponent<HingeJoint>();
			if(hinge)
			{
				rigidbody.angularVelocity = new Vector3(0,0,hinge.motor.targetVelocity * Mathf.Deg2Rad);
				break;
			}
		}

	
	}
}
