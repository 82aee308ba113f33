/*
 * Base for an exploding ball. A subclass calls InitializeBombBallBase with its explosion prefab.
 * UpdateBullet leaves FLYING on a hit or when bulletLife runs out, then spawns the explosion and a
 * camera shake unless isNoDamege is set. It waits another bulletLife and destroys the object.
 */
using UnityEngine;

// 爆発する球　地面接触時に移動がとまる
public class S_BombBallBase : S_BulletBase {

	protected Object fireEffectObject = null;

	protected string shootSeName = "Enemy_Attack_06";
		
	//初期化
	protected void InitializeBombBallBase(Object fireObj)
	{
		fireEffectObject = fireObj;
		
		bulletLifeTimer = bulletLife;
		
		initBreakModel();
		SetAudioSouceDistance(20f, 200f);
		// shootSeName is read here, so a subclass must change it before calling this initializer.
		SoundControl.PlaySE(shootSeName, this, float.MaxValue);
		setReactionWater(false);
	}

	//攻撃用 コリジョン関係の情報取得
	protected override void SetCollide(GameObject other) {
	
		//通常状態以外は無視
		if(actionStep != ACTION_STEP.FLYING)
			return;
		
		//ダメージキャラの取得
		damageCharacter = CharacterBase.GetCharacterBase(other);
	
		//攻撃が当たるか
		if(isHitBullet(other))
		{
			actionStep = ACTION_STEP.HIT;
			collider.enabled = false;
		}
	}
		
	//爆発エフェクト処理
	//爆発させる
	protected override void UpdateBullet()
	{
		switch(actionStep)
		{
		case ACTION_STEP.FLYING:
			if(0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			else
			{
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:
			// Reuses bulletLife as the wait before destruction: with a life of 3, the object is
			// removed about 3 seconds after exploding.
			bulletLifeTimer = bulletLife;
	
			//またー＆爆発エフェクト設置
			breakBullet(false, false);
			if(!isNoDamege)
			{
				GameObject effect = (GameObject)Instantiate (fireEffectObject, transform.position, Quaternion.identity);
				effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(effect);
				SetAttackPower(effect);
				GameSystem.SetGameControlEffect (GameControlEffectManager.EffectID.CameraShakeLS, this);
			}
			
			//終了
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			if(0f < bulletLifeTimer)
			{
				bulletLifeTimer -= Time.deltaTime;
			}
			else
			{
				//終了
				Destroy(this.gameObject);
			}
			break;
		}
	}
}
