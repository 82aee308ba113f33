/*
 * Scrolls its children endlessly along x. Start measures the children's mesh bounds, clones the
 * children into repeatNum containers spaced one width apart, and moves the originals into the
 * first container. Update slides all containers together and jumps back by one width once they
 * have moved a full width.
 */
using UnityEngine;

public class ScrollObject : GfMonoBehaviour {

	[SerializeField]
	private int repeatNum = 2;
	[SerializeField]
	private float speed = 1.5f;

	private GameObject[] loopObject;
	[SerializeField]
	private float widthOffset = 0.0f;
	//Rendererエリア
	private Bounds maxBouns = new Bounds(Vector3.zero ,Vector3.zero);
	private Vector3 moveOffset = Vector3.zero;

	private float bounsWidth{
		get{
			// Width of one tile: the x size of the combined bounds plus widthOffset. With no
			// MeshFilter children it is just widthOffset.
			return maxBouns.size.x + widthOffset;
		}
	}
	// Use this for initialization
	void Start () {

		loopObject = new GameObject[repeatNum];

		//子の大きさをもとめる
		bool hasBounds = false;
		for(int i =0 ;i<transform.childCount;i++) {
			Transform tran = transform.GetChild(i);
			MeshFilter filter = tran.gameObject.GetComponent<MeshFilter>();

			if(filter) {
				Bounds meshBounds = filter.mesh.bounds;

				// Scales the mesh bounds by the child's localScale and shifts them by its world
				// position. Rotation is not applied.
				Vector3 scaledCenter = new Vector3(meshBounds.center.x * tran.localScale.x,meshBounds.center.y* tran.localScale.y , meshBounds.center.z* tran.localScale.z);
				Vector3 scaledEx = new Vector3(meshBounds.extents.x * tran.localScale.x,meshBounds.extents.y* tran.localScale.y , meshBounds.extents.z* tran.localScale.z);
				meshBounds.center = scaledCenter;
				meshBounds.extents = scaledEx;
				meshBounds.center += tran.transform.position;

				if(hasBounds) {
					maxBouns.Encapsulate(meshBounds);
				} else {
					maxBouns = meshBounds;
					hasBounds = true;
				}
			}
		}

		for(int i = 0 ; i< repeatNum ; i++ ) {
			loopObject[i] = new GameObject("loopObject"+i);
		}

		//複製
		Vector3 oddOddOffset = Vector3.zero;
		oddOddOffset.x = bounsWidth;
		oddOddOffset.y = 0;
		oddOddOffset.z = 0;
		// Rotates the one-width step by this object's rotation, so clone i sits i widths along the
		// object's own x axis.
		oddOddOffset = transform.rotation * oddOddOffset;

		for(int i = 1 ; i < repeatNum ; i++) {
			for(int j =0 ; j< transform.childCount ;j++) {
				Transform tran = transform.GetChild(j);
				GameObject clone = (GameObject)Instantiate(tran.gameObject);
				clone.transform.parent = loopObject[i].transform; 
				clone.gameObject.transform.position = tran.transform.position + oddOddOffset * i;
				clone.gameObject.transform.rotation = tran.transform.rotation;
			}
		}
		//加工

		while(transform.childCount > 0) {
			// Always takes child 0, because reparenting removes it from this object. This step
			// needs repeatNum of at least 1 when there are children.
			Transform tran = transform.GetChild(0);
			tran.parent = loopObject[0].transform;
		}

		for(int i = 0 ; i <repeatNum ; i++) {
			loopObject[i].transform.parent = transform;
			loopObject[i].transform.position = Vector3.zero;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The wrap check runs before the step. With width 10, an offset of -9.9 and a step of 0.2
		// first reach -10.1, then become -0.1 and -0.3 on the next frame.
		if (-bounsWidth >= moveOffset.x) {
			moveOffset.x += bounsWidth;
		}

		moveOffset.x -= speed * AnimeBase.TimeDeltaFrame;

		for(int i =0 ;i <repeatNum;i++) {
			loopObject[i].transform.position = moveOffset;
		}
	}
}
