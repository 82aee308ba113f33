/*
 * Makes sure the normal-explosion and reflect effect prefabs are loaded once in shared statics,
 * then hands them to S_CannonBallBase with false as the third argument.
 */
using UnityEngine;

/// <summary>
/// シエルナ砲台の惑星用クラス
/// </summary>
public class S05_CannonBall : S_CannonBallBase
{
	// エフェクト(通常時)
	static public Object fireObject = null;
	// エフェクト(反射時)
	static public Object returnObject = null;
	
	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		// Each effect is loaded only while its static is null, and the prefab itself is loaded
		// again on every call.
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade");
		}
		if(returnObject == null)
		{
			returnObject = Resources.Load("Prefabs/Effects/F_A_Ball_Reverse");
		}

		return Resources.Load("Prefabs/Enemy/S05_CannonBall");
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// プレハブ取り出し
		Initialize();

		// 大元
		InitializeCannonBallBase(fireObject, returnObject, false);
	}
}
