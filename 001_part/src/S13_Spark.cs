/*
 * Runs a spark projectile: Start picks a launch velocity from sparkType, then attaches the spark
 * effect prefab as a child. UpdateBullet then steps a FLYING → HIT → END_WAIT state machine.
 * Initialize loads the shared effect into a static field only while it is unset. The effect's
 * children named "loop" and "hit" become normalModel and breakModel. The object is destroyed once
 * the hit particles finish, and contacts with water bullets are ignored.
 */
using UnityEngine;

public class S13_Spark : S_BulletBase
{
	/// <summary>
	/// Start reads this to choose the launch velocity. USE_INIT_VELOCITY takes initializeVelocity
	/// unchanged and ignores the computed vector.
	/// </summary>
	public enum SPARK_TYPE : byte
	{
		HORIZONTAL		= 0,
		VERTICAL		= 1,

		// 追加仕様
		AIMING			= 2,
		UPPER			= 3,
		LOWER			= 4,

		USE_INIT_VELOCITY = 5,  // 初期ベロシティを使用
	}
	
	// インスペクター設定 ---------------------
	[SerializeField] private float		VELOCITY_X = 10;
	[SerializeField] private float		VELOCITY_Y = 15;
	// プロパティ -----------------------------
	private float sparkLifeTimer;
	private float sparkLife = 3;
	private SPARK_TYPE			sparkType;
	/// <summary>
	/// Read only when sparkType is USE_INIT_VELOCITY.
	/// </summary>
	public Vector3 initializeVelocity = Vector3.zero;

	public SPARK_TYPE SparkType {
		get {
			return this.sparkType;
		}
		set {
			this.sparkType = value;
		}
	}
	public bool TypeVertical {
		get {
			return (this.sparkType == S13_Spark.SPARK_TYPE.VERTICAL);
		}
		set {
			// Writing false sets HORIZONTAL, so it also replaces AIMING, UPPER, LOWER or
			// USE_INIT_VELOCITY.
			this.sparkType = (value) ? S13_Spark.SPARK_TYPE.VERTICAL : S13_Spark.SPARK_TYPE.HORIZONTAL;
		}
	}

