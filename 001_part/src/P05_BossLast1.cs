/*
 * Drives a final-boss character with two hands and a helmet. UpdateAI picks an attack from a table
 * keyed by how many hands remain, and getBossCommandTable maps it to a left- or right-hand
 * animation, setting handMotionID. The punch, headbutt, shooting and damage routines then all read
 * handMotionID. CharacteristicAction calls one step-based routine each update until it forces the
 * IDLE order. Hits from the player's character arrive through OnCollisionStay: three hits break a
 * hand, which changes damageMode and so the attack pool. A head hit or a third completed headbutt
 * breaks the helmet. On death the second boss object is activated and this one deactivates itself.
 */
using UnityEngine;

public class P05_BossLast1 : P_BossLastBase {
	/// <summary>
	/// Hand state. After breakHand the one-hand values name the hand that is left: breaking the
	/// left hand (handMotionID 0) gives M1_ONE_HAND_R.
	/// </summary>
	public enum BOSS_LAST1_MODE : byte {
		M0_NORMAL = 0,
		M1_ONE_HAND_L,
		M1_ONE_HAND_R,
		M2_NO_HAND,
	}
	public enum BOSS_LAST1_ORDER : byte {
		ATK_PUNCH = 27,
		ATK_PUNCH_S,
		ATK_BOUNCE_FIRE,
		ATK_LASER_BALL,
		ATK_HEADBUTT,
		DAMAGE_HAND,
		BREAK_HAND,
		DAMAGE_HEAD,
		MAX,
	}
	public enum BOSS_LAST1_TABLE : byte{
		HEADBUTT_READY_START = 49,
		HEADBUTT_READY_LOOP,
		HEADBUTT_START,
		HEADBUTT_LOOP,
		HEADBUTT_END,
		HEADBUTT_DAMAGE,
		LEFT_HAND_MOTION_START,
		PISTON_READY_START = 55,
		PISTON_READY_LOOP,
		PISTON_START,
		PISTON_LOOP,
		PISTON_END,
		PISTON_UP,
		SHOT_START,
		SHOT_LOOP,
		SHOT_END,
		DAMAGE_HAND,
		BREAK_START,
		RIGHT_HAND_MOTION_START,
	}
	/// <summary>
	/// One row per damageMode, indexed by its byte value. A row ending in MAX offers three orders,
	/// otherwise four. The base class's cannon-ball order is cast in so both order sets share one
	/// table.
	/// </summary>
	private static readonly BOSS_LAST1_ORDER[][] attackOrderTbl = new BOSS_LAST1_ORDER[][] {
		new BOSS_LAST1_ORDER[] { BOSS_LAST1_ORDER.ATK_PUNCH, BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE, BOSS_LAST1_ORDER.ATK_LASER_BALL, BOSS_LAST1_ORDER.MAX },	// M0
		new BOSS_LAST1_ORDER[] { BOSS_LAST1_ORDER.ATK_PUNCH_S, (BOSS_LAST1_ORDER)BOSS_LAST_ORDER.ATK_CANNON_BALL, BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE, BOSS_LAST1_ORDER.ATK_LASER_BALL },	// M1
		new BOSS_LAST1_ORDER[] { BOSS_LAST1_ORDER.ATK_PUNCH_S, (BOSS_LAST1_ORDER)BOSS_LAST_ORDER.ATK_CANNON_BALL, BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE, BOSS_LAST1_ORDER.ATK_LASER_BALL },	// M2
		new BOSS_LAST1_ORDER[] { (BOSS_LAST1_ORDER)BOSS_LAST_ORDER.ATK_CANNON_BALL, (BOSS_LAST1_ORDER)BOSS_LAST_ORDER.ATK_CANNON_BALL, (BOSS_LAST1_ORDER)BOSS_LAST_ORDER.ATK_CANNON_BALL, BOSS_LAST1_ORDER.MAX },	// M3
	};
	/// <summary>
	/// Hits on one hand that turn a hand damage into a hand break: with 3, the hand takes damage on
	/// hits one and two and breaks on hit three.
	/// </summary>
	private const int HAND_BREAK_DAMAGE_TIMES = 3;
	private const int openingObjectCount = 5;
	[SerializeField]
	private int PunchAttackRate = 3;
	[SerializeField]
	private GameObject LastBossObj2;
	[SerializeField]
	private float shockWaveSpeed = 20f;
	[SerializeField]
	private GameObject breakStatueObject;
	/// <summary>
	/// Which hands are still usable. It decides the attack row in getCommandOrder and the hand side
	/// in getBossCommandTable.
	/// </summary>
	private BOSS_LAST1_MODE damageMode;
	/// <summary>
	/// Random side request set before each attack. It matters only while both hands or neither
	/// remain.
	/// </summary>
	private bool isRightMotionReq;
	/// <summary>
	/// 0 for left-hand or headbutt tables, 1 for right-hand tables. It is rewritten by every
	/// getBossCommandTable call and indexes the per-hand arrays.
	/// </summary>
	private int handMotionID;
	private int[] handDamageCount = new int[2];
	private GameObject emitterBody;
	private GameObject[] emitterHands = new GameObject[2];
	private GameObject[] modelArms = new GameObject[2];
	private GameObject[] modelHands = new GameObject[2];
	private GameObject[] handsEffect = new GameObject[2];
	private Object bounceFireObject;
	private Object laserBallObject;
	private Object shockWaveObject;
	private Object impactEffectObject;
	private Object muzzleFireObject;
	private Object muzzleLaserObject;

