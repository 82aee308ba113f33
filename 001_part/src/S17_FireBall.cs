/*
 * Runs a fireball that is launched toward an aim point, can home later, and ends with one of three
 * effects depending on what it hit. Start aims through getAimingTarget, adds aimingOfset to y and
 * normalizes to speed 10. It also binds the "loop", "hit", "water" and "ground" children of the
 * effect. SetCollide records flags, FLYING counts down and may home, and HIT restores the last
 * flying motion and picks an effect. END_WAIT waits 2 seconds and for all particles to stop before
 * destroying.
 */
using UnityEngine;

//========================================
// 「小ボス」炎玉
//========================================
public class S17_FireBall : S_BulletBase
{
	// パブリック -----------------------------
	public static Object fireObject;

	// プロパティ -----------------------------
	private bool isHitDamage;					// ダメージオブジェクトに当たったか
	/// <summary>
	/// Set together with a cleared isHitDamage, so a water hit never deals damage.
	/// </summary>
	private bool isHitWater;					// 水攻撃に当たったか

	/// <summary>
	/// Delay in seconds before homing may begin. It counts down during FLYING.
	/// </summary>
	private float homingStartTime;
	public float HomingStartTime {
		get {
			return this.homingStartTime;
		}
		set {
			this.homingStartTime = value;
		}
	}
	
	/// <summary>
	/// The point that getHomingTarget steers toward once homing is active.
	/// </summary>
	private Vector3 aimingTargetPosition;
	public Vector3 AimingTargetPosition {
		get {
			return this.aimingTargetPosition;
		}
		set {
			this.aimingTargetPosition = value;
		}
	}

