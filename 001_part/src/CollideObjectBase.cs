/*
 * Gives an object a collision state machine and the code that shatters it into pieces. Character
 * contacts, enemy attacks, water, sparks and physics callbacks each map to a COLLISION_STEP, which
 * is written through the collisionStep setter so ChangeCollisionStep sees every change. Only INIT
 * and the three touch steps can be overwritten, so once an action step is set, these handlers
 * ignore later hits until collisionStep is changed again. ActivateDestroyedModel turns each child
 * transform into a piece and gives it a start velocity chosen by the FORCE_EFFECT_TYPE flags. It
 * then spawns items, an effect and a sound, and removes this component.
 */
using UnityEngine;

public class CollideObjectBase : ButtonBase , EffectGimmickInterface
{
	/// <summary>
	/// Character from the latest accepted contact. GetPieceVelocity pushes pieces away from it, and
	/// ActivateDestroyedModel spawns peanuts and hearts only when it is set.
	/// </summary>
	protected CharacterBase collideCharacter;
	protected GameObject collideObject;

	[SerializeField] private EFFECT_TYPE effectType = EFFECT_TYPE.NONE;

	public bool actionCallByPlayer
	{
		get { return _actionCallByPlayer; }
		private set
		{
			_actionCallByPlayer = value;
		}
	}

	public enum EFFECT_TYPE
	{
		NONE,
		LARGE,
		SKULL_LARGE,
	}

	public enum FORCE_EFFECT_TYPE
	{
		/// <summary>
		/// The six single-bit values are independent flags that CreatePieces tests separately. The
		/// named presets below are aliases or unions: ROLLING_BALL is 32 | 16 = 48, which copies
		/// the root body's motion and zeroes every piece delay.
		/// </summary>
		NONE = 							0,
		INIT_FORCE = 					1 << 0,
		AFTER_FALL_FORCE = 				1 << 1,
		INIT_FORCE_CENTER = 			1 << 2,
		INIT_FORCE_UP = 				1 << 3,
		CUT_DELAY =						1 << 4,
		TAKE_OVER_RIGITBODY_PARAM =		1 << 5,
		EXPLOSION = INIT_FORCE,
		NATURAL = AFTER_FALL_FORCE,
		ROLLING_BALL =  TAKE_OVER_RIGITBODY_PARAM | CUT_DELAY,
		EXPLOSION_CENTER = INIT_FORCE_CENTER,
		EXPLOSION_UP = INIT_FORCE_UP,
	}

	[SerializeField] private FORCE_EFFECT_TYPE _forceEffectType = FORCE_EFFECT_TYPE.INIT_FORCE;
	public FORCE_EFFECT_TYPE forceEffectType
	{
		set {_forceEffectType = value;}
		get{return _forceEffectType;}
	}
	public GameObject CollideObject
	{
		get
		{
			return collideObject;
		}
		set
		{
			collideObject = value;
		}
	}

	public CharacterBase CollideCharacter
	{
		get
		{
			return collideCharacter;
		}
		set
		{
			collideCharacter = value;
		}
	}




	public enum COLLISION_STEP : byte
	{
		INIT,
		ON_TOP,
		BUTT_STOMP,
		DASH,
		SLIDE,
		ROLL,
		UPPERCUT,
		HEADBUTT,
		TOUCH,
		TOUCH_ANY,
		TOUCH_ENEMY,
		TOUCH_TERRAIN_OR_PLAYER,
		ENEMY_ATTACK,
		WATER,
		SPARK,

		END_INIT,
		END_WAIT,
		END,
	}
	private COLLISION_STEP _collisionStep = COLLISION_STEP.INIT;
	private bool _actionCallByPlayer;			// 使用者が使った？モーションとか使わない仕様のBREAKは切り替えちゃだめ

	/// <summary>
	/// Setter order matters: ChangeCollisionStep gets the old and new step before the field
	/// changes, and actionCallByPlayer is then cleared, so a step set directly counts as not caused
	/// by the player.
	/// </summary>
	protected COLLISION_STEP collisionStep
	{
		get { return _collisionStep; }
		set
		{
			ChangeCollisionStep(_collisionStep, value);
			_collisionStep = value;
			actionCallByPlayer = false;
		}
	}

	/// <summary>
	/// The flag is set after the setter has cleared it, which marks this step as caused by the
	/// player's action.
	/// </summary>
	private void SetCollisionStepByPlayer (COLLISION_STEP step)
	{
		collisionStep = step;
		actionCallByPlayer = true;
	}

