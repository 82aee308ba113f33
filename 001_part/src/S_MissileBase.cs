using UnityEngine;

/// <summary>
/// ミサイルの基底クラス
/// Flies out at its angle, homes in on the player after HomingStartTime, and explodes on a hit
/// or at the end of its life.
/// </summary>
public class S_MissileBase : S_BulletBase
{
	private Object fireEffectObject = null;		// 爆発エフェクト

	private float angle = 90.0f;				// 発射角度(90:真上)
	private float speed = 10.0f;				// 速さ
	private float homingRate = 90.0f;			// 毎秒曲がれる角度

	// ホーミングを始めるまでの時間
	private float homingStartTime;
	public float HomingStartTime
	{
		set { homingStartTime = value; }
	}

	/// <summary>
	/// 発射角度、速さ、曲がる速さを設定
	/// </summary>
	public void SetMissileAngle(float missileAngle, float missileSpeed, float rate)
	{
		angle = missileAngle;
		speed = missileSpeed;
		homingRate = rate;
	}

	/// <summary>
	/// 初期化(爆発エフェクト、噴射エフェクト)
	/// </summary>
	protected void InitializeMissileBase(Object fireObj, Object jetObj)
	{
		fireEffectObject = fireObj;
		declineTransform = transform;
		rigidbody.velocity = Quaternion.Euler(0.0f, 0.0f, -angle) * new Vector3(-speed, 0.0f, 0.0f);
		SetRotation();

		CreateEffect(jetObj, transform.rotation, true);

		bulletLifeTimer = bulletLife;
		setReactionWater(false);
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
			if(0.0f < homingStartTime)
			{
				homingStartTime -= Time.deltaTime;
			}
			else
			{
				rigidbody.velocity = getHomingTarget(GameControl.GetInstance.Player.transform.position, homingRate) * speed;
			}
			SetRotation();
			break;
		case ACTION_STEP.HIT:
			// 爆発(爆風が攻撃する)
			if(!isDisappear && !isNoDamege)
			{
				SetAttackPower(CreateEffect(fireEffectObject, Quaternion.identity));
			}
			Destroy(gameObject);
			actionStep = ACTION_STEP.END;
			break;
		}
	}
}
