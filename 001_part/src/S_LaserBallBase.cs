/*
 * Gives a laser ball its effect, speed and wall reaction, then runs it through FLYING, then HIT or
 * BREAK, then END_WAIT. InitializeLaserBallBase must come first: it sets the velocity and finds
 * the looping and hit particle models that BREAK and END_WAIT use. SetCollide picks the next step
 * from what was touched, and UpdateBullet carries it out each frame.
 */
using UnityEngine;

/// <summary>
/// 光弾の基底クラス
/// Flies along initializeVelocity; on a wall it shows the bounce effect and either bounces back
/// (bouncing types) or breaks.
/// </summary>
public class S_LaserBallBase : S_BulletBase
{
	public Vector3 initializeVelocity = Vector3.zero;	// 進行方向

	protected string shootSeName = "Enemy_Attack_22";

	private Object bounceEffectObject = null;
	private bool isBounce;							// 壁で跳ね返るか

	// 当たり判定を無視する時間
	private float noColiTimer;
	/// <summary>
	/// While positive, SetCollide ignores every contact; it only counts down during FLYING.
	/// </summary>
	public float NoColiTimer
	{
		set { noColiTimer = value; }
	}

	// キャラに当たったら消えるか
	private bool isDisappearWhenHitChar = true;
	public bool IsDisappearWhenHitChar
	{
		set { isDisappearWhenHitChar = value; }
	}

	/// <summary>
	/// 初期化(光弾エフェクト、跳ね返りエフェクト、速さ、大きさ、壁で跳ね返るか)
	/// </summary>
	protected void InitializeLaserBallBase(Object laserObj, Object bounceObj, float speed, float scale, bool bounce)
	{
		bounceEffectObject = bounceObj;
		isBounce = bounce;
		transform.localScale = Vector3.one * scale;
		// A zero initializeVelocity normalizes to zero, so the ball would not move.
		rigidbody.velocity = initializeVelocity.normalized * speed;

		GameObject effect = CreateEffect(laserObj, transform.rotation, true);
		effect.transform.localScale = Vector3.one;
		// Children named loop and hit become the flying and breaking particle models; the hit one
		// is stopped so it only plays at BREAK.
		foreach(Transform t in effect.GetComponentsInChildren<Transform>())
		{
			if(t.name == "loop")
			{
				normalModel = t.gameObject;
			}
			else if(t.name == "hit")
			{
				breakModel = t.gameObject;
				breakModel.particleSystem.Stop();
			}
		}

		bulletLifeTimer = bulletLife;
		SoundControl.PlaySE(shootSeName, this, float.MaxValue);
		setReactionWater(false);
	}

	/// <summary>
	/// 衝突してきた物体に応じて処理
	/// </summary>
	protected override void SetCollide(GameObject other)
	{
		if(actionStep != ACTION_STEP.FLYING || 0.0f < noColiTimer)
		{
			return;
		}
		damageCharacter = CharacterBase.GetCharacterBase(other);
		if(isHitTrumboDamage(other))
		{
			actionStep = ACTION_STEP.HIT;
		}
		else if(damageCharacter == null && isHitBullet(other))
		{
			CreateEffect(bounceEffectObject, Quaternion.identity);
			if(isBounce)
			{
				// 当たった面に応じて跳ね返る
				Vector3 v = rigidbody.velocity;
				Vector3 d = hitPosition - transform.position;
				// The offset to the contact point picks the face: for d = (0.5, 0.1) the contact
				// is mostly sideways, so x flips; a tie flips y.
				if(Mathf.Abs(d.y) < Mathf.Abs(d.x))
				{
					v.x = -v.x;
				}
				else
				{
					v.y = -v.y;
				}
				rigidbody.velocity = v;
			}
			else
			{
				actionStep = ACTION_STEP.BREAK;
			}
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
			noColiTimer -= Time.deltaTime;
			if(UpdateBulletLife())
			{
				actionStep = ACTION_STEP.BREAK;
			}
			break;
		case ACTION_STEP.HIT:
			HitCharacter(!isDisappearWhenHitChar);
			break;
		case ACTION_STEP.BREAK:
			rigidbody.velocity = Vector3.zero;
			if(breakModel && !isDisappear)
			{
				breakModel.particleSystem.Play();
			}
			if(normalModel)
			{
				normalModel.particleSystem.Stop();
			}
			collider.enabled = false;
			actionStep = ACTION_STEP.END_WAIT;
			break;
		case ACTION_STEP.END_WAIT:
			// Destroy waits until the hit particles finish, or happens at once if there are none.
			if(!breakModel || !breakModel.particleSystem.isPlaying)
			{
				Destroy(gameObject);
			}
			break;
		}
	}
}
