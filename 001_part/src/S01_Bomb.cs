/*
 * Drives a dropped bomb that spins while it falls and explodes when it hits something or its
 * lifetime runs out. Start arms the timer and the break model and makes sure the shared fire
 * prefab is loaded. UpdateBullet then moves from FLYING to HIT to END_WAIT. At HIT it spawns the
 * fire effect and a camera shake, unless damage is turned off.
 */
using UnityEngine;

/// <summary>
/// 投下物管理クラス
/// </summary>
public class S01_Bomb : S_BulletBase
{
	// エフェクトオブジェクト
	static public Object fireObject = null;

	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		// The fire effect prefab is cached in a static field, so it loads only once for all bombs.
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade");
		}

		// Each call loads and returns the bomb prefab itself, while the effect stays cached.
		return Resources.Load("Prefabs/Enemy/S01_Bomb");
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 寿命をセット
		bulletLifeTimer = bulletLife;

		// 弾が当たった時に使うオブジェクトの取り出し
		initBreakModel();

		// Calling Initialize again keeps fireObject loaded even if the spawner skipped it, because
		// HIT instantiates it.
		Initialize();

		// 水ギミックの当たり判定を設定
		setReactionWater(false);
	}

	/**
	 * 衝突してきた物体に応じて処理
	 */
	protected override void SetCollide(GameObject other)
	{
		// Only a bomb still flying reacts, so later contacts after a hit are ignored.
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}

		// ダメージ系の使えるオブジェクトかを判定
		damageCharacter = CharacterBase.GetCharacterBase(other);

		// 判定できるものに当たったか
		if(isHitBullet(other) == true)
		{
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
	}

	/**
	 * 更新
	 */
	protected override void UpdateBullet()
	{
		switch(actionStep)
		{
		case ACTION_STEP.FLYING:			// 飛行中

			// しばらくしたら当たった感じにする
			if(0.0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			else
			{
				// Running out of lifetime is treated like a hit, so an untouched bomb still
				// explodes.
				actionStep = ACTION_STEP.HIT;
			}

			// 回転
			transform.rotation = Quaternion.Euler(0.0f, transform.rotation.eulerAngles.y + 2.0f * AnimeBase.TimeDeltaFrame, transform.rotation.eulerAngles.z + 6.0f * AnimeBase.TimeDeltaFrame);
			break;
		case ACTION_STEP.HIT:				// 当たりを感知

			// 寿命をセット
			bulletLifeTimer = bulletLife;

			// モデルの取り換え
			breakBullet(false, false);

			// With isNoDamege set, the model swap still happens but no fire effect, attack power
			// or shake is applied.
			if(isNoDamege == false)
			{
				// 炎エフェクトを生成
				GameObject burstObj = (GameObject)Instantiate(fireObject, transform.position, Quaternion.identity);
				burstObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				
				// 影を描かない
				MainMenu.SetShadowOff(burstObj);
				
				// 攻撃力設定
				SetAttackPower(burstObj);

				// 爆発
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeLS, this);
			}

			// HIT reset the timer to bulletLife, so END_WAIT waits one more full lifetime before
			// it destroys the object.
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:		// 終了待機
			
			// モデル破壊後の待機
			if(0.0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			else
			{
				Destroy(gameObject);
			}
			break;
		}
	}
}
