/*
 * Configures a laser ball for S_LaserBallBase. It caches laser and bounce effect prefabs, sets the
 * shoot sound name, then calls InitializeLaserBallBase with (30, 1, false).
 */
using UnityEngine;

//========================================
// スーパーナックラー反射弾
//========================================
public class S21_LaserBallB : S_LaserBallBase
{
	private static Object laserObject;
	private static Object bounceObject;
	
	public static Object Initialize()
	{
		if(!laserObject) {
			laserObject = Resources.Load("Prefabs/Effects/F_A_Boss03_Lazer01");
		}
		if(!bounceObject) {
			bounceObject = Resources.Load("Prefabs/Effects/F_A_Boss03_Lazer01_Bound");
		}
		return Resources.Load("Prefabs/Enemy/S21_LaserBallB");
	}
	void Start()
	{
		Initialize();
		
		// Assigned before InitializeLaserBallBase runs.
		shootSeName	= "Enemy_Attack_21";
		
		InitializeLaserBallBase(laserObject, bounceObject, 30, 1, false);

	}
}
