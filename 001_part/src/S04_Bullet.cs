/*
 * Drives a spread shot that flies up, down or sideways. Start sets its velocity from FireType and
 * the two speeds. SetCollide records whether the contact should be damaged. UpdateBullet applies
 * damage at HIT, and at END_WAIT it spawns a burst effect and destroys the bullet in that same
 * frame.
 */
using UnityEngine;

/// <summary>
/// ディスク、甲殻類A_拡散、甲殻類C_拡散のミサイルクラス
/// </summary>
public class S04_Bullet : S_BulletBase
{
	// 進み方
	public enum FIRE_TYPE : byte
	{
		LOWER,		// 下方向(#3)
		UPPER,		// 上方向(#8)
		/// <summary>
		/// SIDE flies horizontally only.
		/// </summary>
		SIDE,
	}

	// 飛び方
	private FIRE_TYPE fireType;
	public FIRE_TYPE FireType
	{
		set { fireType = value; }
		get { return fireType; }
	}

	// ダメージを与えたかどうかのフラグ
	private bool isHitDamage;

	/// <summary>
	/// Horizontal speed. It is negated when direction is true and zeroed for UPPER.
	/// </summary>
	[SerializeField]
	private float VELOCITY_X = 10.0f;	// xへの移動量
	[SerializeField]
	private float VELOCITY_Y = 15.0f;	// yへの移動量

	// 破裂時に使うエフェクト
	static public Object fireObject = null;

	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Break_Anmo");
		}

		return Resources.Load("Prefabs/Enemy/S04_Bullet");
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 物理的な転向
		declineTransform = transform.GetChild(0).transform;

		// 飛行時の速度を設定(主にディスクで)
		Vector3 velocity = new Vector3(direction ? -VELOCITY_X : VELOCITY_X, VELOCITY_Y, 0.0f);

		// 上下左右に飛ばす
		if(fireType == FIRE_TYPE.LOWER)
		{
			// LOWER keeps the horizontal speed and flips the vertical one. For example, with
			// direction false the velocity is (10,-15,0).
			velocity.y = -VELOCITY_Y;
		}
		else if(fireType == FIRE_TYPE.SIDE)
		{
			// SIDE removes the vertical part and gives (±10,0,0).
			velocity.y = 0.0f;
		}
		else
		{
			// Every other type, which here means UPPER, drops the horizontal part and gives
			// (0,15,0).
			velocity.x = 0.0f;
		}

		// 設定
		rigidbody.velocity = velocity;

		// 回転のセット
		SetRotation();

		// 寿命と弾が当たった時に使うモデルの取り出し
		breakModel = transform.GetChild(0).GetChild(0).gameObject;
		// The break model is the first grandchild, read before the lifetime counter is started.
		bulletLifeTimer = bulletLife;

		Initialize();

		// 音
		SoundControl.PlaySE("Enemy_Attack_04", this, float.MaxValue);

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

		// ダメージを与えたり、アイテム取得ができる系のオブジェクトかを判定
		damageCharacter = CharacterBase.GetCharacterBase(other);
		// The damage decision is made at contact time and is used later in HIT.
		isHitDamage = isBulletHitTrumboDamage(other);
		collideObjectBase = other.GetComponent<CollideObjectBase>();

		// 判定できるものに当たったか
		if(isHitBullet(other) == true)
		{
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
	}

	/**
	 * 更新処理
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
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:				// 当たりを感知

			// 衝突判定
			if(collideObjectBase)
			{
				// The collide object is notified, whether or not damage is dealt.
				collideObjectBase.HitEnemyAttack();
			}

			// ダメージを与えた時に処理
			if(isHitDamage == true && isNoDamege == false)
			{
				// Damage needs both the flag recorded at contact and isNoDamege being false.
				// Lifetime expiry leaves the flag as it was.
				damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}

			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:		// 終了待機

			// エフェクトのオブジェクト
			Vector3 firePos = transform.position;
			// The burst is placed 0.5 lower on z than the bullet.
			firePos.z -= 0.5f;

			// 爆発音のエフェクトを出す
			GameObject downFireObj = (GameObject)Instantiate(fireObject, firePos, Quaternion.identity);
			downFireObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;

			// 影を描かない
			MainMenu.SetShadowOff(downFireObj);

			// END_WAIT has no timer. The bullet is destroyed on the same frame that it spawns its
			// burst.
			Destroy(gameObject);
			break;
		}
	}
}
