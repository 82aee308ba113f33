/*
 * Configures a bomb ball through S_BombBallBase. It caches the explosion prefab and sets the shoot
 * sound name before InitializeBombBallBase.
 */
using UnityEngine;

public class S30_BombBallBoss : S_BombBallBase
{
	public  static Object fireObject;

	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_Last_Tennis_Explosion");
		}
		
		return Resources.Load("Prefabs/Enemy/S30_BombBallBoss");
	}
	
	void Start() 
	{
		Initialize();
		// Assigned before the base initialization runs.
		shootSeName = "LastBoss_Bomb";
		
		InitializeBombBallBase(fireObject);
	}
}
