/*
 * A breakable cube that sets its through flags for butt stomp, rolling and uppercut and, when
 * broken, can spawn a successor cube in its place.
 */
using UnityEngine;

public class ScrapCube : ReactionObjectBase {

	[SerializeField]
	private GameObject createObject;
	
	void Start () {
		base.Start ();
		SetThroughFlag(THROUGH_FLAG.BUTT_STOMP,true);
		SetThroughFlag(THROUGH_FLAG.ROLLING,true);
		SetThroughFlag(THROUGH_FLAG.UPPERCUT,true);
	}

	protected override void BreakCallBack () {
		// A successor is spawned only if createObject itself carries ScrapCube. The copy takes
		// this cube's name without the Clone suffix, along with its parent, pose, velocity and
		// auto-delete time.
		if(!createObject) {
			return;
		}

		ScrapCube cube = createObject.GetComponent<ScrapCube>();

		if(!cube) {
			return;
		}

		GameObject newObj = Instantiate(createObject) as GameObject;
		newObj.name = createObject.name;
		newObj.transform.parent = transform.parent;
		newObj.transform.position = transform.position;
		newObj.transform.rotation = transform.rotation;
		newObj.rigidbody.velocity = this.rigidbody.velocity;
		newObj.GetComponent<ReactionObjectBase> ().breakAutoDeleteTime = breakAutoDeleteTime;
	}
}
