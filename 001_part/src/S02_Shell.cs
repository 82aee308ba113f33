/*
 * Drives a tank shell. With HORIZONTAL it flies sideways at VELOCITY_X, negated when direction is
 * true. With AIMING it ignores direction and flies at speed 10 along the shooter's CannonAngle.
 * For example, an angle of 30 rotates (-1,0,0) to about (-0.87,0.5,0), which gives a velocity of
 * about (-8.7,5,0). Start adds a trail effect as a child. On a hit or on lifetime expiry,
 * UpdateBullet swaps the model, notifies collide objects, spawns an explosion and removes the
 * trail.
 */
using UnityEngine;

/// <summary>
/// 戦車の砲台クラス
/// </summary>

public class S02_Shell : S_BulletBase
{
	// 進み方
	public enum FIRE_TYPE : byte
	{
		HORIZONTAL,
		/// <summary>
		/// AIMING needs Shooter to carry an M_GunBase, because Start reads CannonAngle from it.
		/// </summary>
		AIMING,
	}

	// 砲弾の進み方
	private FIRE_TYPE fireType;
	public FIRE_TYPE FireType	{
		set{ fireType = value; }
		get{ return fireType; }
	}

	/// <summary>
	/// Horizontal speed. It is used only by HORIZONTAL, and its sign comes from direction.
	/// </summary>
	[SerializeField]
	private float VELOCITY_X = 10.0f;	// 横方向の速度

	// 残像
	private GameObject effect;

	// エフェクト参照
	static public Object bulletObject;
	static public Object fireObject;
	
	/**
	 * プレハブを返す
	 */
	static public Object Initialize()
	{
		// Each effect prefab is loaded only while its static reference is still empty, and then it
		// is shared by all shells.
		if(!bulletObject)
		{
			bulletObject = Resources.Load("Prefabs/Effects/F_A_Tank_Bullet");
		}

		if(!fireObject)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade");
		}

		return Resources.Load("Prefabs/Enemy/S02_Shell");
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 物理的な転向
        declineTransform = transform.GetChild(0).transform;

		// 発射速度
		Vector3 velocity = new Vector3(direction ? -VELOCITY_X : VELOCITY_X, 0.0f, 0.0f);

		// 砲塔の方向に合わせる
		if(fireType == FIRE_TYPE.AIMING)
		{
			// 砲台を取り出す
			M_GunBase gun = Shooter.GetComponent<M_GunBase>();

			// 角度の回転
			velocity = Quaternion.Euler(0.0f, 0.0f, -gun.CannonAngle) * new Vector3(-1.0f, 0.0f, 0.0f);

			// 球速と進行方向
			velocity = velocity.normalized * 10.0f;
		}

		// 設定
        rigidbody.velocity = velocity;
		
		// 角度設定
		SetRotation();

		// 寿命と弾が当たったり消える時に使うモデルの取り出し
		initBreakModel();
		// The lifetime counts down in FLYING, and HIT sets it again to time the END_WAIT step.
		bulletLifeTimer = bulletLife;

		// Makes sure bulletObject and fireObject are loaded before the trail is instantiated.
		Initialize();

		// エフェクトを生成
		effect = (GameObject)Instantiate(bulletObject, transform.position	, declineTransform.rotation);
	
		// 影を描かない
        effect.transform.parent = transform;
		// The trail is parented to the shell so that it follows it. HIT destroys it on its own.
		MainMenu.SetShadowOff(effect);

		// 音
        SoundControl.PlaySE("Enemy_Attack_02", this, float.MaxValue);

		// 水ギミックの当たり判定を設定
		setReactionWater(false);
	}

	/**
	 * 衝突してきた物体に応じて処理
	 */
	protected override void SetCollide(GameObject other)
	{
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}

		// ダメージを与えたりアイテム取得できる系のオブジェクトかを判定
		damageCharacter = CharacterBase.GetCharacterBase(other);
		// The collide object is kept here so that HIT can call HitEnemyAttack on it.
		collideObjectBase = other.GetComponent<CollideObjectBase>();

		// 判定できるものに当たったか
		if(isHitBullet(other) == true)
		{
			actionStep = ACTION_STEP.HIT;
			// Turning off the collider stops further trigger calls after the first accepted hit.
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
				// Expiry goes through HIT as well, so an unhit shell still explodes unless it is
				// disappearing.
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:				// 当たりを感知

			// 寿命をセット
			bulletLifeTimer = bulletLife;

			// モデルの取り換え
			breakBullet(isDisappear, false);

			// 角度を戻す
			declineTransform.rotation = Quaternion.identity;

			// 衝突判定
			if(collideObjectBase)
			{
				collideObjectBase.HitEnemyAttack();
			}

			// No explosion is spawned when the shell is disappearing or damage is turned off,
			// though the model swap and the collide notification still happen.
			if(isDisappear == false && isNoDamege == false)
			{
				// 爆発エフェクトを生成
				GameObject burstObj = (GameObject)Instantiate(fireObject, transform.position, Quaternion.identity);
				burstObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;

				// 影を描かない
				MainMenu.SetShadowOff(burstObj);

				// 攻撃力設定
				SetAttackPower(burstObj);
			}

			// 残像エフェクトを削除
			Destroy(effect);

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
