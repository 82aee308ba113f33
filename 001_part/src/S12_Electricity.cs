/*
 * Drives an electric shot launched at (±velocity_x, velocity_y). SetCollide records whether the
 * contact can be damaged and throws four sparks on water contact. A bullet hit moves the shot to
 * HIT, which plays the hit particles, applies damage if it was recorded, and sends the shot upward
 * for 0.2 seconds before it is destroyed. If the lifetime runs out in flight, the shot is
 * destroyed with no effect.
 */
using UnityEngine;

/// <summary>
/// Start sets declineTransform to the shot's own transform before SetRotation.
/// </summary>
public class S12_Electricity : S_BulletBase {
	// エレクトの縦の移動量
	private float velocity_y;
	public  float Velocity_y{
		get{return velocity_y;}
		set{velocity_y = value;}
	}
	// エレクトの横の移動量
	private float velocity_x=10.0f;
	public  float Velocity_x{
		get{return velocity_x;}
		set{velocity_x = value;}
	}

	/// <summary>
	/// Recorded at each contact while flying and read in HIT.
	/// </summary>
	private bool isHitDamage;	// ダメージを与えたかどうかのフラグ

	// エレクトのエフェクト
	static public Object elecObject = null;
	/**
	 * 初期化関数
	 * プレハブ呼び出し時１回呼び出してください
	 */
	static public Object Initialize()
	{
		// The effect prefab is cached in a static, so it is loaded only once.
		if(elecObject == null)
		{
			elecObject = Resources.Load("Prefabs/Effects/F_A_Bullet_Electricty");
		}
		return Resources.Load("Prefabs/Enemy/S12_Electricity");
	}

	// Use this for initialization
	void Start () {

		// 身体の方向
		declineTransform = this.transform;
		
		// 発射速度（方向と速度ベクトルを掛け合わせている）
		this.rigidbody.velocity = new Vector3(direction ? -velocity_x : velocity_x, velocity_y);
		
		// 回転のセット
		SetRotation();

		// Makes sure elecObject is loaded before it is instantiated below.
		Initialize();
		
		// エフェクトを生成
		GameObject elecObj = (GameObject)Instantiate(elecObject, this.transform.position, this.transform.rotation);
		
		// プレイヤーの移動に合わせて動くように親にする
		elecObj.transform.parent = this.transform;
		
		MainMenu.SetShadowOff(elecObj);
		
		// 必要な物を取り出し
		Transform[] transforms = elecObj.GetComponentsInChildren<Transform>();
		// Descendants named "loop" and "hit" become the flying and hit particle models.
		foreach(Transform obj in transforms){
			if(obj.name == "loop"){
				normalModel = obj.gameObject;
			}
			else if(obj.name == "hit"){
				breakModel  = obj.gameObject;
				breakModel.particleSystem.Stop();
			}
		}
		
		// 寿命を取得
		bulletLifeTimer = bulletLife;
	}
	
	/**
	 * 衝突してきた物体に応じて処理
	 */
	protected override void SetCollide( GameObject other )
	{
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}
		
		// ダメージを与えたり、アイテム取得ができたり系のオブジェクトかを判定
		damageCharacter = CharacterBase.GetCharacterBase(other);
		// Each contact in flight overwrites the flag, so the last contact before HIT decides
		// whether damage is dealt.
		isHitDamage = isHitTrumboDamage(other);

		// 水に当たった時
		if(isHitWaterAttack(other) == true)
		{
			// トランボと電気と水が衝突
			elecSpark ();
		}
		// 判定できるものに当たったか
		if(isHitBullet(other) == true)
		{
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
	}

	// 火花エフェクトを出す 
	void elecSpark ()
	{
		Vector3 pos = transform.position;
		Object  objObject = Resources.Load("Prefabs/Enemy/S13_Spark");
		Vector3 velocity = new Vector3 (10.0f, 0.0f, 0.0f);
		// The direction is turned 90 degrees before each spawn. (10,0,0) becomes (0,10), then
		// (-10,0), then (0,-10), then back to (10,0), so four sparks go out in the four axis
		// directions.
		for(byte i = 0; i < 4; ++i){
			// 回転
			velocity = Quaternion.Euler(0.0f, 0.0f, 90.0f) * velocity;
			// 火花生成
			GameObject sparkObj = (GameObject)Instantiate(objObject, pos, transform.rotation);
			sparkObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(sparkObj);
			S13_Spark spark = sparkObj.GetComponent<S13_Spark>();
			// Each spark is set to use the preset initial velocity instead of its own launch
			// logic.
			spark.Direction = true;
			spark.SparkType = S13_Spark.SPARK_TYPE.USE_INIT_VELOCITY;
			spark.initializeVelocity = velocity;
		}

		SoundControl.PlaySE("Break_Lightning", this, float.MaxValue);
	}
	/**
	 * 更新
	 */
	protected override void UpdateBullet()
	{
		switch(actionStep)
		{
		case ACTION_STEP.FLYING:			// 飛行中
		// Both steps share one timer. In FLYING, expiry destroys the shot with no hit effect. In
		// END_WAIT it counts the 0.2 seconds set at HIT.
		case ACTION_STEP.END_WAIT:		// 終了待機
			// しばらくしたら当たった感じにする
			if(0.0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			else
			{
				Destroy (gameObject);
			}
			break;
		case ACTION_STEP.HIT:				// 当たりを感知
			// エフェクト
			breakModel.particleSystem.Play();
			normalModel.particleSystem.Stop();
			// The rotation is reset, so the hit effect shows upright.
			declineTransform.rotation = Quaternion.identity;
			
			// ダメージを与える
			if(isHitDamage == true && isNoDamege == false)
			{
				damageCharacter. SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}
			// 飛んでいき消える
			bulletLifeTimer	   = 0.2f;
			// After a hit the shot drifts upward at 4 until the 0.2-second timer ends.
			this.rigidbody.velocity = new Vector3(0.0f,4.0f);
			actionStep = ACTION_STEP.END_WAIT;
			break;
		}
	}
}
