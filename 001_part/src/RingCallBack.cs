/*
 * A trigger collider under a Ring that reports player contact, together with its isCenter flag, to
 * the Ring on its parent.
 */
using UnityEngine;

public class RingCallBack : GfMonoBehaviour
{
	[SerializeField]
	private bool isCenter = false;
	
	private Ring ring;
	
	private void Start()
	{
		ring = transform.parent.GetComponent<Ring>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if( other.gameObject == GameControl.GetInstance.Player.gameObject ){
			ring.CollideRing( isCenter );
		}
	}
}
