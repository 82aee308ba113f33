/*
 * Runs a big bomb that tilts toward -90 degrees as it falls. It explodes when its life runs out or
 * it is dodged. Start attaches a jet effect. FLYING counts down and rotates, HIT spawns the
 * explosion unless suppressed and stops the jet, and END_WAIT lingers for bulletLife before
 * destroying.
 */
using UnityEngine;

public class S20_BigBomb : S_BulletBase
{
	public  static Object fireObject;
	public  static Object jetObject;
	private GameObject jetEffectObject;
	/// <summary>
	/// Visual z angle in degrees. It starts at 0 and decreases toward -90.
	/// </summary>
	private float fallAngle;
	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Bomb_Explosion");
		}
		if(!jetObject) {
			jetObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Bomb");
		}
		
		return Resources.Load("Prefabs/Enemy/S20_BigBomb");
	}
	
	void Start() 
	{
		// The life timer starts before the helper calls below.
		bulletLifeTimer = bulletLife;
		initBreakModel();
		Initialize();
		
		fallAngle = 0;
		// Water attacks do not make this bomb disappear.
		setReactionWater(false); // 水属性攻撃でも、消えない

		// Parented so the jet follows the bomb. It is kept in a field so HIT can stop it.
		jetEffectObject = Instantiate(jetObject, transform.position, transform.rotation) as GameObject;
		jetEffectObject.transform.parent = transform;
		
		MainMenu.SetShadowOff(jetEffectObject);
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
		
		// 弾除けした時に弾は消える
		if(isHitBullet(other)) {
			// Dodging is the only contact that ends the flight early. Other hits only update
			// damageCharacter.
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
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
			} else {
				actionStep = ACTION_STEP.HIT;
			}

			// 地面に向かって落ち続けるので、最大の角度になるまで見た目上を回転させ続ける
			if(fallAngle > -90) {
				// The angle drops one degree per unit of AnimeBase.TimeDeltaFrame and stops
				// updating once it is at or past -90.
				fallAngle -= 1 * AnimeBase.TimeDeltaFrame;

				transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, fallAngle);
			}
			break;
			
		case ACTION_STEP.HIT:
			// 消滅時間
			bulletLifeTimer = bulletLife;
			
			// Called with isDisappear before the explosion check.
			breakBullet(isDisappear, false);

			if(!isDisappear && !isNoDamege) {
				// The explosion is skipped when the bomb disappears or deals no damage.
				GameObject effect = Instantiate(fireObject, transform.position, Quaternion.identity) as GameObject;
				// Parented under the shared effect transform, so it outlives the bomb.
				effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(effect);
				SetAttackPower(effect);
				
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeSL, this);
			}
			
			// Requires the jet effect to have a first child with a particle system.
			jetEffectObject.transform.GetChild(0).particleSystem.Stop();
			
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			// Lingers for a full bulletLife after the explosion, then destroys.
			if(0 < bulletLifeTimer) {
				bulletLifeTimer -= Time.deltaTime;
			} else {
				Destroy(gameObject);
			}
			break;
		}
	}
}
