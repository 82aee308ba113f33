/*
 * Drives a mech-style enemy built on EnemyBase. It stays inactive until the player comes in range,
 * then picks among a jump-and-stomp attack, a ground attack with a travelling shock wave, a cannon
 * volley and a dash punch. InitializeMechaTrooperBase must run after Awake, because it
 * instantiates effects from the prefabs Awake loads and binds child joints by name. CommonAction
 * handles shared orders and the appear gate, while CharacteristicAction sends the four mech orders
 * to step machines that advance actionStep and the animation table together. CheckAttackDamage
 * filters hits by facing, and both action paths apply a decaying sideways push every frame.
 */
using UnityEngine;

public class M_MechaTrooperBase : EnemyBase
{
	/// <summary>
	/// Number of times the landing loop animation plays before the jump attack ends; a value of 1
	/// or less still plays it once.
	/// </summary>
	public int landWaitNum = 1;
	public bool jumpMoveX; // ジャンプ後の移動をさせるか

	/// <summary>
	/// Chance from 0 to 1, tested against Random.Range(0f, 1f), that a non-jump attack becomes a
	/// dash; left at 0 the mech never dashes.
	/// </summary>
	public float DashAttackRate;
	public bool DashAttackExist = true;
	/// <summary>
	/// Dash duration in seconds. It is counted down with Time.deltaTime, unlike the frame-scaled
	/// movement elsewhere.
	/// </summary>
	public float DashAttackTime = 0.4f;
	public float DashAttackSpeed = 8f;
	
	/// <summary>
	/// Height above PutEnemyY at which the jump rise stops.
	/// </summary>
	public float jumpY = 4f;
	public float AttackNearRange = 15f;
	/// <summary>
	/// Speed given to each spawned stomp shock wave.
	/// </summary>
	public float StompShockSpeed = 30f;
	public float AppearRange = 20f;
	/// <summary>
	/// Death launch factors. mechActionDead multiplies both by 15, so the defaults give a velocity
	/// of 7.5 sideways and 19.5 upward.
	/// </summary>
	public float DeadX = 0.5f;
	public float DeadY = 1.3f;

	/// <summary>
	/// Per-frame jump rates, each scaled by TimeDeltaFrame: the starting rise speed, the
	/// deceleration near the top, and the downward acceleration when landing.
	/// </summary>
	float jumpSpeed = 0.3f;
	float jumpDownStartSpeed = 0.015f;
	float jumpLandingSpeed = 0.02f;
	
	/// <summary>
	/// In all three arrays index 0 is the left side and index 1 is the right.
	/// </summary>
	GameObject[] footObject = new GameObject[2];
	GameObject[] punchEffect = new GameObject[2];
	GameObject[] punchJetEffect = new GameObject[2];

	/// <summary>
	/// Sideways push speed after a deflected hit. guardMoveFrame tracks fractional frames so the
	/// decay follows the frame count.
	/// </summary>
	float GuardMoveX;
	GameObject emitterFist;
	GameObject emitterFoot;
	GameObject emitterCannon;
	GameObject headObject;
	GameObject bodyMeshSquashObject;

	Object waveEffectObject;
	GameObject jetObject;
	GameObject damageObject;
	Object jetEffectObject;
	Object knockBackEffectObjectL;
	Object knockBackEffectObjectR;
	Object damageEffectObject;
	Object muzzleEffectObject;
	Object walkEffectObject;
	Object jumpEffectObject;
	Object stompMuzzleEffectObject;
	Object redTailEffectObject;
	GameObject redTailObject;
	Object dashEffectObjectL;
	Object dashEffectObjectR;
	Object dashJumpEffectObjectL;
	Object dashJumpEffectObjectR;
	Object dashJetEffectObjectL;
	Object dashJetEffectObjectR;
	Object dashLandEffectObject;

	float guardMoveFrame;
	bool isPlayWalkLSE;
	bool isPlayWalkRSE;
	bool isAppear;
	
	float jumpingSpeed;
	float landingSpeed;
	bool wavePlaying;
	int landLoopCount;
	float jumpMoveSpeedX;
	
	/// <summary>
	/// true selects the jump attack. attackJabCount and attackJumpCount hold the current streak of
	/// each type so setAttackType can cap repeats.
	/// </summary>
	bool mechAttackType;
	const int ResetJumpCount = 1;
	int attackJabCount;
	int attackJumpCount;
	
	bool isPlayAttackSE;
	bool isPlayShockWave;
	
	/// <summary>
	/// dashAttackTimer counts down in seconds; DashAttackNowSpeed is the running dash speed, which
	/// decays during the dash end.
	/// </summary>
	float dashAttackTimer;
	float DashAttackNowSpeed;
	bool isDashJumpUpEffectPlay;
	bool isDashJumpLandEffectPlay;
	
	/// <summary>
	/// Index into the pose timings in actionAppear; once it passes 2 the entrance is over.
	/// </summary>
	int appearStep;
	
	/// <summary>
	/// Step values for the jump and dash machines, compared with actionStep through a byte cast.
	/// The DASH names restart at 0, so they share the values 0 to 5 with the first six JUMP names,
	/// and dashAttack switches on the JUMP names. setNextActionTable adds one to the step, so this
	/// order is the jump sequence.
	/// </summary>
	enum MECH_ACTION_STEP: byte
	{
		JUMP_INIT = 0,
		JUMP_AIR_UP_START,
		JUMP_AIR_UP_LOOP,
		JUMP_AIR_UP_LOOP_WAIT,
		JUMP_AIR_DOWN_START,
		JUMP_AIR_DOWN_LOOP,
		JUMP_AIR_LAND_START,
		JUMP_AIR_LAND_LOOP,
		JUMP_AIR_LAND_END,
		JUMP_END,