	[SerializeField] protected bool notOnGround = false;
	protected bool stoneBlock = false;
	protected bool reboundGimmick = false;

	/// <summary>
	/// Bit flags kept in throughStatus; each throughX property reads or writes its own bit without
	/// touching the others.
	/// </summary>
	public enum THROUGH_FLAG
	{
		BUTT_STOMP = 1 << 0,
		ROLLING = 1 << 1,
		UPPERCUT = 1 << 2,
	}

	[SerializeField] 
	private THROUGH_FLAG throughStatus = 0;
	protected bool movePiece = false;

	/// <summary>
	/// True if any bit of checkValue is set, so a combined value such as ROLLING_BALL matches when
	/// either of its bits is on.
	/// </summary>
	public bool CheckForceEffectFlag(FORCE_EFFECT_TYPE checkValue)
	{
		return ((forceEffectType & checkValue) != 0);
	}

	public bool CheckThroughFlag(THROUGH_FLAG checkValue)
	{
		return ((throughStatus & checkValue) != 0);
	}

	public void SetThroughFlag(THROUGH_FLAG flag, bool value)
	{
		if (value)
			SetThroughFlagOn(flag);
		else
			SetThroughFlagOff(flag);
	}

	public void SetThroughFlagOn(THROUGH_FLAG flag)
	{
		throughStatus |= flag;
	}
	public void SetThroughFlagOff(THROUGH_FLAG flag)
	{
		// Clears only the given bits: with throughStatus 7 and flag UPPERCUT (4), the result is 3.
		throughStatus &= ~flag;
	}

	public bool throughButtStomp
	{
		get
		{
			return CheckThroughFlag(THROUGH_FLAG.BUTT_STOMP);
		}
		set
		{
			SetThroughFlag(THROUGH_FLAG.BUTT_STOMP,value);
		}
	}

	public bool throughRolling
	{
		get
		{
			return CheckThroughFlag(THROUGH_FLAG.ROLLING);
		}
		set
		{
			SetThroughFlag(THROUGH_FLAG.ROLLING,value);
		}
	}

	public bool throughUppercut
	{
		get
		{
			return CheckThroughFlag(THROUGH_FLAG.UPPERCUT);
		}
		set
		{
			SetThroughFlag(THROUGH_FLAG.UPPERCUT,value);
		}
	}

	[SerializeField] protected float BREAK_STOP_FRAME = 4;

	public bool NotOnGround
	{
		get { return notOnGround; }
	}

	public bool canRebound()
	{
		return reboundGimmick;
	}

	protected void PrintCollision(string str)
	{
	}

	/// <summary>
	/// Counts only when the character's leg check passes and its hitChecker collider belongs to
	/// this object, so standing on another object does not count.
	/// </summary>
	protected bool CheckFrontLegOn(CharacterBase cb)
	{
		return cb.CheckFrontLegOn() && cb.hitChecker.collider.gameObject == gameObject;
	}

	protected bool CheckBackLegOn(CharacterBase cb)
	{
		return cb.CheckBackLegOn() && cb.hitChecker.collider.gameObject == gameObject;
	}

	/// <summary>
	/// Moves are tested in a fixed priority, butt stomp first, so a character matching several
	/// states gets only the first. Headbutt is read from the global player rather than from cb. A
	/// jump counts as ON_TOP only when cb.isTrumbo() holds.
	/// </summary>
	virtual public void CollideToCharacter(CharacterBase cb,Collision playerToOther)
	{
 		if (!isCanOverRideState)
 			return;

		collideCharacter = cb;
		PlayerControl player = GameControl.GetInstance.Player;

		if (cb.isButtStompAttack())
		{
			SetCollisionStepByPlayer(COLLISION_STEP.BUTT_STOMP);
			PrintCollision("butt stomp");
		}
		else if (cb.isRolling())
		{
			SetCollisionStepByPlayer(COLLISION_STEP.ROLL);
			PrintCollision("rolling down" + cb.rigidbody.velocity);
		}
		else if(player.isHeadbutt())
		{
			SetCollisionStepByPlayer(COLLISION_STEP.HEADBUTT);
			PrintCollision("headbutt" + cb.rigidbody.velocity);
		}
		else if (cb.isDashOrDashJump())
		{
			SetCollisionStepByPlayer( COLLISION_STEP.DASH);
			PrintCollision("dash" + cb.rigidbody.velocity);
		}
		else if(cb.isSlide())
		{
			SetCollisionStepByPlayer(COLLISION_STEP.SLIDE);
			PrintCollision("slide" + cb.rigidbody.velocity);
		}
		else if(cb.isUpperCut())
		{
			SetCollisionStepByPlayer(COLLISION_STEP.UPPERCUT);
			PrintCollision("upper cut" + cb.rigidbody.velocity);
		}
		else if(cb.isJumping())
		{
			//on top
			if (cb.isTrumbo())
			{
				SetCollisionStepByPlayer(COLLISION_STEP.ON_TOP);
				PrintCollision("on top:" + (int)cb.ActionStep);
			}
		}
		else 
		{
				// Reached only when no move matched. Only an object with its own rigidbody
				// switches the character's current collider out of trigger mode.
				if (rigidbody)
				{
					cb.CurrentCollider.isTrigger = false;
					PrintCollision("trigger off");
				}
		}
	}
		
