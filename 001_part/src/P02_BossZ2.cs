/*
 * Drives a flying boss enemy: its per-damage-level tuning, its attack state machines, its
 * collision rules with the player and the seed platforms, and its death sequence, all run through
 * the base class's command hooks. Each Vector3 tuning field holds one value per damage level, and
 * setBoss2Parameter copies the current level's component into working fields, so behaviour changes
 * as hp drops. ActionAttack, run under the ATTACK_EX order, alternates between a missile volley
 * and a wind-blade burst. Finishing a damage reaction forces the GALE order, which in wind mode
 * pushes the seed platforms back and chains into the BOMB order's bombing laps.
 * CharacteristicAction dispatches the boss's own orders and CommonAction the shared ones, and each
 * advances its steps through the shared ActionStep field once per call.
 */
using UnityEngine;

public class P02_BossZ2 : P_BossBase {
	/// <summary>
	/// Boss-specific orders, cast straight into CharacterBase.Command.ORDER; CharacteristicAction
	/// matches them by these numbers (GALE 24, BOMB 25, BLADE 26).
	/// </summary>
	public enum BOSS_Z2_ORDER : byte
	{
		GALE = 24,
		BOMB,
		BLADE,
	};

	/// <summary>
	/// Boss-specific animation tables, cast into CharacterBase.Command.TABLE for SetAnimeByTable
	/// and SetForceCommandTable; members after GALE count up from 45, so inserting one shifts every
	/// later number.
	/// </summary>
	public enum BOSS_Z2_TABLE : byte
	{
		GALE = 45,
		ROUND_START,
		BOMB,
		ROUND_END,
		BLADE,
		DAMAGE_END,
		REBIRTH,
		STAY,
	};

	/// <summary>
	/// Sub-steps read by casting the base ActionStep to this enum, so a case matches by number
	/// alone. BOMB_INIT restarts at 0, so the three GALE members share values 0 to 2 with
	/// BOMB_INIT, BOMB_INIT_WAIT and BOMB_MOVE_1; bombAttack's first three cases use the GALE names
	/// and thus match those bomb steps, and every ACTION_STEP it assigns is read as the member here
	/// with the same underlying value.
	/// </summary>
	private enum BOSS_Z2_ACTION_STEP : byte
	{
		GALE_INIT,
		GALE_WAIT,
		GALE_END,
		BOMB_INIT = 0,
		BOMB_INIT_WAIT,
		BOMB_MOVE_1,
		BOMB_TURN_1,
		BOMB_MOVE_2,
		BOMB_TURN_2,
		BOMB_MOVE_CENTER,
		BOMB_WAIT,
		BOMB_END
	};

	/// <summary>
	/// Rotation of ATTACK_EX attacks advanced by setNextAttack; MAX serves only as the wrap bound.
	/// </summary>
	private enum BOSS_Z2_ATTACK_CYCLE : byte
	{
		BLADE,
		MISSILE,
		MAX
	}

	/// <summary>
	/// Missile flight settings handed to each S25_RapidMissile in shootMissile: lifetime, speed,
	/// homing rate and the delay before homing starts.
	/// </summary>
	[SerializeField]
	private float missileLifeTime = 5f;
	[SerializeField]
	private float missileSpeed = 20f;
	[SerializeField]
	private float missileHomingRate = 60f;
	[SerializeField]
	private float missileHomingWait = 0.2f;
	/// <summary>
	/// Horizontal speed of each bomb in bombAway, signed by the body direction.
	/// </summary>
	[SerializeField]
	private float bombForwardSpeed = 20f;
	/// <summary>
	/// Wind-blade burst settings: speed of each blade, and how many shootWindBlade spreads evenly
	/// over 360 degrees.
	/// </summary>
	[SerializeField]
	private float WindBladeSpeed = 30f;
	[SerializeField]
	private int WindBladeCount = 18;
	/// <summary>
	/// Countdowns for the last ActionFall step, decremented in place and never reset. The model is
	/// destroyed when modelDestroyTimer reaches zero and the goal is set once deadWaitTimer drops
	/// below zero, so with the defaults the model goes 40 time units before the goal.
	/// </summary>
	[SerializeField]
	private float deadWaitTimer = 100f;
	[SerializeField]
	private float modelDestroyTimer = 60f;

