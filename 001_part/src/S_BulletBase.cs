/*
 * Base of the shots: Update first checks the shooter and then runs UpdateBullet, while
 * OnTriggerEnter and OnCollisionEnter record a contact point and pass the touched object to
 * SetCollide. SetCollide records the target only while FLYING, and moves to HIT when isHitBullet
 * says the shot stops there. HitCharacter then deals the damage and picks FLYING or BREAK. None of
 * the methods here sets END_WAIT or END, and isDestroy reads those steps. The other helpers aim
 * the shot, swap its models and spawn effects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 弾の基底クラス
/// Update runs the subclass's UpdateBullet, and the trigger and collision messages hand what was
/// touched to SetCollide.
/// </summary>
public class S_BulletBase : GfMonoBehaviour
{
	#region 定数
	// 弾の状態
	public enum ACTION_STEP : byte
	{
		/// <summary>
		/// Order matters: isDestroy treats END_WAIT and every later step as finished.
		/// </summary>
		FLYING,			// 飛行中
		HIT,			// 当たりを感知
		BREAK,			// モデルの取り換え
		END_WAIT,		// 終了待機
		END,			// 終了
	}
	#endregion

	#region メンバ
	protected ACTION_STEP actionStep = ACTION_STEP.FLYING;

	[SerializeField]
	protected float bulletLife = 3.0f;				// 寿命
	/// <summary>
	/// Counted down by UpdateBulletLife, which reports the life spent once it is zero or below.
	/// </summary>
	protected float bulletLifeTimer;				// 寿命タイマー

	[SerializeField]
	private CharacterBase.DAMAGE attackPower = CharacterBase.DAMAGE.S;	// 攻撃力

	protected bool direction;						// 向き(true:左)
	protected float aimingOfset;					// 狙いのY方向オフセット

	// モデル
	protected GameObject normalModel;				// 通常
	protected GameObject breakModel;				// 破壊時
	protected GameObject waterModel;				// 水に当たった時
	protected GameObject groundModel;				// 地面に当たった時
	protected Transform declineTransform;			// 進行方向に向けるTransform

	// 当たった相手
	protected GameObject hitObject;
	/// <summary>
	/// Null when the touched object has no CharacterBase; isHitWall and isHitTrumboDamage rely on
	/// that.
	/// </summary>
	protected CharacterBase damageCharacter;
	protected CollideObjectBase collideObjectBase;
	protected List<EffectGimmickInterface> effectGimmickInterfaceList = new List<EffectGimmickInterface>();
	protected Vector3 hitPosition;

	protected CharacterBase shooter;				// 撃った者
	/// <summary>
	/// Either flag stops HitCharacter dealing damage; isDisappear also sends the shot to BREAK.
	/// </summary>
	protected bool isNoDamege;						// ダメージを与えない
	protected bool isDisappear;						// 何もせず消える

	/// <summary>
	/// Only consulted when the touched object is another bullet.
	/// </summary>
	private bool isReactionWater = true;			// 水の弾で止まるか
	private bool isDisappearWithShooter;			// 撃った者が倒れたら消えるか
	#endregion

	#region プロパティ
	public CharacterBase.DAMAGE AttackPower
	{
		get { return attackPower; }
	}
	public bool Direction
	{
		get { return direction; }
		set { direction = value; }
	}
	public float BulletLife
	{
		get { return bulletLife; }
		set { bulletLife = value; }
	}
	public CharacterBase Shooter
	{
		get { return shooter; }
		set { shooter = value; }
	}
	public float AimingOfset
	{
		get { return aimingOfset; }
		set { aimingOfset = value; }
	}
	/// <summary>
	/// 弾の処理が終わったか
	/// </summary>
	public bool isDestroy
	{
		get { return ACTION_STEP.END_WAIT <= actionStep; }
	}
	#endregion

	/// <summary>
	/// MainMenuのプレハブから弾を生成する
	/// </summary>
	static public S_BulletBase CreateBullet(MainMenu.PREFAB t, Vector3 pos, CharacterBase chara)
	{
		GameObject obj = MainMenu.CreateInstance(t, pos, Quaternion.identity);
		S_BulletBase bullet = obj.GetComponent<S_BulletBase>();
		bullet.SetDisappearBullet(chara);
		return bullet;
	}

	/// <summary>
	/// 撃った者を設定する
	/// With disappear set the shot vanishes when its shooter falls; otherwise it flies on but
	/// deals no damage.
	/// </summary>
	public void SetDisappearBullet(CharacterBase chara, bool disappear = true)
	{
		shooter = chara;
		// Unity's object test makes a null or destroyed shooter false, so such a shot never
		// vanishes with its shooter.
		isDisappearWithShooter = disappear && chara;
	}

	/// <summary>
	/// 撃った者が倒れても消さない
	/// </summary>
	public void SetNotDisappear()
	{
		isDisappearWithShooter = false;
	}

	/// <summary>
	/// 水の弾に当たって止まるか
	/// </summary>
	protected void setReactionWater(bool reaction)
	{
		isReactionWater = reaction;
	}

	#region 判定
	/// <summary>
	/// 弾が止まる相手か(撃った者とその味方は素通り)
	/// </summary>
	protected bool isHitBullet(GameObject other)
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other);
		if(cb)
		{
			// Characters on the shooter's side are passed through; with no shooter every character
			// stops the shot.
			return !(shooter && shooter.isMySide(cb));
		}
		if(other.GetComponent<S_BulletBase>())
		{
			// Against another bullet it stops only on a BulletWater, and only while
			// isReactionWater is set.
			return isReactionWater && isHitWaterAttack(other);
		}
		// Anything else stops it.
		return true;
	}

	/// <summary>
	/// 水の攻撃か
	/// </summary>
	protected bool isHitWaterAttack(GameObject other)
	{
		return other.GetComponent<BulletWater>() != null;
	}

	/// <summary>
	/// トランボの身体に当たったか
	/// </summary>
	protected bool isHitTrumboDamage(GameObject other)
	{
		return damageCharacter && damageCharacter.isTrumbo() && damageCharacter.isTrumboBodyCollider(other);
	}

	/// <summary>
	/// 弾が止まる相手でトランボの身体か
	/// </summary>
	protected bool isBulletHitTrumboDamage(GameObject other)
	{
		return isHitBullet(other) && isHitTrumboDamage(other);
	}

	/// <summary>
	/// キャラ以外の止まる物に、足元より上で当たったか(床は壁としない)
	/// </summary>
	protected bool isHitWall(GameObject other)
	{
		// Example: a contact 0.3 below the centre gives -0.3 and counts as floor; 0.1 below gives
		// -0.1 and counts as wall.
		return damageCharacter == null && isHitBullet(other) && -0.2f < (hitPosition - transform.position).y;
	}
	#endregion

	#region モデル
	/// <summary>
	/// 進行方向に向ける
	/// </summary>
	protected void SetRotation()
	{
		Vector3 v = rigidbody.velocity;
		// Only the z angle is set: velocity (0, 1) gives 90 degrees, (-1, 0) gives 180.
		declineTransform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg);
	}

	/// <summary>
	/// 通常("loop")と破壊時("hit")のモデルを取り出す
	/// </summary>
	protected void initBreakModel()
	{
		foreach(Transform t in GetChildrenTransform())
		{
			if(t.name == "loop")
			{
				normalModel = t.gameObject;
			}
			else if(t.name == "hit")
			{
				breakModel = t.gameObject;
				// Kept hidden until breakBullet shows it.
				breakModel.SetActive(false);
			}
		}
	}

	/// <summary>
	/// モデルを破壊時に取り換える(disappear:破壊モデルも出さない, keepMoving:止めない)
	/// </summary>
	protected void breakBullet(bool disappear, bool keepMoving)
	{
		if(normalModel)
		{
			normalModel.SetActive(false);
		}
		if(breakModel && !disappear)
		{
			breakModel.SetActive(true);
		}
		if(!keepMoving)
		{
			rigidbody.velocity = Vector3.zero;
			// Kinematic so physics no longer moves the stopped shot.
			rigidbody.isKinematic = true;
		}
	}

	/// <summary>
	/// 爆発などに弾の攻撃力を渡す(撃った側の相手にダメージ)
	/// </summary>
	protected void SetAttackPower(GameObject obj)
	{
		// A shot with no shooter counts as not the player's.
		bool byPlayer = shooter && shooter.isHolySide();
		foreach(DamageColliderBase dc in obj.GetComponentsInChildren<DamageColliderBase>())
		{
			dc.SetDamegePower(attackPower);
			dc.SetCharacterDamageEnable(!byPlayer, byPlayer);
		}
	}

	/// <summary>
	/// エフェクトを生成する(child:弾に付ける、それ以外はエフェクト置き場へ)
	/// </summary>
	protected GameObject CreateEffect(Object obj, Quaternion rot, bool child = false)
	{
		GameObject effect = (GameObject)Instantiate(obj, transform.position, rot);
		effect.transform.parent = child ? transform : MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(effect);
		return effect;
	}

	/// <summary>
	/// 当たったキャラにダメージを与える
	/// </summary>
	protected void DamageCharacter()
	{
		damageCharacter.SetDamage(gameObject, AttackPower, transform.position, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
	}

	/// <summary>
	/// HIT: 当たったキャラにダメージを与え、keepFlyingなら飛び続ける(消える弾はダメージなしで壊れる)
	/// </summary>
	protected void HitCharacter(bool keepFlying)
	{
		if(!isDisappear && !isNoDamege)
		{
			DamageCharacter();
		}
		// keepFlying lets a shot pass through and hit again; a vanishing shot always goes to
		// BREAK.
		actionStep = (keepFlying && !isDisappear) ? ACTION_STEP.FLYING : ACTION_STEP.BREAK;
	}
	#endregion

	#region 狙い
	/// <summary>
	/// プレイヤーへの向き
	/// </summary>
	protected Vector3 getAimingTarget()
	{
		return GameControl.GetInstance.Player.transform.position - transform.position;
	}

	/// <summary>
	/// 目標へ毎秒rate度まで向きを変えた進行方向(長さ1)
	/// </summary>
	protected Vector3 getHomingTarget(Vector3 target, float rate)
	{
		// rate is in degrees per second, e.g. 90 at 60 frames per second turns at most 1.5 degrees
		// this frame; the result has length 1.
		return Vector3.RotateTowards(rigidbody.velocity.normalized, (target - transform.position).normalized, rate * Mathf.Deg2Rad * Time.deltaTime, 0.0f).normalized;
	}
	#endregion

	#region 更新
	/// <summary>
	/// 衝突してきた物体を記録し、止まる相手ならHITへ
	/// </summary>
	protected virtual void SetCollide(GameObject other)
	{
		// Touches after the first are ignored until the step returns to FLYING.
		if(actionStep != ACTION_STEP.FLYING)
		{
			return;
		}
		hitObject = other;
		damageCharacter = CharacterBase.GetCharacterBase(other);
		collideObjectBase = other.GetComponent<CollideObjectBase>();
		// Cleared so the list holds only the latest object's gimmicks.
		effectGimmickInterfaceList.Clear();
		foreach(Component c in other.GetComponents<Component>())
		{
			EffectGimmickInterface effect = c as EffectGimmickInterface;
			if(effect != null)
			{
				effectGimmickInterfaceList.Add(effect);
			}
		}
		// The target is recorded even when the shot passes through it.
		if(isHitBullet(other))
		{
			actionStep = ACTION_STEP.HIT;
		}
	}

	/// <summary>
	/// 寿命を数える(尽きたらtrue)
	/// </summary>
	protected bool UpdateBulletLife()
	{
		if(0.0f < bulletLifeTimer)
		{
			bulletLifeTimer -= Time.deltaTime;
			return false;
		}
		return true;
	}

	/// <summary>
	/// 弾ごとの更新
	/// </summary>
	protected virtual void UpdateBullet()
	{
	}

	protected void Update()
	{
		// 撃った者が倒れた
		if(isDisappearWithShooter && actionStep == ACTION_STEP.FLYING && (!shooter || shooter.isDead()))
		{
			// The shot goes through HIT with isDisappear set, so a HitCharacter call breaks it
			// without damage.
			isDisappear = true;
			actionStep = ACTION_STEP.HIT;
		}
		else if(shooter && shooter.isDead())
		{
			// A shot not bound to its shooter keeps flying but can no longer deal damage.
			isNoDamege = true;
		}
		UpdateBullet();
	}

	void OnTriggerEnter(Collider other)
	{
		// A trigger gives no contact, so the point of the other collider's bounds nearest the shot
		// is used.
		hitPosition = other.ClosestPointOnBounds(transform.position);
		SetCollide(other.gameObject);
	}

	void OnCollisionEnter(Collision other)
	{
		// Set before SetCollide so isHitWall sees this contact.
		hitPosition = other.contacts[0].point;
		SetCollide(other.gameObject);
	}
	#endregion
}
