using UnityEngine;

/// <summary>
/// 転がる玉の基底クラス
/// Rolls along the ground the way its shooter faces and breaks on a wall, on the player or at the
/// end of its life.
/// </summary>
public class S_RollingBallBase : S_BulletBase
{
	private const float ROLL_SPEED = 8.0f;			// 転がる速さ
	private const float ACCELERATION = 4.0f;		// 加速(毎秒)

	protected string breakPrefabName;				// 破壊エフェクト名
	protected bool isBreakTypeRollingBall = true;	// 破壊時に破壊エフェクトを出すか
	public bool isAcceleration = false;				// 加速するか

	private bool isBreakByAttack;					// 攻撃中のトランボに当たると壊れるだけか

	/// <summary>
	/// 初期化(breakByAttack:攻撃で壊せる玉)
	/// </summary>
	protected void InitializeRollingBallBase(bool breakByAttack)
	{
		isBreakByAttack = breakByAttack;
		if(shooter)
		{
			direction = shooter.isOppositeBodyDirection();
		}
		rigidbody.useGravity = true;
		rigidbody.velocity = new Vector3(direction ? -ROLL_SPEED : ROLL_SPEED, rigidbody.velocity.y, 0.0f);
		bulletLifeTimer = bulletLife;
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
		if(isHitTrumboDamage(other))
		{
			// 攻撃で壊せる玉は攻撃中なら壊れるだけ
			actionStep = (isBreakByAttack && damageCharacter.isAttacking()) ? ACTION_STEP.BREAK : ACTION_STEP.HIT;
		}
		else if(isHitWall(other))
		{
			// 壁に当たった
			actionStep = ACTION_STEP.BREAK;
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
				actionStep = ACTION_STEP.BREAK;
			}
			if(isAcceleration)
			{
				Vector3 v = rigidbody.velocity;
				v.x += (direction ? -ACCELERATION : ACCELERATION) * Time.deltaTime;
				rigidbody.velocity = v;
			}
			break;
		case ACTION_STEP.HIT:
			HitCharacter(false);
			break;
		case ACTION_STEP.BREAK:
			if(isBreakTypeRollingBall && !isDisappear)
			{
				CreateEffect(Resources.Load("Prefabs/Effects/" + breakPrefabName), Quaternion.identity);
			}
			if(AudioSourceLoop)
			{
				SoundControl.StopSE_Loop(this);
			}
			Destroy(gameObject);
			actionStep = ACTION_STEP.END;
			break;
		}
	}
}
