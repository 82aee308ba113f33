using UnityEngine;

/// <summary>
/// 打ち返せる砲弾の基底クラス
/// Explodes where it lands; a player who is attacking when it arrives sends it back, toward
/// Target if one is set, and a returned ball hurts the enemy it reaches.
/// </summary>
public class S_CannonBallBase : S_BulletBase
{
	private const float RETURN_SPEED = 20.0f;		// 打ち返した時の速さ

	public delegate void ReturnEventHandler();
	public event ReturnEventHandler returnEventHandler;	// 打ち返された時

	protected string shootSeName = "Enemy_Attack_05";

	public GameObject Target;						// 打ち返した時の目標
	public bool isLastBossMode = false;				// ラスボスの最後の1発か

	private Object fireEffectObject = null;			// 爆発エフェクト
	private Object returnEffectObject = null;		// 打ち返した時のエフェクト
	private bool isReturned = false;				// 打ち返されたか

	/// <summary>
	/// 初期化(爆発エフェクト、打ち返した時のエフェクト、ボスの弾か)
	/// </summary>
	protected void InitializeCannonBallBase(Object fireObj, Object returnObj, bool isBoss)
	{
		fireEffectObject = fireObj;
		returnEffectObject = returnObj;
		bulletLifeTimer = bulletLife;
		initBreakModel();
		if(isBoss)
		{
			SetAudioSouceDistance(20.0f, 200.0f);
		}
		SoundControl.PlaySE(shootSeName, this, float.MaxValue);
		setReactionWater(false);
	}

	/// <summary>
	/// 衝突してきた物体に応じて処理
	/// </summary>
	protected override void SetCollide(GameObject other)
	{
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}
		damageCharacter = CharacterBase.GetCharacterBase(other);
		if(isReturned)
		{
			// 打ち返した弾は敵とギミックに当たる
			if(damageCharacter == null || !damageCharacter.isHolySide())
			{
				actionStep = ACTION_STEP.HIT;
			}
		}
		else if(isHitTrumboDamage(other) && damageCharacter.isAttacking())
		{
			ReturnBall();
		}
		else if(isHitBullet(other))
		{
			actionStep = ACTION_STEP.HIT;
		}
	}

	/// <summary>
	/// 打ち返す
	/// </summary>
	private void ReturnBall()
	{
		isReturned = true;
		bulletLifeTimer = bulletLife;
		Vector3 v = Target ? (Target.transform.position - transform.position).normalized * RETURN_SPEED : -rigidbody.velocity;
		rigidbody.useGravity = false;
		rigidbody.velocity = v;

		CreateEffect(returnEffectObject, Quaternion.identity);

		if(returnEventHandler != null)
		{
			returnEventHandler();
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void UpdateBullet()
	{
		switch(actionStep)
		{
		case ACTION_STEP.FLYING:
			if(UpdateBulletLife())
			{
				actionStep = ACTION_STEP.HIT;
			}
			break;
		case ACTION_STEP.HIT:
			bulletLifeTimer = bulletLife;
			breakBullet(isDisappear, false);
			collider.enabled = false;
			if(!isDisappear)
			{
				GameObject effect = CreateEffect(fireEffectObject, Quaternion.identity);
				if(isReturned)
				{
					// 打ち返した弾は当たった敵にダメージ
					if(damageCharacter)
					{
						DamageCharacter();
					}
				}
				else if(!isNoDamege)
				{
					SetAttackPower(effect);
				}
			}
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			if(UpdateBulletLife())
			{
				Destroy(gameObject);
			}
			break;
		}
	}
}
