/*
 * Another large laser ball. Initialize loads its own ball and bounce prefabs once into statics.
 * Start sets the shot sound name before passing both prefabs to InitializeLaserBallBase.
 */
using UnityEngine;

public class S34_LaserBallL2 : S_LaserBallBase {
		
	private static Object laserObject = null;
	private static Object bounceObject = null;

	//リソースの初期化
	public static new Object Initialize()
	{
		if(!laserObject)
		{
			laserObject = Resources.Load ("Prefabs/Effects/F_A_Last_BigBall");
		}
		if(!bounceObject)
		{
			bounceObject = Resources.Load ("Prefabs/Effects/F_A_Last_BigBall_Bound");
		}
		
		//リソースを返す
		return Resources.Load ("Prefabs/Enemy/S34_LaserBallL2");
	}

	void Start () {

	    Initialize();

		shootSeName = "LastBoss_BigLaserBall";

		InitializeLaserBallBase(laserObject, bounceObject, 20f, 2.3f, true);
	}
}