		DASH_INIT = 0,
		DASH_TELEPORT,
		DASH_START,
		DASH_LOOP,
		DASH_WAIT,
		DASH_END
	}
	/// <summary>
	/// These values are cast to Command.ORDER, passed to SetForceCommandTable, and matched again in
	/// CharacteristicAction.
	/// </summary>
	public enum MECH_ORDER: byte
	{
		JUMP_ATTACK = 22,
		DASH_ATTACK,
		SHOOT_ATTACK,
		APPEAR
	}
	/// <summary>
	/// These values are cast to Command.TABLE. setNextActionTable plays the table one above the
	/// current one, so the jump entries must stay consecutive and in this order.
	/// </summary>
	public enum MECH_TABLE: byte
	{
		JUMP_UP_START = 43,
		JUMP_UP_LOOP,
		JUMP_DOWN_START,
		JUMP_DOWN_LOOP,
		JUMP_LAND_START,
		JUMP_LAND_LOOP,
		JUMP_LAND_END,
		DASH_START,
		DASH_LOOP,
		DASH_END,
		APPEAR,
		SHOOT
	}
	
	/// <summary>
	/// Indexed by damage type in the order of the trailing notes. NORMAL, MAGIC, MAGIC_FIRE,
	/// UPPER_FIRE and FATAL cause no reaction; every other type plays the damage reaction.
	/// Initialization installs it as damageActionTbl.
	/// </summary>
	private static ENEMY_DAMAGE_ACTION_TYPE[] damageActionMechTbl = new ENEMY_DAMAGE_ACTION_TYPE[] {
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,			// NORMAL
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// STRONG
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,			// MAGIC
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// POWER
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// SIDEKICK
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// HIGHKICK
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// UPPER
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// POUND
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// SLASH
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,				// THRUST
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,			// MAGIC_FIRE
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,			// UPPER_FIRE
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,			// FATAL
	};


	// 無敵チカチカ
	protected void MutekiFlashReset()
	{
		// Rewinds and samples each enabled body mesh animation so the flash stops at its first
		// frame; teleportation calls this before hiding the body.
		foreach(SkinnedMeshRenderer var in meshBodyList){
			if(var.enabled){
				var.animation.Rewind();
				var.animation.Sample();
			}
		}
	}
	/// <summary>
	/// Restarts the invincible flash on each enabled body mesh and plays the guard sound.
	/// </summary>
	protected void MutekiFlashMeshBody(bool isGuarded)
	{
		foreach(SkinnedMeshRenderer var in meshBodyList){
			if(var.enabled){
				var.animation.Rewind();
				var.animation.Play("invincible_flash");
				var.animation.wrapMode = WrapMode.Default;
			}
		}

		// When the hit did not put the mech into GUARDED, this starts a push of 10 units: -10 when
		// the player is to the right, +10 otherwise, with the sign flipped for the OPPOSITE
		// direction. noDamageMove then decays the push.
		if(!isGuarded){
			GuardMoveX = GameControl.GetInstance.Player.transform.position.x > transform.position.x ? -10f : 10f;
			if(bodyDirection == BODY_DIR.OPPOSITE){
				GuardMoveX *= -1f;
			}
			guardMoveFrame = 0;
		}

		SoundControl.PlaySE("Guard", this, float.MaxValue);
	}

	/// <summary>
	/// The base setup runs first, then mech-specific rules are added for each table.
	/// </summary>
	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		base.SetAnimeParameter(tbl);
		
