/*
 * Runs a bounce-fire bullet. It caches four effect prefabs (flight, ground, wall, water) in
 * statics and hands them to S_BounceFireBase through setEffectSet. Then it calls
 * InitializeBounceFireBase(5, -5).
 */
using UnityEngine;

public class S19_BounceFire : S_BounceFireBase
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
			fireObject = Resources.Load("Prefabs/Effects/F_A_Boss01_Fireball_02");
		}

		if(!groundFireObject) {
			groundFireObject = Resources.Load("Prefabs/Effects/F_A_Boss01_Fireball_02_2");
		}

		if(!wallFireObject) {
			wallFireObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bullet_Wall");
		}
		
		if(!waterObject) {
			waterObject = Resources.Load("Prefabs/Effects/F_A_FireTank_Bullet_Water");
		}
		
		// Returns the bullet prefab for the spawner. The effects stay in the static fields.
		return Resources.Load("Prefabs/Enemy/S19_BounceFire");
	}
	//========================================
	// Start
	//========================================
	void Start()
	{
		Initialize();
		// Must follow Initialize so the statics are loaded before they are handed to the base.
		setEffectSet(fireObject, groundFireObject, wallFireObject, waterObject);
		InitializeBounceFireBase(5, -5);
	}
}