	// パブリック -----------------------------
	public static Object sparkObject;
	//========================================
	// 初期化
	//========================================
	public static void Initialize()
	{
		// Unity's object-to-bool test, so the prefab is loaded only while the static field is
		// still empty.
		if(!sparkObject){
			sparkObject = Resources.Load("Prefabs/Effects/F_B_Spark_Skull_Bullet");
		}
	}
	//========================================
	// 開始
	//========================================
	void Start() 
	{
		// 初期値 ***************************
		Vector3 initVelocity = new Vector3(direction ? -VELOCITY_X : VELOCITY_X, VELOCITY_Y, 0);
		// **********************************
		
		Initialize();


		// VERTICAL turns gravity on and replaces the base vector with MathBase.GetVelocityToTarget
		// from this position to the player.
		if(this.TypeVertical)
		{
			this.rigidbody.useGravity = true;

			// 垂直飛び（大砲等）
			initVelocity = MathBase.GetVelocityToTarget(GameControl.GetInstance.Player.transform.position, this.transform.position, 1.0f);

		}
		else if(this.sparkType		== SPARK_TYPE.HORIZONTAL){

			// 水平方向の場合y成分はいらない（大砲等）
			initVelocity.y = 0;

		}else if(this.sparkType		== SPARK_TYPE.LOWER){

			// 下に飛んでいく
			initVelocity.y = -VELOCITY_Y;
		}
		else if(this.sparkType		== SPARK_TYPE.AIMING){

			// 目標に向かって飛んでいく
			initVelocity = GameControl.GetInstance.Player.transform.position - this.transform.position;

			// Parsed as (x > 0) == direction. With direction true the base x is negative, so a
			// player on the +x side makes this true. In that case x is mirrored to point forward
			// and y is flattened.
			if(initVelocity.x > 0 == direction){
				// プレイヤーが反対側にいて後ろに飛んでしまう場合は前方に飛ぶように修正する。
				initVelocity.x = -initVelocity.x;
				initVelocity.y = 0;
			}else if(Mathf.Abs(initVelocity.x) < 4){
				// プレイヤーに近すぎる場合は水平に飛ばす。
				initVelocity.y = 0;
			}
			// Rescales the aim to length 10, so a raw (3, 4, 0) becomes (6, 8, 0).
			initVelocity = initVelocity.normalized * 10;
			
		}else if(this.sparkType		== SPARK_TYPE.UPPER){
			// 真上に飛んでいく
			initVelocity.x = 0;
		}
		
		// 初期速度設定
		if(this.sparkType		== SPARK_TYPE.USE_INIT_VELOCITY){	
			
			// 指定したベロシティを使用する。
			this.rigidbody.velocity = initializeVelocity;
			
		}else{
			// The other types end up as: HORIZONTAL (±10, 0), LOWER (±10, -15), UPPER (0, 15).
			this.rigidbody.velocity = initVelocity;
		}




		
		GameObject bulletEffect = Instantiate(sparkObject, transform.position, transform.rotation) as GameObject;
		// Parenting keeps the effect moving with the bullet.
		bulletEffect.transform.parent = transform;

		MainMenu.SetShadowOff(bulletEffect);
		
		// declineTransform is pointed at the effect before SetRotation runs below.
		declineTransform = bulletEffect.transform;
		
		// GetComponentsInChildren also returns the effect's own root. The prefab must contain
		// children named "hit" and "loop", because UpdateBullet uses both.
		Transform[] children = bulletEffect.transform.GetComponentsInChildren<Transform>();
		foreach(Transform child in children){
			if(child.name == "loop"){
				normalModel = child.gameObject;
			}else if(child.name == "hit"){
				breakModel = child.gameObject;
				// Kept silent until the HIT step plays it.
				breakModel.particleSystem.Stop();
			}
		}
		SetRotation();

		sparkLifeTimer		= sparkLife;
		
	}
	//========================================
	// 当たり判定通知
	// [引　数]other	：相手
	//========================================
	protected override void SetCollide(GameObject other)
	{
		// 水攻撃の弾には反応しない
		if(other.gameObject.GetComponent<BulletWater>() == null){
			// Base handling runs only when the other object has no BulletWater component.
			base.SetCollide(other.gameObject);
		}
	}
	//========================================
	// 弾の更新
	//========================================
	protected override void UpdateBullet()
	{
		switch(actionStep) {
		case ACTION_STEP.FLYING:
			if(0 < sparkLifeTimer) {
				sparkLifeTimer -= Time.deltaTime;
				// 砲台が打つのは垂直の場合、スパークは回転できるように。
				if(this.TypeVertical){
					this.SetRotation();
				}
			} else {
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:
			// HIT runs for one frame. It plays the burst, stops gravity, and notifies gimmicks,
			// the collided object and the damage target, then moves to END_WAIT.
			breakModel.particleSystem.Play();
			
			rigidbody.useGravity = false;

			// ギミック（ジャンプ台等）
			if(this.hitObject){
				for(int i = 0; i < effectGimmickInterfaceList.Count; i++){
					if(effectGimmickInterfaceList[i] != null){
						effectGimmickInterfaceList[i].HitSpark(this.gameObject);
					}
				}
			}

			normalModel.particleSystem.Stop();
			if(collideObjectBase) {
				collideObjectBase.HitEnemyAttack();
			}
			// Damage is skipped when isNoDamege is set or no damage target was recorded.
			if(damageCharacter && !isNoDamege) {
				damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}
			
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			// The object waits until the hit burst has fully played before it is destroyed.
			if(!breakModel.particleSystem.isPlaying) {
				Destroy(gameObject);
			}
			break;
		}
	}
}