	/// <summary>
	/// HitEnemyAttack, HitWater and HitSpark use the plain setter, so these steps are never marked
	/// as player-caused. Each is ignored once a non-overridable step is set.
	/// </summary>
	virtual public void HitEnemyAttack()
	{
		if (!isCanOverRideState)
			return;

		collisionStep = COLLISION_STEP.ENEMY_ATTACK;
		PrintCollision("ENEMY_ATTACK");
	}
	virtual public void HitWater(GameObject hitObject)
	{
		if (!isCanOverRideState)
			return;

		collisionStep = COLLISION_STEP.WATER;
		PrintCollision("WATER");
	}

	virtual public void HitSpark(GameObject hitObject)
	{
		if (!isCanOverRideState)
			return;

		collisionStep = COLLISION_STEP.SPARK;
		PrintCollision("SPARK");
	}

	/// <summary>
	/// Trace for an isTrumbo character: the step goes to TOUCH_TERRAIN_OR_PLAYER, then TOUCH (both
	/// still overridable), then TOUCH_ANY. The stored step ends as TOUCH_ANY with
	/// actionCallByPlayer false, while ChangeCollisionStep sees each step in turn. An EnemyBase
	/// stops at TOUCH_ENEMY, which blocks further overrides.
	/// </summary>
	virtual protected void OnCollisionEnter(Collision other)
	{
		if (!isCanOverRideState)
			return;

		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		if ((cb != null && cb.isTrumbo()) || other.gameObject.layer == 8)
		{
			SetCollisionStepByPlayer(COLLISION_STEP.TOUCH_TERRAIN_OR_PLAYER);
			if (!isCanOverRideState)
				return;
		}
		if (cb != null && cb.isTrumbo())
		{
			if (isCanOverRideState)
			{
				SetCollisionStepByPlayer(COLLISION_STEP.TOUCH);
				if (!isCanOverRideState)
					return;
			}
		}
		if (cb is EnemyBase)
		{
			collisionStep = COLLISION_STEP.TOUCH_ENEMY;
			if (!isCanOverRideState)
				return;
		}

		collisionStep = COLLISION_STEP.TOUCH_ANY;
	}

	virtual protected void OnCollisionStay(Collision other)
	{
	}

	virtual protected void OnCollisionExit(Collision other)
	{
	}

	virtual protected void OnTriggerStay(Collider other)
	{
		if (!isCanOverRideState)
			return;

		// Only a collider named AttackCollider that belongs to an EnemyBase counts as an enemy
		// attack, and the attacker is recorded as the origin for piece directions.
		if (other.name == "AttackCollider")
		{
			CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
			if (cb != null && cb is EnemyBase)
			{
				collideCharacter = other.transform.GetComponent<CharacterBase>();
				collisionStep = COLLISION_STEP.ENEMY_ATTACK;
				PrintCollision("ENEMY");
				return;
			}
		}
	}
		
	/// <summary>
	/// END_INIT is outside the overridable set, so after this call no collision handler here
	/// changes the step.
	/// </summary>
	virtual public bool SetBreak()
	{
		collisionStep = COLLISION_STEP.END_INIT;
		return true;
	}
		
	/// <summary>
	/// Only the idle step and the three touch steps can be replaced; every action, hazard or END
	/// step blocks further changes.
	/// </summary>
	virtual protected bool isCanOverRideState
	{
		get
		{
			if (
				collisionStep == COLLISION_STEP.INIT ||
				collisionStep == COLLISION_STEP.TOUCH_ANY ||
				collisionStep == COLLISION_STEP.TOUCH ||
				collisionStep == COLLISION_STEP.TOUCH_TERRAIN_OR_PLAYER
			)
				return true;
			return false;
		}
	}


