/*
 * Runs a smaller bounce-fire bullet. It caches four effect prefabs (flight, ground, wall, water)
 * and passes them to S_BounceFireBase, then calls InitializeBounceFireBase(3, -12).
 */
using UnityEngine;

public class S23_BounceFireS : S_BounceFireBase
{
	// パブリック -----------------------------
	public static Object fireObject;
	public static Object groundFireObject;
	public static Object wallFireObject;
	public static Object waterObject;
	
	//========================================
	// 初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bullet");
		}
		
		if(!groundFireObject) {
			groundFireObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bound");
		}
		
		if(!wallFireObject) {
			wallFireObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bullet_Wall");
		}
		
		if(!waterObject) {
			waterObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bullet_Water");
		}
		
		// Returns the bullet prefab. The effects stay in the static fields.
		return Resources.Load("Prefabs/Enemy/S23_BounceFireS");
	}
	//========================================
	// Start
	//========================================
	void Start()
	{
		Initialize();
		// Must follow Initialize so the statics are loaded before they are handed to the base.
		setEffectSet(fireObject, groundFireObject, wallFireObject, waterObject);
		InitializeBounceFireBase(3, -12);
	}
}
