/*
 * A breakable basket that, when broken, spawns each listed prefab at its offset from the basket
 * and launches it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrapBasket : ReactionObjectBase{

	[System.Serializable]
	private class InObjectData {
		public Object inObject;
		public Vector3 posOffset = Vector3.zero;
	}
	[SerializeField]
	private List<InObjectData> inPrefabList;
	[SerializeField]
	private Vector3 initVelocityMax = Vector3.zero;
	[SerializeField]
	private Vector3 initVelocityMin = Vector3.zero;

	protected void Update() {
		base.Update ();
	}

	protected override void BreakCallBack () {
		foreach(InObjectData data in inPrefabList) {
			if(data.inObject) {
				GameObject obj = Instantiate(data.inObject) as GameObject;
				Vector3 pos = transform.position;
				pos += data.posOffset;
				obj.transform.position = pos;
				// Each axis is drawn separately between the min and max vectors. With min (-1,5,0)
				// and max (1,8,0), x falls in -1..1, y in 5..8, and z is 0.
				Vector3 initVelocity = new Vector3(Random.Range(initVelocityMin.x, initVelocityMax.x),
				                                   Random.Range(initVelocityMin.y, initVelocityMax.y),
				                                   Random.Range(initVelocityMin.z, initVelocityMax.z));

				EnemyBase eBase = obj.GetComponent<EnemyBase>();

				// Spawned enemies get the appear jump instead of the random velocity. Other
				// objects move only if they have a rigidbody.
				if(eBase) {
					eBase.SetAppearJump(new Vector3(2.0f, 20.0f));
				}
				else if(obj.rigidbody) {
					obj.rigidbody.velocity = initVelocity;
				}
			}
		}
	}



}