	private const float PIECE_VELOCITY_MIN = 15;
	private const float PIECE_VELOCITY_MAX = 30;
	/// <summary>
	/// Direction comes from the first source available: the collided character, then the collided
	/// object, then this object's centre. Speed is 15 plus a random share of 15, so it runs from 15
	/// to 30. A piece sitting exactly on the source gets a zero vector, because Normalize leaves
	/// zero as zero.
	/// </summary>
	protected Vector3 GetPieceVelocity(GameObject obj)
	{
		Vector3 vel;
		if (collideCharacter)
		{
			vel = obj.transform.position - collideCharacter.transform.position;
		}
		else if (collideObject)
		{
			vel = obj.transform.position - collideObject.transform.position;
		}
		else
		{
			vel = obj.transform.position - this.transform.position;
		}
		vel.Normalize();
		vel *= PIECE_VELOCITY_MIN + Random.value * PIECE_VELOCITY_MIN;
		return vel;
	}
	protected Vector3 GetPieceVelocityByCenter(GameObject obj)
	{
		Vector3 vel = obj.transform.position - this.transform.position;
		vel.Normalize();
		vel *= PIECE_VELOCITY_MIN + Random.value * PIECE_VELOCITY_MIN;
		return vel;
	}
	/// <summary>
	/// Scaling y by 5 before normalising tilts pieces upward: an offset of (1,1,0) becomes (1,5,0),
	/// about (0.20,0.98,0). Speed is then 22.5 to 45.
	/// </summary>
	protected Vector3 GetPieceVelocityUp(GameObject obj)
	{
		Vector3 pos = obj.transform.position;
		Vector3 vel = pos - this.transform.position;
		vel.y *= 5.0f;
		vel.Normalize();
		vel *= ((PIECE_VELOCITY_MIN + Random.value * PIECE_VELOCITY_MIN) * 1.5f);
		return vel;
	}

	/// <summary>
	/// The same vector is used for angular velocity, so the spin axis follows the flight direction.
	/// </summary>
	protected void SetPieceVelocity(GameObject obj)
	{
		Rigidbody rb = obj.rigidbody;
		if (rb)
		{
			Vector3 vel = GetPieceVelocity(obj);
			rb.velocity = vel;
			rb.angularVelocity = vel;
		}
	}

	/// <summary>
	/// A child without a piece component gets BreakablePieceObjectNo. An existing
	/// BreakablePieceObject picks its type from whether a MeshCollider is present. DelayFrame is i
	/// &amp; 7, so delays cycle from 0 to 7; child 10 gets 2.
	/// </summary>
	protected BreakablePieceObjectBase CreatePiece(GameObject obj, int i)
	{
		obj.layer = 14;
		BreakablePieceObjectBase breakablePiece = obj.GetComponent<BreakablePieceObjectBase>();
		if (!breakablePiece)
		{
			breakablePiece = obj.AddComponent<BreakablePieceObjectNo>();
		}
		else
		{
			if (breakablePiece as BreakablePieceObject != null)
				breakablePiece.PieceType = obj.GetComponent<MeshCollider>() ? BreakablePieceObjectBase.PIECE_TYPE.MESH_COLLIDER : BreakablePieceObjectBase.PIECE_TYPE.BOX_COLLIDER;
		}
			
		breakablePiece.DelayFrame = (sbyte)(i & 7);
		return breakablePiece;
	}