	private GameObject[] breakArms = new GameObject[2];
	private GameObject[] breakElbows = new GameObject[2];
	private GameObject[] breakHands = new GameObject[2];
	private GameObject helmetModel;
	private bool isPlayDeadSE;
	/// <summary>
	/// Headbutts left before the helmet breaks on its own. It is decremented per completed headbutt
	/// and never reset.
	/// </summary>
	private int headButtCount = 3;
	/// <summary>
	/// Counter that makes index 0 of the attack row come up once every (rate + 1) choices.
	/// </summary>
	private int attackPunchCycle;
	/// <summary>
	/// True from attackStartBoss to attackEndBoss. While set, checkAttack ignores hits.
	/// </summary>
	private bool nowAttackingBoss;
	/// <summary>
	/// Player HP saved at attack start, compared later by isTrumboGotDamage.
	/// </summary>
	private byte TrumboHp;
	/// <summary>
	/// First table of the running attack. The action routines step through its sequence by adding
	/// small offsets.
	/// </summary>
	private CharacterBase.Command.TABLE attackCommandStart;

	private GameObject[] armsDamageEffect = new GameObject[3];
	private bool isBreakHelmet;
	private bool isBreakArmStop;

	private GameObject[] openingObjects = new GameObject[openingObjectCount];
	private bool isAppearZoomEffectEnd;
	private GameObject zoomEff;
	private bool isAppearHandEffectEnd;
	private GameObject handEff;
	
	//---------------------------------------------------------
	private CharacterBase.Command.TABLE getBossCommandTable(BOSS_LAST1_TABLE tbl) {
		handMotionID = 0;
		// Headbutt tables (below 55) are never shifted, so handMotionID stays 0 for them.
		if(tbl >= BOSS_LAST1_TABLE.LEFT_HAND_MOTION_START){
			// With only the left hand remaining, the left table is kept even if isRightMotionReq
			// is set. With only the right hand remaining, the right table is always used.
			if(damageMode != BOSS_LAST1_MODE.M1_ONE_HAND_L){
				if(damageMode == BOSS_LAST1_MODE.M1_ONE_HAND_R || isRightMotionReq){
					tbl = (BOSS_LAST1_TABLE)(tbl - BOSS_LAST1_TABLE.LEFT_HAND_MOTION_START + BOSS_LAST1_TABLE.RIGHT_HAND_MOTION_START);
					handMotionID = 1;
				}
			}
		}
		return (CharacterBase.Command.TABLE)tbl;
	}
	
	//---------------------------------------------------------
	protected void Awake() {
		base.Awake();
		
		// The projectile prefabs come from each projectile class's Initialize. The effect prefabs
		// below load only when the field is still unset.
		bounceFireObject		= S33_FireBallL.Initialize();
		laserBallObject			= S34_LaserBallL2.Initialize();
		shockWaveObject			= S18_LandingShock.Initialize();
		
		if(!impactEffectObject){
			impactEffectObject	= Resources.Load("Prefabs/Effects/F_A_Last_Punch_Impact");
		}
		if(!muzzleFireObject){
			muzzleFireObject	= Resources.Load("Prefabs/Effects/F_A_Last_Fireball_Muzzle");
		}
		if(!muzzleLaserObject){
			muzzleLaserObject	= Resources.Load("Prefabs/Effects/F_A_Last_BigBall_Muzzle");
		}

		createAppearCameraObject("Graphics/Character/P05_BossLast1/fbx/P05_BossLast1Camera");
	}
	