	/// <summary>
	/// Snapshot taken every flying frame, so HIT can undo the velocity and rotation changes from
	/// the collision.
	/// </summary>
	private Vector3 velocityOld;			// 停止時のベロシティ
	private Quaternion rotationOld;			// 停止時の回転


	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject){
			fireObject = Resources.Load("Prefabs/Effects/F_A_Boss01_Fireball_01");
		}
		
		// Returns the fireball prefab for the spawner, while the effect stays cached in
		// fireObject.
		return Resources.Load("Prefabs/Enemy/S17_FireBall");
	}
	//========================================
	// Start
	//========================================
	void Start() 
	{
		// Aim vector example: raw (-6, 0, 0) with aimingOfset 8 gives (-6, 8, 0), which normalizes
		// to (-6, 8, 0).
		Vector3 initVelocity = getAimingTarget();
		initVelocity.y += aimingOfset;
		initVelocity = initVelocity.normalized * 10;
		
		// Overrides bulletLife before bulletLifeTimer copies it at the end of Start.
		bulletLife = 10.0f;
		rigidbody.velocity = initVelocity;
		
		// Called again here, so fireObject is loaded even when the spawner skipped Initialize.
		Initialize();
		
		GameObject bulletEffect = Instantiate(fireObject, transform.position, transform.rotation) as GameObject;
		bulletEffect.transform.parent = transform;
		
		MainMenu.SetShadowOff(bulletEffect);

		Transform[] children = bulletEffect.transform.GetComponentsInChildren<Transform>();
		foreach(Transform child in children){
			if(child.name == "loop"){
				normalModel = child.gameObject;
			}else if(child.name == "hit"){
				breakModel = child.gameObject;
				breakModel.particleSystem.Stop();
			}else if(child.name == "water"){
				waterModel = child.gameObject;
				waterModel.particleSystem.Stop();
			}else if(child.name == "ground"){
				groundModel = child.gameObject;
				groundModel.particleSystem.Stop();
			}
		}
		
		bulletLifeTimer = bulletLife;
	}
	//========================================
	// 当たり判定通知
	// [引　数]other	：相手
	//========================================
	protected override void SetCollide(GameObject other)
	{
		// すでに弾が消える処理中の場合は、リクエストを受け付けない。
		if(actionStep != ACTION_STEP.FLYING) {
			return;
		}
		// 共通ダメージ対象を取得
		damageCharacter = CharacterBase.GetCharacterBase(other);
		// Cached for HitEnemyAttack in the HIT step.
		collideObjectBase = other.GetComponent<CollideObjectBase>();
		
		
		// 弾除けした時に弾は消える
		if(isHitBullet(other)) {
			// Only a bullet-dodge hit ends the flight from here. Other contacts just record flags
			// that HIT reads later.
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
		
		// 水玉に当たった場合は、ハートを出さない。
		if(isHitWaterAttack(other)){
			// Water beats a damage target when both flags could apply.
			this.isHitWater	=	true;
			this.isHitDamage = false;
		}else{
			// ダメージ対象に当たったかどうかをフラグ保存
			isHitDamage = isHitTrumboDamage(other);
		}
	}
	//========================================
	// 弾の更新
	//========================================
	protected override void UpdateBullet()
	{
		switch(actionStep) {
		case ACTION_STEP.FLYING:
			if(0 < bulletLifeTimer) {
				bulletLifeTimer -= Time.deltaTime;
				
				// Homing is blocked while the delay remains.
				if(this.homingStartTime >	0){
					
					// ホーミング時間中はホーミングしない	
					this.homingStartTime -= Time.deltaTime;
					
				}else if(this.transform.position.y > 5){
					
					// Homing applies only above y 5 and while the x velocity is below -5. Each
					// correction is rescaled to speed 10.
					if (-5 > this.rigidbody.velocity.x) {
						rigidbody.velocity = getHomingTarget(this.aimingTargetPosition, 30.0f) * 10;
					}
				}
				
				// アング向きだと、細くて弾に見えないので、上下向きに。
				normalModel.transform.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x) * Mathf.Rad2Deg);

				// 停止時の状態を保存しておく
				this.velocityOld = rigidbody.velocity;
				// Stored each frame so the HIT step starts from this pre-collision state.
				this.rotationOld = normalModel.transform.rotation;
				
			} else {
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:
			
			// 停止時の状態に戻す
			rigidbody.velocity = this.velocityOld;
			// Restores the last flying state before the ending effect plays.
			normalModel.transform.rotation = this.rotationOld;

			// 当たったダメージオブジェクトの種類によって弾の消え方を変更
			if(this.isHitWater){
				waterModel.particleSystem.Play();
				SoundControl.PlaySE("Fire_Break", this, float.MaxValue);
				
			}else if(this.isHitDamage){
				breakModel.particleSystem.Play();
			}else{
				// A ground or timeout ending stops the ball on the spot and shows the ground
				// effect.
				rigidbody.velocity = Vector3.zero;
				groundModel.particleSystem.Play();
				SoundControl.PlaySE("Fireball", this, float.MaxValue);
				
			}
			normalModel.particleSystem.Stop();

			// Disabled so no further contacts are reported during the ending.
			collider.enabled = false;

			// 後は回転しないように設定
			rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;

			if(collideObjectBase) {
				collideObjectBase.HitEnemyAttack();
			}

			// 攻撃対象と当たっていたらダメージ(ハート無し)
			if(isHitDamage && !isNoDamege) {
				// damageCharacter comes from SetCollide and is used only when isHitDamage is true.
				damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}
			
			// The timer is reused as a 2-second minimum linger.
			bulletLifeTimer = 2.0f;
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			if(0 < bulletLifeTimer) {
				bulletLifeTimer -= Time.deltaTime;
			}
			
			// Velocity decays 10% per frame: 10 → 9 → 8.1.
			rigidbody.velocity *= 0.9f;
			
			// Destruction needs the linger to be over and all three ending particle systems to
			// have stopped.
			if(bulletLifeTimer <= 0 && 
			   !breakModel.particleSystem.isPlaying && 
			   !waterModel.particleSystem.isPlaying && 
			   !groundModel.particleSystem.isPlaying) {
				Destroy(gameObject);
			}
			break;
		}
	}
}
