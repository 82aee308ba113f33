/*
 * Configures a missile through S_MissileBase with cached explosion and jet prefabs. It then clears
 * the Z position freeze so the missile can move in depth.
 */
using UnityEngine;

public class S25_RapidMissile : S_MissileBase
{
	public  static Object fireObject;
	public  static Object jetObject;

	//========================================
	// ミサイル初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Missile_Explosion");
		}
		if(!jetObject) {
			jetObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Missile");
		}
		
		return Resources.Load("Prefabs/Enemy/S25_RapidMissile");
	}
	void Start()
	{
		Initialize();
		
		InitializeMissileBase(fireObject, jetObject);
		
		// Z方向の位置固定を解除
		rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
	}
}