	/// <summary>
	/// Moves piece children under the effect transform so they outlive this object; other children
	/// stay where they are.
	/// </summary>
	public void RemovePieceParent()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			BreakablePieceObjectBase breakablePieceObjectBase = child.GetComponent<BreakablePieceObjectBase>();
			if (breakablePieceObjectBase)
			{
				child.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			}
		}
	}

	/// <summary>
	/// The velocity flags are exclusive by priority: INIT_FORCE, then INIT_FORCE_CENTER, then
	/// INIT_FORCE_UP. When a root body is passed, TAKE_OVER_RIGITBODY_PARAM overwrites whatever was
	/// set. The root rigidbody and collider are destroyed last, after every child is configured.
	/// </summary>
	private void CreatePieces(Rigidbody rootRigitbody)
	{
		bool afterFall = CheckForceEffectFlag(FORCE_EFFECT_TYPE.AFTER_FALL_FORCE);
		bool initForce = CheckForceEffectFlag(FORCE_EFFECT_TYPE.INIT_FORCE);
		bool initForceCenter = CheckForceEffectFlag(FORCE_EFFECT_TYPE.INIT_FORCE_CENTER);
		bool initForceUp = CheckForceEffectFlag(FORCE_EFFECT_TYPE.INIT_FORCE_UP);

		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;

			BreakablePieceObjectBase breakablePiece = CreatePiece(child,i);
			breakablePiece.enabled = true;

			BreakablePieceObject piece = breakablePiece as BreakablePieceObject;
			if (piece != null)
			{
				piece.enableFallForce = afterFall;
			}

			if (initForce)
			{
				Vector3 vel = GetPieceVelocity(child);
				breakablePiece.InitVelocity = vel;
				breakablePiece.InitAngularVelocity = vel;
			}
			else if (initForceCenter)
			{
				Vector3 vel = GetPieceVelocityByCenter(child);
				breakablePiece.InitVelocity = vel;
				breakablePiece.InitAngularVelocity = vel;
			}
			else if (initForceUp)
			{
				Vector3 vel = GetPieceVelocityUp(child);
				breakablePiece.InitVelocity = vel;
				breakablePiece.InitAngularVelocity = vel;
			}

			if (rootRigitbody && CheckForceEffectFlag(FORCE_EFFECT_TYPE.TAKE_OVER_RIGITBODY_PARAM))
			{
				breakablePiece.InitVelocity = rootRigitbody.velocity;
				breakablePiece.InitAngularVelocity = rootRigitbody.angularVelocity;
			}
		}

		// Runs after the loop so that zero replaces the per-index delays CreatePiece assigned.
		if (CheckForceEffectFlag(FORCE_EFFECT_TYPE.CUT_DELAY))
		{
			SetDelayFrame(0);
		}

		if (rigidbody) Destroy(rigidbody);
		if (collider) Destroy(collider);
	}
	private void SetDelayFrame(sbyte frame)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			BreakablePieceObject piece = child.GetComponent<BreakablePieceObject>();
			piece.DelayFrame = frame;
		}
	}
	/// <summary>
	/// Prepares pieces (layer, component and delay) without enabling them or giving them
	/// velocities.
	/// </summary>
	protected void CreatePieces1st()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			CreatePiece(child,i);
		}
	}

	/// <summary>
	/// Pieces are created first, and rewards follow only when a character caused the break. The
	/// peanut sound needs peanutCount above zero, while CreatePeanut runs for any count.
	/// Destroy(this) removes only this component and leaves the game object and its pieces.
	/// </summary>
	public void ActivateDestroyedModel(bool peanut = true, int peanutCount = 1,bool getHeart = false, Rigidbody rootRigidbody = null)
	{
		CreatePieces(rootRigidbody);

		if (peanut && collideCharacter)
		{
			if(peanutCount > 0)
				ItemControl.PlayItemSe(ItemControl.ITEM_TYPE.PEANUT);
			GameControl.GetInstance.CreatePeanut(transform.position, peanutCount, false, null);
		}

		if (getHeart && collideCharacter)
		{
			ItemControl.PlayItemSe(ItemControl.ITEM_TYPE.HEART_S);
			GameControl.GetInstance.CreateHeartSmall(transform.position, null);
		}

		// NONE spawns no break effect.
		switch (effectType)
		{
			case EFFECT_TYPE.LARGE:						MainMenu.CreateInstance(MainMenu.PREFAB.breakLarge, transform.position, new Quaternion()); break;
			case EFFECT_TYPE.SKULL_LARGE:				MainMenu.CreateInstance(MainMenu.PREFAB.breakSkullLarge, transform.position, new Quaternion()); break;
		}
			
		PlayDestroySound();
		Destroy(this);
	}

	[SerializeField]
	public string destroySoundName = string.Empty;
	public void PlayDestroySound()
	{
		// An empty name means no destroy sound is played.
		if (destroySoundName != string.Empty)
			SoundControl.PlaySE(destroySoundName, this, float.MaxValue);
	}
		
	virtual protected void ChangeCollisionStep(COLLISION_STEP beforeStep, COLLISION_STEP nextStep)
	{
	}

	new protected void Awake()
	{
		// The audio source is added before the base Awake runs.
		AddAudioSource();
		base.Awake();
	}

	new protected void Start()
	{
		base.Start();
		// Any attached rigidbody gets a fixed mass of 50.
		if (rigidbody)
			rigidbody.mass = 50;
	}
}
