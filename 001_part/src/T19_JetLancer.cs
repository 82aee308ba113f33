/*
 * Defines a flying lance enemy that holds its height, because Y is frozen from Start, and attacks
 * with a jetpack dive. It descends, dashes level, climbs back to PutEnemyY and returns to idle.
 * Start finds the motion root and waist children, attaches a jetpack effect to the waist and
 * starts the looping jet sound. ActionAttack drives the dive step by step and calls SetRotation
 * each frame to tilt the body and jet toward the current movement. Being knocked down releases Y,
 * locks X and turns off the jet's loop particles and sound.
 */
using UnityEngine;

public class T19_JetLancer : T_TrooperBase {
	protected GameObject		motionObject;
	protected GameObject		waistObject;
	GameObject			jetObject;
	/// <summary>
	/// Loaded in Awake so it exists before Start instantiates it.
	/// </summary>
	Object				jetEffectObject;
	/// <summary>
	/// These are child indexes inside the jetpack prefab. Start stops children 0 and 2, and
	/// ATK_INIT plays one of them depending on facing. DOWN_BEGIN stops child 1.
	/// </summary>
	const int			jetLoopID = 1;
	const int			jetHitID = 0;
	const int			jetHit2ID = 2;
	float				dashAttackTimer;
	public	float	AttackMoveDistance = 8.0f;
	public	float	AttackMoveSpeed = 10.0f;
	public	float	AttackUpDownDistance = 5.0f;
	public	float	AttackUpDownSpeed = 0.2f;

	// Attack action step
	enum	JET_ACTION_STEP : byte {
		/// <summary>
		/// ActionAttack reads ActionStep through this enum, so each jet step is the ACTION_STEP
		/// value with the same byte.
		/// </summary>
		ATK_INIT = 0,
		ATK_BEGIN,
		ATK_DOWN,
		ATK_LOOP,
		ATK_UP,
		ATK_WAIT,
		ATK_END,
	}

	// Damage action table
	static	ENEMY_DAMAGE_ACTION_TYPE[] damageActionJetLancerTbl = {
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// STEP_0
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_1
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,							// STEP_2
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_3
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,							// STEP_4
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_5
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_6
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_7
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,								// STEP_8
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,							// STEP_9
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// STEP_10
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// STEP_11
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// STEP_12
	};

	void Awake() {
		base.Awake();
		if(!jetEffectObject) {
			jetEffectObject = Resources.Load("Prefabs/Effects/F_A_Jetpack");
		}
	}

	void Start() {
		base.Start();
		InitializeSkulltroopBase (CHARACTER_ID.T19_JETLANCER, 0.035714287f);
		isFlyingEnemy = isUpperWeakEnemy = true;
		// Keeps the flyer at its height until DOWN_BEGIN lifts the constraint.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
		damageActionTbl = damageActionJetLancerTbl;
		// Start needs children named T19_JetLancer_Root and Waist. The jetpack below is parented
		// to the waist, and SetRotation turns the root.
		Transform[] trfarray = GetChildrenTransform();
		foreach (Transform trf in trfarray) {
			if(trf.name == "T19_JetLancer_Root") {
				motionObject = trf.gameObject;
			}
			else if(trf.name == "Waist") {
				waistObject = trf.gameObject;
			}
		}

		AddAudioSourceLoop();
		playLoopSE();
		
		// jetpack
		jetObject = Instantiate(jetEffectObject, waistObject.transform.position, Quaternion.identity) as GameObject;
		jetObject.transform.parent = waistObject.transform;
		MainMenu.SetShadowOff(jetObject);
		jetObject.transform.GetChild(jetHitID).particleSystem.Stop();
		jetObject.transform.GetChild(jetHit2ID).particleSystem.Stop();
	}

	void playLoopSE() {
		// attack loop
		SoundControl.PlaySE_Loop("Jet_Loop", this);
	}
	/// <summary>
	/// Restarts the jet sound on re-enable, since DOWN_BEGIN and DEAD stop it.
	/// </summary>
	protected override void OnEnableEnemy() {
		playLoopSE();
	}

	/// <summary>
	/// Ends the attack hit, straightens the body and makes the waist collider solid again after
	/// ATK_INIT made it a trigger.
	/// </summary>
	void attackReset() {
		AttackEnd();
		if(motionObject) { motionObject.transform.rotation = Quaternion.identity; }
		if(waistObject) { waistObject.collider.isTrigger = false; }
	}