	/// <summary>
	/// Reaction table installed as damageActionTbl in Start and read through getDamageActionTbl;
	/// entries 3, 4 and 9 give DAMAGE, the rest NO_REACTION. OnCollisionEnter lets a NO_REACTION
	/// attack still hurt the boss when it lands on the Head collider.
	/// </summary>
	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionBossZ2Tbl = new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] {
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
	};

	/// <summary>
	/// Damage level from hp lost, in integer steps of 40: for example 85 hp lost gives 2. It
	/// selects which component of the per-level tuning vectors applies.
	/// </summary>
	private int getDamageLevel()
	{
		return (HpMax - hp) / 40;
	}

	/// <summary>
	/// Level 1 reads y, level 2 reads z, and level 0 or any other level, including 3 or more, falls
	/// back to x.
	/// </summary>
	private float getFroatFromVector(Vector3 vec)
	{
		float value = 0f;
		switch (getDamageLevel())
		{
		case 2:
			value = vec.z;
			break;
		case 1:
			value = vec.y;
			break;
		default:
			value = vec.x;
			break;
		}
		return value;
	}

	/// <summary>
	/// Same selection as getFroatFromVector, truncated to int; the default vectors read this way
	/// hold whole numbers, so the cast drops nothing for them.
	/// </summary>
	private int getIntFromVector(Vector3 vec)
	{
		int value = 0;
		switch (getDamageLevel())
		{
		case 2:
			value = (int)vec.z;
			break;
		case 1:
			value = (int)vec.y;
			break;
		default:
			value = (int)vec.x;
			break;
		}
		return value;
	}

	/// <summary>
	/// Per-damage-level tuning (x for level 0, y for 1, z for 2), read only through
	/// setBoss2Parameter. With the defaults, missile mode (value 2) and wind mode (non-zero) start
	/// at level 1, blade mode only at level 2, and bomb laps rise from 1 to 3 at level 2.
	/// </summary>
	public Vector3 MoveX = new Vector3(0.1f, 0.15f, 0.3f);
	public Vector3 MoveY = new Vector3(0.1f, 0.3f, 0.4f);
	public Vector3 AttackInt = new Vector3(3,2,1);
	public Vector3 Missile = new Vector3(1,2,2);
	public Vector3 Wind = new Vector3(0, 1, 2);
	public Vector3 Blade = new Vector3(0, 0, 1);
	public Vector3 BombRunSpeed = new Vector3(10,10,10);
	public Vector3 BombRunTimes = new Vector3(1,1,3);
	public Vector3 BombRunInt = new Vector3(15, 15, 15);

	/* Z2BOSS_ADDONS_START */
	private float move8Height;		// 8の字回転の上下振幅
	private float move8Width;	// 8の字回転の左右振幅
	private float move8Speed;		// 8の字回転の回転速度

	/// <summary>
	/// Flags refreshed by setBoss2Parameter: missile mode fires from all seven cannons, wind mode
	/// turns the post-damage gale into the gale-and-bomb chain, and blade mode lets the attack
	/// rotation include the wind-blade burst.
	/// </summary>
	private bool isMissileMode = false;
	private bool isWindMode = false;
	private bool isBladeMode = false;
	/// <summary>
	/// Starts at BLADE (0), so the first setNextAttack moves to MISSILE.
	/// </summary>
	private BOSS_Z2_ATTACK_CYCLE attackCycle;

	/// <summary>
	/// Recomputes every level-dependent working value. Start calls it once and SetAnimeParameter
	/// again on each DAMAGE or DEAD table, so a new damage level takes effect at the hit that
	/// reaches it; move8Speed stays fixed at every level.
	/// </summary>
	private void setBoss2Parameter()
	{
		move8Width = getFroatFromVector(MoveX);
		move8Height = getFroatFromVector(MoveY);
		move8Speed = 0.0005f;
		AttackInterval = getIntFromVector(AttackInt);
		isMissileMode = (getIntFromVector(Missile) == 2);
		isWindMode = (getIntFromVector(Wind) != 0);
		isBladeMode = (getIntFromVector(Blade) != 0);
		bombRunSpeed = getFroatFromVector(BombRunSpeed);
		bombRunTimes = getIntFromVector(BombRunTimes);
		bombCycle = getFroatFromVector(BombRunInt);
	}

	/// <summary>
	/// Wraps at MAX; with blade mode off, landing on BLADE turns into MISSILE, so only missiles are
	/// chosen. With blade mode on the choice alternates MISSILE, BLADE, MISSILE and so on.
	/// </summary>
	private void setNextAttack()
	{
		if ((attackCycle += 1) == BOSS_Z2_ATTACK_CYCLE.MAX){
			attackCycle = 0;
		}
		if (attackCycle == 0 && !isBladeMode){
			attackCycle = BOSS_Z2_ATTACK_CYCLE.MISSILE;
		}
	}
	/* Z2BOSS_ADDONS_END */

	private UnityEngine.Object missileObject;
	/// <summary>
	/// Prefabs set in Awake and cloned later; each effect clone is parented and has its shadow
	/// turned off through MainMenu.SetShadowOff.
	/// </summary>
	private UnityEngine.Object muzzleMissileObject;

	private UnityEngine.Object bombObject;
	private UnityEngine.Object muzzleBombObject;

	private UnityEngine.Object bladeObject;
	private UnityEngine.Object muzzleBladeObject;

	private UnityEngine.Object weakEffObject;
	private UnityEngine.Object missileHoleObject;
	private UnityEngine.Object fanEffObject;
	private UnityEngine.Object damageEffectObject;
	private UnityEngine.Object fallEffObject;
	private UnityEngine.Object muzzleWindObject;
	private UnityEngine.Object grassWindObjectS;
	private UnityEngine.Object grassWindObjectM;
	private UnityEngine.Object cameraWindObject;

	// Use this for initialization
    new void Awake()
    {
		// Base Awake runs first; then projectile prefabs come from the bullet classes and effect
		// prefabs load by resource path, each only while its field is still empty. Unity runs
		// Awake before Start, so these exist when Start attaches effects.
		base.Awake();

		missileObject = S25_RapidMissile.Initialize();
		bombObject = S20_BigBomb.Initialize();
		bladeObject = S26_WindBlade.Initialize();

		if (!muzzleMissileObject) {
			muzzleMissileObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Missile_Mazzle");
		}
		if (!muzzleBombObject) {
			muzzleBombObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Bomb_Muzzle");
		}
		if (!muzzleBladeObject) {
			muzzleBladeObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Cutter_Muzzle_02");
		}
		if (!weakEffObject) {
			weakEffObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Weak");
		}
		if (!missileHoleObject) {
			missileHoleObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Missile_Hole");
		}
		if (!fanEffObject) {
			fanEffObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Propeller_01");
		}
		if (!damageEffectObject) {
			damageEffectObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Damage_01");
		}
		if (!fallEffObject) {
			fallEffObject = Resources.Load("Prefabs/Effects/F_A_Boss02_End_01");
		}
		if (!muzzleWindObject) {
			muzzleWindObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Wind_Muzzle");
		}
		if (!grassWindObjectS) {
			grassWindObjectS = Resources.Load("Prefabs/Effects/F_A_Boss02_Wind_Grass_S");
		}
		if (!grassWindObjectM) {
			grassWindObjectM = Resources.Load("Prefabs/Effects/F_A_Boss02_Wind_Grass_M");
		}
		if (!cameraWindObject) {
			cameraWindObject = Resources.Load("Prefabs/Effects/F_A_Boss02_Wind_Cammera");
		}

		createAppearCameraObject("Graphics/Character/P02_BossZ2/fbx/P02_BossZ2Camera");
	}

	/// <summary>
	/// Filled by name in Start: slots 0 to 7 from Attack_01 to Attack_08, slots 8 to 11 from the
	/// four wing tips. Slots 0 to 6 fire missiles and carry hole effects, 7 drops bombs, 8 to 11
	/// carry fan and wind effects.
	/// </summary>
	protected GameObject[] emitterCannon = new GameObject[12];
	protected GameObject seed_obj;
	/// <summary>
	/// Phase of the idle drift in getIdleMove; bombAttack resets it to 0 when a bombing sequence
	/// begins.
	/// </summary>
	protected float idleMoveAngle = 0.0f;
	/// <summary>
	/// Frame count at or after which windBladeAttack fires its burst.
	/// </summary>
	protected float cannonWaitTimer = 15f;
	/// <summary>
	/// Launch angle per missile cannon, indexed 0 to 6 like emitterCannon; shootMissile reads it
	/// with the same index, so it needs seven entries.
	/// </summary>
	private float[] cannonAngleTbl = new float[] { 135.0f, 180.0f, -135.0f, -90.0f, -45.0f, 0.0f, 45.0f };

	private GameObject bodyObject;
	private GameObject emitterHead;
	private GameObject headWeakObject;

	// Use this for initialization
	new void Start () {
		// setBoss2Parameter runs last so the first tuning reflects hp after the base and enemy
		// initialisation above.
		base.Start ();

		SetAudioSouceDistance (20.0f, 120.0f);

		isFlyingEnemy = isZChaseEnemy = true;
		InitializeCharacterBase (CHARACTER_ID.P02_BOSSZ2);
		InitializeEnemy (0.11666666666666667f);

		damageActionTbl = damageActionBossZ2Tbl;

		// Children are matched by exact name; a child absent from the model leaves its slot null,
		// and the loops below use those slots directly.
		Transform[] tr = GetChildrenTransform();
		foreach(Transform obj in tr) {
			if (obj.name == "Attack_01") emitterCannon[0] = obj.gameObject;
			else if (obj.name == "Attack_02") emitterCannon[1] = obj.gameObject;
			else if (obj.name == "Attack_03") emitterCannon[2] = obj.gameObject;
			else if (obj.name == "Attack_04") emitterCannon[3] = obj.gameObject;
			else if (obj.name == "Attack_05") emitterCannon[4] = obj.gameObject;
			else if (obj.name == "Attack_06") emitterCannon[5] = obj.gameObject;
			else if (obj.name == "Attack_07") emitterCannon[6] = obj.gameObject;
			else if (obj.name == "Attack_08") emitterCannon[7] = obj.gameObject;
			else if (obj.name == "LeftUpperWing03") emitterCannon[8] = obj.gameObject;
			else if (obj.name == "RightUpperWing03") emitterCannon[9] = obj.gameObject;
			else if (obj.name == "LeftLowerWing03") emitterCannon[10] = obj.gameObject;
			else if (obj.name == "RightLowerWing03") emitterCannon[11] = obj.gameObject;
			else if (obj.name == "Waist") bodyObject = obj.gameObject;
			else if (obj.name == "Eff_Head") emitterHead = obj.gameObject;
			else if (obj.name == "P02_BossZ2_model") normalModel = obj.gameObject;
		}
		// Root of the seed platforms that the gale pushes back and the end of a bomb run restores;
		// without an object with this tag both seed loops do nothing.
		seed_obj = GameObject.FindGameObjectWithTag ("Seed");

		// うにゃうにゃ
		GameObject g = emitterHead;
		headWeakObject = Instantiate(weakEffObject, g.transform.position, g.transform.rotation) as GameObject;
		headWeakObject.transform.parent = g.transform;
		MainMenu.SetShadowOff (headWeakObject);

		// ミサイルの穴
		GameObject h;
		// Hole effects go on the seven missile cannons only, slots 0 to 6.
		for (int i = 0; i < 7; i++) {
			g = emitterCannon[i];
			h = Instantiate (missileHoleObject, g.transform.position, g.transform.rotation) as GameObject;
			h.transform.parent = g.transform;
			MainMenu.SetShadowOff (h);
		}
		// 扇風機類
		for (int i = 0; i < 4; i++) {
			// Fan effects on the four wing tips, with identity rotation rather than the emitter's.
			g = emitterCannon[8+i];
			h = Instantiate (fanEffObject, g.transform.position, Quaternion.identity) as GameObject;
			h.transform.parent = g.transform;
			MainMenu.SetShadowOff (h);
		}

		AddAudioSourceLoop ();
		deadPrefabName = "F_A_Boss02_End_02";

		setBoss2Parameter ();
	}

	/// <summary>
	/// Propeller loop sound, started when the enemy is enabled and again when the intro demo ends.
	/// </summary>
	private void playLoopSE()
	{
		SoundControl.PlaySE_Loop("Z2Boss_Propeller_Loop01", this);
	}

	protected override void OnEnableEnemy ()
	{
		playLoopSE ();
	}

	/// <summary>
	/// Returns early while the AI sleeps, during a damage animation, a boss-specific order, an
	/// attack or ATTACK_EX, so the attack interval counts down only while the boss is free; then
	/// calls setAttackAI.
	/// </summary>
	protected override void UpdateAI (PlayerControl player)
	{
		if (SleepAI)
			return;
		if (CheckAnimeAttribute (CharacterBase.ANIME_ATTRIBUTE.DAMAGING) || isCharacteristicOrder() || isAttacking() ||
			(currentCommand.order == CharacterBase.Command.ORDER.ATTACK_EX)) {
			return;
		}

		attackIntervalFrame -= AnimeBase.TimeDeltaFrame;

		// 攻撃
		if (setAttackAI (true, 0)) return;

		return;
	}

	/// <summary>
	/// On a hit or death table the boss adds a damage effect to its body when hp is 20 or less and
	/// it is not dead (one more per such hit), faces NORMAL again and recomputes its tuning, since
	/// the hit may have raised the damage level.
	/// </summary>
	protected override void SetAnimeParameter (CharacterBase.Command.TABLE tbl)
	{
		switch (tbl) {
		case CharacterBase.Command.TABLE.DAMAGE:
		case CharacterBase.Command.TABLE.DEAD:
			if (!isDead () && hp <= 20) {
				GameObject g = Instantiate (damageEffectObject, bodyObject.transform.position, bodyObject.transform.rotation) as GameObject;
				g.transform.parent = bodyObject.transform;
				MainMenu.SetShadowOff (g);
			}
			SetBodyDirection (BODY_DIR.NORMAL);
			setBoss2Parameter ();

			SoundControl.PlaySE ("Z2Boss_Hit", this);
			GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopLarge);
			break;
		}
		base.SetAnimeParameter (tbl);
	}

	/// <summary>
	/// Death sequence, one step per call: play the fall animation with X locked, then clear the Y
	/// lock and stop flying so the body can fall, lock Y again once it reaches height 0, wait for
	/// the landing animation before the explosion effect, and finally run the model and goal
	/// countdowns.
	/// </summary>
	private void ActionFall()
	{
		switch (ActionStep) {
		case ACTION_STEP.INIT:
			freezeTrumboBossDead ();
			GameObject g = Instantiate (fallEffObject, bodyObject.transform.position, bodyObject.transform.rotation) as GameObject;
			g.transform.parent = bodyObject.transform;
			MainMenu.SetShadowOff (g);
			SetAnimeByTable ((CharacterBase.Command.TABLE)BOSS_Z2_TABLE.REBIRTH);
			GameSystem.gameControlEffectManager.FrameStopStop (30);		// フリーズ演出
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
			SoundControl.PlaySE ("Boss_FinishBlow", this);
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd ()) {
				// Clearing the Y lock lets the rigidbody move vertically; END then waits for the
				// position to reach 0.
				rigidbody.constraints &= (~RigidbodyConstraints.FreezePositionY);
				isFlyingEnemy = false;
				SetAnimeByTable ((CharacterBase.Command.TABLE)BOSS_TABLE.APPEAR);
				SoundControl.PlaySE ("Z2Boss_Dead", this);
				ActionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			// 地上についたら
			if(transform.position.y <= 0) {
				// Runs on the first frame at or below y 0; the STAY animation is then held on its
				// last frame.
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeML);
				rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
				SetAnimeByTable ((CharacterBase.Command.TABLE)BOSS_Z2_TABLE.STAY);
				KeepAnimeLastFrame ();
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if(isAnimeEnd()) {
				setDeadEffect();
				SoundControl.PlaySE("Z2Boss_Explosion", this);
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeLL);
				ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_WAIT:
			// The timer ends at zero or below after the model is destroyed, so this guard keeps
			// Destroy from running twice.
			if (modelDestroyTimer > 0f) {
				modelDestroyTimer -= AnimeBase.TimeDeltaFrame;
				if (modelDestroyTimer <= 0f) {
					GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeLL);
					Destroy(normalModel);
				}
			}
			deadWaitTimer -= AnimeBase.TimeDeltaFrame;
			if(deadWaitTimer < 0) {
				enemyLoopSE_Stop(false);
				GoalEvent.SetGoal(false, string.Empty);
			}
			break;
		}
	}

	/// <summary>
	/// Returns this frame's drift offset, zero while the AI sleeps. The phase grows by move8Speed
	/// per frame unit (0.0005 a frame at a delta of 1) and wraps at 360; x follows the cosine of
	/// the Rad2Deg-scaled phase and y the cosine of twice it, so y swings twice per x cycle, each
	/// scaled by its amplitude and the frame delta.
	/// </summary>
	private Vector3 getIdleMove()
	{
		if (SleepAI) return Vector3.zero;
		idleMoveAngle += move8Speed * AnimeBase.TimeDeltaFrame;
		if (idleMoveAngle > 360.0f) {
			idleMoveAngle -= 360.0f;
		}
		float x = Mathf.Cos(idleMoveAngle * Mathf.Rad2Deg) * move8Width;
		float y = Mathf.Cos(idleMoveAngle * 2.0f * Mathf.Rad2Deg) * move8Height;
		return new Vector3 (x, y, 0.0f) * AnimeBase.TimeDeltaFrame;
	}

	/// <summary>
	/// IDLE and ATTACK_EX both add the idle drift, so the boss keeps moving while attacking. DAMAGE
	/// waits in the WAIT step for the animation to end, then forces GALE with the GALE table in
	/// wind mode or DAMAGE_END otherwise, and ActionDamage still runs that frame. DEAD hands over
	/// to ActionFall.
	/// </summary>
	protected override void CommonAction (CharacterBase.Command.ORDER com)
	{
		switch (com) {
		case CharacterBase.Command.ORDER.IDLE:
			ActionIdle ();
			transform.position += getIdleMove ();
			break;
		case CharacterBase.Command.ORDER.ATTACK_EX:
			transform.position += getIdleMove ();
			ActionAttack ();
			break;
		case CharacterBase.Command.ORDER.DAMAGE:
			if (actionStep == ACTION_STEP.WAIT && isAnimeEnd ()) {
				if (isWindMode) {
					SetForceCommandTable ((CharacterBase.Command.ORDER)BOSS_Z2_ORDER.GALE,
				                     (CharacterBase.Command.TABLE)BOSS_Z2_TABLE.GALE);
				} else {
					SetForceCommandTable((CharacterBase.Command.ORDER)BOSS_Z2_ORDER.GALE,
				                     (CharacterBase.Command.TABLE)BOSS_Z2_TABLE.DAMAGE_END);
				}
			}
			ActionDamage (false);
			break;
		case CharacterBase.Command.ORDER.DEAD:
			ActionFall();
			break;
		}
	}

	/// <summary>
	/// Walks from the hit object up through its parents and returns the first SeedPlatform found,
	/// or null once the root is passed without one.
	/// </summary>
	private SeedPlatform GetSeedPlatform(GameObject obj)
	{
		GameObject g = obj.gameObject;
		if (!g) {
			return null;
		}

		for(; ; ) {
			SeedPlatform sp = g.GetComponent<SeedPlatform>();
			if (sp) {
				return sp;
			}

			Transform tr = g.transform.parent;
			if (!tr) break;
			g = tr.gameObject;
		}
		return null;
	}

	/// <summary>
	/// Sends the platform found above obj back to its seed and spawns grass wind at obj, the M
	/// effect for V_SeedSpringL and S for anything else. The result tells OnCollisionEnter to stop
	/// further handling.
	/// </summary>
	private bool setBackToSeed(GameObject obj)
	{
		SeedPlatform sp = GetSeedPlatform (obj);
		if (sp) {
			sp.BackToSeed();

			GameObject g = Instantiate(obj.name == "V_SeedSpringL" ? grassWindObjectM : grassWindObjectS,
			                      obj.transform.position, Quaternion.identity) as GameObject;
			g.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff (g);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each seed child is expected to hold the seed object at child 0 of child 0; it is pushed back
	/// and hidden until AppearAllSeeds shows it again.
	/// </summary>
	private void BackToAllSeeds()
	{
		if (seed_obj) {
			for (int i = 0; i < seed_obj.transform.childCount; i++) {
				GameObject o = seed_obj.transform.GetChild (i).GetChild (0).GetChild (0).gameObject;
				setBackToSeed (o);
				o.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Reactivates each seed hidden by BackToAllSeeds and spawns a flower effect there, loading
	/// that prefab by path on every call.
	/// </summary>
	private void AppearAllSeeds()
	{
		if (seed_obj) {
			for (int i = 0; i < seed_obj.transform.childCount; i++) {
				GameObject o = seed_obj.transform.GetChild (i).GetChild (0).GetChild (0).gameObject;
				o.SetActive (true);

				GameObject g = Instantiate(Resources.Load ("Prefabs/Effects/F_A_Boss02_Flower_Reverse"),
				                      o.transform.position, Quaternion.identity) as GameObject;
				g.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(g);
			}
		}
	}

	/// <summary>
	/// Seed platforms touched by the boss are pushed back and nothing else happens. Otherwise,
	/// outside a damage animation, contact with a character whose isTrumbo is true damages the boss
	/// when the first contact is on its Head collider, is not a butt stomp wave and maps to
	/// NO_REACTION; any other contact knocks that character back.
	/// </summary>
	protected void OnCollisionEnter(Collision other)
	{
		GameObject o = other.gameObject;
		if (setBackToSeed(o)) return;

		if (CheckAnimeAttribute (CharacterBase.ANIME_ATTRIBUTE.DAMAGING)) {
			return;
		}
		CharacterBase cb = CharacterBase.GetCharacterBase(o);
		if (cb && cb.isTrumbo()) {
			ContactPoint c = other.contacts[0];
			if (c.thisCollider.name == "Head" && !cb.isButtStompWave(o) &&
				getDamageActionTbl(cb.AttackType) == EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION) {
				// checkFlashDamage gets the first chance at the hit; SetDamage runs only when it
				// returns false.
				if (!checkFlashDamage (cb, other.transform.position)) {
					SetDamage(o, cb.AttackPower, currentCollider.ClosestPointOnBounds(o.transform.position), BODY_DIR.PRESSED, cb.AttackType);
				}
			}else{
				// Knockback is 20 per axis, signed by the player's position: x is negative when
				// the player is left of the boss, y negative when the player is below the boss's y
				// plus 5; e.g. boss at y 10 and player at y 12 gives -20, since 12 is below 15.
				cb.SetKnockBack(gameObject, (GameControl.GetInstance.Player.transform.position.x < transform.position.x)? -20: 20,
				                (GameControl.GetInstance.Player.transform.position.y < (transform.position.y+5))? -20: 20);
			}
		}
	}
	/// <summary>
	/// Keeps pushing seed platforms back for as long as contact lasts.
	/// </summary>
	protected void OnCollisionStay(Collision other)
	{
		GameObject o = other.gameObject;
		setBackToSeed(o);
	}
	
	protected void OnTriggerEnter(Collider other) {
	}

	/// <summary>
	/// Every attack passes, so no attacker or hit position is rejected here.
	/// </summary>
	protected override bool CheckAttackDamage(GameObject attacker_obj, Vector3 dmg_pos, CharacterBase attacker=null)
	{
		return true;
	}

	/// <summary>
	/// Missile attack: moves from INIT to WAIT, fires one volley in WAIT, then after the animation
	/// ends returns to IDLE.
	/// </summary>
	private void shootAttack()
	{
		switch (ActionStep) {
		case ACTION_STEP.INIT:
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			shootMissile();
			ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if (isAnimeEnd()) {
				SetForceCommand(CharacterBase.Command.ORDER.IDLE);
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}
	}

	/// <summary>
	/// Drops one bomb from cannon 7 with horizontal speed bombForwardSpeed, negative x when facing
	/// OPPOSITE and positive otherwise; it is registered with SetDisappearBullet on this boss, with
	/// a muzzle effect and sound.
	/// </summary>
	private void bombAway()
	{
		GameObject g = emitterCannon[7];
		GameObject o = Instantiate (bombObject, g.transform.position, transform.rotation) as GameObject;
		o.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff (o);
		o.rigidbody.velocity = new Vector3(bodyDirection == BODY_DIR.OPPOSITE ? -bombForwardSpeed : bombForwardSpeed, 0);
		S_BulletBase sb = o.GetComponent<S_BulletBase> ();
		sb.SetDisappearBullet (this);

		GameObject g2 = Instantiate (muzzleBombObject, g.transform.position, Quaternion.identity) as GameObject;
		g2.transform.parent = g.transform;
		MainMenu.SetShadowOff (g2);
		SoundControl.PlaySE ("Z2Boss_BigBomb", this);
	}

	/// <summary>
	/// Per-level run speed and number of laps, set by setBoss2Parameter.
	/// </summary>
	private float bombRunSpeed;
	private int bombRunTimes;

	/// <summary>
	/// One frame of a bombing run: moves at bombRunSpeed and counts down bombCycleFrame; when bomb
	/// is true and the count reaches 0 it drops a bomb and reloads from bombCycle. The RUN
	/// animation restarts whenever it ends.
	/// </summary>
	private void moveAround(bool bomb = true)
	{
		UpdateRun (bombRunSpeed);
		bombCycleFrame -= AnimeBase.TimeDeltaFrame;
		if (bomb && bombCycleFrame <= 0f) {
			bombAway();
			bombCycleFrame = bombCycle;
		}
		if(isAnimeEnd()) {
			SetAnimeByTable(CharacterBase.Command.TABLE.RUN);
		}
	}
	/// <summary>
	/// Flipped after each missile volley; in alternating mode false picks even cannons and true odd
	/// ones.
	/// </summary>
	private bool evenOdd = false;

	/// <summary>
	/// Reload time between bombs, the running countdown, and the laps left.
	/// </summary>
	private float bombCycle;
	private float bombCycleFrame;
	private int bombRunCount;

	/// <summary>
	/// Random first delay from 0 to 8, so a leg's first bomb need not wait a full bombCycle.
	/// </summary>
	private void setStartCycleFrame()
	{
		bombCycleFrame = Random.Range(0f, 8f);
	}

	/// <summary>
	/// BOMB order: start, settle toward PutEnemyY, run until checkMoveLimitR fails, turn to
	/// OPPOSITE, run until checkMoveLimitL fails, turn back to NORMAL, then repeat or finish. The
	/// finish runs without bombs until past PutEnemyX, plays ROUND_END and, when it ends, brings
	/// the seeds back and returns to IDLE.
	/// </summary>
	private void bombAttack()
	{
		switch ((BOSS_Z2_ACTION_STEP)ActionStep) {
		case BOSS_Z2_ACTION_STEP.GALE_INIT:
			idleMoveAngle = 0.0f;
			setStartCycleFrame();
			bombRunCount = bombRunTimes;
			ActionStep = ACTION_STEP.WAIT;
			break;
		case BOSS_Z2_ACTION_STEP.GALE_WAIT:
			// Moves 0.1 toward PutEnemyY per call, not scaled by the frame delta, until the
			// animation ends.
			transform.position = new Vector3(transform.position.x,
			                                 transform.position.y + ((transform.position.y > PutEnemyY) ? -0.1f : 0.1f),
			                                 transform.position.z);
			if (isAnimeEnd()) {
				SetAnimeByTable(CharacterBase.Command.TABLE.RUN);
				setStartCycleFrame();
				ActionStep = ACTION_STEP.END;
			}
			break;
		case BOSS_Z2_ACTION_STEP.GALE_END:
			moveAround();
			if (!checkMoveLimitR(transform.position.x)) {
				SetAnimeByTable(CharacterBase.Command.TABLE.TURN_START);
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case BOSS_Z2_ACTION_STEP.BOMB_TURN_1:
			if(isAnimeEnd()) {
				SetBodyDirection (BODY_DIR.OPPOSITE);
				SetAnimeByTable(CharacterBase.Command.TABLE.RUN);
				setStartCycleFrame();
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		case BOSS_Z2_ACTION_STEP.BOMB_MOVE_2:
			moveAround();
			if (!checkMoveLimitL(transform.position.x)) {
				SetAnimeByTable(CharacterBase.Command.TABLE.TURN_START);
				ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			break;
		case BOSS_Z2_ACTION_STEP.BOMB_TURN_2:
			if(isAnimeEnd()) {
				SetBodyDirection (BODY_DIR.NORMAL);
				SetAnimeByTable(CharacterBase.Command.TABLE.RUN);
				setStartCycleFrame();
				// Pre-decrement: bombRunTimes 3 gives laps ending at counts 2, 1 and 0, so three
				// laps; 0 or 1 gives a single lap. END is the step the first lap was entered with,
				// so the next lap starts there.
				if (--bombRunCount > 0){
					ActionStep = ACTION_STEP.END;
				}else{
					ActionStep = ACTION_STEP.JUMP_CANNON_INIT;
				}
			}
			break;
		case BOSS_Z2_ACTION_STEP.BOMB_MOVE_CENTER:
			moveAround(false);
			// Leaves this step once x passes PutEnemyX, moving in the direction the last turn set.
			if (transform.position.x > PutEnemyX) {
				SetAnimeByTable((CharacterBase.Command.TABLE)(BOSS_Z2_TABLE.ROUND_END));
				ActionStep = ACTION_STEP.JUMP_HEADBUTT_INIT;
			}
			break;
		case BOSS_Z2_ACTION_STEP.BOMB_WAIT:
			if(isAnimeEnd()) {
				AppearAllSeeds();
				transform.position = new Vector3(transform.position.x, PutEnemyY, transform.position.z);
				SetForceCommand(CharacterBase.Command.ORDER.IDLE);
				ActionStep = ACTION_STEP.JUMP_AIR_UP_START;
			}
			break;
		}
	}

	/// <summary>
	/// GALE order. In wind mode the first step puts wind effects on the four wing tips (slots 8 and
	/// 10 turned 180 degrees about z), pushes back every seed, attaches a wind effect to the camera
	/// and shakes it; when the animation ends it forces BOMB with ROUND_START. Outside wind mode it
	/// only waits for the animation.
	/// </summary>
	private void galeAttack()
	{
		switch ((BOSS_Z2_ACTION_STEP)ActionStep) {
		case BOSS_Z2_ACTION_STEP.GALE_INIT:
			if (isWindMode) {
				for (int j = 0; j < 4; j++) {
					GameObject g = emitterCannon [8 + j];
					Quaternion ang = g.transform.rotation;
					if ((j & 1) == 0) {
						ang = Quaternion.Euler (ang.eulerAngles.x, ang.eulerAngles.y, ang.eulerAngles.z + 180.0f);
					}
					GameObject go = Instantiate (muzzleWindObject, g.transform.position, ang) as GameObject;
					go.transform.parent = g.transform;
					MainMenu.SetShadowOff (go);
				}

				BackToAllSeeds ();
				GameCameraControl gc = GameSystem.cameraControl;
				GameObject g2 = Instantiate (cameraWindObject, gc.transform.position, gc.transform.rotation) as GameObject;
				g2.transform.parent = gc.transform;
				MainMenu.SetShadowOff (g2);

				SoundControl.PlaySE ("Z2Boss_StrongWind", this);
				GameSystem.SetGameControlEffect (GameControlEffectManager.EffectID.CameraShakeML);
			}
			ActionStep = ACTION_STEP.WAIT;
			break;
		case BOSS_Z2_ACTION_STEP.GALE_WAIT:
			if (isAnimeEnd ()) {
				if (isWindMode) {
					SetForceCommandTable((CharacterBase.Command.ORDER)BOSS_Z2_ORDER.BOMB,
					                     (CharacterBase.Command.TABLE)BOSS_Z2_TABLE.ROUND_START);
				}
				ActionStep = ACTION_STEP.END;
			}
			break;
		}
	}

	/// <summary>
	/// Fires from cannons 0 to 6 at their table angles. In missile mode all seven fire; otherwise
	/// only cannons whose index parity matches evenOdd (0, 2, 4, 6 when false; 1, 3, 5 when true),
	/// so volleys alternate four and three missiles. evenOdd flips on every volley either way.
	/// </summary>
	private void shootMissile()
	{
		for(int i=0; i<7; i++) {
			if(!isMissileMode) {
				if((i&1) != ((evenOdd)? 1: 0)) {
					continue;
				}
			}
			GameObject g = emitterCannon[i];
			Vector3 v = new Vector3 (g.transform.position.x, g.transform.position.y, g.transform.position.z);
			GameObject o = Instantiate (missileObject, v, transform.rotation) as GameObject;
			o.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff (o);

			S25_RapidMissile sm = o.GetComponent<S25_RapidMissile>();
			sm.SetMissileAngle(cannonAngleTbl[i], missileSpeed, missileHomingRate);

			sm.HomingStartTime = missileHomingWait;
			sm.BulletLife = missileLifeTime;
			sm.SetDisappearBullet (this);

			// エフェクトの追加
			GameObject o2 = Instantiate (muzzleMissileObject, g.transform.position, g.transform.rotation) as GameObject;
			o2.transform.parent = g.transform;
			MainMenu.SetShadowOff (o2);
		}
		evenOdd = !evenOdd;
	}

	/// <summary>
	/// Spreads WindBladeCount blades from the body at angleUnit = 360 / count, 20 degrees for the
	/// default 18; each direction starts at -x and is rotated by -angle about z. A count of 0 or
	/// less spawns no blades, but the muzzle effect and sound still play.
	/// </summary>
	private void shootWindBlade()
	{
		int count = WindBladeCount;
		float angle = 0f;
		float angleUnit = 360f / count;
		GameObject t = bodyObject;
		for (int i = 0; i < count; i++) {
			GameObject o = Instantiate (bladeObject, t.transform.position, Quaternion.identity) as GameObject;
			o.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff (o);

			S26_WindBlade wb = o.GetComponent<S26_WindBlade> ();
			wb.initializeVelocity = Quaternion.Euler (0, 0, -angle) * new Vector3 (-1, 0, 0);
			wb.Speed = WindBladeSpeed;
			wb.Scale = 1f;
			wb.SetDisappearBullet (this);

			angle += angleUnit;
		}
		GameObject o2 = Instantiate (muzzleBladeObject, t.transform.position, Quaternion.identity) as GameObject;
		o2.transform.parent = t.transform;
		MainMenu.SetShadowOff (o2);

		SoundControl.PlaySE ("Z2Boss_WindBlade", this);
	}

	/// <summary>
	/// Blade order: fires one burst once the frame reaches cannonWaitTimer, then returns to IDLE
	/// after the animation ends.
	/// </summary>
	private void windBladeAttack()
	{
		switch (ActionStep) {
		case ACTION_STEP.INIT:
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (CheckJustFrameOrGreater (frame, cannonWaitTimer)) {
				shootWindBlade ();
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if (isAnimeEnd ()) {
				SetForceCommand (CharacterBase.Command.ORDER.IDLE);
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}
	}

	/// <summary>
	/// On the first ATTACK_EX step it picks the next attack: BLADE forces the boss's BLADE order,
	/// anything else starts the missile attack, whose INIT moves to WAIT in the same call. Later
	/// steps keep running shootAttack.
	/// </summary>
	protected override void ActionAttack ()
	{
		if(actionStep == ACTION_STEP.INIT) {
			setNextAttack();
			switch(attackCycle) {
			case BOSS_Z2_ATTACK_CYCLE.BLADE:
				SetForceCommandTable ((CharacterBase.Command.ORDER)BOSS_Z2_ORDER.BLADE,
				                      (CharacterBase.Command.TABLE)BOSS_Z2_TABLE.BLADE);
				break;
			default:
				shootAttack ();
				break;
			}
		}else{
			shootAttack ();
		}
	}

	/// <summary>
	/// Lets the demo effect spawn only once, on the first call at frame 440 or later; gaoEff keeps
	/// it so introDemoExit can destroy it.
	/// </summary>
	private bool isAppearElecEnd = false;
	private GameObject gaoEff;
	private void setAppearEffect()
	{
		if (!isAppearElecEnd && CheckJustFrameOrGreater(frame, 440)) {
			GameCameraControl gc = GameSystem.cameraControl;
			gaoEff = Instantiate (Resources.Load ("Prefabs/Effects/F_A_Boss02_Demo_01"),
			                           gc.transform.position, gc.transform.rotation) as GameObject;
			gaoEff.transform.parent = gc.transform;
			MainMenu.SetShadowOff (gaoEff);
			isAppearElecEnd = true;
		}
	}

	protected override void introDemoStart ()
	{
		SoundControl.ChangeBGM("for_Demo/Boss02_Intro", "Z1_S5_Boss1_Loop");
	}

	/// <summary>
	/// Removes the demo effect, switches to the regular intro and loop tracks, and restarts the
	/// propeller sound.
	/// </summary>
	protected override void introDemoExit ()
	{
		Destroy (gaoEff);
		SoundControl.ChangeBGM("Z1_S5_Boss1_Intro", "Z1_S5_Boss1_Loop");
		playLoopSE ();
	}

	/// <summary>
	/// Base handling runs first, then the boss's own orders; order 23 runs the appearance effect
	/// check.
	/// </summary>
	protected override void CharacteristicAction (CharacterBase.Command.ORDER com)
	{
		base.CharacteristicAction (com);

		switch((BOSS_Z2_ORDER)com) {
		case BOSS_Z2_ORDER.BOMB:
			bombAttack();
			break;
		case BOSS_Z2_ORDER.GALE:
			galeAttack();
			break;
		case BOSS_Z2_ORDER.BLADE:
			windBladeAttack();
			break;
		case (BOSS_Z2_ORDER)23:
			setAppearEffect();
			break;
		}
	}
}
