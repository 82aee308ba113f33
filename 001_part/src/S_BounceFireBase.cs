/*
 * A gravity-driven fireball that bounces along the floor. InitializeBounceFireBase launches it
 * downward and sideways and picks the particle children out of the fire effect. SetCollide chooses
 * between bouncing and stopping. UpdateBullet keeps the flame facing its velocity, then plays the
 * hit or water effect, applies damage, and destroys the object once the hit particles finish.
 * setEffectSet and the sound names must be set before the initializer, because it instantiates the
 * fire prefab and plays the shot sound.
 */
using UnityEngine;

// バウンドして爆発する球
public class S_BounceFireBase : S_BulletBase {
	
	private bool isHitDamage = false;
	private bool isHitWater = false;

	public bool isNormalDir = false;

	protected Object fireEffectObject = null;
	protected Object groundFireEffectObject = null;
	protected Object wallFireEffectObject = null;
	protected Object waterEffectObject = null;

	protected string shootSeName = "Enemy_Attack_23";
	protected string bounceSeName = "Fire_Bounce";

	private float bounceX = -12f;

	private Quaternion rotationOld;

	protected void InitializeBounceFireBase(float life = 3f, float bounceStartX = -12f)
	{
		bulletLife = life;

		// Mirroring negates both horizontal speeds, so bounces go from -12 to 12 and the launch
		// speed changes sign.
		if ((shooter != null && shooter.isNormalBodyDirection()) || isNormalDir) {
			bounceX *= -1;
			bounceStartX *= -1;
		}
		rigidbody.velocity =  new Vector3(bounceStartX, -8f, 0);

		rigidbody.useGravity = true;

        GameObject effect = (GameObject)Instantiate(fireEffectObject, transform.position, transform.rotation);
		effect.transform.parent = transform;
		MainMenu.SetShadowOff(effect);
		// UpdateBullet uses normalModel and breakModel without null checks, so the fire prefab
		// needs children named loop and hit.
		Transform[] childTransform = effect.transform.GetComponentsInChildren<Transform>();
		foreach (Transform t in childTransform) {
			if (t.name == "loop") {
				normalModel = t.gameObject;
			}
			else if (t.name == "hit") {
				breakModel = t.gameObject;
				breakModel.particleSystem.Stop();
			}
			else if (t.name == "water") {
				waterModel = t.gameObject;
				waterModel.particleSystem.Stop();
			}
		}
		bulletLifeTimer = bulletLife;

		SoundControl.PlaySE(shootSeName, this, float.MaxValue);
	}

	protected void setEffectSet(Object fire, Object ground, Object wall, Object water) {
		fireEffectObject = fire;
		groundFireEffectObject = ground;
		wallFireEffectObject = wall;
		waterEffectObject = water;
	}

	// バウンドエフェクト
	private void playBounceEffect() {
		Object effObj = groundFireEffectObject;
		Quaternion quat = Quaternion.identity;
		
		Vector3 v = (hitPosition - transform.position);
		// Offsets within 0.2 either way count as floor and get the ground effect; a contact 0.5 to
		// the right gets the wall effect turned 180 degrees.
		if (v.x < -0.2f) {
			effObj = wallFireEffectObject;
		}
		else if (v.x > 0.2f) {
			effObj = wallFireEffectObject;
			quat = Quaternion.Euler(0f, 180f, 0f);
		}
		
		GameObject effect = (GameObject)Instantiate(effObj, transform.position, quat);
		effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(effect);
		SoundControl.PlaySE(bounceSeName, this, float.MaxValue);
	}
	
	//攻撃用 コリジョン関係の情報取得
	protected override void SetCollide(GameObject other) {
		//通常状態以外は無視
		if(actionStep != ACTION_STEP.FLYING)
			return;
		
		//ダメージキャラの取得
		damageCharacter = CharacterBase.GetCharacterBase(other);
		collideObjectBase = other.GetComponent<CollideObjectBase>();

		// 水攻撃で打ち消される
		if(isHitWaterAttack(other)) {
			// A water attack cancels the fireball without damage; otherwise damage depends on
			// isHitTrumboDamage.
			isHitWater = true;
			isHitDamage = false;
		}
		else {
			// トランボ潜水中は効果範囲が狭いので別処理
			isHitDamage = isHitTrumboDamage(other);
		}

		//攻撃が当たるか
		if ((isHitBullet(other) && isHitDamage) || isHitWater) { // 攻撃ヒット
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
		// ダメージキャラでない & Floorヒット時 & 停止してない
		else if(damageCharacter == null) { 
			// A non-character contact bounces the ball only if it lies below the ball while the
			// timer is still positive; side or overhead contacts, or any contact after the life
			// runs out, stop it instead.
			if ((hitPosition - transform.position).y < -0.2f && (bulletLifeTimer > 0)) {
				// バウンドする
				rigidbody.velocity = new Vector3(bounceX, 25f, 0);
			}
			else {
				actionStep = ACTION_STEP.HIT;
				collider.enabled = false;
			}
			playBounceEffect();
		}
	}
	
	//爆発エフェクト処理
	//爆発させる
	protected override void UpdateBullet()
	{
		switch(actionStep)
		{
		case ACTION_STEP.FLYING:
			// Atan2 turns the velocity into a Z angle; a velocity of (-12, 25) gives about 115.6
			// degrees.
			normalModel.transform.rotation = Quaternion.Euler (0f, 0f, Mathf.Atan2(rigidbody.velocity.y, rigidbody.velocity.x)*Mathf.Rad2Deg);
			// FLYING never ends on the timer alone: the timer just stops at zero, and the next
			// contact decides the ending.
			if(0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			// 再生中のパーティクルの回転を保存しどく
			rotationOld = normalModel.transform.rotation;

			break;

		case ACTION_STEP.HIT:
			rigidbody.velocity = Vector3.zero;
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionY 
					| RigidbodyConstraints.FreezePositionZ;
			
			// 回転値代入
			normalModel.transform.rotation = rotationOld;

			// ヒット時のエフェクト
			if (!isDisappear) {
				if (isHitWater || isNoDamege) {
					GameObject effect = (GameObject)Instantiate (waterEffectObject, transform.position, Quaternion.identity);
					effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(effect);
					SoundControl.PlaySE("Fire_Break", transform.position);
				}
				else {
					breakModel.particleSystem.Play ();
				}
			}
			
			normalModel.particleSystem.Stop ();
			collider.enabled = false;
			rigidbody.constraints |= RigidbodyConstraints.FreezeRotationX
			        | RigidbodyConstraints.FreezeRotationY
			        | RigidbodyConstraints.FreezeRotationZ;
			if (collideObjectBase != null) {
				collideObjectBase.HitEnemyAttack();
			}

			// ダメージ
			if (isHitDamage && !isNoDamege) {
				// Damage requires a damaging contact and no isNoDamege flag; water endings leave
				// isHitDamage false.
				damageCharacter.SetDamage(this.gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL);
			}
			
			//終了
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			// スピード減衰
			rigidbody.velocity *= 0.9f;
			// After a water or no-damage ending, or when isDisappear is set, the hit particles are
			// not played, so the object is destroyed on the first END_WAIT update.
			if (!breakModel.particleSystem.isPlaying) {
				Destroy(this.gameObject);
			}
			break;
		}
	}
}
