/*
 * Makes sure the explosion prefab is loaded once into a shared static, then hands it to
 * S_BombBallBase, which runs the bomb.
 */
using UnityEngine;

/// <summary>
/// シエルナ砲台の爆弾クラス
/// </summary>
public class S06_BombBall : S_BombBallBase {

	// エフェクト(爆発時)
	static public Object fireObject = null;
	
	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade");
		}

		return Resources.Load("Prefabs/Enemy/S06_BombBall");
	}
	
	/**
	 * 開始処理
	 */
	private void Start()
	{
		// プレハブ取り出し
		Initialize();
		
		// 大元
		InitializeBombBallBase(fireObject);
	}
}
