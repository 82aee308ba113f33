/*
 * Drives a short-lived flame shot. Start gives it a small random height offset and a launch
 * velocity, then attaches a fire effect whose "loop", "hit" and "water" particle children are
 * found by name. Damage is dealt on contact in SetCollide. In HIT the flame stops, its sphere
 * grows and either the water or the hit particles play. END_WAIT destroys it once both particle
 * systems have finished.
 */
using UnityEngine;

/// <summary>
/// 箱(炎)クラス
/// </summary>
public class S08_Fire : S_BulletBase
{
	/// <summary>
	/// The fire effect prefab is shared by all flames and loaded lazily in Initialize.
	/// </summary>
	static public Object fireObject = null;		// 炎のオブジェクト

	/// <summary>
	/// Set when the flame touches water, and it chooses the water particles at HIT.
	/// </summary>
	bool isHitWater	= false;				// 水に当たったか
	private float velocity_x = 10.0f;		// x方向への初速度
	private float velocity_y = 2.0f;		// y方向への初速度
    /// <summary>
    /// Total vertical spread of the spawn point. The flame is offset by up to half of it up or
    /// down.
    /// </summary>
    private float randomRange = 0.2f;       // 発生位置にランダム性を持たせる

	/**
	 * 初期化(プレハブ用)
	 */
	static public Object Initialize()
	{
		if(fireObject == null)
		{
			fireObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Fire");
		}
		return Resources.Load("Prefabs/Enemy/S08_Fire");
	}

	// x方向への初速度
	public float Velocity_x
	{
		get { return velocity_x; }
		set { velocity_x = value; }
	}

	// y方向への初速度
	public float Velocity_y
	{
		get { return velocity_y; }
		set { velocity_y = value; }
	}

	// 炎の寿命
	public float FlameLife
	{
		get { return bulletLife; }
		set { bulletLife = value; }
	}

	/**
	 * 開始処理
	 */
	private void Start()
	{
		// Random.Range(0, 0.2) minus 0.1 moves the spawn height by between -0.1 and +0.1.
		transform.position = new Vector3(transform.position.x, transform.position.y + Random.Range(0.0f, randomRange) - (randomRange * 0.5f), transform.position.z);

		// 飛行時の速度を設定
		this.rigidbody.velocity = new Vector3(direction ? -velocity_x : velocity_x, velocity_y);

		Initialize();

		// エフェクトを生成
		GameObject fireObj = (GameObject)Instantiate(fireObject, transform.position, transform.rotation);
		
		// プレイヤーの移動に合わせて動くように親にする
		fireObj.transform.parent = transform;
		MainMenu.SetShadowOff(fireObj);

		// 取り出し
		Transform[] transforms = fireObj.GetComponentsInChildren<Transform>();
		// GetComponentsInChildren includes the root, so any descendant named "loop", "hit" or
		// "water" is picked up.
		foreach(Transform obj in transforms)
		{
			// 必要な物を取り出し
			if(obj.name == "loop")
			{
				normalModel = obj.gameObject;
			}
			else if(obj.name == "hit")
			{
				breakModel = obj.gameObject;
				// The hit and water particles are stopped at spawn, so they play only when HIT
				// starts them.
				breakModel.particleSystem.Stop();
			}
			else if(obj.name == "water")
			{
				waterModel = obj.gameObject;
				waterModel.particleSystem.Stop();
			}
		}

		// 寿命を取得
		bulletLifeTimer = FlameLife;

		// 再生
		if(GameControl.GetInstance.isGamePlaying() == true)
		{
			SoundControl.PlaySE("Enemy_Attack_08", this, float.MaxValue);
		}
	}

	/**
	 * 衝突してきた物体に応じて処理
	 */
	protected override void SetCollide(GameObject other) {
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}

		// ダメージを与える系のオブジェクトかを判定
		damageCharacter = CharacterBase.GetCharacterBase(other);

		// 水に当たった時
		if(isHitWaterAttack(other) == true)
		{
			// A water contact skips the damage branch, even if the object could also be damaged.
			isHitWater = true;
		}
		// トランボにダメージを与える物体に当たった時
		else if(isHitTrumboDamage(other) == true)
		{
			// Unlike the other shots, the flame deals damage at once on contact, before any step
			// change.
			damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
		}

		// ギミックに衝突したらしたら
		if(isHitBullet(other) == true)
		{
			// The collider stays enabled here, so later contacts keep running the code above until
			// the step leaves FLYING.
			actionStep = ACTION_STEP.HIT;
		}
	}

	/**
	 * 更新
	 */
	protected override void UpdateBullet() {
		switch(actionStep) {
		case ACTION_STEP.FLYING:		// 飛行中
		// Both steps share one countdown. In FLYING it is bulletLife, and in END_WAIT it is the
		// 0.4 seconds set at HIT.
		case ACTION_STEP.END_WAIT:		// 終了待機
			
			// 消滅するまでのタイムをカウント
			if(bulletLifeTimer > 0.0f) {
				bulletLifeTimer -= Time.deltaTime;
			}
			else {
				// パーティクルが出切っ消えたら破壊
				if(actionStep == ACTION_STEP.END_WAIT) {
					// The flame is destroyed only once both the hit and water particle systems
					// have stopped playing.
					if(breakModel.particleSystem.isPlaying == false
					   && waterModel.particleSystem.isPlaying == false) {
						Destroy(gameObject);
					}
					collider.enabled = false;
				}
				// 何にも当たらなかったら強制的に炎消去にする
				else {
					// If nothing was hit when the lifetime ran out, the flame goes through HIT and
					// shows the hit particles.
					actionStep = ACTION_STEP.HIT;
				}
			}
			break;
		case ACTION_STEP.HIT:			// 当たりを感知
			
			// 水に当たったか画面以外で消されたならば水パーティクルを、他はヒットパーティクルを生成
			if(isHitWater == true || isDisappear == true || isNoDamege == true)
			{
				// Water contact, disappearing or turned-off damage all show the water particles
				// instead of the hit burst.
				waterModel.particleSystem.Play();
				collider.enabled = false;
			}
			else
			{
				breakModel.particleSystem.Play();
			}
			normalModel.particleSystem.Stop();

			// 停止
			this.rigidbody.velocity = new Vector3(0.0f, 0.0f);
			// The position is frozen in addition to any constraints already set.
			this.rigidbody.constraints |= RigidbodyConstraints.FreezePosition;

			// 当たり判定を大きくして通れないようにする
			SphereCollider col = collider as SphereCollider;
			if(col)
			{
				// The radius changes only when the collider is a SphereCollider.
				col.radius = 1.4f;
			}
			
			collider.isTrigger = true;

			// Waits 0.4 seconds before END_WAIT begins checking the particles.
			bulletLifeTimer = 0.4f;
			actionStep = ACTION_STEP.END_WAIT;
			break;
		}
	}
}
