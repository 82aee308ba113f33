/*
 * Overrides the icicle respawn to create a falling-fire prefab instead. The new object uses the
 * stored position and rotation, goes under the same parent, and copies this object's fall time.
 */
using UnityEngine;

public class FallingFireR : IcicleR // つらら
{
	protected override void CreateNewIcicleR()
	{
		Object			res = Resources.Load( "Prefabs/Field/Gimmick/B_FallingFireR" );
		GameObject		newGimmick = Instantiate( res, defaultPos, defaultRot ) as GameObject;
		newGimmick.transform.parent = transform.parent;
		
		newGimmick.GetComponent<IcicleR>().fallTimeMax = fallTimeMax;
	}
}