	//---------------------------------------------------------
	void Start() {
		base.Start();
		InitializeCharacterBase(CharacterBase.CHARACTER_ID.P05_BOSSLAST1);
		InitializeEnemy(0.11666667f);
		
		isBreakableEnemy = isFlyingEnemy = true;
		// Locks X movement on top of whatever constraints are already set.
		rigidbody.constraints = rigidbody.constraints | RigidbodyConstraints.FreezePositionX;
		
		// Child objects are found by name. The hand emitters double as attack joints 0 and 1, and
		// the head doubles as the SPECIAL attack joint.
		Transform[] children = GetChildrenTransform();
		foreach(Transform child in children){
			if(child.name == "Attack_01"){
				this.emitterEyes[0] = child.gameObject;
			}else if(child.name == "Attack_02"){
				this.emitterEyes[1] = child.gameObject;
			}else if(child.name == "Attack_03"){
				this.emitterMouth = child.gameObject;
			}else if(child.name == "Attack_04"){
				this.emitterHands[0] = child.gameObject;
				this.attackJoint[0] = child.gameObject;
			}else if(child.name == "Attack_05"){
				this.emitterHands[1] = child.gameObject;
				this.attackJoint[1] = child.gameObject;
			}else if(child.name == "leftArmMesh"){
				this.modelArms[0] = child.gameObject;
			}else if(child.name == "rightArmMesh"){
				this.modelArms[1] = child.gameObject;
			}else if(child.name == "LeftHand"){
				this.modelHands[0] = child.gameObject;
				this.breakHands[0] = child.gameObject;
			}else if(child.name == "RightHand"){
				this.modelHands[1] = child.gameObject;
				this.breakHands[1] = child.gameObject;
			}else if(child.name == "LeftElbow"){
				this.breakElbows[0] = child.gameObject;
			}else if(child.name == "RightElbow"){
				this.breakElbows[1] = child.gameObject;
			}else if(child.name == "LeftArm"){
				this.breakArms[0] = child.gameObject;
			}else if(child.name == "RightArm"){
				this.breakArms[1] = child.gameObject;
			}else if(child.name == "Head"){
				this.emitterHead = child.gameObject;
				this.attackJoint[(int)ATTACK_COLLIDER.SPECIAL] = child.gameObject;
			}else if(child.name == "Waist"){
				this.emitterBody = child.gameObject;
			}else if(child.name == "break00"){
				this.breakModel = child.gameObject;
			}else if(child.name == "helmetMesh"){
				this.helmetModel = child.gameObject;
			}
		}
		
		// Parents the broken-helmet model to the head so it follows the head until breakHelmet
		// moves it out.
		breakModel.transform.parent = emitterHead.transform;
		if(LastBossObj2!=null){
			LastBossObj2.SetActive(false);
		}
		
		// The second RemoveAt(2) removes what was at index 3 before the first one, so original
		// entries 2 and 3 leave the flash list.
		meshBodyList.RemoveAt(2);
		meshBodyList.RemoveAt(2);
		
		// One glow effect per hand, parented so it moves with the hand. breakHand destroys the
		// broken hand's glow.
		for(int i = 0; i < 2; i++){
			GameObject hand = emitterHands[i];
			handsEffect[i] = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Glow_Arms"), hand.transform.position, hand.transform.rotation) as GameObject;
			handsEffect[i].transform.parent = hand.transform;
			MainMenu.SetShadowOff(handsEffect[i]);
		}
	}
	
