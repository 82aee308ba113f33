/*
 * Configures a laser ball for S_LaserBallBase. It caches laser and bounce effect prefabs, then
 * calls InitializeLaserBallBase with (20, 1, false).
 */
using UnityEngine;

public class S22_LaserBall : S_LaserBallBase
{
	private static Object laserObject;
	private static Object bounceObject;
	
	public static Object Initialize()
	{
		if(!laserObject) {
			laserObject = Resources.Load("Prefabs/Effects/F_A_Boss03_Ball01");
		}
		if(!bounceObject) {
			bounceObject = Resources.Load("Prefabs/Effects/F_A_Boss03_Ball01_Bound");
		}
		// Returns this bullet's own prefab for the spawner.
		return Resources.Load("Prefabs/Enemy/S22_LaserBall");
	}
	void Start()
	{
		Initialize();
		
		InitializeLaserBallBase(laserObject, bounceObject, 20, 1, false);
	}
}