	// Set Animation Parameters
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		switch (tbl) {
		case Command.TABLE.IDLE:
			attackReset();
			break;
		case Command.TABLE.RUN:
		case Command.TABLE.ATTACK_EX_START:			// fly attack start
			SetVelocity(Vector3.zero);
			break;
		case Command.TABLE.DOWN_BEGIN:
			// Y is released so the knocked-down flyer can drop, and X is locked so it does not
			// slide.
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
			MainMenu.SetLayer(this.gameObject, 20);
			attackReset();
			jetObject.transform.GetChild(jetLoopID).particleSystem.Stop();
			audioSourceLoop.Stop();
			break;
		case Command.TABLE.DEAD:
			audioSourceLoop.Stop();
			break;
		}
		base.SetAnimeParameter (tbl);
	}

	// Set Rotation
	protected void SetRotation() {
		// VectorY points down for steps whose byte is below JUMP_UPPER_INIT, up from there on, and
		// is flat at JUMP_UPPER_INIT and END. For example, moveDistanceX * AttackMoveSpeed = 1
		// with VectorY = -0.2 gives a body tilt of about -11.3 degrees.
		float VectorX = moveDistanceX * AttackMoveSpeed;
		float VectorY = (byte)ActionStep < (byte)ACTION_STEP.JUMP_UPPER_INIT ? -AttackUpDownSpeed : AttackUpDownSpeed;
		if(ActionStep == ACTION_STEP.JUMP_UPPER_INIT || ActionStep == ACTION_STEP.END) {
			VectorY = 0;
		}
		Quaternion rot;
		rot = (ActionStep != ACTION_STEP.JUMP_UPPER_WAIT ? Quaternion.Euler(0, 0, Mathf.Atan2(VectorY, VectorX) * Mathf.Rad2Deg) : Quaternion.identity);
		// Slerping by TimeDeltaFrame * 0.1 eases toward the target angle instead of snapping.
		// JUMP_UPPER_WAIT eases back to upright.
		motionObject.transform.rotation = Quaternion.Slerp(motionObject.transform.rotation, rot, AnimeBase.TimeDeltaFrame * 0.1f);

		rot = Quaternion.identity;
		if(ActionStep != ACTION_STEP.JUMP_UPPER_WAIT) {
			if(isNormalBodyDirection()) {
				// Atan2(-x, y) turns the jet's local up axis onto (VectorX, VectorY). The opposite
				// facing uses the mirrored form.
				rot = Quaternion.Euler(0, 0, Mathf.Atan2(-VectorX, VectorY) * Mathf.Rad2Deg);
			}
			else {
				rot = Quaternion.Euler(0, 0, Mathf.Atan2(VectorX, VectorY) * Mathf.Rad2Deg);
			}
		}
		jetObject.transform.rotation = Quaternion.Slerp(jetObject.transform.rotation, rot, AnimeBase.TimeDeltaFrame * 0.1f);
	}

	// Attack : down/loop/up
	protected override void ActionAttack() {
		// The lever is held in the facing direction every frame, so each UpdateRun call moves
		// forward.
		LeverX = (bodyDirection == BODY_DIR.OPPOSITE ? -1.0f : 1.0f);
		SetRotation();
		switch ((JET_ACTION_STEP)ActionStep) {
		case JET_ACTION_STEP.ATK_INIT:
			waistObject.collider.isTrigger	= true;
			// With the defaults 8.0 / 10.0 this gives 0.8 seconds of level dash, counted down with
			// Time.deltaTime.
			dashAttackTimer = AttackMoveDistance / AttackMoveSpeed;
			int particleNum = (isNormalBodyDirection() ? jetHitID : jetHit2ID);
			jetObject.transform.GetChild(particleNum).particleSystem.Play();
			ActionStep = ACTION_STEP.WAIT;
			break;
		case JET_ACTION_STEP.ATK_BEGIN:
			if (isAnimeEnd()) {
				AttackStart(null);
				ResetRunSpeed();
				SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
				ActionStep = ACTION_STEP.END;
			}
			break;
		case JET_ACTION_STEP.ATK_DOWN:
			// Descends by frame-scaled speed and clamps at AttackUpDownDistance below PutEnemyY.
			// While CheckFrontLegOn is true the height is left unchanged, but horizontal running
			// continues.
			float py = transform.position.y - AttackUpDownSpeed * AnimeBase.TimeDeltaFrame;
			float gy = PutEnemyY - AttackUpDownDistance;
			if(py <= gy) {
				py = gy;
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			if (!CheckFrontLegOn()) {
				transform.position = new Vector3(transform.position.x, py, transform.position.z);
			}

			UpdateRun(AttackMoveSpeed);
			break;
		case JET_ACTION_STEP.ATK_LOOP:
			if(0 < dashAttackTimer) {
				dashAttackTimer -= Time.deltaTime;
				UpdateRun(AttackMoveSpeed);
			}
			else {
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		case JET_ACTION_STEP.ATK_UP:
			float py2 = transform.position.y + AttackUpDownSpeed * AnimeBase.TimeDeltaFrame;
			// The climb stops at PutEnemyY, where the attack hit ends and the end clip starts.
			if(PutEnemyY <= py2) {
				py2 = PutEnemyY;
				AttackEnd();
				SetAnimeByTable(Command.TABLE.ATTACK_EX_END);
				ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			if (!CheckObstacleUpper()) {
				transform.position = new Vector3(transform.position.x, py2, transform.position.z);
			}
			UpdateRun(AttackMoveSpeed);
			break;
		case JET_ACTION_STEP.ATK_WAIT:
			if (isAnimeEnd()) {
				SetForceCommand(Command.ORDER.IDLE, false);
				ActionStep = ACTION_STEP.JUMP_CANNON_INIT;
			}
			break;
		}
	}
}
