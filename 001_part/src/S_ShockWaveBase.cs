using UnityEngine;

/// <summary>
/// 衝撃波の基底クラス
/// Runs along the ground, hurts the player it passes and ends on a wall or at the end of its life.
/// </summary>
public class S_ShockWaveBase : S_BulletBase
{
	public Vector3 initializeVelocity = Vector3.zero;	// 進行方向

	private Object hitWallEffectObject = null;			// 壁に当たった時のエフェクト

	/// <summary>
	/// 初期化(衝撃波エフェクト、壁に当たった時のエフェクト、速さ)
	/// </summary>
	protected void InitializeShockWaveBase(Object waveObj, Object hitWallObj, float speed)
	{
		hitWallEffectObject = hitWallObj;
		rigidbody.velocity = initializeVelocity.normalized * speed;

		CreateEffect(waveObj, Quaternion.identity, true);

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
			actionStep = ACTION_STEP.HIT;
		}
		else if(isHitWall(other))
		{
			// 壁に当たった
			CreateEffect(hitWallEffectObject, Quaternion.identity);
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
			break;
		case ACTION_STEP.HIT:
			// 当てても進み続ける
			HitCharacter(true);
			break;
		case ACTION_STEP.BREAK:
			Destroy(gameObject);
			actionStep = ACTION_STEP.END;
			break;
		}
	}
}