	//------------------------------------------------------------
	private void actionBossDead() {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				// The defeat sound plays once, on the first update at or after frame 15 of the
				// death animation.
				if(!isPlayDeadSE && CheckJustFrameOrGreater(frame, 15f)){
					SoundControl.PlaySE("LastBoss_Defeating01", this);
					isPlayDeadSE = true;
				}
				
				// When the death animation ends, the second boss object is activated and started
				// before this object switches to its final animation.
				if(isAnimeEnd()) {
					isFadeOut = false;
					
					LastBossObj2.SetActive(true);
					P06_BossLast2 work = LastBossObj2.GetComponent<P06_BossLast2>();
					work.LastBoss2AppearExec();
					
					SetAnimeByTable((CharacterBase.Command.TABLE)BOSS_LAST_TABLE.DEAD_END);
					actionStep = ACTION_STEP.WAIT;
				}
				break;
			case ACTION_STEP.WAIT:
				if(isFadeOut || isAnimeEnd()) {
					isFadeOut = false;
					
					SetAnimeByTable((CharacterBase.Command.TABLE)BOSS_LAST_TABLE.DEAD_END);
					
					// Both the player and this boss are moved to the origin before the last stage.
					GameControl.GetInstance.Player.transform.position = Vector3.zero;
					transform.position = Vector3.zero;
					
					SoundControl.PlaySE("LastBoss_Defeating01", this);
					
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if(isFadeOut || isAnimeEnd()) {
					// Deactivates this object. The step change after it leaves END, so this branch
					// runs only once.
					gameObject.SetActive(false);
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;

		}
	}
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl) {
		switch(tbl){
			// Death adds a body effect at the waist and clears the head damage effect before the
			// base class handles the table.
			case CharacterBase.Command.TABLE.DEAD:{
				GameObject damage = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Middle_01"), this.emitterBody.transform.position, this.emitterBody.transform.rotation) as GameObject;
				damage.transform.parent = this.emitterBody.transform;
				MainMenu.SetShadowOff(damage);

				this.setHeadDamageEffect(false);
				freezeTrumboBossDead();
			}break;
			case CharacterBase.Command.TABLE.DAMAGE:
				setHeadDamageEffect(false);
				break;
		}
		base.SetAnimeParameter(tbl);
	}
	
	
	//---------------------------------------------------------
	private void redFlashParts(GameObject obj) {
		
		// The renderer's own animation is restarted only when the renderer is enabled and the
		// animation is not already playing. The hit effect goes on the elbow of the hand given by
		// handMotionID, not on obj.
		SkinnedMeshRenderer smr = obj.renderer as SkinnedMeshRenderer;
		
		if(smr.enabled == true) {
			if(smr.animation.isPlaying == false) {
				smr.animation.Rewind();
				smr.animation.Play();
				smr.animation.wrapMode = WrapMode.Default;
			}
		}
		
		GameObject partsObj = getArmObj(1);
		GameObject effectObj = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Hit_Arm_" + (handMotionID == 0 ? "L" : "R")), partsObj.transform.position, partsObj.transform.rotation) as GameObject;
		effectObj.transform.parent = partsObj.transform;
		MainMenu.SetShadowOff(effectObj);
		
		CreateHitmark(MainMenu.PREFAB.hitMark);
	}
	private void checkAttack(Collision other) {
		// No new hit is taken while a damage order is already running, during invulnerability, or
		// when the collision has no contacts.
		if( currentCommand.order == CharacterBase.Command.ORDER.DAMAGE ||
		   currentCommand.order == (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.DAMAGE_HAND ||
		   currentCommand.order == (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.BREAK_HAND ||
		   currentCommand.order == (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.DAMAGE_HEAD ||
		   0.0f < invulnerableTime || other.contacts.Length <= 0) {
			return;
		}
		
		CharacterBase chr = CharacterBase.GetCharacterBase(other.gameObject);
		bool isAttack = chr && chr.isTrumbo() && chr.AttackType != CharacterBase.ATTACK_TYPE.NONE &&
								chr.AttackType != CharacterBase.ATTACK_TYPE.SQUASH && 
								chr.AttackType != CharacterBase.ATTACK_TYPE.JUMP_ATTACK;	// 当たり判定ないやつ
		
		// The first contact's collider on this boss decides which part was hit. Only colliders
		// named for a hand or the head count.
		Collider coli = other.contacts[0].thisCollider;
		if(isAttack && coli && !nowAttackingBoss) {
			string colliName = coli.transform.name;
			if(colliName == "LeftHand" || colliName == "RightHand" || colliName == "Head"){
								
				CharacterBase.Command.ORDER order = CharacterBase.Command.ORDER.DAMAGE;
				CharacterBase.Command.TABLE table = CharacterBase.Command.TABLE.DAMAGE;
				
				if(colliName != "Head"){
					// The counter is indexed by handMotionID from the last table lookup, before
					// getBossCommandTable below rewrites it. From 0, hits give counts 1 and 2
					// (damage) and then 3 (break).
					if(++handDamageCount[handMotionID] >= HAND_BREAK_DAMAGE_TIMES){
						order = (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.BREAK_HAND;
						table = getBossCommandTable(BOSS_LAST1_TABLE.BREAK_START);
					}else{
						order = (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.DAMAGE_HAND;
						table = getBossCommandTable(BOSS_LAST1_TABLE.DAMAGE_HAND);
					}
				}else{
					// Head hits use the headbutt damage table directly, with no hand-side shift.
					order = (CharacterBase.Command.ORDER)BOSS_LAST1_ORDER.DAMAGE_HEAD;
					table = (CharacterBase.Command.TABLE)BOSS_LAST1_TABLE.HEADBUTT_DAMAGE;
					
					setHeadDamageEffect(true);
				}
				
				SetForceCommandTable(order, table);
				
				// OnCollisionStay calls this every physics step while in contact. The invulnerable
				// time keeps one touch from counting as several hits.
				SetInvulnerableTime(DAMAGE_INVULNERABLE_TIME);
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopLarge);
			}
		}
	}
	void OnCollisionStay(Collision other) {
		base.OnCollisionStay(other);
		checkAttack(other);
	}
	/// <summary>
	/// Only records where the hit landed and always returns false. The damage reactions in this
	/// class come from checkAttack.
	/// </summary>
	protected override bool CheckAttackDamage(GameObject attacker_obj, Vector3 dmg_pos, CharacterBase attacker = null){
		if(attacker){
			damagePosition	= dmg_pos;
		}
		return false;
	}
	protected override BOSS_LAST_TABLE getCommandTblFromOrder(BOSS_LAST_ORDER order) {
		// Both punch orders share the piston sequence and both shot orders share the shot
		// sequence. Orders not handled here, such as the cannon ball, go to the base class.
		BOSS_LAST_TABLE tbl;
		switch((BOSS_LAST1_ORDER)order) {
			case BOSS_LAST1_ORDER.ATK_PUNCH:
			case BOSS_LAST1_ORDER.ATK_PUNCH_S:
				tbl = (BOSS_LAST_TABLE)BOSS_LAST1_TABLE.PISTON_READY_START;
				break;
			case BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE:
			case BOSS_LAST1_ORDER.ATK_LASER_BALL:
				tbl = (BOSS_LAST_TABLE)BOSS_LAST1_TABLE.SHOT_START;
				break;
			case BOSS_LAST1_ORDER.ATK_HEADBUTT:
				tbl = BOSS_LAST_TABLE.MAX;
				break;
			default:
				tbl = base.getCommandTblFromOrder(order);
				break;
		}
		return tbl;
	}
	private BOSS_LAST1_ORDER getCommandOrder() {
		// While the helmet is intact and exactly one hand remains, every attack is a headbutt.
		if(!isBreakHelmet){
			if(damageMode == BOSS_LAST1_MODE.M1_ONE_HAND_L || damageMode == BOSS_LAST1_MODE.M1_ONE_HAND_R){
				return BOSS_LAST1_ORDER.ATK_HEADBUTT;
			}
		}
		BOSS_LAST1_ORDER[] orderList = attackOrderTbl[(byte)damageMode];
		// A row ending in MAX has three usable entries.
		int num = (orderList[3]==BOSS_LAST1_ORDER.MAX)?3:4;
		// With no hands left, the cannon rate replaces the punch rate for index 0.
		int firstAttackRate = damageMode != BOSS_LAST1_MODE.M2_NO_HAND ? PunchAttackRate : CannonAttackRate;

		// With rate 3, successive calls give cycle values 1, 2, 3, 0, 1 and so on. The index-0
		// attack comes on every fourth call, and the others get a random nonzero index.
		if(++attackPunchCycle > firstAttackRate) {
			attackPunchCycle = 0;
		}
		int num2 = (attackPunchCycle == 0) ? 0 : getRandomInt(num - 1) + 1;
		// With no hands left, the pick just before the index-0 attack is forced to index 1, the
		// cannon ball in that row.
		if( damageMode == BOSS_LAST1_MODE.M2_NO_HAND &&
		   attackPunchCycle == firstAttackRate &&
		   num2 > 1) {
			num2 = 1;
		}
		return orderList[num2];
	}
	private void setAttackCommand() {
		BOSS_LAST_ORDER order = (BOSS_LAST_ORDER)getCommandOrder();
		BOSS_LAST1_TABLE tbl = (BOSS_LAST1_TABLE)getCommandTblFromOrder(order);
		// The side request must be set before getBossCommandTable runs, because that call reads it
		// to pick the side and set handMotionID.
		isRightMotionReq = (getRandomInt(2) == 0);
		
		SetForceCommandTable((CharacterBase.Command.ORDER)order, getBossCommandTable(tbl));
	}
	protected override void UpdateAI(PlayerControl player) {
		if(isContinueAI()){
			return;
		}
		if(SleepAI || player.CheckStatusFlag(CharacterBase.STATUS_FLAG.IGNORE_PAD)) {
			return;
		}
		// No new attack is chosen while a damage animation plays or one of this boss's own orders
		// is running.
		if(CheckAnimeAttribute(CharacterBase.ANIME_ATTRIBUTE.DAMAGING) || isCharacteristicOrder()) {
			return;
		}
		
		attackIntervalFrame -= AnimeBase.TimeDeltaFrame;
		
		// A new attack starts only when setAttackAI returns true and the pad trigger is ATTACK.
		if(setAttackAI(true)){
			if(padTrigger == PAD_BUTTON.ATTACK){
				setAttackCommand();
				return;
			}
		}
	}
	
	//---------------------------------------------------------
	public bool isTrumboGotDamage {
		// True whenever the player's HP differs from the value saved at the last attack start, in
		// either direction.
		get {
			return !(TrumboHp == GameControl.GetInstance.Player.Hp);
		}
	}
	private void attackStartBoss(bool isHeadButt) {
		ATTACK_COLLIDER handId;
		float radius = 8f;
		
		// Setting this first makes checkAttack ignore hits until attackEndBoss.
		nowAttackingBoss = true;
		
		TrumboHp = GameControl.GetInstance.Player.Hp;
		
		if(isHeadButt){
			handId = ATTACK_COLLIDER.SPECIAL;
			radius = 12f;
		}else{
			// During a punch the punching hand's body collider is turned off. ActionPistonAttack
			// turns it back on.
			modelHands[isRightMotionReq?1:0].collider.enabled = false;
			// Right punches use the EX attack collider and left ones use DEFAULT. A headbutt uses
			// SPECIAL with a wider radius, 12 against 8.
			handId = isRightMotionReq ? ATTACK_COLLIDER.EX : ATTACK_COLLIDER.DEFAULT;		
		}
				
		GameObject attackObj = attackCollider[(int)handId];
		SphereCollider collider = attackObj.collider as SphereCollider;
		if(collider){
			collider.radius = radius;
		}
		AttackStart(handId);
	}
	private void attackEndBoss() {
		nowAttackingBoss = false;
		
		AttackEnd();
	}
	//---------------------------------------------------------
	private void bounceFireShoot() {
		GameObject emitter = emitterHands[handMotionID];
		GameObject fire = Instantiate(bounceFireObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
		// The fireball is parented to the shared effect root, not the hand, so it does not follow
		// the hand after firing.
		fire.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(fire);
		
		S33_FireBallL bounce = fire.GetComponent<S33_FireBallL>();
		bounce.isNormalDir = handMotionID != 0;
		// AttackLoopCount is 5, 4, 3, 2 and 1 on the five shots, so fallX runs -20, -16, -12, -8
		// and -4.
		bounce.fallX = -4f * AttackLoopCount;

		GameObject muzzleFire = Instantiate(muzzleFireObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
		muzzleFire.transform.parent = emitter.transform;
		MainMenu.SetShadowOff(muzzleFire);
	}
	private void shootLaserBall() {
		GameObject emitter = emitterHands[handMotionID];
		// Five balls, 30 degrees apart. The left hand rotates the -X direction by 10, 40, 70, 100
		// and 130 degrees about Z. The right hand uses 50 to 170 degrees.
		float degRad = (handMotionID == 0) ? -10f : -50f;
		for(int i = 0;i < 5;i++){
			GameObject laser = Instantiate(laserBallObject, emitter.transform.position, transform.rotation) as GameObject;
			laser.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(laser);
			
			S_LaserBallBase laserBall;
			laserBall = laser.GetComponent<S_LaserBallBase>();
			laserBall.initializeVelocity = Quaternion.Euler(0f, 0f, -(degRad)) * new Vector3(-1f, 0f, 0f);
			laserBall.BulletLife = 2f;
			laserBall.NoColiTimer = 0.2f;
			laserBall.IsDisappearWhenHitChar = true;
			
			degRad -= 30f;
		}
		
		GameObject muzzleLaser = Instantiate(muzzleLaserObject, emitter.transform.position, emitter.transform.rotation) as GameObject;
		muzzleLaser.transform.parent = emitter.transform;
		MainMenu.SetShadowOff(muzzleLaser);
	}
	private void enemyShoot() {
		switch ((BOSS_LAST1_ORDER)currentCommand.order) {
			case BOSS_LAST1_ORDER.ATK_LASER_BALL:
				shootLaserBall();
				break;
			case BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE:
				bounceFireShoot();
				break;
		}
	}
	private void landingShock() {
		// Two shock waves leave from the boss's position, one toward +X and one toward -X, at
		// shockWaveSpeed.
		for(int i = 0;i < 2;i++){
			GameObject shock = Instantiate(shockWaveObject, transform.position, transform.rotation) as GameObject;
			shock.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(shock);
			
			S18_LandingShock shockWave = shock.GetComponent<S18_LandingShock>();
			shockWave.initializeVelocity = new Vector3((i == 0) ? ( 1f) : (-1f), 0f);
			shockWave.Speed = shockWaveSpeed;
		}
		
		GameObject impact = Instantiate(impactEffectObject, transform.position, Quaternion.identity) as GameObject;
		impact.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(impact);
		
		SoundControl.PlaySE("LastBoss_Punch", this);
	}
	/// <summary>
	/// Steps through three tables from the starting one: +1 is the shot loop and +2 is the shot
	/// end. The shift in getBossCommandTable keeps this order for both hands.
	/// </summary>
	protected void ActionShootAttack(int count = (int)1) {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				ClearPadBuffer();
				this.AttackLoopCount = count;
				
				attackCommandStart = currentCommand.Table;
				
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				moveToPlayer(DEFAULT_MOVE_SPEED);
				if(isAnimeEnd()) {
					this.enemyShoot();
					// The first shot fires when the start animation ends. Each later loop
					// animation that ends fires again while AttackLoopCount stays above zero after
					// decrement, so count gives that many shots.
					SetAnimeByTable(attackCommandStart + 1);
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if(isAnimeEnd()) {
					if(--AttackLoopCount > 0){
						this.enemyShoot();
						SetAnimeByTable(attackCommandStart + 1);
					}else{
						SetAnimeByTable(attackCommandStart + 2);
						// JUMP_KNOCKBACK_INIT is used here only as the final wait before going
						// back to IDLE.
						actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					}
				}
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if(isAnimeEnd()) {
					this.SetForceCommand(CharacterBase.Command.ORDER.IDLE);
				}
				break;
		}
	}
	/// <summary>
	/// count is 1 for punches and 0 for a headbutt. For punches, offsets +1 to +5 from
	/// PISTON_READY_START are ready loop, start, loop, end and up. frm is the frame of the attack
	/// animation at which the landing shock fires.
	/// </summary>
	protected void ActionPistonAttack(int count = (int)1, float frm = 40f) {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				ClearPadBuffer();
				this.AttackLoopCount = count;
				
				attackCommandStart = currentCommand.Table;
				
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				// A headbutt closes in on the player more slowly (0.03) than a punch (0.1) during
				// the ready animation.
				moveToPlayer((count == 0 ? 0.03f : 0.1f));
				if(isAnimeEnd()) {
					SetAnimeByTable(attackCommandStart + 1);
					actionStep = ACTION_STEP.WAIT;
				}
				break;
			case ACTION_STEP.WAIT:
				moveToPlayer(0.03f);
				// The strike starts when the ready loop ends or by frame 20 at the latest.
				if(isAnimeEnd() || CheckJustFrameOrGreater(frame, 20f)){
					this.attackStartBoss((count==0));
					SetAnimeByTable(attackCommandStart + 2);
					actionStep = ACTION_STEP.JUMP_CANNON_INIT;
				}
				break;
			case ACTION_STEP.JUMP_CANNON_INIT:
				if(CheckJustFrameOrGreater(frame, frm)){
					this.landingShock();
					GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeLL);
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if(isAnimeEnd()) {
					attackEndBoss();
					// A punch that changed the player's HP goes straight to the end animation and
					// skips the loop phase.
					if(count != 0 && isTrumboGotDamage){
						SetAnimeByTable(attackCommandStart + 4);
						actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					}else{
						if(--AttackLoopCount > 0){
							SetAnimeByTable(attackCommandStart + 5);
							actionStep = ACTION_STEP.JUMP_UPPER_INIT;
						}else{
							if(count == 0){
								// headButtCount starts at 3, so the third completed headbutt
								// breaks the helmet.
								if(--headButtCount <= 0){
									breakHelmet();
									SetAnimeByTable(attackCommandStart + 5);
									actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
									break;
								}
							}
							// The punching hand's collider turned off in attackStartBoss is turned
							// back on here, or in JUMP_KNOCKBACK_INIT on the other paths.
							modelHands[isRightMotionReq?1:0].collider.enabled = true;
							SetAnimeByTable(attackCommandStart + 3);
							actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
						}
					}
				}
				break;
			case ACTION_STEP.JUMP_UPPER_WAIT:
				if(isAnimeEnd()) {
					SetAnimeByTable(attackCommandStart + 4);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if(isAnimeEnd()) {
					modelHands[isRightMotionReq?1:0].collider.enabled = true;
					this.SetForceCommand(CharacterBase.Command.ORDER.IDLE);
				}
				break;
		}
	}
	//---------------------------------------------------------
	private void breakHelmet(){
		// The broken model leaves the head for the boss's parent, so it stays behind when the head
		// moves.
		breakModel.SetActive(true);
		breakModel.transform.parent = transform.parent;
		
		BreakableObject brk = breakModel.GetComponent<BreakableObject>();
		if(brk){
			brk.ActivateDestroyedModel(true);
		}
		
		Object.Destroy(helmetModel);
		// With this set, getCommandOrder stops forcing headbutts and ActionDamageHead no longer
		// breaks the helmet.
		isBreakHelmet = true;
		
		GameObject emitter = emitterEyes[0];
		GameObject breakHelmet = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Glow_Eyes_01"), emitter.transform.position, emitter.transform.rotation) as GameObject;
		breakHelmet.transform.parent = emitter.transform;
		MainMenu.SetShadowOff(breakHelmet);
		
		emitter = emitterMouth;
		breakHelmet = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Broken_Helmet"), emitter.transform.position, emitter.transform.rotation) as GameObject;
		breakHelmet.transform.parent = emitter.transform;
		MainMenu.SetShadowOff(breakHelmet);
		
		// Removes the entry at index 1 of the flash list.
		this.meshBodyList.RemoveAt(1);
		
		Vector3 pos = transform.position;
		pos.z = 0f;
		SoundControl.PlaySE("LastBoss_BreakMask", pos);
		SoundControl.PlaySE("LastBoss_Cry", this);
	}
	//---------------------------------------------------------
	private GameObject getArmObj(int id) {
		switch(id) {
			case 0:
				return breakArms[handMotionID];
			case 1:
				return breakElbows[handMotionID];
			default:
				return breakHands[handMotionID];
		}
	}
	private void setBreakArmEffect(string effectName) {
		// Effect paths are effectName plus the part name, with "_L" added for the left hand and
		// nothing for the right. The three instances fill armsDamageEffect in arm, elbow, hand
		// order.
		string[] objFileList = new string[]{"_Arm", "_Elbow", "_Hand"};
		
		for(int i = 0; i < 3; i++) {
			GameObject partsObj = getArmObj(i);
			armsDamageEffect[i] = Instantiate(Resources.Load("Prefabs/Effects/" + effectName + objFileList[i] + (handMotionID == 0 ? "_L" : string.Empty)), partsObj.transform.position, partsObj.transform.rotation) as GameObject;
			armsDamageEffect[i].transform.parent = partsObj.transform;
			MainMenu.SetShadowOff(armsDamageEffect[i]);
		}
		
		GameObject waist = emitterBody;
		GameObject extra = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Damage_Arm_" + (handMotionID == 0 ? "L" : "R")), waist.transform.position, waist.transform.rotation) as GameObject;
		extra.transform.parent = waist.transform;
		MainMenu.SetShadowOff(extra);
	}
	private void breakHand() {
		// From both hands, the hand that just broke leaves the other one. Any later break means no
		// hands remain.
		if(damageMode == 0){
			damageMode = (handMotionID==0)?BOSS_LAST1_MODE.M1_ONE_HAND_R:BOSS_LAST1_MODE.M1_ONE_HAND_L;
		}else{
			// Setting the cycle to the cannon rate makes the next getCommandOrder call wrap to 0
			// and choose index 0 of the no-hand row.
			attackPunchCycle = CannonAttackRate;
			damageMode = BOSS_LAST1_MODE.M2_NO_HAND;
		}
		
		modelArms[handMotionID].SetActive(false);
		Object.Destroy(handsEffect[handMotionID]);
		// Removes the break effects made by setBreakArmEffect in ActionBreakHand.
		for(int i = 0; i < 3; i++) {
			UnityEngine.Object.Destroy(armsDamageEffect[i]);
		}
	}
	protected void ActionDamageHand() {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				// Reacts once on the first step and then stays in WAIT.
				redFlashParts(modelArms[handMotionID]);
				PlayDamageSE(DAMAGE.L);
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				break;
		}
	}
	protected void ActionBreakHand() {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				ClearPadBuffer();
				
				redFlashParts(modelArms[handMotionID]);
				PlayDamageSE(DAMAGE.L);
				
				Vector3 pos = transform.position;
				pos.z = 0f;
				SoundControl.PlaySE("LastBoss_BreakArm", pos);
				SoundControl.PlaySE("LastBoss_Cry", this);
				
				actionStep = ACTION_STEP.WAIT;
				
				break;
			case ACTION_STEP.WAIT:
				// The break effects appear one step after the sound, and their particles are
				// stopped once at frame 50.
				setBreakArmEffect("F_A_Last_Broken");
				isBreakArmStop = false;
				
				actionStep = ACTION_STEP.END;
				break;
			case ACTION_STEP.END:
				if(!isBreakArmStop && CheckJustFrameOrGreater(frame, 50f)){
					for(int i =0;i < 3;i++){
						// Only the first child's particle system of each effect is stopped, so the
						// effect objects remain until breakHand destroys them.
						armsDamageEffect[i].transform.GetChild(0).particleSystem.Stop();
					}
					isBreakArmStop = true;
				}
				
				if(isAnimeEnd()) {
					// breakHand runs only after the break animation ends, so handMotionID still
					// names the broken hand for the state changes.
					breakHand();
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if(isAnimeEnd()) {
					SetForceCommand(CharacterBase.Command.ORDER.IDLE);
				}
				break;
		}
	}
	//---------------------------------------------------------
	protected void ActionDamageHead() {
		switch(actionStep) {
			case ACTION_STEP.INIT:
				InterruptCommand();
				
				CreateHitmark(MainMenu.PREFAB.hitMark);
				PlayDamageSE(DAMAGE.L);
				
				FlashMeshBody(WrapMode.Default);
				
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				// A head hit while the helmet is intact breaks it at frame 10 of the damage
				// animation.
				if(!isBreakHelmet){
					actionStep = ACTION_STEP.END;
				}else{
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
			case ACTION_STEP.END:
				if(CheckJustFrameOrGreater(frame, 10f)){
					breakHelmet();
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}
	//---------------------------------------------------------
	
	protected override void CommonAction(CharacterBase.Command.ORDER com){
		// Only the DEAD order is handled here. Every other order goes to the base class.
		switch(com){
			case CharacterBase.Command.ORDER.DEAD:
				actionBossDead();
				break;
			default:
				base.CommonAction(com);
				break;
		}
	}
	protected override void introDemoStart(){
		// Suffixes for the five opening effects. The list length matches openingObjectCount.
		int[] num = new int[]{1,2,3,4,7};
		for(int i = 0;i < openingObjectCount;i++){
			openingObjects[i] = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Opening_0" + num[i]), Vector3.zero, Quaternion.identity) as GameObject;
			openingObjects[i].transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(openingObjects[i]);
		}
		// The player is placed at X -130 for the intro and put back at the origin in
		// introDemoExit.
		GameControl.GetInstance.Player.transform.position = new Vector3(-130f,0f,0f);

		// The intro hand effect sits on the right hand emitter. setAppearEffect removes it at
		// frame 290.
		GameObject hand = emitterHands[1];
		handEff = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Opening_05"), hand.transform.position, hand.transform.rotation) as GameObject;
		handEff.transform.parent = hand.transform;
		MainMenu.SetShadowOff(handEff);
		
		SoundControl.ChangeBGM("for_Demo/BossLast_Intro01", "Z4_S3_Boss4_pt1_Loop");
	}
	protected override void introDemoExit(){
		// Removes everything introDemoStart created, plus the statue and the zoom effect, and
		// switches from the intro music to the fight music.
		Object.Destroy(breakStatueObject);
		for(int i = 0;i < openingObjectCount;i++){
			Object.Destroy(openingObjects[i]);
		}
		GameControl.GetInstance.Player.transform.position = Vector3.zero;

		Object.Destroy(handEff);
		Object.Destroy(zoomEff);
		
		SoundControl.ChangeBGM("Z4_S3_Boss4_pt1_Intro", "Z4_S3_Boss4_pt1_Loop");
		
	}

	/// <summary>
	/// Runs each update of the appear order. Each flag makes its effect fire only once, on the
	/// first update at or past its frame: 290 for removing the hand effect and 700 for the zoom
	/// effect.
	/// </summary>
	private void setAppearEffect(){
		if(!isAppearZoomEffectEnd && CheckJustFrameOrGreater(frame, 700f)){
			GameCameraControl cam = GameSystem.cameraControl;
			zoomEff = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Opening_06"), cam.transform.position, cam.transform.rotation) as GameObject;
			// The zoom effect is parented to the game camera so it follows the camera.
			zoomEff.transform.parent = cam.transform;
			MainMenu.SetShadowOff(zoomEff);
			isAppearZoomEffectEnd = true;
		}
		
		if(!isAppearHandEffectEnd && CheckJustFrameOrGreater(frame, 290f)){
			Object.Destroy(handEff);
			isAppearHandEffectEnd = true;
		}
		
	}
	
	protected override void CharacteristicAction(CharacterBase.Command.ORDER com) {
		// The base class handles the order first, then this boss's own orders go to their
		// routines.
		base.CharacteristicAction(com);
		switch((BOSS_LAST1_ORDER)com) {
			case BOSS_LAST1_ORDER.ATK_PUNCH:
			case BOSS_LAST1_ORDER.ATK_PUNCH_S:
				// One punch with the landing shock at frame 40. The headbutt below uses count 0
				// and frame 60.
				ActionPistonAttack((int)1, 40f);
				break;
			case BOSS_LAST1_ORDER.ATK_HEADBUTT:
				ActionPistonAttack((int)0, 60f);
				break;
			case BOSS_LAST1_ORDER.ATK_BOUNCE_FIRE:
				// Bounce fire shoots five times. Laser ball fires one volley of five balls.
				ActionShootAttack((int)5);
				break;
			case BOSS_LAST1_ORDER.ATK_LASER_BALL:
				ActionShootAttack();
				break;
			case BOSS_LAST1_ORDER.DAMAGE_HAND:
				ActionDamageHand();
				break;
			case BOSS_LAST1_ORDER.BREAK_HAND:
				ActionBreakHand();
				break;
			case BOSS_LAST1_ORDER.DAMAGE_HEAD:
				ActionDamageHead();
				break;
			case (BOSS_LAST1_ORDER)BOSS_ORDER.APPEAR:
				setAppearEffect();
				break;
		}
	}
	
}
