/*
 * Runs a wind blade that flies at a fixed speed and stretches along y each update. Start sets the
 * velocity and rotation and attaches the effect. SetCollide enters HIT on a damage target. HIT
 * deals damage once, disables the collider and returns to FLYING, and BREAK destroys the blade.
 */
using UnityEngine;

//========================================
// 「天空の塔・コア部屋」ウインドブレード
//========================================
public class S26_WindBlade : S_BulletBase
{
	// パブリック -----------------------------
	private static Object		bladeObject;
	/// <summary>
	/// Only the direction is used. A zero vector normalizes to zero, so the blade stays still.
	/// </summary>
	public Vector3				initializeVelocity = Vector3.zero;		// ベロシティ

	public float Speed			= 30.0f;				// 弾の速度
	public float Scale			= 1.04f;				// 大きさ倍率

	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!bladeObject) {
			bladeObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Cutter_02");
		}
		
		return Resources.Load("Prefabs/Enemy/S26_WindBlade");
	}
	//========================================
	// Start
	//========================================
	void Start() 
	{
		// Points declineTransform at the blade itself before SetRotation is called.
		declineTransform = transform;

		// Example: (-3, 4, 0) normalized and scaled by 30 gives (-18, 24, 0).
		rigidbody.velocity = initializeVelocity.normalized * Speed;

		bulletLifeTimer = bulletLife;
		
		SetRotation();
		

		Initialize();
		
		GameObject effect = Instantiate(bladeObject, transform.position, transform.rotation) as GameObject;
		effect.transform.parent = transform;
		MainMenu.SetShadowOff(effect);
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

		// ダメージ対象に当たったかどうかをフラグ保存
		if(isHitTrumboDamage(other))
		{
			// Contacts that are not damage targets leave the blade flying.
			actionStep = ACTION_STEP.HIT;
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
			}else{
				actionStep = ACTION_STEP.BREAK;
			}
			// 大きくなる処理
			float scale	= 1 + (this.Scale - 1) * AnimeBase.TimeDeltaFrame;
			// With Scale 1.04 and TimeDeltaFrame 1, y grows 1 → 1.04 → 1.0816, while x and z are
			// reset to 1.
			transform.localScale = new Vector3(1, transform.localScale.y * scale, 1);

			break;
		case ACTION_STEP.HIT:
			// ダメージ対象に当たっていたらダメージ
			if(isDisappear || isNoDamege) {
				// このフラグが立っていたらダメージを与えずに消える
				actionStep = ACTION_STEP.BREAK;
				
			} else if(damageCharacter){
				damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
				// Disabled so the target is hit only once while the blade keeps growing.
				collider.enabled = false;

				// 成功してから成長する
				actionStep = ACTION_STEP.FLYING;
			}
			break;
		case ACTION_STEP.BREAK:
			// Destroy takes effect at frame end, so setting END_WAIT afterward still runs.
			Destroy(gameObject);
			actionStep = ACTION_STEP.END_WAIT;
			break;
		}
	}
}
