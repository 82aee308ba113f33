/*
 * Configures a cannon ball through S_CannonBallBase. It caches explosion and return-effect
 * prefabs, sets the shoot sound name, then calls InitializeCannonBallBase with true.
 */
using UnityEngine;

public class S29_CannonBallBoss : S_CannonBallBase
{
	public static Object fireObject;
	public static Object returnObject;
	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_Last_Tennis_Explosion");
		}
		if(!returnObject) {
			returnObject = Resources.Load("Prefabs/Effects/F_A_Last_Tennis_Reverse");
		}
		
		return Resources.Load("Prefabs/Enemy/S29_CannonBallBoss");
	}
	
	void Start() 
	{
		Initialize();
		// Set before the base initialization runs.
		shootSeName = "LastBoss_IronBall";
		InitializeCannonBallBase(fireObject, returnObject, true);
	}
}
