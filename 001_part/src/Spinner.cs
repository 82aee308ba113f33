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
				// The motor targetVelocity is written into angularVelocity unconverted.
				rigidbody.angularVelocity = new Vector3(0,0,hinge.motor.targetVelocity);
				break;
			}
		}

		//兄弟の中の回転ジョイントを検索し速度取得
		for(int i = 0;i < transform.parent.childCount;i++)
		{
			HingeJoint hinge = transform.parent.GetChild(i).GetComponent<HingeJoint>();
			if(hinge)
			{
				rigidbody.angularVelocity = new Vector3(0,0,hinge.motor.targetVelocity);
				break;
			}
		}

	
	}
}