		switch(tbl){
		case Command.TABLE.IDLE:
		case Command.TABLE.RUN:
		case Command.TABLE.GUARDED:
		case Command.TABLE.DAMAGE:
			// Entering idle, run, guarded or damage undoes the airborne state of the jump attack:
			// the flying flag goes off, Y movement is unfrozen and any running attack ends.
			isFlyingEnemy = false;
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
			AttackEnd();
			
			if(tbl == Command.TABLE.GUARDED){
				GameObject obj = Instantiate(isNormalBodyDirection() ? knockBackEffectObjectL : knockBackEffectObjectR, transform.position, Quaternion.identity) as GameObject;
				obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(obj);
			}
			break;
			
		case Command.TABLE.ATTACK_EX_START:
			// Ground attack hit window: the EX collider becomes a radius-3 sphere at the joint
			// origin, active from frame 25 to 40, and CHANGEABLE is cleared.
			setAttackColliderRadius(ATTACK_COLLIDER.EX, 3, 0, 0, 0);
			SetAnimeFlagOff(ANIME_FLAG.CHANGEABLE);
			collisionBeginFrame = 25;
			collisionEndFrame = 40;
			SoundControl.PlaySE("M_Trooper_Attack01", this, float.MaxValue);
			break;
		
		case Command.TABLE.DEAD:
			// When this character has no death animation name, the body breaks at once and the
			// loop sound stops; otherwise mechActionDead plays the fall first.
			if(CommandTable.commandToAnimeTable[(byte)characterId][(int)Command.TABLE.DEAD] == string.Empty){
				breakEnemy();
				audioSourceLoop.Stop();
			}
			AttackEnd();
			break;

		case (Command.TABLE)MECH_TABLE.APPEAR:
			SoundControl.PlaySE("M_Trooper_Appear", this, float.MaxValue);
			break;
		}
	}

	/// <summary>
	/// Changes the collider only when the joint carries a SphereCollider. For any other collider
	/// the as-cast gives null and nothing happens.
	/// </summary>
	private void setAttackColliderRadius(ATTACK_COLLIDER t, float radius, float x = 0, float y = 0, float z = 0)
	{
		GameObject obj = attackCollider[(int)t];
		SphereCollider col = obj.collider as SphereCollider;
		if(col){
			col.radius = radius;
			col.center = new Vector3(x, y, z);
		}
	}
	
	private void Awake()
	{
		// 共有エフェクトの初期ロード
		base.Awake();
		
		// Each prefab loads only when its field is still unset.
		if( !waveEffectObject ) {
			waveEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Impact") as Object;
		}
		
		if( !jetEffectObject ) {
			jetEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Jet") as Object;
		}
		
		if( !knockBackEffectObjectL ) {
			knockBackEffectObjectL = Resources.Load("Prefabs/Effects/F_A_Robot_Knockback_L") as Object;
		}
		
		if( !knockBackEffectObjectR ) {
			knockBackEffectObjectR = Resources.Load("Prefabs/Effects/F_A_Robot_Knockback_R") as Object;
		}
		
		if( !damageEffectObject ) {
			damageEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Damage") as Object;
		}
		
		if( !muzzleEffectObject ) {
			muzzleEffectObject = Resources.Load("Prefabs/Effects/F_A_Heli_Muzzle") as Object;
		}
		
		if( !walkEffectObject ) {
			walkEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Walk") as Object;
		}
		
		if( !jumpEffectObject ) {
			jumpEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Land") as Object;
		}
		
		if( !stompMuzzleEffectObject ) {
			stompMuzzleEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Thrash_Muzzle") as Object;
		}
		
		if( !redTailEffectObject ) {
			redTailEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Weak") as Object;
		}
		
		if( !dashEffectObjectL ) {
			dashEffectObjectL = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_L") as Object;
		}
		
		if( !dashEffectObjectR ) {
			dashEffectObjectR = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_R") as Object;
		}
		
		if( !dashJumpEffectObjectL ) {
			dashJumpEffectObjectL = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_Dash_L") as Object;
		}
		
		if( !dashJumpEffectObjectR ) {
			dashJumpEffectObjectR = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_Dash_R") as Object;
		}
		
		if( !dashJetEffectObjectL ) {
			dashJetEffectObjectL = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_jet_L") as Object;
		}
		
		if( !dashJetEffectObjectR ) {
			dashJetEffectObjectR = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_jet_R") as Object;
		}
		
		if( !dashLandEffectObject ) {
			dashLandEffectObject = Resources.Load("Prefabs/Effects/F_A_Robot_Punch_Jump") as Object;
		}
	}
	
	protected void InitializeMechaTrooperBase(CHARACTER_ID id)
	{
		//距離減衰を変更
		SetAudioSouceDistance(20f, 120f);
		
		InitializeCharacterBase(id);
		InitializeEnemy(0.16071428f);
		
		damageActionTbl = damageActionMechTbl;
		isBreakableEnemy = isBigLegEnemy = true;
		isSentryTypeEnemy = true;
		
		// Binds child objects by exact name, and a missing name leaves its field null. The effect
		// setup after the loop needs Head and Attack_01 to be found. Attack_01 fills both
		// attackJoint 0 and 2.
		Transform[] trans = GetChildrenTransform();
		foreach(Transform var in trans){
			if(var.name == "Attack_01"){
				emitterFist = var.gameObject;
				attackJoint[0] = attackJoint[2] = var.gameObject;
			}
			else if(var.name == "Attack_02"){
				emitterFoot = var.gameObject;
				attackJoint[1] = var.gameObject;
			}
			else if(var.name == "Attack_03"){
				emitterCannon = var.gameObject;
			}
			
			else if(var.name == "normal"){
				normalModel = var.gameObject;
				normalModel.SetActive(true);
			}
			else if(var.name == "squash00"){
				squashModel = var.gameObject;
				squashModel.SetActive(false);
			}
			else if(var.name == "break00"){
				breakModel = var.gameObject;
				breakModel.SetActive(false);
			}
			
			else if(var.name == "Head"){
				headObject = var.gameObject;
			}
			else if(var.name == "bodyMeshSquash"){
				bodyMeshSquashObject = var.gameObject;
			}
			
			else if(var.name == "LeftFoot"){
				footObject[0] = var.gameObject;
			}
			else if(var.name == "RightFoot"){
				footObject[1] = var.gameObject;
			}
			else if(var.name == "Eff_Lamp"){
				// The lamp effect is parented to the lamp joint so it follows it; teleportation
				// hides it and shows it again.
				redTailObject = Instantiate(redTailEffectObject, var.gameObject.transform.position, var.gameObject.transform.rotation) as GameObject;
				redTailObject.transform.parent = var.gameObject.transform;
				MainMenu.SetShadowOff(redTailObject);
			}
		}
		
		// The head jet and the punch particles are created once and stopped here, so they emit
		// only when the jump or dash code calls Play.
		jetObject = Instantiate(jetEffectObject, headObject.transform.position, headObject.transform.rotation) as GameObject;
		jetObject.transform.parent = headObject.transform;
		MainMenu.SetShadowOff(jetObject);

		jetObject.transform.GetChild(0).particleSystem.Stop();
		
		for(int i = 0; i < 2; i++){
			GameObject obj = Instantiate((i == 0 ? dashEffectObjectL : dashEffectObjectR), emitterFist.transform.position, transform.rotation) as GameObject;
			obj.transform.parent = transform;
			MainMenu.SetShadowOff(obj);
			obj.transform.GetChild(0).particleSystem.Stop();
			punchEffect[i] = obj;

			obj = Instantiate((i == 0 ? dashJetEffectObjectL : dashJetEffectObjectR), headObject.transform.position, transform.rotation) as GameObject;
			obj.transform.parent = transform;
			MainMenu.SetShadowOff(obj);
			obj.transform.GetChild(0).particleSystem.Stop();
			punchJetEffect[i] = obj;
		}

		damagePrefabName = "F_A_Hit_Mecha";
		deadPrefabName = "F_A_Dead_Robot";
		
		enemySeNameTable[3] = "Dead_Machine_L";
		knockBackSpd = 0.2f;
		// 800 * 720 / 6000 evaluates to 96.
		knockBackStartRate = 800 * 720 / 6000f;
		knockBackDecRate = 0.86f;
		AddAudioSourceLoop();
		playLoopSE();
		// Keeps the AI asleep until actionAppear has finished the entrance.
		SleepAI = true;
		
		characterDeadEventHandle += new CharacterDeadEventHandler(EjectTrooperEventHandler);
	}
	
	private void playLoopSE()
	{
		SoundControl.PlaySE_Loop("M_Trooper_Loop", this);
	}
	
	/// <summary>
	/// On re-enable the loop sound restarts and the punch particles stop, so a dash that was cut
	/// off mid-way leaves none of them emitting.
	/// </summary>
	protected override void OnEnableEnemy()
	{
		playLoopSE();

		punchEffect[0].transform.GetChild(0).particleSystem.Stop();
		punchEffect[1].transform.GetChild(0).particleSystem.Stop();
		punchJetEffect[0].transform.GetChild(0).particleSystem.Stop();
		punchJetEffect[1].transform.GetChild(0).particleSystem.Stop();
	}
	
	/// <summary>
	/// isLeft picks footObject[0], the LeftFoot joint; otherwise footObject[1].
	/// </summary>
	private void setWalkEffect(bool isLeft)
	{
		int dir = isLeft ? 0 : 1;
		GameObject obj = Instantiate(walkEffectObject, footObject[dir].transform.position, Quaternion.identity) as GameObject;
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
		SoundControl.PlaySE("M_Trooper_Footstep", this, float.MaxValue);
	}
	
	/// <summary>
	/// Multiplies GuardMoveX by 0.88 once for every integer frame index from the current count
	/// through the count after this update, both ends included. Example: guardMoveFrame 0 and
	/// TimeDeltaFrame 1 give f1 = 0 and f2 = 1, so two multiplications turn 10 into 7.744.
	/// </summary>
	private void setGuardMoveX()
	{
		int f1 = (int)guardMoveFrame;
		int f2 = (int)(guardMoveFrame + TimeDeltaFrame);
		for(int i = f1; i <= f2; i++){
			GuardMoveX *= 0.88f;
		}
		guardMoveFrame += TimeDeltaFrame;
	}

	/// <summary>
	/// Applies the push on every call until it falls to 0.01 or less; starting from 10 at 0.88 per
	/// step, that takes about 55 multiplications. The movement is skipped while
	/// CheckObstacleForBackWalk reports a block, but the decay still continues.
	/// </summary>
	private void noDamageMove()
	{
		if(Mathf.Abs(GuardMoveX) > 0.01f){
			setGuardMoveX();
			if(!CheckObstacleForBackWalk()){
				UpdateRun((GuardMoveX));
			}
		}
	}
	
	/// <summary>
	/// Death sequence driven by actionStep; the mesh flashes on every call.
	/// </summary>
	private void mechActionDead()
	{
		FlashMeshBody(WrapMode.Default);
		
		switch(actionStep){
		case ACTION_STEP.INIT:
			MainMenu.SetLayer(gameObject, (int)LAYER.DEBRIS);
			// isOppositeBodyDirection reverses the sideways launch.
			float dir = isOppositeBodyDirection()? -DeadX : DeadX;
			SetVelocity(dir * 15f, DeadY * 15f, 0);

			SoundControl.PlaySE("M_Trooper_Struggle", this, float.MaxValue);
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if(isAnimeEnd()){
				SetAnimeByTable(Command.TABLE.DEAD_FALL_ANIME);
				actionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			if(CheckFrontLegOn()){
				SetAnimeByTable(Command.TABLE.DEAD_FALL_LOOP_ANIME);
				SoundControl.PlaySE("M_Trooper_Land02", this, float.MaxValue);
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		// The last step reuses ACTION_STEP.JUMP_UPPER_INIT as a marker. When the fall-loop
		// animation ends, the loop sound stops, the body breaks and the camera shakes.
		case ACTION_STEP.JUMP_UPPER_INIT:
			if(isAnimeEnd()){
				audioSourceLoop.Stop();
				breakEnemy();
				SoundControl.PlaySE("M_Trooper_Dead", transform.position);
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeLL, this);
			}
			break;
		}
	}
	
	protected override void CommonAction(Command.ORDER com)
	{
		// 出現チェック
		if(!isAppear){
			// Until the appear order has been issued, every call returns here, so no other shared
			// order runs. The order fires once checkEnemyOutOfRange reports the mech in range and
			// the player is closer than AppearRange.
			if(!checkEnemyOutOfRange(null) && AppearRange > PlayerDistance){
				SetForceCommandTable((Command.ORDER)MECH_ORDER.APPEAR, (Command.TABLE)MECH_TABLE.APPEAR, Command.FLAG.DUMMY, false);
				isAppear = true;
			}
			return;
		}
		
		// The guard push continues during every shared order.
		noDamageMove();
		
		switch(com){
		case Command.ORDER.GUARDED:
			ActionDamageAndKnockBack();
			break;
			
		case Command.ORDER.RUN:
			// Footsteps follow a 57-frame walk cycle: the flags clear in frames 0 to 9, the right
			// foot lands at 26 and the left at 54. Example: frame 83.4 truncates to 83, and 83 %
			// 57 is 26, so the right step plays.
			float f = (int)frame % 57;
			// 再生前チェック
			if(f < 10){
				this.isPlayWalkRSE = this.isPlayWalkLSE = false;
			}
			if(!isPlayWalkRSE && CheckJustFrameOrGreater(f, 26)){
				setWalkEffect(false);
				isPlayWalkRSE = true;
			}
			if(!isPlayWalkLSE && CheckJustFrameOrGreater(f, 54)){
				setWalkEffect(true);
				isPlayWalkLSE = true;
			}
			break;
			
		// After damage the mech turns, and control does not pass to the base class.
		case Command.ORDER.DAMAGE:
			if(isAnimeEnd()){
				SetForceCommandTable(Command.ORDER.TURN, Command.TABLE.TURN_START, Command.FLAG.DUMMY, false);
				return;
			}
			break;
			
		// Death is handled entirely here, and the base CommonAction is skipped.
		case Command.ORDER.DEAD:
			mechActionDead();
			return;
		}

		base.CommonAction(com);
	}

	/// <summary>
	/// Returns true only when the attacker stands more than 2.5 units out on one side: left of the
	/// body for the normal direction, right of it otherwise. Example: with the mech at x 10 in the
	/// normal direction, an attacker at 7 passes and one at 8 does not.
	/// </summary>
	public bool CheckDamageDir(CharacterBase attacker)
	{
		float WIDTH = 2.5f;
		if(isNormalBodyDirection()){
			return attacker.transform.position.x < transform.position.x - WIDTH;
		}
		return attacker.transform.position.x > transform.position.x + WIDTH;
	}
	
	/// <summary>
	/// Returns false when the hit is ignored: a null or non-isTrumbo attacker, a flying mech, or a
	/// head collider turned off during teleport. Every other path returns true, and unless the mech
	/// is dead it knocks the attacker 15 units horizontally away from the mech.
	/// </summary>
	protected override bool CheckAttackDamage(GameObject attacker_obj, Vector3 dmg_pos, CharacterBase attacker = null)
	{
		if(attacker == null || !attacker.isTrumbo()) return false;
		if(isFlyingEnemy) return false;
		if(!headObject.collider.enabled) return false;
		
		bool damaged = false;
		bool guarded = false;
		
		// Only an attacker that is attacking can cause damage or a guard, and only while the mech
		// is neither turning nor in ATTACK_EX.
		if(attacker.isAttacking() && !isTurning() && currentCommand.order != Command.ORDER.ATTACK_EX){
			if(CheckDamageDir(attacker)){
				if(!checkFlashDamage(attacker, dmg_pos, false)){
					SetDamage(attacker_obj, attacker.AttackPower, dmg_pos, BODY_DIR.PRESSED);
				}
				// The damage effect spawns only on the call that first switches to the squash
				// model, so repeated hits do not stack effects.
				bool before = squashModel.activeSelf;
				squashEnemy();
				if(!before && squashModel.activeSelf){
					damageObject = Instantiate(damageEffectObject, headObject.transform.position, Quaternion.identity) as GameObject;
					damageObject.transform.parent = headObject.transform;
					MainMenu.SetShadowOff(damageObject);
				}
				damaged = true;
			}
			else if(!isCharacteristicOrder()){
				actionTarget = attacker_obj;
				SetForceCommandTable(Command.ORDER.GUARDED, Command.TABLE.GUARDED, Command.FLAG.DUMMY, false);
				guarded = true;
			}
		}
		
		// Any non-damaging hit during an attack flashes the body; the push is added only when the
		// hit did not become GUARDED.
		if(!damaged){
			if(attacker.isAttacking()){
				MutekiFlashMeshBody(guarded);
			}
		}

		float knockdir = (attacker.transform.position.x < transform.position.x) ? -15 : 15;
		if(!isDead()){			
			attacker.SetKnockBack(gameObject, knockdir, 10);
		}
		
		return true;
	}
	
	/// <summary>
	/// Moves one step forward when the animation has ended, or at once with forceNext, and plays
	/// the table one above the current one. Returns whether it advanced.
	/// </summary>
	private bool setNextActionTable(bool forceNext = false)
	{
		if(isAnimeEnd() || forceNext){
			actionStep = (ACTION_STEP)((byte)actionStep + 1);
			// Reaching the end step swaps the command to IDLE instead of advancing the
			// animation table, so the attack finishes there.
			if((MECH_ACTION_STEP)actionStep == MECH_ACTION_STEP.JUMP_END){
				SetForceCommand(Command.ORDER.IDLE, false);
			}
			else{
				Command.TABLE tbl = currentCommand.Table;
				SetAnimeByTable(++ tbl);
			}
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// Horizontal drift for the jump. It is zero when the player's x is outside the move limits;
	/// otherwise it is one fifteenth of the gap, with the sign flipped for the normal direction.
	/// Example: mech at 30 and player at 0 give 2, or -2 in the normal direction.
	/// </summary>
	private void setJumpMoveXspd()
	{
		jumpMoveSpeedX = 0;
		
		if(checkMoveLimit(GameControl.GetInstance.Player.transform.position.x)){
			jumpMoveSpeedX = (transform.position.x - GameControl.GetInstance.Player.transform.position.x) / 15f;
			if(isNormalBodyDirection()){
				jumpMoveSpeedX *= -1;
			}
		}
	}
	
	/// <summary>
	/// Only M21_MECHATROOPER3 teleports. For any other id this returns false and callers use the
	/// plain jump or dash effects instead. With start true the body hides; with start false it
	/// reappears, and either way the method returns true.
	/// </summary>
	protected bool teleportation(bool start, bool isDash = false)
	{
		// ブレストオフの場合は消えない
		if(characterId != CHARACTER_ID.M21_MECHATROOPER3){
			return false;
		}
		
		bool active = !start;
		SoundControl.PlaySE("M_Trooper_Teleport", this, float.MaxValue);
		MutekiFlashReset();
		
		// At half HP or below, the squash model and damage effect are toggled instead of the
		// normal model.
		if(hp <= hpMax / 2){
			// HPが一定以下なら崩れた肉の描画に切り替え
			bodyMeshSquashObject.animation.playAutomatically = false;
			squashModel.SetActive(active);
			damageObject.SetActive(active);
		}
		else{
			normalModel.SetActive(active);
		}
		jetObject.SetActive(active);
		// Turning the head collider off makes CheckAttackDamage ignore hits while the body is
		// hidden.
		headObject.collider.enabled = active;
		
		if(!active){
			GameObject endEff = Instantiate(Resources.Load("Prefabs/Effects/F_A_Robot_Teleport_In"), headObject.transform.position, Quaternion.identity) as GameObject;
			endEff.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(endEff);
			
			endEff = Instantiate(Resources.Load("Prefabs/Effects/F_A_Robot_Teleport_Land"), transform.position, Quaternion.identity) as GameObject;
			endEff.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(endEff);
			
			redTailObject.SetActive(false);
		}
		else{
			if(isDash){
				// プレイヤーと離れないように
				float dist = (getRandomInt(2) == 0 ? 15f : -15f);
				if(!checkMoveLimit(GameControl.GetInstance.Player.transform.position.x + dist)){
					dist *= -1;
				}

				float wx = GameControl.GetInstance.Player.transform.position.x + dist;

				SetVelocity(Vector3.zero);
				transform.position = new Vector3(wx, transform.position.y, transform.position.z);
				ResetScale();
			}
			else{
				// Without a dash, the mech reappears 15 units from the player: on the +x side for
				// the OPPOSITE direction, on the -x side otherwise.
				float wx = GameControl.GetInstance.Player.transform.position.x + ((bodyDirection == BODY_DIR.OPPOSITE) ? 15f : -15f);
				SetVelocity(Vector3.zero);
				transform.position = new Vector3(wx, transform.position.y, transform.position.z);
			}
			
			GameObject endEff = Instantiate(Resources.Load("Prefabs/Effects/F_A_Robot_Teleport_Out"), headObject.transform.position, Quaternion.identity) as GameObject;
			endEff.transform.parent = headObject.transform;
			MainMenu.SetShadowOff(endEff);
			
			redTailObject.SetActive(true);
		}
		
		return true;
	}

	/// <summary>
	/// up picks the jump sound and false picks the landing sound; the dust effect is the same
	/// either way.
	/// </summary>
	private void setJumpEffect(bool up = true)
	{
		GameObject obj = Instantiate(jumpEffectObject, transform.position, Quaternion.identity) as GameObject;		
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
		SoundControl.PlaySE((up ? "M_Trooper_Jump" : "M_Trooper_Land"), this, float.MaxValue);
	}
	
	private void setDashJumpEffect()
	{
		GameObject obj = Instantiate(dashLandEffectObject, transform.position, transform.rotation) as GameObject;
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
	}
	
	/// <summary>
	/// Step machine for the jump attack, run from CharacteristicAction on each call.
	/// </summary>
	private void ActionJumpAttack()
	{
		// Drift applies only while airborne, on the steps strictly between JUMP_AIR_UP_START and
		// JUMP_AIR_LAND_START.
		if(jumpMoveX && (byte)actionStep < (byte)MECH_ACTION_STEP.JUMP_AIR_LAND_START && (byte)actionStep > (byte)MECH_ACTION_STEP.JUMP_AIR_UP_START){
			UpdateRun(jumpMoveSpeedX);
		}
		
		switch((MECH_ACTION_STEP)actionStep){
		case MECH_ACTION_STEP.JUMP_INIT:
			setJumpMoveXspd();
			jetObject.transform.GetChild(0).particleSystem.Play();
			setAttackColliderRadius(ATTACK_COLLIDER.DEFAULT, 6, 0, 0, 0);
			PlaySE(SE_TABLE.SE_JUMP);
			isFlyingEnemy = isFlashDamage = true;
			// Y is frozen so physics does not move the body vertically; the steps below move it by
			// hand.
			rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
			jumpingSpeed = jumpSpeed;
			wavePlaying = false;
			landLoopCount = landWaitNum;
			// A teleporting mech vanishes and is placed straight at the top height; any other mech
			// plays the take-off effect.
			if(!teleportation(true)){
				setJumpEffect(true);
			}
			else{
				transform.position = new Vector3(transform.position.x, PutEnemyY + jumpY, transform.position.z);
			}
			// The next case that runs depends on the byte value of ACTION_STEP.WAIT read as a
			// MECH_ACTION_STEP.
			actionStep = ACTION_STEP.WAIT;
			break;
		// Slows the rise: starting at 0.3 and losing 0.015 per frame, it climbs for about 20
		// frames before the jet stops. If the animation ends first, the table is forced forward
		// and the step is then overwritten.
		case MECH_ACTION_STEP.JUMP_AIR_UP_LOOP_WAIT:
			if(jumpingSpeed >= jumpDownStartSpeed){ 
				jumpingSpeed -= jumpDownStartSpeed * TimeDeltaFrame;
				transform.position = new Vector3(transform.position.x, transform.position.y + jumpingSpeed * TimeDeltaFrame, transform.position.z);
			}
			else{
				jetObject.transform.GetChild(0).particleSystem.Stop();
				actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			if(isAnimeEnd()){
				jetObject.transform.GetChild(0).particleSystem.Stop();
				setNextActionTable(true);
				actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			break;
		// landLoopCount drops by one at each loop end; with landWaitNum 3 the loop plays three
		// times before the step advances.
		case MECH_ACTION_STEP.JUMP_AIR_LAND_LOOP:
			if(isAnimeEnd()){
				if(--landLoopCount <= 0){
					setNextActionTable(true);
				}
				else{
					SetAnimeByTable(currentCommand.Table);
				}
			}
			break;
		case MECH_ACTION_STEP.JUMP_AIR_UP_START:
		case MECH_ACTION_STEP.JUMP_AIR_LAND_END:
			setNextActionTable();
			break;
		// The impact effect spawns once, at frame 4 or later, 1 unit below and 5 units toward -z
		// from the fist joint; the attack ends when the landing animation finishes.
		case MECH_ACTION_STEP.JUMP_AIR_LAND_START:
			// エフェクトチェック
			if(!wavePlaying && CheckJustFrameOrGreater(frame, 4)){
				Vector3 emitRot = new Vector3(emitterFist.transform.position.x, emitterFist.transform.position.y - 1, emitterFist.transform.position.z - 5);
				GameObject obj = Instantiate(waveEffectObject, emitRot, Quaternion.identity) as GameObject;
				obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(obj);
				wavePlaying = true;
			}
			
			if(setNextActionTable()){
				AttackEnd();
			}
			break;
		// Rises by jumpingSpeed per frame until the next position would reach PutEnemyY + jumpY.
		// At that point the mech reappears if it teleports, the landing speed resets and the step
		// is forced forward.
		case MECH_ACTION_STEP.JUMP_AIR_UP_LOOP:
			float wy = transform.position.y + jumpingSpeed * TimeDeltaFrame;
			if(wy < PutEnemyY + jumpY){
				transform.position = new Vector3(transform.position.x, wy, transform.position.z);
			}
			else{
				teleportation(false);
				landingSpeed = 0;
				setNextActionTable(true);
			}
			break;
		// Falls faster each frame, adding 0.02 to the speed, until CheckFrontLegOn reports ground.
		// Landing restores normal physics, starts the attack collider and shakes the camera.
		case MECH_ACTION_STEP.JUMP_AIR_DOWN_START:
		case MECH_ACTION_STEP.JUMP_AIR_DOWN_LOOP:
			if(CheckFrontLegOn()){
				isFlyingEnemy = isFlashDamage = false;
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
				AttackStart(null);
				setNextActionTable(true);
				setJumpEffect(false);
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeML, this);
			}
			else{
				// 着地の減速
				landingSpeed += jumpLandingSpeed * TimeDeltaFrame;
				transform.position = new Vector3(transform.position.x, transform.position.y - landingSpeed * TimeDeltaFrame, transform.position.z);
			}
			if(actionStep == ACTION_STEP.JUMP_KNOCKBACK_INIT){
				setNextActionTable();
			}
			break;
		// Nothing is left to do here, since reaching this step already switched the order to IDLE.
		case MECH_ACTION_STEP.JUMP_END:
			break;
		}
	}
	
	/// <summary>
	/// Picks jump or non-jump at even odds, then caps streaks. Two jump picks in a row push
	/// attackJumpCount to 2, above ResetJumpCount, so the second becomes non-jump with
	/// attackJabCount at 1. Three non-jump picks push attackJabCount to 3, so the third becomes a
	/// jump. The counter of the type not chosen resets to 0.
	/// </summary>
	private void setAttackType()
	{
		mechAttackType = Random.Range(0f, 1f) < 0.5f ? true : false;
		
		if(mechAttackType){
			attackJumpCount++;
		}
		else{
			attackJabCount++;
		}
		
		if(attackJumpCount > ResetJumpCount){
			mechAttackType = false;
			attackJabCount = 1;
		}
		else if(attackJabCount > 2){
			mechAttackType = true;
			attackJumpCount = 1;
		}
		
		if(mechAttackType){
			attackJabCount = 0;
		}
		else{
			attackJumpCount = 0;
		}
	}
	
	/// <summary>
	/// Spawns a stomp shock at the foot joint, travelling +x in the normal direction and -x
	/// otherwise, with a muzzle effect, a sound and a camera shake.
	/// </summary>
	private void landingShock()
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S27_StompShock"), emitterFoot.transform.position
			, transform.rotation) as GameObject;
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
		S27_StompShock shock = obj.GetComponent<S27_StompShock>();
		shock.initializeVelocity = new Vector3(isNormalBodyDirection() ? 1 : -1, 0, 0);
		shock.Speed = StompShockSpeed;
		
		GameObject obj2 = Instantiate(stompMuzzleEffectObject, emitterFoot.transform.position, emitterFoot.transform.rotation) as GameObject;
		obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj2);
		
		SoundControl.PlaySE("Enemy_Attack_18", this, float.MaxValue);
		GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeSL, this);
	}

	/// <summary>
	/// At INIT this decides the attack: jump, cannon, dash, or a fall-through to the base ground
	/// attack.
	/// </summary>
	protected override void ActionAttack()
	{
		if((byte)actionStep == (byte)ACTION_STEP.INIT){
			setAttackType();
			isPlayAttackSE = isPlayShockWave = false;
			if(mechAttackType){
				SetForceCommandTable((Command.ORDER)MECH_ORDER.JUMP_ATTACK, Command.TABLE.COMMON_MAX, Command.FLAG.DUMMY, false);
				return;
			}
			if(emitterCannon){
				// With a cannon, a player beyond AttackNearRange is always shot at; within that
				// range the shot is taken on half of the picks.
				if(AttackNearRange < PlayerDistance || getRandomInt(2) != 0){
					SetForceCommandTable((Command.ORDER)MECH_ORDER.SHOOT_ATTACK, (Command.TABLE)MECH_TABLE.SHOOT, Command.FLAG.DUMMY, false);
					return;
				}
			}
			if(DashAttackExist){
				// A dash needs the player's x inside the move limits and a roll below
				// DashAttackRate.
				if(checkMoveLimit(GameControl.GetInstance.Player.transform.position.x) && Random.Range(0f, 1f) < DashAttackRate){
					SetForceCommandTable((Command.ORDER)MECH_ORDER.DASH_ATTACK, (Command.TABLE)MECH_TABLE.DASH_START, Command.FLAG.DUMMY, false);
					return;
				}
			}
		}
		
		// For the ground attack, the hit sound plays once at collisionBeginFrame and the shock
		// wave once at frame 30; both flags reset at INIT.
		if(!isPlayAttackSE && CheckJustFrameOrGreater(frame, collisionBeginFrame)){
			SoundControl.PlaySE("M_Trooper_Attack02", this, float.MaxValue);
			isPlayAttackSE = true;
		}
		
		if(!isPlayShockWave && CheckJustFrameOrGreater(frame, 30)){
			landingShock();
			isPlayShockWave = true;
		}
		
		base.ActionAttack();
	}
	
	/// <summary>
	/// Dash machine. Its cases carry JUMP names, but the values 0 to 4 equal DASH_INIT through
	/// DASH_WAIT.
	/// </summary>
	private void dashAttack()
	{
		switch((MECH_ACTION_STEP)ActionStep){
		case MECH_ACTION_STEP.JUMP_INIT:
			isDashJumpUpEffectPlay = isDashJumpLandEffectPlay = false;
			dashAttackTimer = DashAttackTime;
			DashAttackNowSpeed = DashAttackSpeed;
			isFlashDamage = isFlyingEnemy = true;
			
			setAttackColliderRadius(ATTACK_COLLIDER.DEFAULT, 3, -1, 1, 0);
			// A teleporting mech goes to the vanish-and-reappear step. Any other mech lights the
			// jet and moves on to the step matching the value of ACTION_STEP.END.
			if(teleportation(true)){
				ActionStep = ACTION_STEP.WAIT;
			}
			else{
				jetObject.transform.GetChild(0).particleSystem.Play();
				ActionStep = ACTION_STEP.END;
			}
			break;
			
		// When the vanish animation ends, the mech reappears beside the player and its collider
		// becomes solid for the dash.
		case MECH_ACTION_STEP.JUMP_AIR_UP_START:
			if(isAnimeEnd()){
				teleportation(false, true);
				collider.isTrigger = false;
				SetAnimeByTable((Command.TABLE)MECH_TABLE.DASH_START);
				ActionStep = ACTION_STEP.END;
			}
			break;
		// The dash starts when the start animation ends; before that, the jump dust spawns once at
		// frame 18. dir 1 selects the right-side punch effects for the normal direction, and 0
		// selects the left.
		case MECH_ACTION_STEP.JUMP_AIR_UP_LOOP:
			if(isAnimeEnd()){
				ResetRunSpeed();
				isDashEnemy = true;
				AttackStart(null);
				SoundControl.PlaySE("M_Trooper_Attack03", this, float.MaxValue);
				
				int dir = isNormalBodyDirection() ? 1 : 0;
				GameObject obj = Instantiate((dir == 0) ? dashJumpEffectObjectL : dashJumpEffectObjectR
					, transform.position, Quaternion.identity) as GameObject;
				obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(obj);
				
				punchEffect[dir].transform.GetChild(0).particleSystem.Play();
				punchJetEffect[dir].transform.GetChild(0).particleSystem.Play();
				
				SetAnimeByTable((Command.TABLE)MECH_TABLE.DASH_LOOP);
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			else if(!isDashJumpUpEffectPlay && CheckJustFrameOrGreater(frame, 18)){
				setDashJumpEffect();
				isDashJumpUpEffectPlay = true;
			}
			break;
		// While the timer lasts, the mech runs forward at DashAttackNowSpeed with LeverX held
		// toward its facing. When the timer runs out, all jet and punch particles stop and the end
		// animation plays.
		case MECH_ACTION_STEP.JUMP_AIR_UP_LOOP_WAIT:
			if(0 < dashAttackTimer){
				dashAttackTimer -= Time.deltaTime;
				LeverX = bodyDirection == BODY_DIR.OPPOSITE ? -1 : 1;
			}
			else{
				isDashEnemy = isFlyingEnemy = false;
				SetAnimeByTable((Command.TABLE)MECH_TABLE.DASH_END);
				jetObject.transform.GetChild(0).particleSystem.Stop();
				punchEffect[0].transform.GetChild(0).particleSystem.Stop();
				punchEffect[1].transform.GetChild(0).particleSystem.Stop();
				punchJetEffect[0].transform.GetChild(0).particleSystem.Stop();
				punchJetEffect[1].transform.GetChild(0).particleSystem.Stop();
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			UpdateRun(DashAttackNowSpeed);
			
			break;
		// Speed drops by 4% per call, so 8 becomes 7.68 and then about 7.37. When the end
		// animation finishes, the collider returns to trigger and the order to IDLE.
		case MECH_ACTION_STEP.JUMP_AIR_DOWN_START:
			if(isAnimeEnd()){
				AttackEnd();
				collider.isTrigger = true;
				isFlashDamage = false;
				SetForceCommand(Command.ORDER.IDLE, false);
				ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			else if(!isDashJumpLandEffectPlay && CheckJustFrameOrGreater(frame, 20)){
				setDashJumpEffect();
				isDashJumpLandEffectPlay = true;
			}
			
			DashAttackNowSpeed *= 0.96f;
			UpdateRun(DashAttackNowSpeed);
			break;
		}
	}
	
	/// <summary>
	/// Cannon volley. AttackLoopCount starts at AttackNum and one bouncing shot fires per SHOOT
	/// animation, so AttackNum 3 gives three shots and 0 or 1 gives one.
	/// </summary>
	private void shootAttack()
	{
		switch(ActionStep){
		case ACTION_STEP.INIT:
			AttackLoopCount = AttackNum;
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			GameObject obj1 = emitterCannon;
			Vector3 emitRot = new Vector3(obj1.transform.position.x, obj1.transform.position.y, obj1.transform.position.z);
			GameObject obj2 = Instantiate(Resources.Load("Prefabs/Enemy/S23_BounceFireS"), emitRot, transform.rotation) as GameObject;
			obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(obj2);
			S_BulletBase bullet = obj2.GetComponent<S_BulletBase>();
			bullet.SetDisappearBullet(this, false);
			
			GameObject obj3 = Instantiate(muzzleEffectObject, emitRot, emitterCannon.transform.rotation) as GameObject;
			obj3.transform.parent = emitterCannon.transform;
			MainMenu.SetShadowOff(obj3);
			ActionStep = ACTION_STEP.END;
			break;
		case ACTION_STEP.END:
			if(isAnimeEnd()){
				if(--AttackLoopCount > 0){
					SetAnimeByTable((Command.TABLE)MECH_TABLE.SHOOT);
					ActionStep = ACTION_STEP.WAIT;
				}
				else{
					// After the last shot, one further step issues IDLE.
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			SetForceCommand(Command.ORDER.IDLE, false);
			ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			break;
		}
	}

	/// <summary>
	/// Entrance poses: the sound plays at frames 13, 52 and 78, and once all three have played the
	/// AI wakes. The fourth entry is never read, because appearStep above 2 returns first.
	/// </summary>
	private void actionAppear()
	{
		float[] delayFrame = new float[]{13, 52, 78, 10000};
		
		if(appearStep > 2){
			SleepAI = false;
			return;
		}
		
		if(CheckJustFrameOrGreater(frame, delayFrame[appearStep])){
			SoundControl.PlaySE("M_Trooper_Pose", this, float.MaxValue);
			appearStep++;
		}
	}
	
	/// <summary>
	/// The guard push also continues during the mech orders; each order then goes to its own step
	/// machine.
	/// </summary>
	protected override void CharacteristicAction(Command.ORDER com)
	{
		noDamageMove();
		
		switch((MECH_ORDER)com){
		case MECH_ORDER.JUMP_ATTACK:
			ActionJumpAttack();
			break;
		case MECH_ORDER.DASH_ATTACK:
			dashAttack();
			break;
		case MECH_ORDER.SHOOT_ATTACK:
			shootAttack();
			break;
		case MECH_ORDER.APPEAR:
			actionAppear();
			break;
		}
	}
}
