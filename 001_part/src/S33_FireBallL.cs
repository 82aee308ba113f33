/*
 * A large fireball built on S_BounceFireBase. Start loads the four effect prefabs, sets both sound
 * names, registers the prefabs and then launches the ball.
 */
using UnityEngine;

public class S33_FireBallL : S_BounceFireBase {
	
	public static Object fireObject = null;
	public static Object groundFireObject = null;	
	public static Object wallFireObject = null;
	public static Object waterObject = null;

	public float fallX = -5f;

	//リソースの初期化
	public static new Object Initialize()
	{
		if(!fireObject)
		{
			fireObject = Resources.Load ("Prefabs/Effects/F_A_Last_Fireball");
		}
		if(!groundFireObject)
		{
			groundFireObject = Resources.Load ("Prefabs/Effects/F_A_Last_Fireball_Bound");
		}
		if(!wallFireObject)
		{
			wallFireObject = Resources.Load ("Prefabs/Effects/F_A_Last_Fireball_Wall");
		}
		if(!waterObject)
		{
			waterObject = Resources.Load ("Prefabs/Effects/F_A_Last_Fireball_Water");
		}
		//リソースを返す
		return Resources.Load ("Prefabs/Enemy/S33_FireBallL");
	}

	void Start () {

		Initialize();

		shootSeName = "LastBoss_FireBall";
		bounceSeName = "Fire_Bounce02";

		// These must come first because InitializeBounceFireBase instantiates the fire prefab and
		// plays shootSeName.
		setEffectSet(fireObject, groundFireObject, wallFireObject, waterObject);

		// fallX is the starting horizontal speed: the default -5 becomes 5 when the base mirrors
		// the direction.
		InitializeBounceFireBase(3f, fallX);
	}
}
