/*
 * Drives a commander's light bolt fired along the shooter's CannonAngle at speed 20. Its capsule
 * collider grows behind it every frame. A damageable contact goes through HIT to apply damage. Any
 * other hit, or the timer going below zero, goes straight to BREAK. BREAK stops the bolt, plays
 * the hit particles, and END_WAIT destroys it when they finish.
 */
using UnityEngine; 

/// <summary>
/// 指揮官の光弾クラス
/// </summary>
public class S11_LaserBeam : S_BulletBase
{
	// 破裂時に使うエフェクト
	static public Object laserObject = null;

	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		// The beam effect prefab is loaded once and shared by every bolt.
		if(laserObject == null)
		{
			laserObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Beam");
		}

		return Resources.Load("Prefabs/Enemy/S11_LaserBeam");
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 身体の方向
		declineTransform = transform;

		// キャノンを取り出す
		EnemyBase enemy = Shooter.GetComponent<EnemyBase>();

		// 角度の回転
		Vector3 velocity = Quaternion.Euler(0.0f, 0.0f, -enemy.CannonAngle) * new Vector3(-1.0f, 0.0f, 0.0f);

		// 設定
		rigidbody.velocity = velocity.normalized * 20.0f;

		// 回転のセット
		SetRotation();

		// Makes sure laserObject is loaded before it is instantiated below.
		Initialize();

		// エフェクトを生成
		GameObject laserObj = (GameObject)Instantiate(laserObject, transform.position, transform.rotation);

		// プレイヤーの移動に合わせて動くように親にする
		laserObj.transform.parent = transform;
		MainMenu.SetShadowOff(laserObj);

		// 取り出し
		Transform[] transforms = laserObj.transform.GetComponentsInChildren<Transform>();
		// Only descendants named "loop" and "hit" are kept. The hit particles are stopped until
		// BREAK.
		foreach(Transform obj in transforms){

			// 必要な物を取り出し
			if(obj.name == "loop"){
				normalModel = obj.gameObject;
			}
			else if(obj.name == "hit"){
				breakModel = obj.gameObject;
				breakModel.particleSystem.Stop();
			}
		}

		// 寿命を取得
		bulletLifeTimer = bulletLife;

		// 再生
		SoundControl.PlaySE("Enemy_Attack_11", this, float.MaxValue);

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

		// Damageable contacts go to HIT for damage. Other hit surfaces go to BREAK with no damage.
		if(isHitTrumboDamage(other) == true)
		{
			actionStep = ACTION_STEP.HIT;
		}
		else if(isHitBullet(other) == true)
		{
			actionStep = ACTION_STEP.BREAK;
		}
	}

	/**
	 * 更新
	 */
	protected override void UpdateBullet()
	{
		// 寿命を更新
		if(0.0f < bulletLifeTimer)
		{
			// The timer counts down in every step and stops once it is no longer positive.
			bulletLifeTimer -= Time.deltaTime;
		}

		// 当たり判定を増やしていく
		CapsuleCollider col = GetComponent<CapsuleCollider>();
		// The height grows by 0.1 per frame until it reaches 5, and the center stays at minus half
		// the height. For example, a height of 1.0 becomes 1.1 with its center at -0.55, so the
		// collider grows back along -x.
		if(col.height < 5.0f)
		{
			col.height += 0.1f;
			col.center = new Vector3(-(col.height * 0.5f), 0.0f, 0.0f);
		}

		switch(actionStep)
		{
		case ACTION_STEP.FLYING:			// 飛行中
			
			// しばらくしたら当たった感じにする
			if(bulletLifeTimer < 0.0f)
			{
				actionStep = ACTION_STEP.BREAK;
			}
			break;
		case ACTION_STEP.HIT:				// 当たりを感知
			
			// ダメージを与える
			if(isNoDamege == false)
			{
				damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}

			actionStep = ACTION_STEP.BREAK;
			break;
		case ACTION_STEP.BREAK:				// モデルの取り換え

			// 停止
			this.rigidbody.velocity = new Vector3(0.0f, 0.0f);

			// 壊エフェクト出す
			breakModel.particleSystem.Play();
			// The collider is turned off along with the particle swap, so END_WAIT gets no further
			// contacts.
			normalModel.particleSystem.Stop();
			collider.enabled = false;
			actionStep = ACTION_STEP.END_WAIT;

			break;
		case ACTION_STEP.END_WAIT:		// 終了待機
			
			// モデル破壊後の待機
			if(breakModel.particleSystem.isPlaying == false) {
				Destroy(gameObject);
			}
			break;
		}
	}
}
