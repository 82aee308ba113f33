/*
 * Makes sure the missile's explosion and jet effect prefabs are loaded in shared static fields,
 * then passes them to S_MissileBase, which does the missile's work.
 */
using UnityEngine;

/// <summary>
/// 爆撃機が撃つミサイルクラス
/// </summary>
public class S03_Missile : S_MissileBase {
	
	// 武器のエフェクト
	static public Object fireObject = null;
	
	// ジェットのエフェクト
	static public Object jetObject = null;
	
	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		// Each prefab is loaded only while its static is still null, so all missiles share one
		// reference.
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade");
		}
		if(jetObject == null)
		{
			jetObject = Resources.Load("Prefabs/Effects/F_A_Enemy_Missile_01");
		}
		return Resources.Load("Prefabs/Enemy/S03_Missile");
	}
	
	/**
	 * 開始処理
	 */
	private void Start()
	{
		// プレハブの取り出し
		Initialize();
		// 大元
		InitializeMissileBase(fireObject, jetObject);
	}
}
