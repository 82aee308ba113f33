/*
 * A large laser ball. Initialize loads its ball and bounce effect prefabs once into statics. Start
 * sets the shot sound name and then hands both prefabs to InitializeLaserBallBase.
 */
using UnityEngine;

public class S32_LaserBallL : S_LaserBallBase {

	private static Object laserObject = null;
	private static Object bounceObject = null;

	//リソースの初期化
	public static new Object Initialize()
	{
		if(!laserObject)
		{
			laserObject = Resources.Load ("Prefabs/Effects/F_A_Boss03_BigBall01");
		}
		if(!bounceObject)
		{
			bounceObject = Resources.Load ("Prefabs/Effects/F_A_Boss03_BigBall01_Bound");
		}
		
		//リソースを返す
		return Resources.Load ("Prefabs/Enemy/S32_LaserBallL");
	}

	void Start () {

		Initialize();

		shootSeName = "Z3Boss_BigLaserBall";

		InitializeLaserBallBase(laserObject, bounceObject, 20f, 3f, true);
	}
}
