/*
 * Shared base for the game's characters, the player character TRUMBO and the enemies alike. It
 * turns pad input or stored values into commands, commands into animation tables, and runs ground,
 * jump, fall, rebound and damage handling on top of a Rigidbody. Each frame, PadControlBefore
 * reads the lever, the lever and squat checks fill requestCommand, and SetCommand copies that
 * request into currentCommand and picks a clip through CommandTable. forceCommand carries
 * overriding orders from damage, knockback, falls and other callers, under a priority rule.
 * Contacts that OnCollisionEnter and OnCollisionStay gather into collisionList are turned by
 * PositionControl into STATUS_FLAG requests (ground, rebound, roll-through) and resolved in the
 * same call. Shared state lives in statusFlag, actionStep and hitChecker, the last raycast hit,
 * which many checks read right after the raycast that filled it.
 */
using UnityEngine;
using System.Collections.Generic;

#region CharacterBase
public partial class CharacterBase : AnimeBase {
	/// <summary>
	/// Raised only at the end of SetDamage, only for TRUMBO and only when a hit was actually taken;
	/// it receives the damage attribute and power.
	/// </summary>
	public event DamageEventHandler damageEventHandler;
	/// <summary>
	/// Raised through characterDeadEvent, which Suicide calls just before destroying the game
	/// object, so handlers still get a live object.
	/// </summary>
	public event CharacterDeadEventHandler characterDeadEventHandle;

	#region const parameters
	// 飛べるばねの回数
	const int SPRING_MAX = 2;
	// 走る状態を持続させるレバー量
	protected const float LEVER_FOR_RUN = 1.0f;

	// 走る最低持続時間
	const float runMinTime = 0.15f;

	// デフォルトの移動速度
	protected const float DEFAULT_MOVE_SPEED = 0.05f;


	// スタンドアップ時の無敵時間
	const float STANDUP_INVULNERABLE_TIME = 0.03f;

	// ダッシュのスピード
	protected const float DASH_VELOCITY_X = 25.0f;
	// ダッシュ以外で歩きから走りに切り替わる速度
	public const float FALL_VELOCITY_X = 8.0f;
	/// <summary>
	/// Downward y speed that SetFallCommand gives when a fall starts while already jumping; other
	/// falls start at y 0 or keep the current y.
	/// </summary>
	const float FALL_VELOCITY_Y = -6.0f;
	
	// 足場レイのオフセットX
	const float LEG_OFFSET = 0.35f;
	// 足場レイの延長長さ
	const float DEFAULT_ADDITIONAL_RAY_LENGTH = 0.8f;
	/// <summary>
	/// Edge rays in CheckFrontEdgeOn and CheckBackEdgeOn start this far above the origin and run
	/// 0.6 + 0.1 long, so they find ground at most 0.1 below the feet.
	/// </summary>
	const float EDGE_UPPER_RAY_LENGTH = 0.6f;
	const float EDGE_LOWER_RAY_LENGTH = 0.1f;

	// 回転補間率
	const float ROTATION_SLERP_RATE = 0.3f;
	// 空中ジャンプ時の回転補間率
	const float JUMP_ROTATION_SLERP_RATE = 0.1f;

	// xをわずかに正面向きにする。
	const float SLIGHT_FORWARD_X = 0.1f;
	// レバーのオンになる値
	const float LEVER_ON_RANGE = 0.5f;
	// ホイールに乗ってボールはねする最小の速度
	const float MIN_VELOCITY = 4.0f;
	
	// デフォルトの補間フレーム数
	const float DEFAULT_FADE_ANIMATION_TIME = 0.16666667f; //(1/60) * 10

	// 衝突対策オフセットの割合
	const float AVOID_COLLISION_OFFSET = 0.05f;
	// 壁反発時の割合（連続）
	const float CONTINUOUS_REBOUND_COE = 0.6f;
	// 壁反発時の割合
	const float REBOUND_COE = 0.4f;
	#endregion const parameters

	#region member variables
	// オプションオーディオソース
	protected AudioSourcePro extraAudioSource;
	// オリジナルの物理サイズ
	CapsuleColliderData originalCollider;
	// しゃがみ物理サイズ
	protected CapsuleColliderData squatCollider;
	/// <summary>
	/// Overriding order. SetForceCommand and SetForceCommandTable write it under
	/// CheckForceCommand's priority rule, and while it holds anything but DUMMY, PadControlBefore
	/// returns false so no pad request is built.
	/// </summary>
	protected Command forceCommand = new Command();
	/// <summary>
	/// Order built from input: PadControlBefore clears it, the lever and squat checks fill it, and
	/// SetCommand copies it into currentCommand.
	/// </summary>
	protected Command requestCommand = new Command();
	// 今行なっているコマンド情報
	protected Command currentCommand = new Command();
	
	// 速度要求
	protected Vector3 requestVelocity;
	// ダメージ位置
	protected Vector3 damagePosition;
	// 仮想速度
	protected Vector3 virtualVelocity;
	// ひとつ前の位置
	protected Vector3 oldOldPosition;
	// ひとつ前の位置
	protected Vector3 oldPosition;


	// 当たり判定オフセット
	protected Vector3 collisionOffset;
	// オリジナルの当たり判定オフセット
	protected Vector3 originalCollisionOffset;
	// 床への接触点
	Vector3 hittingPoint;
	// 床への法線
	Vector3 hittingNormal;
	// 抗力で移動した値
	Vector3 runningVelocity;

	// 仮想速度適用オブジェクト
	protected GameObject virtualObject;
	// 追加コマンドシフト
	ShiftClass requestShift;
	// アクションターゲット
	protected GameObject actionTarget;
	// オプショナルアニメオブジェクト
	protected AnimeBase optionalAnime;
	// バラバラにする対象メッシュ
	protected List<SkinnedMeshRenderer> meshBodyList = new List<SkinnedMeshRenderer>();
	// 当たり判定
	protected Collider currentCollider;
	// 独自のゲンダイホール
	protected GameObject terrainObject;
	// 体力最大値調整用
	[SerializeField]
	int adjustHpMax; 
	// キャラクタロールスルーフラグ
	[SerializeField]
	bool throughCharaRolling;
	// キャラクタバトスアタックスルーフラグ
	[SerializeField]
	bool throughCharaButtstomp;
	// 反転時スケールを反転しないフラグ
	[SerializeField]
	bool noTurnScaleMinus1;

	#region enum
	
	/// <summary>
	/// Bit set of STATUS_FLAG. It is written only through the SetStatusFlag methods and the reset
	/// in InitializeCharacterBase, so the REQUEST_ON_GROUND guard in SetStatusFlagOn and
	/// SetStatusFlagOnAndOff covers every set.
	/// </summary>
	protected STATUS_FLAG statusFlag;
	protected ANIME_ATTRIBUTE animeAttribute;
	/// <summary>
	/// GUARD_TYPE bits read by CheckGuardAttack; any nonzero value also makes OnCollisionStay use a
	/// different layer mask and check stay contacts for damage.
	/// </summary>
	protected GUARD_TYPE guardType;
	
	protected PAD_BUTTON padStatus;
	/// <summary>
	/// Buttons pressed down this frame, as against padStatus, which holds the buttons held; with
	/// IGNORE_PAD both are handed out once from what is stored and then reset to DUMMY.
	/// </summary>
	protected PAD_BUTTON padTrigger;
	#endregion enum
	
	#region float
	protected float hitGroundY;
	protected float leverX;
	protected float leverY;
	/// <summary>
	/// Seconds of invulnerability left. FrameControl counts it down through
	/// GameControl.CheckWaitTime, and isDamageAcceptable refuses hits while it is above zero.
	/// </summary>
	protected float invulnerableTime; 
	/// <summary>
	/// Frame, at 60 frames per second of clip time, from which FrameControl raises
	/// ANIME_FLAG.CHANGEABLE; float.MaxValue means it is never reached.
	/// </summary>
	protected float changeableFrame;
	/// <summary>
	/// Attack window in the same frame units: ActionAttack switches the collider on at
	/// collisionBeginFrame and off after collisionEndFrame. SetAnimeParameter first places the
	/// begin past the clip's end.
	/// </summary>
	protected float collisionBeginFrame;
	protected float collisionEndFrame;
	protected float runningTime = 0.0f;
	/// <summary>
	/// Seconds since the current jump or rebound began, advanced by JumpControl. A negative value
	/// from ForbitJumpControl stops air steering until SetJumpBegin, SetKnockBack or
	/// SetRejumpCommand sets it back to 0.
	/// </summary>
	protected float jumpTime;
	protected float actionTime;
	float jumpBeginPositionY;
	protected float jumpTopPositionY;
	protected float waitTimer;
	protected float moveDistanceX;
	protected float squatMoveDistanceX;
	protected float slideDistanceX;
	protected float fadeTimer;
	
	/// <summary>
	/// Hit points as a byte, 0 to 255; isDead is simply hp == 0, and SetDamage clamps lethal hits
	/// to exactly 0.
	/// </summary>
	protected byte hp;
	protected byte hpMax;
	#endregion float

	#region enum
	/// <summary>
	/// Table queued to start when the current clip ends; FrameControl plays it and then resets this
	/// to DUMMY.
	/// </summary>
	protected Command.TABLE nextTable;
	protected DIR4  lever4Direction;
	protected DIR8  lever8Direction;
	
	protected ACTION_STEP actionStep;
	protected CHARACTER_ID characterId;
	protected DAMAGE attackPower;
	protected BODY_DIR downDirection;
	protected BODY_DIR bodyDirection;
	/// <summary>
	/// Rebounds since the last jump start or tire bounce. RejumpEnd counts up, SetJumpBegin and
	/// tire rebounds reset it, and an ended knockback sets SPRING_MAX + 1 (3).
	/// </summary>
	protected byte reboundCount;
	protected ATTACK_COLLIDER currentAttackCollider;
	protected ATTACK_TYPE attackType;
	protected ATTACK_TYPE damageType;
	#endregion enum

	/// <summary>
	/// Set by SetBodyTurn and applied at the start of the next PadControlBefore, before that call
	/// reads the lever.
	/// </summary>
	bool requestTurn;
	bool isCollisionSizeChanged;
	/// <summary>
	/// Set by ActionRun after walking into an obstacle. CheckLeverCommand then ignores forward
	/// input until PadControlBefore sees the lever leave FRONT; stopWalkingBack does the same for
	/// backward input.
	/// </summary>
	bool stopWalking;
	bool stopWalkingBack;
	protected bool isFlyingEnemy;
	protected bool isDashEnemy;
	protected bool isBigLegEnemy;
	protected bool isUpperWeakEnemy;
	protected bool isSentryTypeEnemy;
	protected string damagePrefabName;
	protected string deadPrefabName;
	protected string squashPrefabName;

	/// <summary>
	/// Contacts gathered by CheckCollision in the physics callbacks, one entry per object instance;
	/// PositionControl consumes the list and clears it.
	/// </summary>
	protected List<CollisionData> collisionList = new List<CollisionData>();
	/// <summary>
	/// Springs touched in the current rebound. CheckCollisionList fills slots 0 and 1,
	/// SetReboundTire reads slot 0 and RejumpEnd clears both.
	/// </summary>
	private SpringObjectBase[] reboundTarget = new SpringObjectBase[SPRING_MAX];
	#endregion member variables
	
	// 重力倍率
	static protected float gravityRate = 1.0f;

	#region component object
	/// <summary>
	/// Per ATTACK_COLLIDER slot: the joint each attack collider follows. SetAttackCollider clears
	/// all of them; they can be set through AttackJoint.
	/// </summary>
	protected GameObject[] attackJoint = new GameObject[(int)ATTACK_COLLIDER.MAX];
	protected GameObject[] attackCollider = new GameObject[(int)ATTACK_COLLIDER.MAX];
	#endregion component object

	[SerializeField]
	float jumpLeverCoefficient = 10.0f;
	[SerializeField]
	protected float rollJumpLeverCoefficient = 20.0f;
	[SerializeField]
	protected float jumpCoefficientYMin = 12.0f;
	[SerializeField]
	protected float jumpCoefficientYAccel = 0.9f;
	[SerializeField]
	protected float DOWN_VELOCITY_X = 20.0f;
	[SerializeField]
	protected float DOWN_VELOCITY_Y = 8.0f;
	[SerializeField]
	protected float DOWN_VELOCITY_Z = 20.0f;
	[SerializeField]
	protected float DAMAGE_INVULNERABLE_TIME = 0.9f;
	/// <summary>
	/// Layer mask for the obstacle rays of CheckObstacleHit.
	/// </summary>
	protected int obstackleMask = 67840;
	/// <summary>
	/// Sound names indexed by SE_TABLE value. An empty entry makes PlaySE silent, so with this
	/// table only SE_DAMAGE and SE_DEAD make a sound unless the table is replaced.
	/// </summary>
	protected string[] enemySeNameTable = new string[]{string.Empty,string.Empty,"Hit_L","Dead_Troop",string.Empty,string.Empty};

	/// <summary>
	/// Sets _MainTex on every material of every mesh that Awake gathered into meshBodyList; with an
	/// empty list nothing happens.
	/// </summary>
	public override void ChangeMainTexture(Texture tex) {
		for(int i=0;i<meshBodyList.Count;i++) {
			for(int j=0;j<meshBodyList[i].materials.Length;j++) {
				meshBodyList[i].materials[j].SetTexture("_MainTex",tex);
			}
		}
	}

	#region property

	public GUARD_TYPE GuardType {
		get{ return guardType;}
	}
	/// <summary>
	/// Returns the y offset taken from the collider at setup, which squatting leaves alone, unlike
	/// collisionOffset.
	/// </summary>
	public float GetCollisionOffsetY() {
		return(originalCollisionOffset.y);
	}
	public Vector3 VirtualVelocity {
		get{return(virtualVelocity);}
	}
	public Vector3 OldOldPosition {
		get{ return(oldOldPosition);}
	}
	public AudioSourcePro ExtraAudioSource {
		get{ return(extraAudioSource);}
	}
	protected bool isEeeeTrooper;
	/// <summary>
	/// When true, SetDamage ignores the direction passed in, sets the knockdown direction from
	/// which side the hitting object is on, and forces a down.
	/// </summary>
	public bool IsEeeeTrooper {
		get{ return(isEeeeTrooper);}
		set{isEeeeTrooper = value;}
	}
	public Vector3 CollisionOffset {
		get{ return(collisionOffset);}
	}
	/// <summary>
	/// When true, SetCharacterAnime, SetAnimeSpeed and the loop rewind in FrameControl no longer
	/// pass their calls on to optionalAnime; a command flagged SET_OPTIONAL_ANIME_OFF sets it back
	/// to false.
	/// </summary>
	bool noOptionalAnime;
	public bool NoOptionalAnime {
		get{ return(noOptionalAnime);}
		set{ noOptionalAnime = value;}
	}
	/// <summary>
	/// When true, PositionControl skips ground and jump handling and only records oldPosition.
	/// ClearAir, SetFallCommand and a contact request in CheckCollisionList (unless NOT_FALL) set
	/// it back to false.
	/// </summary>
	protected bool zeroVelocity;
	public bool ZeroVelocity {
		get{ return(zeroVelocity);}
		set{ zeroVelocity = value;}
	}

	/// <summary>
	/// 重力割合
	/// </summary>
	public static float GravityRate {
		// gravityRate is static, so one value serves all characters. SetVelocity scales y by it,
		// and the minimum bounce speeds in SetRejumpCommand and SetReboundByEdge scale with it.
		get{ return(gravityRate); }
		set{ gravityRate = value; }
	}

	/// <summary>
	/// 独自重力ホール取得
	/// </summary>
	/// <value>The terrain object.</value>
	public GameObject TerrainObject {
		get{ return(terrainObject);}
		set{ terrainObject = value;}
	}

	/// <summary>
	/// 攻撃種別取得
	/// </summary>
	/// <value>The type of the attack.</value>
	public ATTACK_TYPE AttackType{
		get{ return(attackType);}
	}

	/// <summary>
	/// 走行速度
	/// </summary>
	/// <value>The running velocity.</value>
	public Vector3 RunningVelocity {
		get{ return(runningVelocity);}
	}

	/// <summary>
	/// ジョイント取得
	/// </summary>
	/// <value>The attack joint.</value>
	public GameObject[] AttackJoint {
		// The setter replaces the whole array; UpdateAttackCollision indexes it by
		// currentAttackCollider, so a new array needs ATTACK_COLLIDER.MAX entries.
		get { return(attackJoint);}
		set { attackJoint = value;}
	}

	/// <summary>
	/// リバウンドできる回数カウント
	/// </summary>
	public byte ReboundCount {
		get{ return (reboundCount); }
	}

	/// <summary>
	/// ダメージを受ける対象メッシュ情報
	/// </summary>
	/// <value>The mesh body list.</value>
	public List<SkinnedMeshRenderer> MeshBodyList {
		get{ return(meshBodyList);}
		set{ meshBodyList = value;}
	}

	/// <summary>
	/// HP取得
	/// </summary>
	public byte Hp {
		get{return(hp);}
	}

	/// <summary>
	/// HP最大取得
	/// </summary>
	public byte HpMax {
		get{return(hpMax);}
	}

	/// <summary>
	/// 現在のコマンド取得
	/// </summary>
	/// <value>The current command.</value>
	public CharacterBase.Command CurrentCommand {
		get{return(currentCommand);}
	}

	/// <summary>
	/// 強制コマンド取得
	/// </summary>
	/// <value>The force command.</value>
	public Command ForceCommand {
		get{return(forceCommand);}
	}

	/// <summary>
	/// 要求コマンド取得
	/// </summary>
	/// <value>The request command.</value>
	public Command RequestCommand {
		get{return(requestCommand);}
	}

	/// <summary>
	/// アクションターゲット
	/// </summary>
	/// <value>The action target.</value>
	public GameObject ActionTarget {
		get{ return(actionTarget);}
		set{ actionTarget = value;}
	}

	/// <summary>
	/// アクションステップ
	/// </summary>
	/// <value>The action step.</value>
	public ACTION_STEP ActionStep {
		get{ return(actionStep);}
		set{ actionStep = value;}
	}

	/// <summary>
	/// 追加差し替えアニメオブジェクト
	/// </summary>
	/// <value>The optional object.</value>
	public AnimeBase OptionalObject {
		get{ return(optionalAnime);}
		set{ optionalAnime = value;}
	}

	/// <summary>
	/// 攻撃力
	/// </summary>
	/// <value>The attack power.</value>
	public DAMAGE AttackPower {
		get{ return(attackPower);}
	}

	/// <summary>
	/// 対象の向き
	/// </summary>
	/// <value>The body direction.</value>
	public BODY_DIR BodyDirection {
		get{ return(bodyDirection);}
	}

	/// <summary>
	/// パッドステータス
	/// </summary>
	/// <value>The pad status.</value>
	public PAD_BUTTON PadStatus {
		get{ return(padStatus);}
	}

	/// <summary>
	/// パッドのトリガ取得
	/// </summary>
	/// <value>The pad trigger.</value>
	public PAD_BUTTON PadTrigger {
		get{ return(padTrigger);}
	}

	/// <summary>
	/// ４方向レバーステータス
	/// </summary>
	/// <value>The lever direction.</value>
	public DIR4 Lever4Direction {
		get{ return(lever4Direction);}
	}
	/// <summary>
	/// ８方向レバーステータス
	/// </summary>
	/// <value>The lever8 direction.</value>
	public DIR8 Lever8Direction {
		get{ return(lever8Direction);}
	}

	/// <summary>
	/// 現況の方向
	/// </summary>
	/// <value>The down direction.</value>
	public BODY_DIR DownDirection {
		get{ return(downDirection);}
		set{ downDirection = value;}
	}

	/// <summary>
	/// 速度要求
	/// </summary>
	/// <value>The request velocity.</value>
	public Vector3 RequestVelocity {
		get{ return(requestVelocity);}
		set{ requestVelocity = value;}
	}

	/// <summary>
	/// 現コリジョン取得
	/// </summary>
	/// <value>The current collider.</value>
	public Collider CurrentCollider {
		get{ return(currentCollider);}
	}

	/// <summary>
	/// waitタイマー
	/// </summary>
	/// <value>The wait timer.</value>
	public float WaitTimer {
		get{return(waitTimer);}
		set{ waitTimer = value;}
	}

	/// <summary>
	/// ジャンプ開始位置
	/// </summary>
	/// <value>The jump begin position.</value>
	public float JumpBeginPositionY {
		get{ return(jumpBeginPositionY);}
	}
	#endregion property

	/// <summary>
	/// HPを設定する
	/// </summary>
	/// <param name="v">V.</param>
	public void SetHpMax(int v) {
		// A nonzero adjustHpMax from the inspector overrides v, and hp is refilled to the new
		// maximum. The byte cast keeps only the low 8 bits, so 300 becomes 44.
		hp = hpMax = (byte)((adjustHpMax == 0)?v:adjustHpMax);
	}

	/// <summary>
	/// 床Y座標
	/// </summary>
	/// <value>The ground Y.</value>
	public float HitGroundY {
		get{ return(hitGroundY);}
		set{ hitGroundY = value;}
	}
	/// <summary>
	/// レバーX値
	/// </summary>
	/// <value>The lever x.</value>
	public float LeverX {
		get {return(leverX);}
		set {leverX = value;}
	}
	/// <summary>
	/// レバーY値
	/// </summary>
	/// <value>The lever y.</value>
	public float LeverY {
		get {return(leverY);}
		set {leverY = value;}
	}
	#region 内部判定
	#region check attribute
	public bool isDead() { return (hp == 0); }
	public bool isDown() { return CheckAnimeAttribute(ANIME_ATTRIBUTE.DOWN); }
	/// <summary>
	/// The two-argument CheckStatusFlag masks with the first set and compares with the second: DASH
	/// must be on and AIR off, so a dash jump is not counted.
	/// </summary>
	public bool isDash() { return (CheckStatusFlag (STATUS_FLAG.DASH|STATUS_FLAG.AIR,STATUS_FLAG.DASH)); }
	public bool isSlide() { return (CheckStatusFlag (STATUS_FLAG.SLIDE)); }
	public bool isDashOrSlide() { return (CheckStatusFlag (STATUS_FLAG.DASH|STATUS_FLAG.SLIDE)); }
	public bool isDashOrDashJump() { return (CheckStatusFlag (STATUS_FLAG.DASH)); }
	/// <summary>
	/// Both DASH and AIR must be on.
	/// </summary>
	public bool isDashJump() { return (CheckStatusFlag (STATUS_FLAG.DASH|STATUS_FLAG.AIR,STATUS_FLAG.DASH|STATUS_FLAG.AIR)); }
	public bool isUpperCut() { return (CheckStatusFlag (STATUS_FLAG.UPPERCUT)); }
	
	public bool isInTheAir() { return (CheckStatusFlag (STATUS_FLAG.AIR)); }
	
	/// <summary>
	/// Needs a rigidbody; true only while AIR is set and the y velocity is negative.
	/// </summary>
	bool isInTheAirDescending() { return (isInTheAir() && this.rigidbody && (0 > this.rigidbody.velocity.y)); }
	public bool isJumping() {return((currentCommand.order == Command.ORDER.JUMP));}
	
	/// <summary>
	/// Step values 0 to 8 are the jump setup steps up to JUMP_AIR_UP_START. SetStatusFlagOn uses
	/// this span to refuse ground requests.
	/// </summary>
	public bool isJumpBeginning() { return(isJumping() && !((byte)ActionStep > 8)); }
	/// <summary>
	/// Steps 8, 9 and 10 are JUMP_AIR_UP_START, JUMP_AIR_UP_LOOP and JUMP_AIR_TOP_LOOP. The order
	/// is not checked here, so isJumpAscending pairs it with isJumping.
	/// </summary>
	bool isAscending() { return( 8 == (byte)actionStep || 9 == (byte)actionStep || 10 == (byte)actionStep); }
	public bool isJumpAscending() { return(isJumping() && isAscending()); }
	/// <summary>
	/// True from step 11, JUMP_AIR_DOWN_START, onward, which also takes in the air attack,
	/// buttstomp and JUMP_END steps.
	/// </summary>
	public bool isJumpDescending() { return(isJumping() && !(11 > (byte)actionStep)); }
	// attack
	public bool isAttacking() { return(CheckStatusFlag(STATUS_FLAG.ROLL|STATUS_FLAG.DIVE|STATUS_FLAG.ATTACKING|STATUS_FLAG.DASH|STATUS_FLAG.SLIDE)); }
	/// <summary>
	/// Needs one of the isAttacking flags as well as attackType BUTTSTOMP. AttackEnd resets
	/// attackType, so this turns false once the attack ends.
	/// </summary>
	public bool isButtStomp() { return(isAttacking() && ATTACK_TYPE.BUTTSTOMP == attackType); }
	public bool isButtStompAttack() { return(isButtStomp()); }
	public bool isButtStompWave(GameObject attacker_obj) { return(isButtStomp() && isCurrentAttackCollider(attacker_obj)); }
	/// <summary>
	/// True when the touching object carries PlayerControl. When this character is TRUMBO, it is
	/// also true when the object is TRUMBO's own current attack collider during an UPPERCUT.
	/// </summary>
	public bool isTrumboBodyCollider(GameObject attacker_obj) {
		bool is_pl = ((attacker_obj.GetComponent(typeof(PlayerControl))as PlayerControl) != null);
		bool is_dash_pl = false;
		if(!is_pl && isTrumbo()) {
			is_dash_pl = (isCurrentAttackCollider(attacker_obj) && ATTACK_TYPE.UPPERCUT == attackType);
		}
		return(is_pl || is_dash_pl);
	}

	/// <summary>
	/// Refused when dead, invulnerable or in CANNON state, or while the animation is marked DAMAGE,
	/// DOWN, GUARD or DODGE. SetDamage lets DEATH through regardless of this check.
	/// </summary>
	public bool isDamageAcceptable() {
		if (isDead() || 0 < invulnerableTime || CheckStatusFlag (STATUS_FLAG.CANNON)) {
			return(false);
		}
		const ANIME_ATTRIBUTE notDamageAcceptable = ANIME_ATTRIBUTE.DAMAGE|ANIME_ATTRIBUTE.DOWN|ANIME_ATTRIBUTE.GUARD|ANIME_ATTRIBUTE.DODGE;
		return(!CheckAnimeAttribute(notDamageAcceptable));
	}
	public bool isTrumbo() {return(characterId == CHARACTER_ID.TRUMBO);}
	
	/// <summary>
	/// TRUMBO and HOLY_SIDE share value 0, so only id 0 is on the holy side, and isMySide splits id
	/// 0 from every other id.
	/// </summary>
	public bool isHolySide() {return((byte)characterId <= (byte)CHARACTER_ID.HOLY_SIDE);}
	public bool isMySide(CharacterBase cb) {
		if(isHolySide()) return(cb.isHolySide());
		return(!cb.isHolySide());
	}
	/// <summary>
	/// Rests on the enum order: every id from P01_BOSSZ1 onward counts as a boss.
	/// </summary>
	public bool isBoss() { return((byte)characterId >= (byte)CHARACTER_ID.P01_BOSSZ1); }
	public bool isGuarding() { return(CheckAnimeAttribute(ANIME_ATTRIBUTE.GUARD)); }
	public bool isNormalBodyDirection(){ return(bodyDirection == BODY_DIR.NORMAL);}
	public bool isOppositeBodyDirection(){ return(bodyDirection == BODY_DIR.OPPOSITE);}
	public bool isTurning() { return(currentCommand.order == Command.ORDER.TURN || currentCommand.Table == Command.TABLE.TURN_START); }
	public bool isRunning() { return(currentCommand.order == Command.ORDER.RUN); }
	public bool isLeft(GameObject obj){return((obj.transform.position.x - transform.position.x) < 0);}
	public bool isLeft(CharacterBase cb){return((cb.transform.position.x - transform.position.x) < 0);}
	/// <summary>
	/// d is own x minus the object's x. Facing NORMAL (right), the object must not be to the left
	/// (d &gt; 0); facing OPPOSITE, it must not be to the right. Equal x, d = 0, counts as in front
	/// either way.
	/// </summary>
	public bool isFront(GameObject obj){
		float d = transform.position.x - obj.transform.position.x;
		if(isNormalBodyDirection()) {
			if(0 < d) return(false);
		}
		else {
			if(0 > d) return(false);
		}
		return(true);
	}
	/// <summary>
	/// True when cb is higher than 1.9 collision-offset heights above this origin; e.g. offset.y 1
	/// at y 0 needs cb above 1.9.
	/// </summary>
	public bool isUpper(CharacterBase cb){
		return(transform.position.y + (collisionOffset.y * 1.9f) < cb.transform.position.y);
	}
	bool isHpFull() { return (hp == hpMax); }
	public bool isStun() { return(CheckStatusFlag (STATUS_FLAG.STUN)); }
	public bool isRolling() { return(CheckStatusFlag (STATUS_FLAG.ROLL|STATUS_FLAG.DIVE)); }
	public bool isRollOrUppercut() { return(CheckStatusFlag (STATUS_FLAG.ROLL|STATUS_FLAG.DIVE|STATUS_FLAG.UPPERCUT)); }
	public bool isDive() {return CheckStatusFlag(STATUS_FLAG.DIVE); }
	public bool isSquating() { return (CheckStatusFlag(STATUS_FLAG.SQUAT)); }
	public bool isRejump() { return (0 < this.reboundCount); }
	#region on object
	
	/// <summary>
	/// Decides whether a contact can be stood on. Layer 8 always can. On layers 11, 13 and 16, a
	/// character can be stood on unless its current collider is a capsule or it lets the current
	/// buttstomp, uppercut or roll pass; other objects there go through CheckThrough. Every other
	/// layer cannot.
	/// </summary>
	public bool canGetOn(Collider other) {
		bool is_on_ground = false;
		switch(other.gameObject.layer) {
		case 8:	// Floor
			is_on_ground = true;
			break;
		case 11:
		case 13:
		case 16:
			CharacterBase cb = GetCharacterBase(other.gameObject);
			if(cb) {
				if(cb.currentCollider as CapsuleCollider) {
					is_on_ground = false;	// 起き上がり
				}
				else {
					is_on_ground = !(((isButtStomp() || isUpperCut()) && cb.throughCharaButtstomp) || 
					                 (isRolling() && cb.throughCharaRolling));
				}
			}
			else {
				is_on_ground = CheckThrough(other.gameObject.GetComponent<GfMonoBehaviour>());
			}
			break;
		}
		return(is_on_ground);
	}

	/// <summary>
	/// Returns true (solid) for objects without a GfMonoBehaviour, for plain ones and for EventBase
	/// objects whose collider is not a trigger. A CollideObjectBase is solid only if it neither
	/// passes the current buttstomp, uppercut or roll nor can rebound.
	/// </summary>
	bool CheckThrough(GfMonoBehaviour mb) {
		bool is_through = false;
		if(mb) {
			CollideObjectBase cbo = mb as CollideObjectBase;
			if(cbo) {
				is_through = !(((isButtStomp() || isUpperCut()) && cbo.throughButtStomp) || (isRolling() && cbo.throughRolling) || cbo.canRebound());
			}
			else {
				EventBase eb = mb as EventBase;
				if(eb) {
					if(!eb.collider.isTrigger) {
						is_through = true;
					}
				}
				else {
					is_through = true;
				}
			}
		}
		else {
			is_through = true;
		}
		return(is_through);
	}

	public bool isOnGround() { return(CheckStatusFlag (STATUS_FLAG.GROUND)); }
	/// <summary>
	/// Range tests lean on DIR8's order: FRONT_UP, UP and BACK_UP are 1 to 3, and BACK_DOWN, DOWN
	/// and FRONT_DOWN are 5 to 7.
	/// </summary>
	public bool isLever8DirectionUp() {return(DIR8.FRONT_UP <= lever8Direction && lever8Direction <= DIR8.BACK_UP);}
	public bool isLever8DirectionDown() {return(DIR8.BACK_DOWN <= lever8Direction && lever8Direction <= DIR8.FRONT_DOWN);}
	#endregion on object
	#endregion check attribute

	#region ステータスフラグ操作
	/// <summary>
	/// 回転角度取得
	/// </summary>
	/// <returns>The rotationY.</returns>
	float GetRotationY() {
		// Y angle for the facing: 0 for NORMAL, 180 for OPPOSITE.
		return((isNormalBodyDirection()?0:180));
	}
	/// <summary>
	/// Squared distance in the x-y plane; z is ignored. For offsets 3 and 4, this gives 25 and
	/// GetDistance gives 5.
	/// </summary>
	public float GetDistance2(GameObject obj) {
		float dx = transform.position.x - obj.transform.position.x;
		float dy = transform.position.y - obj.transform.position.y;
		return(dx * dx + dy * dy);
	}
	public float GetDistance(GameObject obj) {
		return(Mathf.Sqrt(GetDistance2(obj)));
	}
	
	/// <summary>
	/// ステータスフラグのon/off
	/// </summary>
	/// <returns><c>true</c>, if status flag was checked, <c>false</c> otherwise.</returns>
	/// <param name="val">Value.</param>
	public bool CheckStatusFlag(STATUS_FLAG val) { return ((statusFlag & val)) != 0; }
	/// <summary>
	/// Masked equality: CheckStatusFlag(A|B, A) is true when A is set and B is clear.
	/// </summary>
	public bool CheckStatusFlag(STATUS_FLAG val,STATUS_FLAG chk) { return ((statusFlag & val) == chk) ; }
	/// <summary>
	/// While isJumpBeginning is true, any call that includes REQUEST_ON_GROUND is dropped whole,
	/// including the other bits passed with it.
	/// </summary>
	public void SetStatusFlagOn(STATUS_FLAG val) {
		if(((STATUS_FLAG.REQUEST_ON_GROUND & val) != 0) && isJumpBeginning()) {
			return;	// ジャンプ開始時は要求地面を受け付けない
		}
		statusFlag |= val; 
	}
	public void SetStatusFlagOff(STATUS_FLAG val) { statusFlag &= ~val; }
	/// <summary>
	/// Clears off first, then adds on, unless REQUEST_ON_GROUND is still set after the clear while
	/// a jump is beginning. Putting REQUEST_ON_GROUND in off therefore guarantees that on is
	/// applied, as SetJumpBegin and RejumpEnd do.
	/// </summary>
	public void SetStatusFlagOnAndOff(STATUS_FLAG on,STATUS_FLAG off) { 
		STATUS_FLAG t = statusFlag & ~off;
		if(((STATUS_FLAG.REQUEST_ON_GROUND & t) == 0) || (!isJumpBeginning())) {
			t |= on;
		}
		statusFlag = t; 
	}
	#endregion ステータスフラグ操作

	#region アニメ属性操作
	/// <summary>
	/// アニメ属性のon/off
	/// </summary>
	/// <returns><c>true</c>, if anime attribute was checked, <c>false</c> otherwise.</returns>
	/// <param name="val">Value.</param>
	public bool CheckAnimeAttribute(ANIME_ATTRIBUTE val,ANIME_ATTRIBUTE chk) { return ((animeAttribute & val)) == chk; }
	public bool CheckAnimeAttribute(ANIME_ATTRIBUTE val) { return ((animeAttribute & val)) != 0; }
	#endregion アニメ属性操作
	#endregion その他基本操作Command

	#region レバー・パッドの制御
	/// <summary>
	/// 回転を元に戻す
	/// </summary>
	protected void ResetRotation() {
		// Facing-aware identity: removes slope tilt but keeps OPPOSITE's 180° turn about Y.
		transform.localRotation = GetIdentityRotation();
	}
	/// <summary>
	/// パッド情報処理
	/// </summary>
	/// <returns><c>true</c>, if pad button was checked, <c>false</c> otherwise.</returns>
	/// <param name="on">If set to <c>true</c> on.</param>
	/// <param name="chk">If set to <c>true</c> chk.</param>
	public bool CheckPadButton(PAD_BUTTON on,PAD_BUTTON chk) { return ((on & chk)) != 0; }
	/// <summary>
	/// Masked equality for buttons: CheckPadButton(on, A|B, A) is true when A is held and B is not.
	/// </summary>
	public bool CheckPadButton(PAD_BUTTON on,PAD_BUTTON chk,PAD_BUTTON ex) { return ((on & chk)) == ex; }

	/// <summary>
	/// レバーの入力状態を無状態に
	/// </summary>
	public void ClearPadLever() {
		// Also lifts stopWalking and stopWalkingBack, so a run blocked by an obstacle can start
		// again.
		leverX = leverY = 0;
		lever4Direction = DIR4.NOT_AVAILABLE;
		lever8Direction = DIR8.NOT_AVAILABLE;
		stopWalking = stopWalkingBack = false;
	}
	
	/// <summary>
	/// パッドバッファクリア
	/// </summary>
	public void ClearPadBuffer() {
		// For TRUMBO, the PlayerControl pad pointer is reset too; padTrigger is emptied either
		// way.
		if(isTrumbo()) {
			((PlayerControl)this).ResetPadPointer();
		}
		padTrigger = PAD_BUTTON.DUMMY;
	}
	
	/// <summary>
	/// 前方向へのレバー入力反応を持っているか
	/// </summary>
	/// <returns><c>true</c>, if lever front side was checked, <c>false</c> otherwise.</returns>
	protected bool CheckLeverFrontSide() {
		return(DIR4.FRONT == lever4Direction);
	}
	
	/// <summary>
	/// 後ろ方向へのレバー入力反応を持っているか
	/// </summary>
	/// <returns><c>true</c>, if lever back side was checked, <c>false</c> otherwise.</returns>
	protected bool CheckLeverBackSide(){
		return(DIR4.BACK == lever4Direction);
	}
	
	/// <summary>
	/// 4方向キーにに入力があるか
	/// </summary>
	/// <returns><c>true</c>, if lever status was checked, <c>false</c> otherwise.</returns>
	public bool CheckLeverStatus() {
		return((DIR4.NOT_AVAILABLE != lever4Direction));
	}
	
	/// <summary>
	/// レバー方向にフラグを立てる
	/// </summary>
	void SetLeverDirection() {
		// With IGNORE_PAD, the stored leverX and leverY are used as they are. Otherwise each is
		// set from the digital pad to -1, 0 or 1, with RIGHT and UP winning over LEFT and DOWN.
		// leverX keeps the world sign; only the local lx is mirrored.
		float lx,ly;
		if(CheckStatusFlag (STATUS_FLAG.IGNORE_PAD)) {
			lx = leverX;
			ly = leverY;
		}
		else {
			leverX = lx = (GamePadControl.GetButton(PAD_BUTTON.RIGHT,false)?1:(GamePadControl.GetButton(PAD_BUTTON.LEFT,false)?-1:0));
			leverY = ly = (GamePadControl.GetButton(PAD_BUTTON.UP,false)?1:(GamePadControl.GetButton(PAD_BUTTON.DOWN,false)?-1:0));
		}
		// Mirroring makes FRONT mean the facing side: facing OPPOSITE, holding LEFT gives lx = 1
		// and so FRONT.
		if(isOppositeBodyDirection()) {
			lx = -lx;
		}
		//4方向処理
		DIR4 t4;
		DIR8 t8;
		// No direction is reported during a turn, so CheckLeverCommand cannot start a move
		// mid-turn.
		if(!isTurning()) {
			// Each axis counts beyond ±0.5. x decides first, so a diagonal gives FRONT_UP and the
			// like in DIR8 but only FRONT or BACK in DIR4. Pad values are whole numbers, so any
			// press passes.
			if(LEVER_ON_RANGE < lx){
				if(LEVER_ON_RANGE < ly){ t8 = DIR8.FRONT_UP; }
				else if(-LEVER_ON_RANGE > ly){ t8 = DIR8.FRONT_DOWN; }
				else { t8 = DIR8.FRONT; }
				t4 = DIR4.FRONT;
			}
			else if(-LEVER_ON_RANGE > lx) {
				if(LEVER_ON_RANGE < ly){ t8 = DIR8.BACK_UP; }
				else if(-LEVER_ON_RANGE > ly){ t8 = DIR8.BACK_DOWN; }
				else { t8 = DIR8.BACK; }
				t4 = DIR4.BACK;
			}
			else if(LEVER_ON_RANGE < ly) {
				t8 = DIR8.UP;
				t4 = DIR4.UP;
			}
			else if(-LEVER_ON_RANGE > ly) {
				t8 = DIR8.DOWN;
				t4 = DIR4.DOWN;
			}
			else {
				t8 = DIR8.NOT_AVAILABLE;
				t4 = DIR4.NOT_AVAILABLE;
			}
		}
		else {
			t8 = DIR8.NOT_AVAILABLE;
			t4 = DIR4.NOT_AVAILABLE;
		}
		lever4Direction = t4;
		lever8Direction = t8;
	}
	
	/// <summary>
	/// Pのステータス入力
	/// </summary>
	/// <returns>The pad now.</returns>
	protected PAD_BUTTON SetPadNow() {
		// Buttons held this frame. Under IGNORE_PAD the stored padStatus is returned once and
		// reset to DUMMY; otherwise the pad is polled and the result stored.
		PAD_BUTTON t;
		if(CheckStatusFlag (STATUS_FLAG.IGNORE_PAD)) {
			t = padStatus;
			padStatus = PAD_BUTTON.DUMMY;
		}
		else {
			t = PAD_BUTTON.DUMMY;
			if(GamePadControl.GetButton(PAD_BUTTON.R_LEFT,false)){ t |= PAD_BUTTON.R_LEFT; }
			if(GamePadControl.GetButton(PAD_BUTTON.R_DOWN,false)){ t |= PAD_BUTTON.R_DOWN; }
			if(GamePadControl.GetButton(PAD_BUTTON.R_RIGHT,false)){ t |= PAD_BUTTON.R_RIGHT; }
			if(GamePadControl.GetButton(PAD_BUTTON.R_UP,false)){ t |= PAD_BUTTON.R_UP; }
			if(GamePadControl.GetButton(PAD_BUTTON.R1,false)){ t |= PAD_BUTTON.R1; }
			if(GamePadControl.GetButton(PAD_BUTTON.L1,false)){ t |= PAD_BUTTON.L1; }
			if(GamePadControl.GetButton(PAD_BUTTON.R2,false)){ t |= PAD_BUTTON.R2; }
			if(GamePadControl.GetButton(PAD_BUTTON.L2,false)){ t |= PAD_BUTTON.L2; }
			if(GamePadControl.GetButton(PAD_BUTTON.SELECT,false)){ t |= PAD_BUTTON.SELECT; }
			if(GamePadControl.GetButton(PAD_BUTTON.START,false)){ t |= PAD_BUTTON.START; }
			if(GamePadControl.GetButton(PAD_BUTTON.UP,false)){ t |= PAD_BUTTON.UP; }
			if(GamePadControl.GetButton(PAD_BUTTON.DOWN,false)){ t |= PAD_BUTTON.DOWN; }
			if(GamePadControl.GetButton(PAD_BUTTON.LEFT,false)){ t |= PAD_BUTTON.LEFT; }
			if(GamePadControl.GetButton(PAD_BUTTON.RIGHT,false)){ t |= PAD_BUTTON.RIGHT; }
			padStatus = t;
		}
		return(t);
	}

	/// <summary>
	/// Pアクション入力処理
	/// </summary>
	/// <returns>The pad on.</returns>
	protected PAD_BUTTON SetPadOn() {
		// Like SetPadNow, but for buttons pressed down this frame, kept in padTrigger.
		PAD_BUTTON t;
		if(CheckStatusFlag (STATUS_FLAG.IGNORE_PAD)) {
			t = padTrigger;
			padTrigger = PAD_BUTTON.DUMMY;
		}
		else {
			t = PAD_BUTTON.DUMMY;
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R_LEFT,false)){ t |= PAD_BUTTON.R_LEFT; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R_DOWN,false)){ t |= PAD_BUTTON.R_DOWN; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R_RIGHT,false)){ t |= PAD_BUTTON.R_RIGHT; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R_UP,false)){ t |= PAD_BUTTON.R_UP; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R1,false)){ t |= PAD_BUTTON.R1; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.L1,false)){ t |= PAD_BUTTON.L1; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.R2,false)){ t |= PAD_BUTTON.R2; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.L2,false)){ t |= PAD_BUTTON.L2; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.SELECT,false)){ t |= PAD_BUTTON.SELECT; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.START,false)){ t |= PAD_BUTTON.START; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.UP,false)){ t |= PAD_BUTTON.UP; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.DOWN,false)){ t |= PAD_BUTTON.DOWN; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.LEFT,false)){ t |= PAD_BUTTON.LEFT; }
			if(GamePadControl.GetButtonDown(PAD_BUTTON.RIGHT,false)){ t |= PAD_BUTTON.RIGHT; }
			padTrigger = t;
		}
		return(t);
	}
	#endregion レバー・パッドの制御

	#region 共通コマンド
	/// <summary>
	/// アニメージャンプ処理
	/// </summary>
	protected void KeepAnimeLastFrame() { changeableFrame = float.MaxValue; }
	
	/// <summary>
	/// コマンド属性を設定する
	/// </summary>
	protected virtual void SetAnimeParameter(CharacterBase.Command.TABLE tbl) {
		// FALL is dropped for any table outside a jump. frameMax and changeableFrame become the
		// clip length in 60 fps frames, so a 0.5 s clip gives 30. collisionBeginFrame lands
		// frameSpeed past that, so no attack starts unless it is set after this call.
		if(!isJumping()) {
			SetStatusFlagOff(STATUS_FLAG.FALL);
		}
		ANIME_ATTRIBUTE animeAttr = ANIME_ATTRIBUTE.DUMMY;
		float maxFrame = ((animeState)?animeState.length * 60.0f:0);
		frameMax = maxFrame;
		collisionBeginFrame = maxFrame + frameSpeed;
		changeableFrame = maxFrame;
		switch(tbl) {
		case Command.TABLE.IDLE:
			animeAttr = ANIME_ATTRIBUTE.IDLE|ANIME_ATTRIBUTE.CHANGEABLE;
			break;
		case Command.TABLE.DAMAGE:
			animeAttr = ANIME_ATTRIBUTE.DAMAGE;
			break;
		case Command.TABLE.DOWN_LAND:
		case Command.TABLE.DEAD:
		case Command.TABLE.DEAD_LOOP:
			// 起きるとき用にアニメを繋げる
			KeepAnimeLastFrame();
			animeAttr = ANIME_ATTRIBUTE.DOWN;
			break;
		case Command.TABLE.DOWN_BEGIN:
		case Command.TABLE.DOWN_LOOP:
		case Command.TABLE.STANDUP:
			animeAttr = ANIME_ATTRIBUTE.DOWN;
			break;
		case Command.TABLE.DOWN_IDLE:
			animeAttr = ANIME_ATTRIBUTE.DOWN|ANIME_ATTRIBUTE.IDLE;
			break;
		case Command.TABLE.GUARD:
		case Command.TABLE.GUARDED:
			animeAttr = ANIME_ATTRIBUTE.GUARD;
			break;
		case Command.TABLE.TURN_START:
		case Command.TABLE.TURN_END:
			animeAttr = ANIME_ATTRIBUTE.TURN;
			break;
		case Command.TABLE.RUN:
		case Command.TABLE.SQUAT_MOVE:
		case Command.TABLE.RUN_BACK:
		case Command.TABLE.SQUAT_MOVE_BACK:
			animeAttr = ANIME_ATTRIBUTE.RUN|ANIME_ATTRIBUTE.CHANGEABLE;
			break;
		case Command.TABLE.SKID_END:
		case Command.TABLE.JUMP_END:
		case Command.TABLE.SLOPE_SKID:
			animeAttr = ANIME_ATTRIBUTE.CHANGEABLE;
			break;
		case Command.TABLE.SQUAT_BEGIN:
		case Command.TABLE.SQUAT_END:
			animeAttr = ANIME_ATTRIBUTE.SQUAT;
			break;
		case Command.TABLE.SQUAT_LOOP:
			animeAttr = ANIME_ATTRIBUTE.SQUAT|ANIME_ATTRIBUTE.IDLE|ANIME_ATTRIBUTE.CHANGEABLE;
			break;
		case Command.TABLE.ATTACK_EX_START:
		case Command.TABLE.ATTACK_EX_LOOP:
		case Command.TABLE.ATTACK_EX_END:
		case Command.TABLE.ATTACK_SQUAT:
		case Command.TABLE.ATTACK_SHIFT:
			animeAttr = ANIME_ATTRIBUTE.ATTACK;
			break;
		}
		// The switch replaces animeAttribute outright, and tables it does not list get DUMMY. Only
		// the CHANGEABLE anime flag is raised here; it is never cleared here.
		animeAttribute = animeAttr;
		if(CheckAnimeAttribute(ANIME_ATTRIBUTE.CHANGEABLE)) {
			SetAnimeFlagOn(ANIME_FLAG.CHANGEABLE);
		}
	}

	/// <summary>
	/// アニメを設定する
	/// </summary>
	/// <returns><c>true</c>, if character anime was set, <c>false</c> otherwise.</returns>
	/// <param name="mot">Mot.</param>
	bool SetCharacterAnime(string mot) {
		// fadeTimer serves one change only and is reset to 0. optionalAnime gets the same clip and
		// fade only if the main one was accepted.
		float fade = fadeTimer;
		fadeTimer = 0;
		bool ans = SetAnime(mot,fade);
		PrintCollision("SET:"+mot+":"+ans);
		if(ans && optionalAnime && !noOptionalAnime) {
			optionalAnime.SetAnime(mot,fade);
		}
		return(ans);
	}

	/// <summary>
	/// アニメの速度変更
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetAnimeSpeed(float val) {
		base.SetAnimeSpeed(val);
		if(optionalAnime && !noOptionalAnime) {
			optionalAnime.SetAnimeSpeed(val);
		}
	}

	/// <summary>
	/// 障害ヒットチェック
	/// </summary>
	/// <returns><c>true</c>, if obstacle hit was checked, <c>false</c> otherwise.</returns>
	/// <param name="pos">Position.</param>
	/// <param name="dir">Dir.</param>
	/// <param name="dist">Dist.</param>
	/// <param name="for_dash">If set to <c>true</c> for dash.</param>
	bool CheckObstacleHit(Vector3 pos,Vector3 dir,float dist = 1.0f,bool for_dash = false) {
		// Raycast over obstackleMask; hitChecker keeps the hit for callers. The character's own
		// colliders never count, and objects with throughRolling are passed while rolling, while
		// buttstomping or when for_dash is set.
		if(Physics.Raycast(pos,dir,out hitChecker,dist,obstackleMask)) {
			if(hitChecker.collider) {
				if(GetCharacterBase(hitChecker.collider.gameObject) == this) {
					return(false);
				}
				CollideObjectBase cbo = hitChecker.collider.GetComponent<CollideObjectBase>();
				if(cbo && cbo.throughRolling) {
					if(isRolling() || isButtStomp() || for_dash) {
						return(false);
					}
				}
			}
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// オフセット付き障害ヒットチェック
	/// </summary>
	/// <returns><c>true</c>, if obstacle hit by offset was checked, <c>false</c> otherwise.</returns>
	/// <param name="ofs">Offset.</param>
	/// <param name="dir">Dir.</param>
	/// <param name="dist">Dist.</param>
	/// <param name="for_dash">If set to <c>true</c> for dash.</param>
	bool CheckObstacleHitByOffset(Vector3 ofs,Vector3 dir,float dist = 1.0f,bool for_dash = false) {
		// Offsets are given facing right and mirrored in x for OPPOSITE. The mirrored vector has z
		// 0, so a z offset is dropped in that case.
		Vector3 pos = transform.position + ((isNormalBodyDirection())?ofs:new Vector3(-ofs.x,ofs.y));
		return(CheckObstacleHit(pos,dir,dist,for_dash));
	}

	/// <summary>
	/// 前方ベクトル取得
	/// </summary>
	/// <returns>The forward vector.</returns>
	/// <param name="chk_neg">If set to <c>true</c> CHK neg.</param>
	Vector3 GetForwardVector(bool chk_neg = true) {
		// Unit vector along the body's slope from the Z euler angle; e.g. 0° gives (1,0). x is
		// flipped for OPPOSITE unless chk_neg is false, which UpdateRun uses before mirroring its
		// own step.
		float th = Mathf.Deg2Rad * transform.localRotation.eulerAngles.z;
		float x = Mathf.Cos(th);
		float y = Mathf.Sin(th);
		if(chk_neg && isOppositeBodyDirection()) {
			x = -x;
		}
		return(new Vector3(x,y));
	}

	/// <summary>
	/// 下向きベクトルを取得
	/// </summary>
	/// <returns>The lower vector.</returns>
	protected Vector3 GetLowerVector() {
		// Unit down vector of the tilted body, (sin z, -cos z); e.g. 0° gives (0,-1). x is
		// mirrored for OPPOSITE.
		float th = Mathf.Deg2Rad * transform.localRotation.eulerAngles.z;
		float x = Mathf.Sin(th);
		float y = -Mathf.Cos(th);
		if(isOppositeBodyDirection()) {
			x = -x;
		}
		return(new Vector3(x,y));
	}

	/// <summary>
	/// 歩く時の場合の障害物判定
	/// </summary>
	/// <returns>The obstacle for walk.</returns>
	/// <param name="ofs">Offset.</param>
	/// <param name="v">V.</param>
	/// <param name="is_dash">If set to <c>true</c> is dash.</param>
	RUN_TYPE CheckObstacleForWalk(Vector3 ofs,Vector3 v,bool is_dash = false) {
		// Casts two rays along v, ofs.x + 1 long: a high one at 2×ofs.y and a low one at
		// 0.8×ofs.y. For TRUMBO, a high hit with a free or walkable low ray is UPPER_OBSTACLE, and
		// a steep low hit is OBSTACLE. Other characters are blocked by any high hit. Squatting
		// uses only the low ray.
		RUN_TYPE ans = RUN_TYPE.NONE;
		if(!(isSquating())) {
			if(CheckObstacleHitByOffset(transform.rotation * new Vector3(0,ofs.y * 2),v,ofs.x + 1,is_dash)) {
				if(isTrumbo()) {
					if(CheckObstacleHitByOffset(transform.rotation * new Vector3(0,ofs.y * DEFAULT_ADDITIONAL_RAY_LENGTH),v,ofs.x + 1,is_dash)) {
						if(!isGroundNormal(hitChecker.normal)) {
							ans = RUN_TYPE.OBSTACLE;
						}
						else {
							ans = RUN_TYPE.UPPER_OBSTACLE;
						}
					}
					else {
						ans = RUN_TYPE.UPPER_OBSTACLE;
					}
				}
				else {
					ans = RUN_TYPE.OBSTACLE;
				}
			}
			else if(isTrumbo() && CheckObstacleHitByOffset(transform.rotation * new Vector3(0,ofs.y * DEFAULT_ADDITIONAL_RAY_LENGTH),v,ofs.x + 1,is_dash)) {
				// Only the low ray hit: a steep face blocks, a walkable slope does not.
				if(!isGroundNormal(hitChecker.normal)) {
					ans = RUN_TYPE.OBSTACLE;
				}
			}
		}
		else {
			if(CheckObstacleHitByOffset(transform.rotation * new Vector3(0,ofs.y * DEFAULT_ADDITIONAL_RAY_LENGTH),v,ofs.x + 1,is_dash)) {
				ans = RUN_TYPE.OBSTACLE;
			}
		}
		// Any block snaps x clear of the wall, using the hitChecker left by the last ray.
		if(ans != RUN_TYPE.NONE) {
			SetWallOffset();
		}
		return(ans);
	}

	/// <summary>
	/// 障害物チェック
	/// </summary>
	/// <returns><c>true</c>, if obstacle was checked, <c>false</c> otherwise.</returns>
	protected bool CheckObstacle(){
		// The ray reaches the half-width plus 0.1 in front of the body.
		return(CheckObstacleForWalk(new Vector3(originalCollisionOffset.x + AVOID_COLLISION_OFFSET * 2,originalCollisionOffset.y),GetForwardVector()) != RUN_TYPE.NONE);
	}
	/// <summary>
	/// 後方障害物チェック
	/// </summary>
	/// <returns><c>true</c>, if obstacle for back walk was checked, <c>false</c> otherwise.</returns>
	protected bool CheckObstacleForBackWalk() {
		return(CheckObstacleForWalk(new Vector3(originalCollisionOffset.x + AVOID_COLLISION_OFFSET * 2,originalCollisionOffset.y),-GetForwardVector()) != RUN_TYPE.NONE);
	}

	/// <summary>
	/// ジャンプ時の障害物チェック
	/// </summary>
	/// <returns><c>true</c>, if obstacle jump was checked, <c>false</c> otherwise.</returns>
	/// <param name="dir">Dir.</param>
	/// <param name="ofs_x">Offset x.</param>
	protected bool CheckObstacleJump(Vector3 dir,float ofs_x = 1) {
		// Ray at half height, ofs_x beyond the half-width. Springs never count, and neither do
		// characters while rolling, so both can be bounced off.
		bool ans = CheckObstacleHitByOffset(new Vector3(0,originalCollisionOffset.y * 0.5f),dir,originalCollisionOffset.x + ofs_x);
		if(ans) {
			if(hitChecker.collider.gameObject.GetComponent<SpringObjectBase>()) {
				ans = false;	// スプリングは除外
			}
			else if(isRolling()) {
				CharacterBase cb = GetCharacterBase(hitChecker.collider.gameObject);
				if(cb) {
					ans = false;	// キャラクタバウンドのみ
				}
			}
		}
		return(ans);
	}
	/// <summary>
	/// ジャンプ時障害ありかを調べる
	/// </summary>
	/// <returns><c>true</c>, if jump front solution was checked, <c>false</c> otherwise.</returns>
	protected bool CheckObstacleJumpFront(){
		return(CheckObstacleJump(GetForwardVector()));
	}
	/// <summary>
	/// ジャンプ時障害ありかを調べる
	/// </summary>
	/// <returns><c>true</c>, if jump back solution was checked, <c>false</c> otherwise.</returns>
	protected bool CheckObstacleJumpBack(){
		return(CheckObstacleJump(-GetForwardVector()));
	}
	/// <summary>
	/// 上向き障害物検査
	/// </summary>
	/// <returns><c>true</c>, if obstacle upper was checked, <c>false</c> otherwise.</returns>
	/// <param name="ofs">Offset.</param>
	/// <param name="dir">Dir.</param>
	/// <param name="dist">Dist.</param>
	bool CheckObstacleUpper(Vector3 ofs,Vector3 dir,float dist) {
		// A hit counts only when its normal faces down (isCeilingNormal).
		return(CheckObstacleHitByOffset(ofs,dir,dist,false) && isCeilingNormal(hitChecker.normal));
	}
	/// <summary>
	/// 上向き障害物検査
	/// </summary>
	/// <returns><c>true</c>, if obstacle upper was checked, <c>false</c> otherwise.</returns>
	protected bool CheckObstacleUpper() {
		// コリジョンを衝突防止分ずらす
		Vector3 lower = -GetLowerVector();
		// Casts three rays upward (-GetLowerVector), each 1.5×offset.y long: one from the center
		// at half height and two at ±(half-width + 1.2). no_hit ends true when any ray meets a
		// ceiling, which means standing up is blocked.
		Vector3 limitOffset = new Vector3(originalCollisionOffset.x + 1 + AVOID_COLLISION_OFFSET * 4,originalCollisionOffset.y * 0.5f);
		bool no_hit = true;
		float len = originalCollisionOffset.y * 1.5f;
		if(!CheckObstacleUpper(transform.rotation *  new Vector3(0,limitOffset.y),lower,len) &&
		   !CheckObstacleUpper(transform.rotation * new Vector3(limitOffset.x,limitOffset.y),lower,len) &&
		   !CheckObstacleUpper(transform.rotation * new Vector3(-limitOffset.x,limitOffset.y),lower,len)) {
			no_hit = false;
		}
		return(no_hit);
	}

	/// <summary>
	/// 後方に障害物があれば停止する
	/// </summary>
	/// <returns><c>true</c>, if obstacle and stop was checked, <c>false</c> otherwise.</returns>
	bool CheckObstacleBackAndStop() {
		// With a wall behind, requests IDLE and returns true.
		if(CheckObstacleForBackWalk()) {	
			requestCommand.SetOrder(Command.ORDER.IDLE);
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// 足の場所チェック
	/// </summary>
	/// <returns><c>true</c>, if on was checked, <c>false</c> otherwise.</returns>
	/// <param name="ofs_x">Offset x.</param>
	/// <param name="len">Length.</param>
	/// <param name="ofs_y">Offset y.</param>
	protected bool CheckOn(float ofs_x,float len = 0.8f,float ofs_y = 0.0f) {
		// Casts down the tilted body from the point MathBase.Trans gives for (ofs_x, ofs_y), ofs_y
		// + len long, so it reaches len below the origin. ofs_y 0 means collisionOffset.y; e.g. 1
		// + 0.8 gives 1.8. Layers 8, 13 and 16 are always searched.
		if(ofs_y == 0) {
			ofs_y = collisionOffset.y;
		}
		Vector3 lower = GetLowerVector();
		Vector3 pos;
		MathBase.Trans(out pos,transform,ofs_x,ofs_y);
		// Characters without isBigLegEnemy add more layers, a different set for TRUMBO than for
		// the rest.
		int layerMask = 256 | 8192 | 65536;
		if(!isBigLegEnemy) {
			layerMask |= isTrumbo() ? 2048 : 3072;
		}
		return(Physics.Raycast(pos,lower,out hitChecker,ofs_y + len,layerMask));
	}
	/// <summary>
	/// 歩くときの足がかり位置チェック
	/// </summary>
	/// <returns><c>true</c>, if leg on was checked, <c>false</c> otherwise.</returns>
	/// <param name="ofs_x">Offset x.</param>
	/// <param name="len">Length.</param>
	bool CheckLegOn(float ofs_x,float len = DEFAULT_ADDITIONAL_RAY_LENGTH) {
		// Mirrors ofs_x for OPPOSITE; len defaults to 0.8.
		return(CheckOn((isNormalBodyDirection())?ofs_x:-ofs_x,len));
	}

	/// <summary>
	/// 前足足がかりチェック
	/// </summary>
	/// <returns><c>true</c>, if front leg on was checked, <c>false</c> otherwise.</returns>
	public bool CheckFrontLegOn() {
		// Ray at 35% of the half-width ahead of the center; CheckBackLegOn uses the same distance
		// behind.
		return(CheckLegOn(collisionOffset.x * LEG_OFFSET));
	}
	/// <summary>
	/// 背足足がかりチェック
	/// </summary>
	/// <returns><c>true</c>, if back leg on was checked, <c>false</c> otherwise.</returns>
	public bool CheckBackLegOn() {
		return(CheckLegOn(collisionOffset.x * -LEG_OFFSET));
	}
	/// <summary>
	/// センター足がかりチェック
	/// </summary>
	/// <returns><c>true</c>, if center on was checked, <c>false</c> otherwise.</returns>
	bool CheckCenterOn() {
		return(CheckOn(0.0f,DEFAULT_ADDITIONAL_RAY_LENGTH,0));
	}
	/// <summary>
	/// 終端足がかりチェック
	/// </summary>
	/// <returns><c>true</c>, if edge on was checked, <c>false</c> otherwise.</returns>
	bool CheckFrontEdgeOn() {
		// Ray at the full half-width, starting 0.6 up and reaching 0.1 below the origin;
		// CheckBackEdgeOn uses the other side.
		return(CheckOn(collisionOffset.x,EDGE_LOWER_RAY_LENGTH,EDGE_UPPER_RAY_LENGTH));
	}
	/// <summary>
	/// 終端足がかりチェック
	/// </summary>
	/// <returns><c>true</c>, if edge on was checked, <c>false</c> otherwise.</returns>
	bool CheckBackEdgeOn() {
		return(CheckOn(-collisionOffset.x,EDGE_LOWER_RAY_LENGTH,EDGE_UPPER_RAY_LENGTH));
	}

	/// <summary>
	/// 段差をチェックする
	/// </summary>
	/// <returns><c>true</c>, if cliff was checked, <c>false</c> otherwise.</returns>
	/// <param name="ofs_x">Offset x.</param>
	protected bool CheckCliff(float ofs_x = 1) {
		// True when there is no footing within 0.8 below a point ofs_x beyond the front edge.
		return(!CheckLegOn(collisionOffset.x + ofs_x,DEFAULT_ADDITIONAL_RAY_LENGTH));
	}

	#region 回転
	/// <summary>
	/// キャラクターの回転
	/// </summary>
	/// <returns>The character rotation.</returns>
	/// <param name="zang">Zang.</param>
	/// <param name="norm">Norm.</param>
	Quaternion GetCharacterRotation(out float zang,Vector3 norm) {
		// Z angle that lines the body up with norm: atan2 of the sideways part, signed by facing,
		// over norm.y. (0,1) gives 0°, and (-0.5,0.866) facing NORMAL gives 30°. Y is 0 or 180 by
		// facing.
		float nx,ry;
		if(isNormalBodyDirection()) {
			nx = -norm.x;
			ry = 0.0f;
		}
		else {
			nx = norm.x;
			ry = 180.0f;
		}
		zang = Mathf.Rad2Deg * Mathf.Atan2(nx,norm.y);
		return(Quaternion.Euler(0,ry,zang));
	}
	/// <summary>
	/// 地面の向きを計算する
	/// </summary>
	/// <returns>The ground normal rotation.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	protected Quaternion GetNormalRotation(float x,float y) {
		// Z rotation whose up axis points along (x,y); e.g. (1,0) gives -90°.
		return(Quaternion.Euler(0,0,Mathf.Rad2Deg * Mathf.Atan2(-x,y)));
	}
	/// <summary>
	/// 地面の向きを計算する
	/// </summary>
	/// <returns>The ground normal rotation.</returns>
	protected Quaternion GetGroundNormalRotation() {
		// Z-only rotation taking the body's tilt, negated when facing OPPOSITE.
		float z = transform.localRotation.eulerAngles.z;
		return(Quaternion.Euler(0,0,(isNormalBodyDirection())?z:-z));
	}
	/// <summary>
	/// 単位回転取得
	/// </summary>
	/// <returns>The identity rotation.</returns>
	protected Quaternion GetIdentityRotation() {
		// (0,1,0,0) is 180° about Y, the untilted OPPOSITE pose.
		return((isNormalBodyDirection())?Quaternion.identity:new Quaternion(0.0f,1f,0.0f,0.0f));
	}
	#endregion 回転
	#endregion 共通コマンド

	Command.ORDER CommandToPriority(Command.ORDER com) {
		// All character-specific orders take ATTACK_SHIFT's rank, 9: above IDLE through STUN,
		// below ATTACK_EX through DEAD.
		return((Command.ORDER.COMMON_MAX > com)?com:Command.ORDER.ATTACK_SHIFT);
	}
	/// <summary>
	/// コマンドチェック
	/// </summary>
	/// <returns><c>true</c>, if command was checked, <c>false</c> otherwise.</returns>
	/// <param name="com">Com.</param>
	/// <param name="strong_request">If set to <c>true</c> strong request.</param>
	bool CheckForceCommand(Command.ORDER com,bool strong_request) {
		// Once currentCommand is DEAD, only another DEAD is accepted. A normal request loses to a
		// pending force order of higher rank: a pending DAMAGE (15) refuses IDLE (1) but accepts
		// DOWN (16). strong_request skips the rank test but not the DEAD one.
		if(currentCommand.order == Command.ORDER.DEAD && com != Command.ORDER.DEAD) {
			return(false);
		}
		if(!strong_request) {
			Command.ORDER f = forceCommand.order;
			if(Command.ORDER.DUMMY != f) {
				return(CommandToPriority(f) <= CommandToPriority(com));
			}
		}
		return(true);
	}
	/// <summary>
	/// 強制コマンドの設定
	/// </summary>
	/// <param name="com">Com.</param>
	public bool SetForceCommand(Command.ORDER com,bool strong_request = false) {
		// Returns whether the order was stored; SetOrder keeps the previous table and clears the
		// flags.
		if(CheckForceCommand(com,strong_request)) {
			forceCommand.SetOrder(com);
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// 強制コマンドとテーブルの設定
	/// </summary>
	/// <param name="com">Com.</param>
	/// <param name="tbl">Tbl.</param>
	/// <param name="flg">Flg.</param>
	public bool SetForceCommandTable(Command.ORDER com,Command.TABLE tbl,Command.FLAG flg = Command.FLAG.DUMMY,bool strong_request = false) {
		if(CheckForceCommand(com,strong_request)) {
			forceCommand.SetOrderTable(com,tbl,flg);
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// 速度設定
	/// </summary>
	/// <param name="v">V.</param>
	protected void SetVelocity(Vector3 v) {
		SetVelocity(v.x,v.y,v.z);
	}
		
	/// <summary>
	/// 仮想オブジェクトの位置をリセット
	/// </summary>
	protected void ResetVirtualObjectPosition() {
		// Only while the virtual object is active: moves it onto the character and gives it
		// virtualVelocity, so both continue from the same state.
		if(virtualObject && virtualObject.activeSelf) {
			virtualObject.transform.position = transform.position;
			virtualObject.rigidbody.velocity = virtualVelocity;
		}
	}

	/// <summary>
	/// 仮想オブジェクトのアクティベイト
	/// </summary>
	protected void SetVirtualObject() {
		if(virtualObject && virtualObject.activeSelf) {
			virtualObject.rigidbody.velocity = virtualVelocity;
		}
	}

	/// <summary>
	/// 速度設定
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="z">The z coordinate.</param>
	protected void SetVelocity(float x,float y,float z = 0.0f) {
		// y is multiplied by the shared gravityRate (rate 0.5 turns y 10 into 5). The rigidbody,
		// virtualVelocity and an active virtual object all receive the result.
		rigidbody.velocity = virtualVelocity = new Vector3(x,y * gravityRate,z);
		SetVirtualObject();
	}
	/// <summary>
	/// 速度ベクトルクリア
	/// </summary>
	protected void ClearAir(){
		// Ends every air, roll, dash and rebound state at once; velocity is zeroed only when the
		// body is not kinematic.
		SetStatusFlagOff(
			STATUS_FLAG.AIR|STATUS_FLAG.REQUEST_REBOUND|STATUS_FLAG.ROLL|STATUS_FLAG.ZERO_GRAVITY|
			STATUS_FLAG.REBOUND_BY_FLIPPER|STATUS_FLAG.REBOUND_BY_CHARACTER|STATUS_FLAG.KNOCKBACK|STATUS_FLAG.DIVE|
			STATUS_FLAG.NOT_FALL|STATUS_FLAG.SWING_JUMP|STATUS_FLAG.DASH|STATUS_FLAG.REBOUND_BY_TIRE|STATUS_FLAG.SLIDE|
			STATUS_FLAG.FORCE_SQUAT|STATUS_FLAG.CANNON|STATUS_FLAG.AFTER_UPPERCUT|STATUS_FLAG.UPPERCUT|STATUS_FLAG.REQUEST_ROLL_THROUGH
		);
		if(!rigidbody.isKinematic) {
			SetVelocity(Vector3.zero);
		}
		zeroVelocity = false;
	}
	/// <summary>
	/// コマンド中断
	/// </summary>
	/// <param name="clr_pad">If set to <c>true</c> CLR pad.</param>
	protected virtual void InterruptCommand(bool clr_pad = true,bool not_destroy_effect = false){
		// Switches off attack colliders and looping, optionally empties pad state, ends air
		// states, empties requestCommand and forceCommand, and hides the virtual object.
		// currentCommand is left as it is.
		AttackEnd();
		SetAnimeLoopOff();
		if(clr_pad) {
			ClearPadBuffer();
			ClearPadLever();
		}
		ClearAir();
		requestCommand.Clear();
		forceCommand.Clear();
		DisactivateVirtualObject();
	}
	
	/// <summary>
	/// 強制的にIDLEに戻す
	/// </summary>
	public void ForceToIdle() {
		// After InterruptCommand empties forceCommand, the IDLE request is refused only when
		// currentCommand is DEAD.
		if(!isDead()) {
			InterruptCommand();
			SetForceCommand(Command.ORDER.IDLE);
		}
	} 
	/// <summary>
	/// 物理オブジェクトのサイズ変更
	/// </summary>
	/// <param name="ccd">Ccd.</param>
	protected void ChangeCollisionSize(CapsuleColliderData ccd) {
		// Only a SphereCollider is resized. For capsule or box colliders nothing changes,
		// isCollisionSizeChanged included. collisionOffset.y follows the new center.
		SphereCollider sc = currentCollider as SphereCollider;
		if(sc) {
			sc.center = ccd.center;
			sc.radius = ccd.radius;
			collisionOffset = new Vector2(collisionOffset.x,ccd.center.y);
			isCollisionSizeChanged = true;
		}
	}

	/// <summary>
	/// 判定サイズ戻し
	/// </summary>
	protected void RevertCollisionSize() {
		// Restores the sphere from originalCollider, which SetCurrentCollider records only if
		// squatCollider was already set when it ran.
		if(isCollisionSizeChanged) {
			SphereCollider sc = currentCollider as SphereCollider;
			if(sc) {
				sc.center = originalCollider.center;
				sc.radius = originalCollider.radius;
				collisionOffset = originalCollisionOffset;
				isCollisionSizeChanged = false;
			}
		}
	}

	/// <summary>
	/// しゃがみオン
	/// </summary>
	protected void SetSquatOn() {
		// Does nothing when already squatting or when there is no squatCollider, so characters
		// without one never enter SQUAT. For TRUMBO, the hostages are ordered to squat as well.
		if(isSquating() || squatCollider == null) {
			return;
		}
		SetStatusFlagOn(STATUS_FLAG.SQUAT);
		ChangeCollisionSize(squatCollider);
		if(isTrumbo()) {
			((PlayerControl)this).SetHostageOrderAll(Hostage.ORDER.SQUAT);
		}
	}
	/// <summary>
	/// アイドルにする
	/// </summary>
	protected void SetIdle()
	{
		// Raises NO_DATA and ANIME_END and clears LOOP in one call; FrameControl returns early
		// while NO_DATA is set.
		SetAnimeFlagOnAndOff (ANIME_FLAG.NO_DATA | ANIME_FLAG.ANIME_END, ANIME_FLAG.LOOP);
	}
	/// <summary>
	/// しゃがみオフ
	/// </summary>
	public void SetSquatOff() {
		if(!isSquating()) {
			return;
		}
		// Also empties the pad buffer and restores the collider size; TRUMBO's hostages go back to
		// IDLE_ON_TRUMBO.
		SetStatusFlagOff(STATUS_FLAG.SQUAT);
		ClearPadBuffer();
		RevertCollisionSize();
		if(isTrumbo()) {
			((PlayerControl)this).SetHostageOrderAll(Hostage.ORDER.IDLE_ON_TRUMBO);
		}
	}

	/// <summary>
	/// しゃがみ操作
	/// </summary>
	protected void CheckSquatCommand() {
		// Lever DOWN starts a squat when not squatting. Otherwise a squat without FORCE_SQUAT
		// ends, provided the order is neither SQUAT nor RUN and nothing is overhead.
		if(DIR4.DOWN == lever4Direction) {
			if(!CheckStatusFlag (STATUS_FLAG.SQUAT)) {
				requestCommand.SetOrderTable(Command.ORDER.SQUAT,Command.TABLE.SQUAT_BEGIN);
			}
		}
		else if(currentCommand.order != Command.ORDER.SQUAT && currentCommand.order != Command.ORDER.RUN && CheckStatusFlag(STATUS_FLAG.SQUAT|STATUS_FLAG.FORCE_SQUAT,STATUS_FLAG.SQUAT) && !CheckObstacleUpper()) {
			requestCommand.SetOrderTable(Command.ORDER.SQUAT,Command.TABLE.SQUAT_END);
		}
	}

	/// <summary>
	/// レバー系コマンド
	/// </summary>
	protected void CheckLeverCommand(PAD_BUTTON padStatusNow) {
		// Works on the ground only. It is skipped in the air, while dashing, during SQUAT or TURN
		// orders and in SKID_END. It maps the 8-way lever to an order and table; nothing is
		// requested while the table stays DUMMY, e.g. lever UP or neutral.
		Command.ORDER order = currentCommand.order;
		
		if(!isOnGround() || CheckStatusFlag (STATUS_FLAG.DASH) || order == Command.ORDER.SQUAT || order == Command.ORDER.TURN || currentCommand.Table == Command.TABLE.SKID_END) {
			return;
		}
		Command.TABLE table = Command.TABLE.DUMMY;
		switch(lever8Direction){
		case DIR8.FRONT_UP:
		case DIR8.FRONT:
			if(!stopWalking) {
				order = Command.ORDER.RUN;
				if(isSquating()) {
					// Moving forward out of a squat stands up only with head room and no
					// FORCE_SQUAT; otherwise the character crawls with SQUAT_MOVE.
					if(!CheckStatusFlag(STATUS_FLAG.FORCE_SQUAT) && !CheckObstacleUpper()) {
						order = Command.ORDER.SQUAT;
						table = Command.TABLE.SQUAT_END;
					}
					else {
						table = Command.TABLE.SQUAT_MOVE;
					}
				}
				else {
					table = Command.TABLE.RUN;
				}
			}
			break;
		case DIR8.FRONT_DOWN:
			if(!stopWalking) {
				// A squatting character crawls. A standing one begins a squat, unless TRUMBO's
				// trunk is shooting, in which case it keeps running.
				if(isSquating()) {
					order = Command.ORDER.RUN;
					table = Command.TABLE.SQUAT_MOVE;
				}
				else if (!isShooting ()){
					order = Command.ORDER.SQUAT;
					table = Command.TABLE.SQUAT_BEGIN;
				}else{
					order = Command.ORDER.RUN;
					table = Command.TABLE.RUN;
				}
			}
			break;
		case DIR8.BACK_UP:
		case DIR8.BACK:
			if(!stopWalkingBack) {
				// Back while squatting stands up when it can; otherwise the body is turned (unless
				// attacking) and crawls. Standing, back with R_UP held runs backward without
				// turning; without R_UP the character turns.
				if(CheckStatusFlag (STATUS_FLAG.SQUAT)) {
					if(!CheckStatusFlag(STATUS_FLAG.FORCE_SQUAT) && !CheckObstacleUpper()) {
						order = Command.ORDER.SQUAT;
						table = Command.TABLE.SQUAT_END;
					}
					else {
						order = Command.ORDER.RUN;
						if(!isAttacking()) {
							SetBodyTurn();
						}
						table = Command.TABLE.SQUAT_MOVE;
					}
				}
				else {
					if(CheckPadButton (padStatusNow,PAD_BUTTON.R_UP)) {
						order = Command.ORDER.RUN;
						table = Command.TABLE.RUN_BACK;
					}
					else {
						order = Command.ORDER.TURN;
						table = Command.TABLE.TURN_START;
					}
				}
			}
			break;
		case DIR8.BACK_DOWN:
			if(!stopWalkingBack) {
				// BACK_DOWN crawls with a turn when already squatting; otherwise it begins a squat
				// facing the same way.
				if(isSquating()) {
					order = Command.ORDER.RUN;
					if(!isAttacking()) {
						SetBodyTurn();
					}
					table = Command.TABLE.SQUAT_MOVE;
				}
				else {
					order = Command.ORDER.SQUAT;
					table = Command.TABLE.SQUAT_BEGIN;
				}
			}
			break;
		}
		if(table != Command.TABLE.DUMMY) {
			requestCommand.SetOrderTable(order,table);
		}
	}

	/// <summary>
	/// シフトクリア
	/// </summary>
	protected void ClearShift(){
		// Empties requestShift's table and flag, and the pad buffer.
		requestShift.Clear();
		ClearPadBuffer();
	}

	/// <summary>
	/// 特殊コマンドかどうか
	/// </summary>
	/// <returns><c>true</c>, if characteristic order was ised, <c>false</c> otherwise.</returns>
	protected bool isCharacteristicOrder() {
		return(Command.ORDER.COMMON_MAX <= currentCommand.order);
	}

	/// <summary>
	/// ボタン操作に応じた強制コマンドの制御
	/// </summary>
	/// <returns><c>true</c>, if force command by pad was set, <c>false</c> otherwise.</returns>
	protected Command.CHECK_TYPE SetForceCommandByPad(PAD_BUTTON now,PAD_BUTTON on) {
		// Character-specific orders always give NOP. Among common orders, GUARD gives GUARD and
		// ATTACK_EX gives NOP. JUMP gives NOP only in steps JUMP_AIR_UP_START to
		// JUMP_AIR_DOWN_LOOP (8 to 12). Every other order gives RETURN.
		Command.CHECK_TYPE ans = Command.CHECK_TYPE.NOP;
		if(!isCharacteristicOrder()) {
			switch(currentCommand.order) {
			case Command.ORDER.JUMP:
				if(ACTION_STEP.JUMP_COMMAND_OK_START > actionStep || ACTION_STEP.JUMP_COMMAND_OK_END < actionStep) {
					ans = Command.CHECK_TYPE.RETURN;
				}
				break;
			case Command.ORDER.GUARD:
				ans = Command.CHECK_TYPE.GUARD;
				break;
			case Command.ORDER.ATTACK_EX:
				break;
			default:
				ans = Command.CHECK_TYPE.RETURN;
				break;
			}
		}
		return(ans);
	}

	/// <summary>
	/// ジャンプコマンドを受け付けるかどうか
	/// </summary>
	/// <returns><c>true</c>, if jump command acceptable was ised, <c>false</c> otherwise.</returns>
	/// <param name="on">On.</param>
	protected bool isJumpCommandAcceptable(PAD_BUTTON on) {
		// A jump needs R_DOWN in on while not airborne, not squatting and not turning.
		return(CheckPadButton(on,PAD_BUTTON.R_DOWN) && !CheckStatusFlag(STATUS_FLAG.AIR|STATUS_FLAG.SQUAT) && !isTurning());
	}

	/// <summary>
	/// 制御（前処理）
	/// </summary>
	/// <returns><c>false</c> if control has something command, <c>true</c> otherwise.</returns>
	protected bool PadControlBefore(PAD_BUTTON now,PAD_BUTTON on) {
		// A pending turn is applied first, so the lever is read in the new facing. Releasing the
		// lever lifts the walk stops. A pending force order returns false and leaves
		// requestCommand untouched; otherwise requestCommand is cleared for this frame's checks.
		if(requestTurn) {
			SetBodyDirection((bodyDirection == BODY_DIR.NORMAL)?BODY_DIR.OPPOSITE:BODY_DIR.NORMAL);
			requestTurn = false;
		}
		SetLeverDirection();
		if(DIR4.FRONT != lever4Direction && stopWalking) {
			stopWalking = false;
		}
		if(DIR4.BACK != lever4Direction && stopWalkingBack) {
			stopWalkingBack = false;
		}
		if(Command.ORDER.DUMMY != forceCommand.order) {
			return(false);
		}
		requestCommand.Clear();
		return(true);
	}

	/// <summary>
	/// 後処理
	/// </summary>
	/// <param name="now">Now.</param>
	protected void PadControlAfter(PAD_BUTTON now) {
		// Lever commands are built only while AIR is clear.
		if(!isInTheAir()) {
			CheckLeverCommand(now);
		}
	}

	/// <summary>
	/// 要求タスクアクションステップ初期化
	/// </summary>
	/// <returns><c>true</c>, if to current command was set, <c>false</c> otherwise.</returns>
	protected void SetRequestCommandToCurrentCommand() {
		// Clone clears currentCommand before copying, so its order-change event fires twice: old
		// to DUMMY, then DUMMY to new. actionStep restarts at 0 unless NOT_CLEAR_ACTION_STEP is
		// set, which SetKnockBack and SetRejumpCommand use to keep a preset step.
		requestCommand.Clone(ref currentCommand);
		if(!requestCommand.CheckFlag (Command.FLAG.NOT_CLEAR_ACTION_STEP)) {
			actionStep = 0;
		}
		if(requestCommand.CheckFlag (Command.FLAG.SET_OPTIONAL_ANIME_OFF)) {
			noOptionalAnime = false;
		}
	}

	/// <summary>
	/// 攻撃コードをアニメに
	/// </summary>
	/// <returns>The command to anime.</returns>
	protected string AttackCommandToAnime() {
		// Always reads column 0 of this character's row in CommandTable.shiftTable.
		int extype = 0;
		return(CommandTable.shiftTable[(byte)characterId][extype]);
	}
	/// <summary>
	/// 攻撃アニメを設定
	/// </summary>
	void SetAttackAnimeByCommand() {
		SetCharacterAnime(AttackCommandToAnime());
		SetAnimeParameter(Command.TABLE.ATTACK_SHIFT);
	}

	/// <summary>
	/// コマンドをアニメに変換する
	/// </summary>
	/// <returns>The anime.</returns>
	/// <param name="tbl">Tbl.</param>
	string CommandToAnime(Command.TABLE tbl) {
		// Common tables are 1-based into the character's row: a 10-name row serves tables 1 to 10,
		// and table 11 falls back to IDLE, index 0. DUMMY gives an empty name. Character-specific
		// tables index characteristicCommandToAnimeTable counting from COMMON_MAX.
		if(Command.TABLE.COMMON_MAX > tbl) {
			if(tbl == Command.TABLE.DUMMY) {
				return("");
			}
			else {
				if(CommandTable.commandToAnimeTable[(byte)characterId].Length < (byte)tbl) {
					tbl = Command.TABLE.IDLE;
				}
				return(CommandTable.commandToAnimeTable[(byte)characterId][(byte)tbl - 1]);
			}
		}
		return(CommandTable.characteristicCommandToAnimeTable[(byte)characterId][(byte)tbl - (byte)Command.TABLE.COMMON_MAX]);
	}
	/// <summary>
	/// 登録試したテーブルを使用してよいか
	/// </summary>
	/// <returns><c>true</c>, if command table available was ised, <c>false</c> otherwise.</returns>
	/// <param name="tbl">Tbl.</param>
	public bool isCommandTableAvailable(Command.TABLE tbl) {
		// Same indexing as CommandToAnime; a table is usable only when its clip name is not empty.
		if(Command.TABLE.COMMON_MAX > tbl) {
			if(CommandTable.commandToAnimeTable[(byte)characterId].Length < (byte)tbl) {
				return(false);
			}
			return(0 < CommandTable.commandToAnimeTable[(byte)characterId][(byte)tbl - 1].Length);
		}
		return(0 < CommandTable.characteristicCommandToAnimeTable[(byte)characterId][(byte)tbl - (byte)Command.TABLE.COMMON_MAX].Length);
	}
	/// <summary>
	/// テーブルからアニメに変換
	/// </summary>
	protected void SetAnimeByTable() {
		// Reads the table from requestCommand but the LOOP flag from currentCommand; its callers
		// run it right after SetRequestCommandToCurrentCommand, which makes the two equal.
		SetCharacterAnime(CommandToAnime(requestCommand.Table));
		SetAnimeParameter(requestCommand.Table);
		if(currentCommand.CheckFlag (Command.FLAG.LOOP)) {
			SetAnimeLoopOn();
		}
	}

	/// <summary>
	/// テーブルからアニメに変換
	/// </summary>
	public bool SetAnimeByTable(Command.TABLE tbl) {
		// Changes only currentCommand's table; order and flags stay. Returns whether the clip was
		// set.
		bool ans = SetCharacterAnime(CommandToAnime(tbl));
		SetAnimeParameter(tbl);
		currentCommand.Table = tbl;
		return(ans);
	}

	/// <summary>
	/// アイドルテーブル取得
	/// </summary>
	/// <returns>The idle table.</returns>
	protected Command.TABLE GetIdleTable() {
		Command.TABLE tbl;
		if(isSquating()) {
			tbl = Command.TABLE.SQUAT_LOOP;
		}
		else {
			tbl = Command.TABLE.IDLE;
		}
		return(tbl);
	}
	/// <summary>
	/// IDLE状態に戻す
	/// </summary>
	void IdleCommand() {
		// Does nothing while the right idle table (SQUAT_LOOP when squatting) is still playing.
		Command.TABLE req_tbl = GetIdleTable();
		if(currentCommand.Table == req_tbl && !isAnimeEnd()) {
			return;
		}
		requestCommand.order = Command.ORDER.IDLE;
		requestCommand.Table = req_tbl;
		SetRequestCommandToCurrentCommand();
		SetAnimeByTable();
	}

	/// <summary>
	/// 共通コマンド
	/// </summary>
	void CommonCommand() {
		// TURN, RUN and GUARD restart only on change. TURN restarts when the order differs, RUN
		// when the table differs or the clip has ended, and GUARD when the order differs or
		// actionStep is 0. ATTACK_SHIFT uses the shift-table clip.
		switch(requestCommand.order) {
		case Command.ORDER.ATTACK_SHIFT:
			SetRequestCommandToCurrentCommand();
			SetAttackAnimeByCommand();
			break;
		case Command.ORDER.TURN:
			if(currentCommand.order != requestCommand.order) {
				SetRequestCommandToCurrentCommand();
				SetAnimeByTable();
			}
			break;
		case Command.ORDER.IDLE:
			IdleCommand();
			break;
		case Command.ORDER.DUMMY:
			// No request this frame: once the clip ends, or once a run has lasted over runMinTime
			// (0.15 s), the character returns to idle unless down. Letting go of the lever during
			// a run stops it this way.
			if(isAnimeEnd() || (isRunning() && runMinTime < runningTime)) {
				if(!isDown()) {
					IdleCommand();
				}
			}
			break;
		case Command.ORDER.GUARD:
			if(currentCommand.order != requestCommand.order || (byte)ActionStep == 0) {
				SetRequestCommandToCurrentCommand();
				SetAnimeByTable();
			}
			break;
		case Command.ORDER.RUN:
			if(currentCommand.Table != requestCommand.Table || isAnimeEnd()) {
				SetRequestCommandToCurrentCommand();
				SetAnimeByTable();
			}
			break;
		default:
			SetRequestCommandToCurrentCommand();
			SetAnimeByTable();
			break;
		}
	}

	/// <summary>
	/// コマンドを設定する
	/// </summary>
	protected void SetCommand() {
		// Common orders go through CommonCommand's rules; character-specific orders always restart
		// their table.
		if(Command.ORDER.COMMON_MAX > requestCommand.order) {
			CommonCommand();
		}
		else {
			SetRequestCommandToCurrentCommand();
			SetAnimeByTable();
		}
	}


	/// <summary>
	/// 一時的に停止制御
	/// </summary>
	public void SetFreezeCommand() {
		// A strong request, so the IDLE cannot be refused. IGNORE_PAD then makes the pad readers
		// use stored values until UnsetFreezeCommand.
		InterruptCommand();
		SetForceCommand(Command.ORDER.IDLE,true);
		SetStatusFlagOn(STATUS_FLAG.IGNORE_PAD);
	}

	/// <summary>
	/// 一時停止解除
	/// </summary>
	public void UnsetFreezeCommand() {
		SetStatusFlagOff(STATUS_FLAG.IGNORE_PAD);
	}

	/// <summary>
	/// ジャンプ操作を禁止する
	/// </summary>
	public void ForbitJumpControl() {
		// A negative jumpTime makes JumpControl return false at once.
		jumpTime = -1;
		PrintCollision("forbit");
	}

	/// <summary>
	/// 空中ジャンプ制御
	/// </summary>
	/// <param name="add_y">If set to <c>true</c> add y.</param>
	protected bool JumpControl(bool add_y = false) {
		// Air steering for one frame; returns whether the velocity changed. It gives up for a
		// negative jumpTime, down, a fast fall (FALL with y below -20), roll-through, rising
		// knockback and uppercut; an uppercut instead ends its attack at collisionEndFrame. A dive
		// steers only after 1 or 2 rebounds.
		if(0 <= jumpTime) {
			jumpTime += Time.deltaTime;
		}
		if(jumpTime < 0 || isDown() || CheckStatusFlag(STATUS_FLAG.FALL) && rigidbody.velocity.y < -20.0f || CheckStatusFlag (STATUS_FLAG.REQUEST_ROLL_THROUGH) || (CheckStatusFlag(STATUS_FLAG.KNOCKBACK) && 0 <= rigidbody.velocity.y)) {
			return(false);
		}
		// Keeps the highest y reached in this jump.
		float ypos = jumpTopPositionY;
		if(ypos < transform.position.y) {
			jumpTopPositionY = transform.position.y;
		}
		if(isUpperCut()) {
			if(CheckJustFrameOrGreater(frame,collisionEndFrame)) {
				AttackEnd();
			}
			return(false);
		}
		else if(CheckStatusFlag(STATUS_FLAG.DIVE)) {
			if(0 == reboundCount || SPRING_MAX < reboundCount) {
				return(false);
			}
		}
		float vx = virtualVelocity.x;
		bool is_adjust = false;
		// Back lever flips the facing. Because the lever is mirrored by facing, the same hold
		// reads FRONT on later frames and then steers.
		if(CheckLeverBackSide()) {
			SetBodyDirection((bodyDirection == BODY_DIR.NORMAL)?BODY_DIR.OPPOSITE:BODY_DIR.NORMAL);
			if(isTrumbo() && CheckStatusFlag(STATUS_FLAG.DASH|STATUS_FLAG.ATTACKING,STATUS_FLAG.DASH|STATUS_FLAG.ATTACKING)) {
				((PlayerControl)this).CreateBodyEffect(MainMenu.PLAYER_EFFECT.dash, MainMenu.PLAYER_EFFECT.dashL);
			}
		}
		else if(CheckLeverFrontSide() && 0 == collisionList.Count) {
			// Only with no contacts. The target sx is leverX (world sign) times 10, or 20 when
			// rolling, and vx eases toward it only when slower or opposite. E.g. vx 2, sx 10, coef
			// 10 at dt 1/60: vx = 2 + 8×0.167 ≈ 3.33.
			float sx = leverX * (!isRolling()?jumpLeverCoefficient:rollJumpLeverCoefficient);
			if((vx * sx < 0) || Mathf.Abs(vx) < Mathf.Abs(sx)) {
				float coef;
				if(CheckStatusFlag(STATUS_FLAG.ROLL|STATUS_FLAG.REBOUND_BY_TIRE,STATUS_FLAG.ROLL|STATUS_FLAG.REBOUND_BY_TIRE)) {
					coef = 30.0f;
				}
				else {
					coef = 10.0f;
				}
				vx = Mathf.Lerp(vx,sx,Time.deltaTime * coef);
				is_adjust = true;
			}
		}
		float vy = virtualVelocity.y;
		// For TRUMBO, add_y lets PlayerControl.PlayerJumpControl change vy.
		if(add_y && isTrumbo() && ((PlayerControl)this).PlayerJumpControl(ref vy)) {
			is_adjust = true;
		}
		if(is_adjust) {
			// Rigidbody, virtualVelocity and the virtual object are updated together, and the
			// virtual object is put back onto the body.
			rigidbody.velocity = virtualVelocity = new Vector3(vx,vy,rigidbody.velocity.z);
			SetVirtualObject();
			ResetVirtualObjectPosition();
		}
		return(is_adjust);
	}
	
	/// <summary>
	/// 仮想オブジェクト有効化
	/// </summary>
	protected void ActivateVirtualObject(bool gra = true) {
		// Places the virtual object on the body with virtualVelocity and gravity on or off as
		// asked, then enables it; PositionControl follows it during jumps.
		if(virtualObject) {
			virtualObject.transform.position = transform.position;
			virtualObject.rigidbody.velocity = virtualVelocity;
			virtualObject.rigidbody.useGravity = gra;
			virtualObject.SetActive(true);
			PrintCollision("ActivateVirtualObject:"+virtualVelocity);
		}
	}

	/// <summary>
	/// 仮想オブジェクト無効化
	/// </summary>
	protected void DisactivateVirtualObject() {
		if(virtualObject && virtualObject.activeSelf) {
			virtualObject.SetActive(false);
			PrintCollision("DisactivateVirtualObject");
		}
	}
	/// <summary>
	/// ジャンプ開始直後のパラメータ初期化
	/// </summary>
	protected void SetJumpBegin() {
		// Enters the air: AIR goes on and the ground, fall, rebound and slide states go off.
		// REQUEST_ON_GROUND is in the off set, so the jump-begin guard cannot block AIR.
		// virtualVelocity then takes over from the rigidbody's velocity.
		SetStatusFlagOnAndOff(STATUS_FLAG.AIR,STATUS_FLAG.FALL|STATUS_FLAG.GROUND|STATUS_FLAG.REQUEST_REBOUND|STATUS_FLAG.REBOUND_BY_FLIPPER|STATUS_FLAG.REBOUND_BY_CHARACTER|STATUS_FLAG.KNOCKBACK|STATUS_FLAG.REBOUND_BY_TIRE|STATUS_FLAG.REQUEST_ON_GROUND|STATUS_FLAG.SLIDE);
		jumpTime = 0;
		reboundCount = 0;
		virtualVelocity = rigidbody.velocity;
		SetVirtualObject();
		ResetVirtualObjectPosition();
		PrintCollision("setJumpBegin:"+transform.position+":"+virtualVelocity);
		// Nudges 0.05 along the velocity; e.g. velocity (3,4) moves the body by (0.03,0.04). A
		// zero velocity gives no nudge.
		transform.position += (virtualVelocity.normalized * AVOID_COLLISION_OFFSET);//衝突防止
		PrintCollision("->"+transform.position);
		// Jump base and apex both start at the last ground y, not at the current position.
		jumpBeginPositionY = jumpTopPositionY = hitGroundY; //jump始点y座標を記憶		
		SetSquatOff();
		rigidbody.WakeUp();
		collisionList.Clear();
		TerrainObject = null;
		stopWalking = stopWalkingBack = false;
	}
	/// <summary>
	/// ジャンプ終了セット
	/// </summary>
	/// <param name="next_tbl">Next table.</param>
	void SetJumpEnd(Command.TABLE next_tbl = Command.TABLE.JUMP_END,bool no_effect = false) {
		// Returns at once unless AIR is set. For non-TRUMBO characters, the InterruptCommand below
		// clears AIR through ClearAir, so a repeat call stops at that check. TRUMBO hands the
		// landing to PlayerControl; the others switch to next_tbl, play the landing sound and set
		// JUMP_END.
		if(!isInTheAir()) {
			PrintCollision("duplicate jumpend");
			return;
		}
		PrintCollision("set jump end:"+next_tbl);
		PushoutByWall();
		if(isTrumbo()) {
			((PlayerControl)this).SetPlayerJumpEnd(next_tbl,no_effect);
		}
		else {
			InterruptCommand();
			SetAnimeByTable(next_tbl);
			PlaySE(SE_TABLE.SE_JUMP_LAND);
			actionStep = CharacterBase.ACTION_STEP.JUMP_END;
		}
	}
	/// <summary>
	/// 単位角度へ補間
	/// </summary>
	void SlerpRoatationToIdentity() {
		// Moves part of the way to the untilted pose on each call; the fraction comes from
		// TimeDeltaFrameClamp1 with rate 0.1.
		transform.localRotation = Quaternion.Slerp(transform.localRotation,GetIdentityRotation(),TimeDeltaFrameClamp1(JUMP_ROTATION_SLERP_RATE)); 
	}

	/// <summary>
	/// ジャンプ開始
	/// </summary>
	protected void ActionStepJumpUpStart() {
		// Rising phase. Extra y control applies only in the first 0.255 s and never after a tire
		// bounce. The step moves to JUMP_AIR_UP_LOOP once the clip ends or the body stops rising,
		// and GROUND and REQUEST_REBOUND are cleared again.
		JumpControl((CheckStatusFlag(STATUS_FLAG.REBOUND_BY_TIRE))?false:(jumpTime < (0.5f / 2) + 0.005f));
		SlerpRoatationToIdentity();
		if (isAnimeEnd() || rigidbody.velocity.y <= 0)
		{
			actionStep = ACTION_STEP.JUMP_AIR_UP_LOOP;
			if(SetJumpAnime()) {
				SetAnimeLoopOn();
			}
			SetStatusFlagOnAndOff(STATUS_FLAG.AIR,STATUS_FLAG.GROUND|STATUS_FLAG.REQUEST_REBOUND);
		}
	}

	/// <summary>
	/// ジャンプ上昇ループ
	/// </summary>
	protected bool ActionStepJumpUpLoop() {
		// At the apex (y speed ≤ 0), the step advances by one, from JUMP_AIR_UP_LOOP to
		// JUMP_AIR_TOP_LOOP. The next jump table is chosen, tilt is removed at once, and the call
		// returns true on that frame.
		JumpControl(false);
		SlerpRoatationToIdentity();
		bool isTop = false;
		if (0 >= rigidbody.velocity.y)
		{
			actionStep = (ACTION_STEP)((byte)actionStep + 1);
			SetJumpAnime();
			transform.localRotation = GetIdentityRotation();
			isTop = true;
		}
		return(isTop);
	}

	/// <summary>
	/// ジャンプ下降開始時
	/// </summary>
	protected bool ActionStepJumpDownStart() {
		// A rolling character goes straight to the down loop. Otherwise the loop starts when the
		// clip ends, or at once when the next table uses the same clip.
		ActionJumpDescending();
		if(isRolling()) {
			actionStep = ACTION_STEP.JUMP_AIR_DOWN_LOOP;
			return(true);
		}
		if (isAnimeEnd() || isSameAnime(currentCommand.Table,(Command.TABLE)((byte)currentCommand.Table + 1))) {
			actionStep = ACTION_STEP.JUMP_AIR_DOWN_LOOP;
			if(SetJumpAnime()) {
				SetAnimeLoopOn();
			}
			return(true);
		}
		return(false);
	}

	/// <summary>
	/// ジャンプ着地時
	/// </summary>
	protected void ActionStepJumpEnd() {
		// Landing step: stops the body and pushes it out of any wall it came down against.
		SetVelocity(Vector3.zero);
		PushoutByWall();
	}

	/// <summary>
	/// 次のコマンド要求を取り消す
	/// Drops any pending next table, so the current animation is not followed by one.
	/// </summary>
	protected void SetNextTable() {
		SetNextTable(Command.TABLE.DUMMY,false);
	}
	/// <summary>
	/// 次にするコマンド要求
	/// </summary>
	/// <param name="tbl">Tbl.</param>
	/// <param name="loop">If set to <c>true</c> loop.</param>
	protected void SetNextTable(Command.TABLE tbl,bool loop = true) {
		// tbl starts when the current clip ends (see FrameControl), and loop makes it loop from
		// then on. The form without arguments cancels any queued table.
		nextTable = tbl;
		if(loop) {
			SetAnimeFlagOn(ANIME_FLAG.NEXT_COMMAND_LOOP);
		}
		else {
			SetAnimeFlagOff(ANIME_FLAG.NEXT_COMMAND_LOOP);
		}
	}

	/// <summary>
	/// アニメをループさせる
	/// </summary>
	public void SetAnimeLoopOn() {
		SetAnimeFlagOn(ANIME_FLAG.LOOP);
	}

	/// <summary>
	/// アニメのループをやめる
	/// </summary>
	public void SetAnimeLoopOff() {
		SetAnimeFlagOff(ANIME_FLAG.LOOP);
	}

	/// <summary>
	/// ノックバックセット
	/// </summary>
	/// <param name="obj">Object.</param>
	/// <param name="vx">Vx.</param>
	/// <param name="vy">Vy.</param>
	public void SetKnockBack(GameObject obj,float vx,float vy) {
		// Ignored when dead or down. In the air, unless buttstomping, the velocity applies at once
		// and a dive turns into a roll. On the ground the velocity waits in requestVelocity, and a
		// forced JUMP starts at JUMP_KNOCKBACK_INIT, with JUMP_UP_START if the character has it
		// and IDLE if not.
		if(!isDead() && !isDown()) {
			Vector3 v = new Vector3(vx,vy);
			if(isInTheAir() && !isButtStomp()) {
				jumpTime = 0;
				SetVelocity(v);
				if(isDive()) {
					SetStatusFlagOnAndOff(STATUS_FLAG.ROLL,STATUS_FLAG.DIVE|STATUS_FLAG.ZERO_GRAVITY);
				}
				DisactivateVirtualObject();
			}
			else {
				requestVelocity = v;
				actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				InterruptCommand();
				SetForceCommandTable(Command.ORDER.JUMP,(isCommandTableAvailable(Command.TABLE.JUMP_UP_START))?Command.TABLE.JUMP_UP_START:Command.TABLE.IDLE,Command.FLAG.NOT_CLEAR_ACTION_STEP);
			}
			actionTarget = obj;
			// KNOCKBACK stays until PositionControl sees y speed ≤ 0; pending ground, rebound and
			// roll-through requests are dropped.
			SetStatusFlagOnAndOff(STATUS_FLAG.KNOCKBACK,STATUS_FLAG.REQUEST_REBOUND|STATUS_FLAG.REQUEST_ON_GROUND|STATUS_FLAG.REQUEST_ROLL_THROUGH);
			PrintCollision("knockback:"+v);
		}
	}
	#region Command 機能
	/// <summary>
	/// 走行更新
	/// </summary>
	/// <param name="rate">Rate.</param>
	protected RUN_TYPE UpdateRun(float rate = 1) {
		// Step size is TimeDeltaFrame × distance × rate, times frameSpeed when that is nonzero:
		// TimeDeltaFrame 1, moveDistanceX 0.1 and frameSpeed 2 give 0.2. Slides use slideDistanceX
		// and squats squatMoveDistanceX.
		float sx;
		if(isSlide()) {
			sx = TimeDeltaFrame * slideDistanceX * rate;
		}
		else {
			sx = TimeDeltaFrame * ((!isSquating())?moveDistanceX:squatMoveDistanceX) * rate;
		}
		if(frameSpeed != 0) {
			sx*= frameSpeed;
		}
		// The step follows the slope without mirroring and is mirrored only when applied. The
		// obstacle ray uses the facing direction, reversed for RUN_BACK and SQUAT_MOVE_BACK.
		Vector3 mv = GetForwardVector(false);
		bool is_forward = currentCommand.Table != Command.TABLE.RUN_BACK && currentCommand.Table != Command.TABLE.SQUAT_MOVE_BACK;
		mv = mv * (is_forward?sx:-sx);
		Vector3 dir = GetForwardVector(true);
		if(!is_forward) {
			dir = -dir;
		}
		// The ray reach includes this frame's step, so a wall within that distance blocks the
		// move. A dash or slide passes throughRolling objects.
		RUN_TYPE ans = CheckObstacleForWalk(new Vector3(Mathf.Abs(mv.x) + originalCollisionOffset.x + AVOID_COLLISION_OFFSET * 2,originalCollisionOffset.y),dir,isDashOrSlide());
		if(RUN_TYPE.NONE == ans) {
			// Recorded only when the step is taken; a blocked step leaves the previous value.
			runningVelocity = mv;
			//位置調節
			transform.position += (isNormalBodyDirection())?mv:new Vector3(-mv.x,mv.y,mv.z);
		}
		else if(isTrumbo() && RUN_TYPE.UPPER_OBSTACLE == ans && !isSquating() && !isDash()) {
			// A standing TRUMBO that is not dashing crouches under a head-height obstacle;
			// FORCE_SQUAT keeps it down until ActionRun finds head room.
			SetForceCommandTable(Command.ORDER.SQUAT,Command.TABLE.SQUAT_BEGIN);
			SetStatusFlagOn(STATUS_FLAG.FORCE_SQUAT);
		}
		return(ans);
	}

	/// <summary>
	/// ラストテーブル取得
	/// </summary>
	/// <returns>The run end table.</returns>
	Command.TABLE GetRunEndTable(){
		return(Command.TABLE.RUN);
	}
	#endregion Command 機能

	#region 部品制御処理
	/// <summary>
	/// ビューパーツ解体関数
	/// </summary>
	/// <param name="v">V.</param>
	protected virtual void ReleaseBodyParts(Vector3 v) {
	}
	
	/// <summary>
	/// 再始動
	/// </summary>
	public void Restart() {
		ResetBase();
	}
		
	/// <summary>
	/// リセット基本機能
	/// </summary>
	protected void ResetBase() {
		// Refills hp to hpMax and clears command state. currentCommand is cleared before the IDLE
		// request, so a DEAD current order no longer blocks it. Velocity is zeroed last.
		hp = hpMax;
		InterruptCommand();
		currentCommand.Clear();
		SetForceCommand(Command.ORDER.IDLE);
		SetVelocity(Vector3.zero);
	}

	/// <summary>
	/// Notifies the death listeners, passing this character.
	/// </summary>
	protected void characterDeadEvent() {
		if(characterDeadEventHandle != null) {
			characterDeadEventHandle(this);
		}
	}

	/// <summary>
	/// 自殺＝急死
	/// </summary>
	public void Suicide () {
		// Plays the death sound at the position rather than on the object, lowers the skull meter
		// and notifies listeners, then destroys the game object.
		CreateItem ();
		SoundControl.PlaySE ("Dead_Troop", transform.position);
		GameControl.GetInstance.DecreaseSkullMeter (GameControl.SKULL_LEVEL.SMALL, this);
		characterDeadEvent();
		GameObject.Destroy (gameObject);
	}


	/// <summary>
	/// メッシュの色を変える
	/// </summary>
	protected void FlashMeshBody(WrapMode wm = WrapMode.Default) {
		// Restarts each enabled mesh's Animation with wrap mode wm; meshes already playing are
		// skipped, so a running flash is not restarted.
		foreach(SkinnedMeshRenderer smr in meshBodyList) {
			if(smr.enabled && !smr.animation.isPlaying) {
				smr.animation.Rewind();
				smr.animation.Play();
				smr.animation.wrapMode = wm;
			}
		}
	}
	/// <summary>
	/// SE再生
	/// </summary>
	protected void PlaySE(SE_TABLE se) {
		// SE_DEAD plays at the position, the other sounds on this object.
		if(enemySeNameTable[(byte)se] == string.Empty) {
			return;
		}
		if(se == SE_TABLE.SE_DEAD) {
			SoundControl.PlaySE(enemySeNameTable[(byte)se],transform.position);
		}
		else {
			SoundControl.PlaySE(enemySeNameTable[(byte)se],this);
		}
	}
	/// <summary>
	/// ダメージ音
	/// </summary>
	/// <param name="dmg">Dmg.</param>
	protected void PlayDamageSE(DAMAGE dmg){
		// Silent for TRUMBO; bosses and hits of L or above use the large sound.
		if(isTrumbo()) {
			return;
		}
		if(dmg < DAMAGE.L && !isBoss()) {
			SoundControl.PlaySE(SoundControl.SE_ID.EnemyDamageS1,this);
		}
		else {
			SoundControl.PlaySE(SoundControl.SE_ID.EnemyDamageL1,this);
		}
	}
	/// <summary>
	/// 水中に入った
	/// </summary>
	/// <param name="water">Water.</param>
	public virtual void HitWater(GameObject water) {
	}

	/// <summary>
	/// 走る速度を無効とする
	/// </summary>
	public void ResetRunSpeed() {
		runningTime = 0;
	}
	
	/// <summary>
	/// 対象の向き設定
	/// </summary>
	/// <param name="dir">Dir.</param>
	public void SetBodyDirection(BODY_DIR dir) {
		// Y becomes 0 or 180, and the body's Z tilt is negated to go with the flipped Y. Unless
		// noTurnScaleMinus1 is set, the model is also turned and scaled -1 in x, and TRUMBO's
		// hostages swap sides.
		bodyDirection = dir;
		float sc,ry;
		switch(dir) {
		case BODY_DIR.NORMAL:
			sc = 1;
			ry = 0;
			break;
		default:
			sc = -1;
			ry = 180.0f;
			break;
		}
		transform.localRotation = Quaternion.Euler(0,ry,-transform.localRotation.eulerAngles.z);
		if(!noTurnScaleMinus1) {
			animeModel.transform.localRotation = Quaternion.Euler(0,ry,0);
			animeModel.transform.localScale = new Vector3(sc,1,1);
			if(isTrumbo()) {
				((PlayerControl)this).SwapHostagePosition(dir == BODY_DIR.NORMAL);
			}
		}
	}
	/// <summary>
	/// 対象の位置に移動
	/// </summary>
	/// <param name="tag">Tag.</param>
	protected void TranslateTo(Vector3 tag) {
		transform.position = tag;
	}
	/// <summary>
	/// 対象の位置に移動
	/// </summary>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	/// <param name="z">The z coordinate.</param>
	protected void TranslateTo(float x,float y,float z) {
		TranslateTo(new Vector3(x,y,z));
	}	
	/// <summary>
	/// ダウン開始
	/// </summary>
	protected void SetDownBegin() {
		// Lifts the body before the down. A non-TRUMBO character on the ground rises by twice the
		// collision y offset, in the air not at all; TRUMBO always rises by one offset.
		InterruptCommand();
		CreateHitmark(MainMenu.PREFAB.hitMark);
		TranslateTo(transform.position.x,transform.position.y + (!isTrumbo()?(isInTheAir()?0:collisionOffset.y * 2):collisionOffset.y),transform.position.z);
	}
	/// <summary>
	/// 対象ボディー方向反転リクエスト
	/// </summary>
	public void SetBodyTurn() {
		requestTurn = true;
	}
	
	/// <summary>
	/// ヒットマークを作る
	/// </summary>
	/// <param name="t">T.</param>
	protected void CreateHitmark(MainMenu.PREFAB t) {
		// Skipped while damagePosition is zero, meaning no hit position is recorded. A named
		// damage prefab is parented to the body, except for guard marks.
		if(damagePosition == Vector3.zero) {
			return;
		}
		if(damagePrefabName != null && t != MainMenu.PREFAB.guard) {
			GameObject ef = Instantiate(Resources.Load("Prefabs/Effects/"+ damagePrefabName),damagePosition,transform.rotation) as GameObject;
			ef.transform.parent = transform;
			MainMenu.SetShadowOff(ef);
		}
		MainMenu.CreateInstance(t,damagePosition);
	}
	#endregion 部品制御処理

	#region コマンド制御

	/// <summary>
	/// 同じアニメか
	/// </summary>
	/// <returns><c>true</c>, if same anime was ised, <c>false</c> otherwise.</returns>
	/// <param name="tbl0">Tb.</param>
	/// <param name="tbl1">Tb.</param>
	bool isSameAnime(Command.TABLE tbl0,Command.TABLE tbl1) {
		// True when both tables map to the same clip name for this character.
		return(CommandToAnime(tbl0) == CommandToAnime(tbl1));
	}
	#region attack
	/// <summary>
	/// コマンド種類から攻撃の種類を更新する
	/// </summary>
	ATTACK_COLLIDER GetAttackColliderType() {
		// Picks the attack slot from the current order; any other order uses DEFAULT.
		ATTACK_COLLIDER t;
		switch(currentCommand.order) {
		case Command.ORDER.JUMP:
			t = ATTACK_COLLIDER.JUMP;
			break;
		case Command.ORDER.ATTACK_EX:
			t = ATTACK_COLLIDER.EX;
			break;
		case Command.ORDER.ATTACK_SQUAT:
			t = ATTACK_COLLIDER.SQUAT;
			break;
		default:
			t = ATTACK_COLLIDER.DEFAULT;
			break;
		}
		return(t);
	}

	/// <summary>
	/// 現在攻撃コライダーに一致するか
	/// </summary>
	/// <returns><c>true</c>, if current attack collider was ised, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public bool isCurrentAttackCollider(GameObject obj) {
		// Compares with the slot chosen by the last AttackStart.
		return(obj == attackCollider[(byte)currentAttackCollider]);
	}

	/// <summary>
	/// 攻撃コライダーの状態を更新する
	/// </summary>
	protected void UpdateAttackCollision() {
		// Keeps the active slot's trigger on its joint. Facing OPPOSITE, X and Y angles are
		// negated to match the mirrored model. Without a joint, the trigger sits at local zero.
		// LateUpdate runs this on every frame of an attack.
		int no = (int)currentAttackCollider;
		GameObject col = attackCollider[no];
		if(col) {
			GameObject jo = attackJoint[no];
			if(jo) {
				col.transform.position = jo.transform.position;
				if(isNormalBodyDirection()) {
					col.transform.localRotation = jo.transform.localRotation;
				}
				else {
					col.transform.localRotation = Quaternion.Euler(-jo.transform.localRotation.eulerAngles.x,-jo.transform.localRotation.eulerAngles.y,jo.transform.localRotation.eulerAngles.z);
				}
			}
			else {
				col.transform.localPosition = Vector3.zero;
			}
		}
	}
	/// <summary>
	/// 攻撃情報初期化
	/// </summary>
	protected void AttackInit(){
		requestShift.Clear();
	}
	/// <summary>
	/// 攻撃コライダー状態に戻す
	/// </summary>
	protected void AttackStart(GameObject obj = null) {
		// With no object given, the slot comes from the current order. With one given,
		// currentAttackCollider is left as it is, so AttackStart(t) sets it first.
		if(!obj) {
			currentAttackCollider = GetAttackColliderType();
			obj = attackCollider[(int)currentAttackCollider];
		}
		UpdateAttackCollision();
		obj.SetActive(true);
		SetStatusFlagOn(STATUS_FLAG.ATTACKING);
		if(!isTrumbo()) {
			PlaySE((isInTheAir())?SE_TABLE.SE_ATTACK_AIR:SE_TABLE.SE_ATTACK);
		}
	}
	/// <summary>
	/// 攻撃コライダー状態戻す
	/// </summary>
	/// <param name="t">T.</param>
	public void AttackStart(ATTACK_COLLIDER t) {
		SetStatusFlagOn(STATUS_FLAG.ATTACKING);
		currentAttackCollider = t;
		AttackStart(attackCollider[(int)currentAttackCollider]);
	}
	/// <summary>
	/// 攻撃コライダーにしているオブジェクトの時間切れ
	/// </summary>
	public void AttackEnd() {
		// All slots go off, which also covers slots that share the DEFAULT object. attackType is
		// reset even if no attack was on.
		if(CheckStatusFlag(STATUS_FLAG.ATTACKING)) {
			for(int i=0;i<(int)ATTACK_COLLIDER.MAX;i++) {
				if(attackCollider[i]) {
					attackCollider[i].SetActive(false);
				}
			}
			SetStatusFlagOff(STATUS_FLAG.ATTACKING);
		}
		attackType = ATTACK_TYPE.NONE;
	}
	#endregion attack
	#region action command
	/// <summary>
	/// 走行アクション
	/// </summary>
	protected void ActionRun(float speed = 2.8f,float squatingSpeed = 1.0f) {
		// INIT resets the run timer, sets the animation speed (2.8 standing, 1.0 squatting) and
		// loops; END freezes the run once RUN_STOP was chosen. An obstacle stops the run only
		// after runMinTime (0.15 s).
		if(ActionStep == ACTION_STEP.INIT) {
			ResetRunSpeed();
			SetAnimeSpeed((!isSquating())?speed:squatingSpeed);
			SetAnimeLoopOn();
			actionStep = ACTION_STEP.WAIT;
		}else if(ActionStep == ACTION_STEP.END){//ストップフラグがあれば
			return;
		}
		runningTime += Time.deltaTime;
		RUN_TYPE obs = UpdateRun();
		if(RUN_TYPE.OBSTACLE == obs && runMinTime < runningTime) {
			//障害物に当たったら止まる
			if(!(isSquating())) {
				// RUN_STOP plays if this character has it; otherwise IDLE is forced.
				if(isCommandTableAvailable(Command.TABLE.RUN_STOP)) {
					SetAnimeByTable(Command.TABLE.RUN_STOP);
					actionStep = ACTION_STEP.END;
				}
				else {
					SetForceCommand(Command.ORDER.IDLE);
				}
			}
			else {
				SetForceCommand(Command.ORDER.IDLE);
			}
			// stopWalking then blocks forward requests until the lever is let go.
			if(RUN_TYPE.OBSTACLE == obs) {
				stopWalking = true;
			}
			else {
				stopWalkingBack = true;
			}
		}
		// Once nothing is overhead and the run meets no head-height block, FORCE_SQUAT is lifted
		// and the squat is ended.
		if(RUN_TYPE.UPPER_OBSTACLE != obs &&CheckStatusFlag(STATUS_FLAG.FORCE_SQUAT) && !CheckObstacleUpper()) {
			SetStatusFlagOff(STATUS_FLAG.FORCE_SQUAT);
			SetForceCommandTable(Command.ORDER.SQUAT,Command.TABLE.SQUAT_END);
		}
	}

	/// <summary>
	/// Descending frame: steers without y control and removes tilt.
	/// </summary>
	protected void ActionJumpDescending(){
		JumpControl(false);
		SlerpRoatationToIdentity();
	}

	/// <summary>
	/// Advances currentCommand's table by one when it is at most DOWN_BEGIN (but not IDLE) or
	/// character-specific; e.g. JUMP_UP_START becomes JUMP_UP_LOOP. A rolling character keeps its
	/// animation and gets false; otherwise the result is true.
	/// </summary>
	bool SetJumpAnime() {
		if(isRolling()) {
			return(false);
		}
		Command.TABLE table = currentCommand.Table;
		if((Command.TABLE.DOWN_BEGIN >= table && Command.TABLE.IDLE != table) || Command.TABLE.COMMON_MAX <= table) {
			table = (Command.TABLE)((byte)table + 1);
			// An unavailable next table, or JUMP_TOP_LOOP with R_DOWN not held, jumps to
			// JUMP_DOWN_START and one step further, e.g. from JUMP_AIR_TOP_LOOP (10) to
			// JUMP_AIR_DOWN_START (11).
			if(!isCommandTableAvailable(table) || (Command.TABLE.JUMP_TOP_LOOP == table && !(CheckPadButton(padStatus,PAD_BUTTON.R_DOWN)))) {
				table = Command.TABLE.JUMP_DOWN_START;
				actionStep = (ACTION_STEP)((byte)actionStep + 1);
			}
			SetAnimeByTable(table);
		}
		return(true);
	}

	/// <summary>
	/// ダメージアクション
	/// </summary>
	protected void ActionDamage(bool isKnockBack = false) {
		// INIT runs once: TRUMBO gets a small frame-stop shake, commands are cut, the hit mark and
		// mesh flash play, and living characters shed parts. On every frame the tilt is reset and,
		// unless in knockback, the body stops.
		switch(actionStep) {
		case ACTION_STEP.INIT:
		{
			if(isTrumbo()) {
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopSmall,null);
			}
			InterruptCommand();
			CreateHitmark(MainMenu.PREFAB.hitMark);
			if(!(isDead())) {
				ReleaseBodyParts(new Vector3(0,10.0f));
			}
			FlashMeshBody();
			actionStep = CharacterBase.ACTION_STEP.WAIT;
		}
		break;
		}
		ResetRotation();
		if(!isKnockBack && rigidbody) {
			SetVelocity(Vector3.zero);
		}
	}

	protected void CreateItem () {}

	/// <summary>
	/// しゃがみアクション
	/// </summary>
	protected void ActionSquat() {
		// NO_DATA (no clip) ends the squat as idle at once. INIT toggles the squat state, so one
		// SQUAT order serves both SQUAT_BEGIN and SQUAT_END, and any queued table is cancelled.
		// When the clip ends, the step goes to END.
		if (CheckAnimeFlag(ANIME_FLAG.NO_DATA))
		{
			SetIdle();
		}
		else if(ActionStep == ACTION_STEP.INIT) {
			if(isSquating()) {
				SetSquatOff();
			}
			else {
				SetSquatOn();
			}
			SetNextTable(Command.TABLE.DUMMY,false);
			actionStep = ACTION_STEP.WAIT;
		}
		else if(ACTION_STEP.WAIT == ActionStep && isAnimeEnd()) {
			SetIdle();
			actionStep = ACTION_STEP.END;
		}
	}

	/// <summary>
	/// 防御開始
	/// </summary>
	protected void ActionGuard() {
		// Only moves INIT to WAIT; guarding itself comes from the GUARD animation attribute.
		switch(actionStep) {
		case ACTION_STEP.INIT:
			actionStep = CharacterBase.ACTION_STEP.WAIT;
			break;
		}
	}
	/// <summary>
	/// 防御された
	/// </summary>
	protected void ActionGuarded() {
		switch(actionStep) {
		case ACTION_STEP.INIT:
			// Shows the guard mark once.
			CreateHitmark(MainMenu.PREFAB.guard);
			actionStep = CharacterBase.ACTION_STEP.WAIT;
			break;
		}
	}

	/// <summary>
	/// 無敵時間設定
	/// </summary>
	/// <param name="t">T.</param>
	protected void SetInvulnerableTime(float t) {
		// For TRUMBO, the PlayerControl flash timer restarts too.
		invulnerableTime = t;
		if(isTrumbo()) {
			((PlayerControl)this).invulnerableFlashTime = 0.0016666668f;
		}
	}

	/// <summary>
	/// 起き上がらせる
	/// </summary>
	protected void ActionStandup() {
		// INIT moves to step value 6, named JUMP_CANNON_INIT and also STANDUP_WAIT. Once the clip
		// ends, 0.03 s of invulnerability is given, and given again on each later call while the
		// clip stays ended.
		switch(actionStep) {
		case ACTION_STEP.INIT:
			actionStep = CharacterBase.ACTION_STEP.JUMP_CANNON_INIT;
			break;
		case ACTION_STEP.JUMP_CANNON_INIT:
			if(isAnimeEnd()) {
				SetInvulnerableTime(STANDUP_INVULNERABLE_TIME);
			}
			break;
		}
	}


	/// <summary>
	/// ジャンプコマンドにより登場した攻撃開始
	/// </summary>
	protected virtual void ActionAttack() {
		// INIT clears the pad buffer and the shift. WAIT switches the attack on at
		// collisionBeginFrame, and END switches it off after collisionEndFrame and moves to step
		// 4, which no case handles, so nothing further happens.
		switch(actionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			actionStep = CharacterBase.ACTION_STEP.WAIT;
			AttackInit();
			break;
		case ACTION_STEP.WAIT:
			if(CheckJustFrameOrGreater(frame,collisionBeginFrame)) {
				// ジャンプアタック開始
				AttackStart();
				actionStep = CharacterBase.ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			if(CheckFrameGreater(frame,collisionEndFrame)) {
				AttackEnd();
				actionStep = CharacterBase.ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}
	}
	/// <summary>
	/// アイドル
	/// </summary>
	protected virtual void ActionIdle() {
		// Turns looping on once.
		if(ActionStep == ACTION_STEP.INIT) {
			actionStep = ACTION_STEP.WAIT;
			SetAnimeLoopOn();
		}
	}

	/// <summary>
	/// 対象の位置まで移動する
	/// </summary>
	/// <param name="tgt">Tg.</param>
	public void MoveToTarget(Vector3 tgt,float move_time = 1.0f) {
		// requestVelocity is the offset times ONE_FRAME_TIME divided by move_time; e.g. offset
		// (6,0) over 2 s gives (3×ONE_FRAME_TIME, 0). The strong request skips the rank test.
		requestVelocity = (tgt - transform.position) * ONE_FRAME_TIME / move_time;
		actionTime = move_time;
		SetForceCommandTable(Command.ORDER.MOVE_TO_TARGET,Command.TABLE.RUN,Command.FLAG.DUMMY,true);
	}

	/// <summary>
	/// 対象位置まで移動する
	/// </summary>
	protected void ActionMoveToTarget() {
		switch(actionStep) {
		case ACTION_STEP.INIT:
			InterruptCommand();
			SetStatusFlagOn(STATUS_FLAG.NOT_FALL);
			SetAnimeSpeed(requestVelocity.magnitude * 10);
			SetAnimeLoopOn();
			// The facing turns to the direction of travel, and the animation speed is set to 10
			// times the step length. transform.Translate moves in local space by default, and an
			// OPPOSITE body is turned 180° about Y, so x and z are negated to keep the world
			// direction.
			if(isNormalBodyDirection()) {
				if(0 > requestVelocity.x) {
					SetBodyDirection(BODY_DIR.OPPOSITE);
					requestVelocity = new Vector3(-requestVelocity.x,requestVelocity.y,-requestVelocity.z);
				}
			}
			else {
				if(0 < requestVelocity.x) {
					SetBodyDirection(BODY_DIR.NORMAL);
				}
				else {
					requestVelocity = new Vector3(-requestVelocity.x,requestVelocity.y,-requestVelocity.z);
				}
			}
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			// NOT_FALL keeps falls from starting mid-move. When GameControl.CheckWaitTime reports
			// actionTime used up, it is lifted and the animation is ended.
			transform.Translate(requestVelocity * TimeDeltaFrame);
			if(GameControl.CheckWaitTime(ref actionTime)) {
				SetStatusFlagOff(STATUS_FLAG.NOT_FALL);
				SetIdle();
			}
			break;
		}
	}
		
	#endregion action command
	#endregion コマンド制御
	
	#region Initialize
	/// <summary>
	/// Only skinned meshes with an Animation component join meshBodyList, since FlashMeshBody
	/// drives that component.
	/// </summary>
	protected void Awake() {
		AddAudioSource();
		extraAudioSource = SoundControl.AddAudioSource(gameObject);
		SkinnedMeshRenderer[] smrs = GetComponentsInChildren<SkinnedMeshRenderer>(true);
		for(int i = 0;i < smrs.Length;i++) {
			if(smrs[i].animation) {
				meshBodyList.Add(smrs[i]);
			}
		}
	}
	
	/// <summary>
	/// 移動量を初期化する
	/// </summary>
	/// <param name="move">Move.</param>
	/// <param name="squat_move">Squat move.</param>
	/// <param name="slide">Slide.</param>
	protected void InitializeMoveAndJump(float move,float squat_move = 0,float slide = 0) {
		// Zero means the same as move; e.g. InitializeMoveAndJump(0.1f) gives 0.1 for all three.
		moveDistanceX = move;
		squatMoveDistanceX = (squat_move != 0)?squat_move:move;
		slideDistanceX = (slide != 0)?slide:move;
	}
	/// <summary>
	/// 当たり判定を取得する
	/// </summary>
	void SetCurrentCollider(Collider col) {
		// collisionOffset is taken from the collider's shape. A capsule gives height/2 and radius;
		// a box gives size.x/2 and center.y, or 1 if center.y is not above 0; a sphere gives
		// radius and center.y. The result is also stored as originalCollisionOffset.
		currentCollider = col;
		CapsuleCollider cc = col as CapsuleCollider;
		if(cc) {
			// The size record for RevertCollisionSize is kept only when squatCollider is set
			// before this runs.
			if(squatCollider != null) {
				originalCollider = new CapsuleColliderData(cc.center.x,cc.center.y,cc.radius,cc.height);
			}
			collisionOffset.x = cc.height * 0.5f;
			collisionOffset.y = cc.radius;
		}
		else {
			BoxCollider bc = col as BoxCollider;
			if(bc) {
				if(squatCollider != null) {
					originalCollider = new CapsuleColliderData(bc.center.x,bc.center.y,bc.size.x,bc.size.y);
				}
				collisionOffset.x = bc.size.x * 0.5f;
				collisionOffset.y = bc.center.y;
				if(collisionOffset.y <= 0) {
					collisionOffset.y = 1.0f;
				}
			}
			else {
				SphereCollider sc = col as SphereCollider;
				if(sc) {
					if(squatCollider != null) {
						originalCollider = new CapsuleColliderData(sc.center.x,sc.center.y,sc.radius,sc.radius);
					}
					collisionOffset.x = sc.radius;
					collisionOffset.y = sc.center.y;
				}
			}
		}
		originalCollisionOffset = collisionOffset;
	}
	/// <summary>
	/// 攻撃コライダー準備
	/// </summary>
	/// <param name="attack_layer">Attack layer.</param>
	protected void SetAttackCollider(int attack_layer){
		// Children named AttackCollider, AttackExCollider, AttackJumpCollider and
		// AttackSquatCollider become trigger slots on attack_layer and start switched off. Another
		// child with Animation and a collider becomes the body collider.
		for(int i = 0;i < transform.childCount;i++) {
			Transform t = transform.GetChild(i);
			int no = (int)ATTACK_COLLIDER.MAX;
			if(t.name == "AttackCollider") {
				no = (int)ATTACK_COLLIDER.DEFAULT;
			}
			else if(t.name == "AttackExCollider") {
				no = (int)ATTACK_COLLIDER.EX;
			}
			else if(t.name == "AttackJumpCollider") {
				no = (int)ATTACK_COLLIDER.JUMP;
			}
			else if(t.name == "AttackSquatCollider") {
				no = (int)ATTACK_COLLIDER.SQUAT;
			}
			else if(t.animation && t.collider) {
				SetCurrentCollider(t.collider);
			}
			if(no != (int)ATTACK_COLLIDER.MAX) {
				attackCollider[no] = t.gameObject;
				t.collider.isTrigger = true;
				t.gameObject.layer = attack_layer;
				t.gameObject.SetActive(false);
			}
		}	
		if(!currentCollider) {
			Collider col = GetComponentInChildren<Collider>();
			if(col) {
				SetCurrentCollider(col);
			}
		}	
		// Starts at 1: each slot without its own object shares the DEFAULT object, which may be
		// null.
		for(int i=1;i<(int)ATTACK_COLLIDER.MAX;i++) {
			if(!attackCollider[i]) {
				attackCollider[i] = attackCollider[(int)ATTACK_COLLIDER.DEFAULT];
			}
		}
		for(int i = 0;i < (int)ATTACK_COLLIDER.MAX;i++) {
			attackJoint[i] = null;
		}
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="id">Identifier.</param>
	protected void InitializeCharacterBase(CHARACTER_ID id) {
		// An hpMax of 0 becomes 1, or adjustHpMax if that is set. Flags are cleared before
		// ForceToIdle clears commands and requests IDLE; attack power starts at S.
		if(hpMax == 0) {
			SetHpMax(1);
		}
		characterId = id;
		statusFlag = STATUS_FLAG.DUMMY;
		ForceToIdle();
		padTrigger = padStatus = PAD_BUTTON.DUMMY;
		actionStep = ACTION_STEP.INIT;
		attackPower = DAMAGE.S;
	}
	#endregion Initialize
	#region debug print
	protected void PrintCollision(string str) {
	}
	protected void PrintAttackDamage(string str) {
	}
	#endregion debug print
	#region 接触判定
	#region control collier object
	/// <summary>
	/// 当たり判定余生
	/// </summary>
	protected void CreateRigidbody() {
		// Makes the body non-kinematic, so physics moves it. DestroyRigidbody makes it kinematic,
		// and PositionControl then skips all motion handling.
		rigidbody.isKinematic = false;
	}
	/// <summary>
	/// 当たり判定削除
	/// </summary>
	protected void DestroyRigidbody() {
		rigidbody.isKinematic = true;
	}
	#endregion control collier object

	#region Damage control
	public bool SetDamage(GameObject tag,DAMAGE dmg_power,Vector3 dmg_pos,BODY_DIR dir = BODY_DIR.PRESSED,ATTACK_TYPE dmg_type = ATTACK_TYPE.NORMAL,bool force_down = false,bool force_stun = false) {
		// Returns true when the hit was taken; a dead character ignores hits. DEATH bypasses
		// isDamageAcceptable, so invulnerability, guard and down do not stop it.
		if(isDead()) {
			PrintAttackDamage("You are already dead:");
			return(false);
		}
		if(isEeeeTrooper) {
			dir = (tag.transform.position.x < transform.position.x)?BODY_DIR.NORMAL:BODY_DIR.OPPOSITE;
			force_down = true;
		}
		if(dmg_power != DAMAGE.DEATH && !isDamageAcceptable()) {
			PrintAttackDamage("NoDamage:"+tag+":"+!isDamageAcceptable());
			return(false);
		}
		if(isTrumbo() && ((PlayerControl)this).waterBarrierObject && tag.GetComponent<FireController>()) {
			// 炎無効
			return(false);
		}
		damageType = dmg_type;
		damagePosition = dmg_pos;
		downDirection = dir;
		actionTarget = tag; //アタッカー情報を確定
		Command.ORDER ord = Command.ORDER.DOWN;
		Command.TABLE tbl = Command.TABLE.DOWN_BEGIN;
		bool is_flashed = false;				//ボタン操作で誤魔化しができたか
		DAMAGE_ATTRIBUTE dmg_attr = DAMAGE_ATTRIBUTE.NORMAL;	//属性付きダメージ設定
		// hp minus the table damage as an int, so it can drop below zero before the clamp. With hp
		// 3 and a table value of 2, 1 is left; with hp 2, 0 is left and the hit kills.
		int val = hp - CommandTable.damageTable[(byte)dmg_power];
		bool dmg_blood = true;
		// ダメージ判定
		if(val <= 0) {
			//HP分だけ攻撃を受けた場合
			hp = 0;

			// 状態の決定
			if(!isTrumbo()) {
				// A non-TRUMBO character gets DEAD unless force_down comes with a direction other
				// than PRESSED, in which case DOWN/DOWN_BEGIN stays.
				if(downDirection == BODY_DIR.PRESSED || !force_down) {
					ord = Command.ORDER.DEAD;
					tbl = Command.TABLE.DEAD;
				}
			}
			else {
				// TRUMBO gets the DEAD order only for DEATH power; other lethal hits keep DOWN. A
				// DamageObject decides table and blood: Press uses its own table with no blood,
				// and other types keep the current table, with blood only for Normal.
				if(dmg_power == DAMAGE.DEATH) {
					DamageObject dmgobj = tag.GetComponent<DamageObject>();
					ord = Command.ORDER.DEAD;
					if(dmgobj) {
						// プレス死
						if(dmgobj.damageType != DamageObject.DamageType.Press) {
							tbl = currentCommand.Table;
							dmg_blood = (DamageObject.DamageType.Normal == dmgobj.damageType);
						}
						else {
							tbl = (Command.TABLE)66;
							dmg_blood = false;
						}
					}
					else {
						tbl = currentCommand.Table;
						dmg_blood = true;
					}
				}
			}
			// メッシュ更新（ダメージ確定してから）
			if(ord == Command.ORDER.DEAD) {
				FlashMeshBody();
			}
		}
		else {
			// 気絶させてから確定
			if(force_stun) {
				ord = Command.ORDER.STUN;
				tbl = Command.TABLE.STUN_START;
			}
			else if(!force_down) {
				ord = Command.ORDER.DAMAGE;
				tbl = Command.TABLE.DAMAGE;
			}
			// The character survived: hp is stored and invulnerability starts. While airborne,
			// squatting, dashing, sliding, force-squatting, under FLASH_DAMAGE or turning, the hit
			// only plays a sound and the command is left alone.
			hp = (byte)val;
			SetInvulnerableTime(DAMAGE_INVULNERABLE_TIME);
			if(CheckStatusFlag (STATUS_FLAG.AIR|STATUS_FLAG.SQUAT|STATUS_FLAG.DASH|STATUS_FLAG.SLIDE|STATUS_FLAG.FORCE_SQUAT|STATUS_FLAG.FLASH_DAMAGE) || isTurning()) {
				PlayDamageSE(dmg_power);
				PrintAttackDamage("FlashDamaged:"+tag+":"+dmg_attr+":"+invulnerableTime);
				is_flashed = true;
			}
		}
		// コマンド操作
		if(!is_flashed) {
			// Otherwise the chosen order is forced; dmg_attr stays NORMAL in this method, so this
			// happens for any nonzero power. DAMAGE.NONE only interrupts, and the method returns
			// false.
			PrintAttackDamage("Damaged:"+tag+":"+ord);
			if(dmg_power != DAMAGE.NONE) {
				if(dmg_attr == DAMAGE_ATTRIBUTE.NORMAL) {
					SetForceCommandTable(ord,tbl);
				}
				PlayDamageSE(dmg_power);
				is_flashed = true;
			}
			else {
				InterruptCommand();
			}
		}
		// TRUMBO's player code and damageEventHandler hear only of hits that were taken.
		if(is_flashed && isTrumbo()) {
			((PlayerControl)this).PlayerDamaged(dmg_blood);
			if(damageEventHandler != null) {
				damageEventHandler(dmg_attr,dmg_power);
			}
		}
		return(is_flashed);
	}
	/// <summary>
	/// 上反射ダメージをチェックする
	/// </summary>
	bool checkUpperDamage(CharacterBase attacker) {
		// Only isUpperWeakEnemy hitters are limited: the target must be no more than 1 above the
		// hitter's collider, or 1 below it for a flying hitter.
		if(!attacker.isUpperWeakEnemy) {
			return(true);
		}
		float upper = attacker.CurrentCollider.transform.position.y + ((attacker.isFlyingEnemy)?-1:1);
		return(transform.position.y <= upper);
	}
	/// <summary>
	/// 攻撃ダメージのあるオブジェクトの場合の処理
	/// </summary>
	/// <returns><c>true</c>, if attack damage was checked for shoot, <c>false</c> otherwise.</returns>
	/// <param name="attacker_obj">Attacker object.</param>
	/// <param name="dmg_pos">Dmg position.</param>
	/// <param name="attacker">Attacker.</param>
	protected virtual bool CheckAttackDamage(GameObject attacker_obj,Vector3 dmg_pos,CharacterBase attacker = null){
		// チェック
		if(attacker) {
			// A character mid-attack deals damage only when the contact is its current attack
			// collider and checkUpperDamage allows it; its attack then ends, except for upper-weak
			// ones. Any attacking hitter makes this return true, so CheckCollision does not record
			// the contact.
			PrintAttackDamage("attacker is attacking?"+attacker.name+":"+attacker.isAttacking()+"->"+base.name);
			if(attacker.isAttacking()) {
				// 押し出されてる段階でのダメージ
				if(checkUpperDamage (attacker) && attacker.attackCollider[(int)attacker.currentAttackCollider] == attacker_obj) {
					SetDamage(attacker_obj,attacker.attackPower,dmg_pos,attacker.bodyDirection,attacker.attackType);
					if(!(attacker.isUpperWeakEnemy)) {
						attacker.AttackEnd();
					}
				}
				return(true);
			}
			else if(attacker.isDashEnemy) {
				// A dash enemy that is not attacking knocks this character upward at 20.
				SetKnockBack(attacker_obj,0,(isJumping())?20:20);
			}
			PrintAttackDamage("else..."+attacker.isJumpDescending());
		}
		else {
			PrintAttackDamage("attacker is null:"+attacker_obj);
			// Without a character: tag Death kills (TRUMBO only when not down), and tag Damage
			// deals S, both as PRESSED; only these return true.
			if(attacker_obj.CompareTag("Death")) {
				if(!isTrumbo() || !isDown()) {
					SetDamage(attacker_obj,DAMAGE.DEATH,dmg_pos,BODY_DIR.PRESSED);
					return(true);
				}
			}
			else if(attacker_obj.CompareTag("Damage")) {
				SetDamage(attacker_obj,DAMAGE.S,dmg_pos,BODY_DIR.PRESSED);
				return(true);
			}
		}
		return(false);
	}
	#endregion Damage control
	/// <summary>
	/// 走っているときの待機速度 
	/// </summary>
	/// <returns>The running velocity.</returns>
	protected float GetRunningVelocity() {
		// 25 for a dash or slide, 8 while pushing front, else 0.
		if(isDashOrSlide()) {
			return(DASH_VELOCITY_X);
		}
		return(CheckLeverFrontSide() ? FALL_VELOCITY_X:0);
	}
	
	/// <summary>
	/// 道から落ちる
	/// </summary>
	/// <param name="x">The x velocity.</param>
	public void SetFallCommand(float x = 0.0f) {
		// rigidbodyがnullのとき何かおかしい
		if(!(rigidbody) || isDown() || isTurning() || CheckStatusFlag (STATUS_FLAG.REQUEST_ON_GROUND|STATUS_FLAG.NOT_FALL|STATUS_FLAG.DIVE|STATUS_FLAG.ROLL)) {
			PrintCollision("not fall:"+((rigidbody)?rigidbody.isKinematic:false)+":"+isDown()+":"+isTurning()+":"+CheckStatusFlag (STATUS_FLAG.CANNON));
			return; 
		}
		// 動いているか
		float y;
		// Refused when there is no rigidbody, when down or turning, and with REQUEST_ON_GROUND,
		// NOT_FALL, DIVE or ROLL set. The starting y is -6 when jumping, kept during ATTACK_EX and
		// 0 otherwise.
		if(isJumping()) {
			y = FALL_VELOCITY_Y;
		}
		else {
			if(currentCommand.order == Command.ORDER.ATTACK_EX) {
				y = rigidbody.velocity.y;
			}
			else {
				y = 0;
			}
		}
		Command.TABLE tbl = Command.TABLE.DUMMY;
		bool is_no_interrupt = false;
		// Dashing off an edge keeps the dash speed (25, above FALL_VELOCITY_X) in the facing
		// direction unless x already points the other way. TRUMBO uses its own table and keeps its
		// command.
		if(isDash()) {
			float xx = GetRunningVelocity();
			if(FALL_VELOCITY_X < xx) {
				if(isNormalBodyDirection()) {
					if(0 <= x) {
						x = xx;
					}
				}
				else {
					if(x <= 0) {
						x = -xx;
					}
				}
			}
			if(isTrumbo()) {
				tbl = (Command.TABLE)71;
				is_no_interrupt = true;
			}
		}
		if(Command.TABLE.DUMMY == tbl) {
			tbl = isCommandTableAvailable(Command.TABLE.JUMP_DOWN_LOOP)?Command.TABLE.JUMP_DOWN_LOOP:Command.TABLE.IDLE;
		}
		// A character that is not rolling switches straight to the JUMP order at
		// JUMP_AIR_DOWN_LOOP. SetJumpBegin clears FALL, which is why FALL is set only afterwards.
		if(!isRolling()) {
			if(!is_no_interrupt) {
				InterruptCommand();	// ジャンプコマンドに分岐させる
			}
			actionStep = ACTION_STEP.JUMP_AIR_DOWN_LOOP;
			currentCommand.order = Command.ORDER.JUMP;
			currentCommand.Table = tbl;
			SetAnimeByTable(tbl);
			SetJumpBegin();
			if(isTrumbo()) {
				PlayerControl pl = this as PlayerControl;
				pl.SetHostageAnimeAll("jumpdown",null);
				pl.ClearThroughFloor ();
			}
		}
		SetVelocity(x,y);
		zeroVelocity = false;
		SetStatusFlagOn(STATUS_FLAG.FALL);
		PrintCollision("set fall command:"+transform.position+":"+rigidbody.velocity+":"+hittingPoint+":"+hittingNormal+"?"+hitChecker.point+":"+hitChecker.normal);
	}
	/// <summary>
	/// インスタンスIDからコリジョン情報番号を取得する
	/// </summary>
	/// <returns>The collision list identifier.</returns>
	/// <param name="other">Other.</param>
	protected int GetCollisionListId(Collision other) {
		// Linear search by GameObject instance ID; returns -1 when absent.
		int idx = -1;
		for(int i = 0;i < collisionList.Count;i++) {
			if(collisionList[i].instanceId == other.gameObject.GetInstanceID()) {
				idx = i;
				break;
			}
		}
		return(idx);
	}
	void CheckCollision(Collision other,int mask,bool stay) {
		// The layer must be in mask and there must be at least one contact. On enter, the contact
		// is first offered as damage and is not recorded if it hurt; on stay it is always
		// recorded. Each object appears at most once.
		int layerBit = 1 << other.gameObject.layer;
		if((layerBit & mask) != 0 && 0 < other.contacts.Length) {
			if(other.collider.name != "LongFloor") {
				PrintCollision("Colli "+((stay)?"Stay":"Enter")+":"+name+":"+other.collider.name+":"+other.gameObject.layer+":"+other.contacts.Length+":"+other.contacts[0].point+":"+other.contacts[0].normal);
			}
			if(stay || !CheckAttackDamage(other.gameObject,other.contacts[0].point,GetCharacterBase(other.gameObject))) {
				if(GetCollisionListId(other) == -1) {
					collisionList.Add(new CollisionData(other,canGetOn(other.collider),(other.rigidbody)?true:false));
				}
			}
		}
	}
	/// <summary>
	/// Enter and stay use different layer masks.
	/// </summary>
	protected void OnCollisionEnter(Collision other) {
		//地面に触れた処理
		CheckCollision(other,474368,false);
	}
	/// <summary>
	/// Guarding characters (any guardType) and sentries use another mask and pass stay = false, so
	/// their stay contacts are also checked for damage.
	/// </summary>
	protected void OnCollisionStay(Collision other) {
		//地面に触れた処理
		bool is_guard = (guardType != CharacterBase.GUARD_TYPE.DUMMY ||  isSentryTypeEnemy);
		CheckCollision(other,is_guard?75008:73984,!is_guard);
	}

	/// <summary>
	/// 壁にめり込まないオフセット値を算出し、設定する。
	/// </summary>
	protected void SetWallOffset() {
		// Puts x at the hit point plus r along the wall normal's angle: hit x 10, normal (-1,0)
		// and half-width 0.5 give r 1.5 and x 8.5. y and z stay.
		float r = originalCollisionOffset.x + 1;	// collider radius plus 1 for avoiding collision
		float th = Mathf.Atan2(hitChecker.normal.y,hitChecker.normal.x);
		transform.position = new Vector3(hitChecker.point.x + Mathf.Cos(th) * r,transform.position.y,transform.position.z);
		ResetVirtualObjectPosition();
	}

	/// <summary>
	/// 進行方向チェック
	/// </summary>
	/// <returns><c>true</c>, if velocity forward was checked, <c>false</c> otherwise.</returns>
	bool isVelocityForward() {
		// A zero x speed counts as forward.
		bool ans = false;
		if(rigidbody.velocity.x == 0) {
			ans = true;
		}
		else if(isNormalBodyDirection()) {
			if(0 < rigidbody.velocity.x) {
				ans = true;
			}
		}
		else {
			if(0 > rigidbody.velocity.x) {
				ans = true;
			}
		}
		return(ans);
	}
	/// <summary>
	/// 壁の変形の場合ジャンプ前にオフセットをゼロに戻す
	/// </summary>
	protected void PushoutByWall() {
		// Not while diving. A front wall pushes the body out only when it moves toward the wall
		// and nothing is behind; otherwise a steep back wall does.
		if(!(isDive())) {
			if(CheckObstacleJumpFront()) {
				if(!(isGroundNormal(hitChecker.normal)) && isVelocityForward() && !CheckObstacleJumpBack()) {
					SetWallOffset();
					PrintCollision("Pushout by Front wall:"+transform.position+":"+rigidbody.velocity);
				}
			}
			else {
				if(CheckObstacleJumpBack() && !(isGroundNormal(hitChecker.normal))) {
					SetWallOffset();
					PrintCollision("Pushout by Back wall:"+transform.position+":"+rigidbody.velocity);
				}
			}
		}
	}

	/// <summary>
	/// Point of col1's bounds nearest to col2's object, raised by the mean of both y offsets when
	/// col2 belongs to a character.
	/// </summary>
	Vector3 getClosestPoint(Collider col1,Collider col2,CharacterBase cb) {
		Vector3 ans = col1.ClosestPointOnBounds(col2.gameObject.transform.position);
		if(cb) {
			ans.y += (cb.GetCollisionOffsetY() + GetCollisionOffsetY()) * 0.5f;
		}
		return(ans);
	}

	/// <summary>
	/// Trigger touches, attack colliders included, go straight to CheckAttackDamage and never into
	/// collisionList.
	/// </summary>
	protected void OnTriggerEnter(Collider other) {
		//オブジェクト側のメソッドを参照

		GameObject target = other.gameObject;
		PrintCollision("chara tri:"+name+":"+target.name+":"+Time.frameCount+":"+currentCollider);
		CharacterBase cb = GetCharacterBase(target);
		CheckAttackDamage(target,getClosestPoint(currentCollider,other,cb),cb);
	}
	/// <summary>
	/// Walks up the parents until a CharacterBase is found, returning null at the root.
	/// obj.gameObject is obj itself.
	/// </summary>
	public static CharacterBase GetCharacterBase(GameObject obj) {
		GameObject target = obj.gameObject;
		if(!target) {
			return(null);
		}
		for(;;) {
			CharacterBase tcb = target.GetComponent<CharacterBase>();
			if(tcb) {
				return(tcb);
			}
			Transform tra = target.transform.parent;
			if(!tra) {
				break;
			}
			target = tra.gameObject;
		}
		return(null);
	}

	/// <summary>
	/// Checks the guard attack.
	/// </summary>
	/// <returns><c>true</c>, if guard attack was checked, <c>false</c> otherwise.</returns>
	/// <param name="attacker">Attacker.</param>
	public bool CheckGuardAttack(CharacterBase attacker) {
		// An UP guard stops any airborne hitter; when the hitter is not above, its x speed is
		// reversed if it moves toward this character. Otherwise side and facing pick FRONT or
		// BACK, e.g. facing NORMAL with the hitter on the left needs BACK.
		if(attacker.attackType == ATTACK_TYPE.WARCRY) {	// ウォークライは防御無効
			return(false);
		}
		if((guardType & GUARD_TYPE.UP) == GUARD_TYPE.UP && attacker.isInTheAir()) {
			if(!isUpper(attacker)) {
				if(isLeft (attacker)) {
					if(0 < attacker.rigidbody.velocity.x) {
						attacker.SetVelocity(-attacker.rigidbody.velocity.x,attacker.rigidbody.velocity.y);
					}
				}
				else if(0 > attacker.rigidbody.velocity.x) {
					attacker.SetVelocity(-attacker.rigidbody.velocity.x,attacker.rigidbody.velocity.y);
				}
			}
			return(true);
		}
		if(isLeft (attacker)) {
			if(isNormalBodyDirection()) {
				if((guardType & GUARD_TYPE.BACK) == GUARD_TYPE.BACK) {
					return(true);
				}
			}
			else if((guardType & GUARD_TYPE.FRONT) == GUARD_TYPE.FRONT) {
				return(true);
			}
		}
		else if(isNormalBodyDirection()) {
			if((guardType & GUARD_TYPE.FRONT) == GUARD_TYPE.FRONT) {
				return(true);
			}
		}
		else if((guardType & GUARD_TYPE.BACK) == GUARD_TYPE.BACK) {
			return(true);
		}
		return(false);
	}
	#endregion 接触判定

	#region 入力制御

	/// <summary>
	/// Prints the frame.
	/// </summary>
	/// <param name="str">String.</param>
	void PrintFrame(string str) {
	}
	/// <summary>
	/// アニメ用変数更新
	/// </summary>
	protected bool FrameControl() {
		// Returns true when invulnerability has run out; with no clip, nothing else happens. frame
		// is clip time × 60. Non-looping clips raise CHANGEABLE at changeableFrame, or at the end
		// when that equals frameMax. At clip end a queued table starts, a loop rewinds, or
		// ANIME_END is raised.
		bool no_inv = GameControl.CheckWaitTime(ref invulnerableTime);

		if(CheckAnimeFlag (ANIME_FLAG.NO_DATA) || !(animeState)) {
			return(no_inv);
		}
		//フレーム計算
		frame = animeState.time * 60.0f;
		bool is_anime_end = !(animeModel.isPlaying);
		//変更フレームに到達しているか
		if(!(CheckAnimeFlag (ANIME_FLAG.LOOP))) {
			// 変更アニメに移っていいフレームを超えていたら
			if(CheckJustFrameOrGreater(frame,changeableFrame) || (is_anime_end && changeableFrame == frameMax)) {
				SetAnimeFlagOn(ANIME_FLAG.CHANGEABLE);
				PrintFrame("changeable:"+changeableFrame);
			}
		}
		if(is_anime_end) {
			// 移動開始
			if(Command.TABLE.DUMMY != nextTable) {
				PrintFrame("cur flag:"+animeFlag);
				// NEXT_COMMAND_LOOP decides whether the queued table loops.
				bool no_loop = CheckAnimeFlag(ANIME_FLAG.NEXT_COMMAND_LOOP);
				SetAnimeByTable(nextTable);
				if(no_loop) {
					SetAnimeLoopOn();
					PrintFrame("next command loop");
				}
				nextTable = Command.TABLE.DUMMY;
				PrintFrame("next command:"+currentCommand.Table);
			}
			else {
				// ループでなければ
				if(CheckAnimeFlag (ANIME_FLAG.LOOP)) {
					//モーション再始動
					Rewind();
					if(optionalAnime && !noOptionalAnime) {
						optionalAnime.Rewind();
					}
					PrintFrame("set loop:"+currentCommand.Table);
				}
				else {	// ループにせずアニメ終了
					SetAnimeFlagOn(ANIME_FLAG.ANIME_END);
					PrintFrame("anime end");
				}
			}
		}
		return(no_inv);
	}
	/// <summary>
	/// 地面法線値検査
	/// </summary>
	/// <returns><c>true</c>, if ground normal was checked, <c>false</c> otherwise.</returns>
	/// <param name="norm">Norm.</param>
	protected bool isGroundNormal(Vector3 norm) { return(Mathf.Abs(norm.x) <= norm.y); }
	/// <summary>
	/// isGroundNormal above takes normals within 45° of up (|x| ≤ y: (0.7,0.71) passes, (0.8,0.6)
	/// does not). This test is stricter and wants |x| below 0.1. isCeilingNormal is the downward
	/// mirror, and isHorizontalNormal takes |y| ≤ |x|.
	/// </summary>
	bool isAlmostFlatNormal(Vector3 norm) { return(Mathf.Abs(norm.x) < 0.1f); }
	/// <summary>
	/// 天井法線値検査
	/// </summary>
	/// <returns><c>true</c>, if ceiling normal was checked, <c>false</c> otherwise.</returns>
	/// <param name="norm">Norm.</param>
	protected bool isCeilingNormal(Vector3 norm) { return(norm.y <= -Mathf.Abs(norm.x)); }
	/// <summary>
	/// 横向きの場合
	/// </summary>
	/// <returns><c>true</c>, if horizontal normal was checked, <c>false</c> otherwise.</returns>
	/// <param name="norm">Norm.</param>
	bool isHorizontalNormal(Vector3 norm) { return(Mathf.Abs(norm.y) <= Mathf.Abs(norm.x)); }

	/// <summary>
	/// Checks the is hitting.
	/// </summary>
	/// <returns><c>true</c>, if is hitting was checked, <c>false</c> otherwise.</returns>
	/// <param name="hp">Hp.</param>
	bool SetHitCheckerByHittingPoint(Vector3 hp) {
		// Ray from the body center toward a contact, reaching 0.5 past it, over layers 8, 13 and
		// 16. On a hit, hitChecker holds the surface point and normal that CheckCollisionList uses
		// for dives.
		Vector3 pos = new Vector3(transform.position.x,transform.position.y + collisionOffset.y,transform.position.z);	// center
		const float radius = 0.5f;
		Vector3 nr = hp - pos;
		float dist = nr.magnitude;
		PrintCollision("is hitting ? "+hp+":"+pos+":"+nr+":"+dist);
		if(Physics.Raycast (pos,nr,out hitChecker,dist + radius,256 | 8192 | 65536)) {
			PrintCollision("Yes! hitchecker:"+hitChecker.point+":"+hitChecker.normal);	// 接触していても返ってくる
			
			return(true);
		}
		return(false);
	}
	/// <summary>
	/// 反射方向のベクトルを算出する
	/// </summary>
	/// <returns>The rebound velocity.</returns>
	/// <param name="v">V.</param>
	/// <param name="norm">Norm.</param>
	Vector3 SetReboundVelocity(Vector3 v,Vector3 norm) {
		// Expresses v in the surface axes from GetCharacterRotation and negates its normal part;
		// on flat ground facing NORMAL, (3,-5) becomes (3,5). Only while rolling is the result
		// turned back into world axes.
		float z;
		Matrix4x4 mat = new Matrix4x4();
		mat.SetTRS(Vector3.zero,GetCharacterRotation(out z,norm),Vector3.one);
		float x = v.x;
		float y = v.y;
		PrintCollision("bef v:"+v+":normal:"+norm+":"+z);
		
		v = new Vector3(mat.m00 * x + mat.m10 * y,-(mat.m01 * x + mat.m11 * y));
		PrintCollision("mid v:"+v);
		if(isRolling()) {
			v = mat.MultiplyVector(v);
			PrintCollision("aft v:"+v);
		}
		return(v);
	}
	/// <summary>
	/// 反射方向のベクトル（タイヤの場合）
	/// </summary>
	/// <returns>The rebound velocity tire.</returns>
	/// <param name="v">V.</param>
	/// <param name="norm">Norm.</param>
	Vector3 SetReboundVelocityTire(Vector3 v,Vector3 norm) {
		// Mirror reflection about the surface. A flat normal (0,1) turns (3,-5) into (3,5); a
		// vertical wall (n.y 0) flips x and keeps y.
		PrintCollision("bef v:"+v+":normal:"+norm);
		float v1x = -v.x;
		float v1y = -v.y;
		float n1x = norm.x;
		float n1y = norm.y;
		float v2x,v2y;
		if(n1y != 0) {
			float a = -v1x * n1y+v1y * n1x;
			float c = n1x / n1y;
			v2x = (n1x * (v1y + c * v1x) + a)/(n1y + n1x * c);
			v2y = -c * (v2x - v1x) + v1y;
		}
		else {
			v2x = v1x;
			v2y = -v1y;
		}
		
		PrintCollision("aft v:"+v2x+","+v2y);
		return(new Vector3(v2x,v2y));
	}
	/// <summary>
	/// 反射の準備（タイヤ判定）
	/// Gives the velocity, contact point and normal of the rebound to come. After a spring
	/// (REBOUND_BY_TIRE with a target in reboundTarget), v is the fall reflected off the spring
	/// when it rebounds at incidence, else straight up, and its y is raised to the spring's
	/// TIRE_REBOUND_VELOCITY_Y; is_tire is set and a dash jump turns into a roll. Otherwise v is
	/// the velocity before the hit. Returns true only when a flipper has already sent the body off.
	/// </summary>
	protected bool SetReboundTire(out Vector3 v,out Vector3 point,out Vector3 normal,ref bool is_tire,ref bool is_dash_jump_reset) {
		point = hittingPoint;
		// A zero summed normal falls back to straight up, and a zero contact point to the body
		// position.
		normal = (hittingNormal == Vector3.zero)?Vector3.up:hittingNormal.normalized;
		v = virtualVelocity;
		if(CheckStatusFlag(STATUS_FLAG.REBOUND_BY_FLIPPER)) {
			return(true);
		}
		SpringObjectBase sob = reboundTarget[0];
		if(CheckStatusFlag(STATUS_FLAG.REBOUND_BY_TIRE) && sob) {
			if(point == Vector3.zero) {
				point = transform.position;
			}
			// Incident springs reflect the fall; other springs keep x and zero y. y is then raised
			// to the spring's minimum, so (4,-10) against a non-incident spring becomes (4,
			// TIRE_REBOUND_VELOCITY_Y).
			v = sob.incidentRebound?SetReboundVelocityTire(virtualVelocity,normal):new Vector3(virtualVelocity.x,0.0f);
			if(v.y < sob.TIRE_REBOUND_VELOCITY_Y) {
				v.y = sob.TIRE_REBOUND_VELOCITY_Y;
			}
			sob.SetElastic();
			is_tire = true;
			is_dash_jump_reset = isTrumbo() && isDashJump();
		}
		return(false);
	}
	/// <summary>
	/// 壁反射
	/// Reflects v off normal. Off a wall (neither ground nor ceiling) the speed is cut to
	/// REBOUND_COE, or CONTINUOUS_REBOUND_COE after an earlier rebound, and true is returned: the
	/// body keeps its animation. Off a floor or ceiling v is only reflected and false is returned.
	/// </summary>
	bool Rebound(ref Vector3 v,ref Vector3 point,ref Vector3 normal) {
		v = SetReboundVelocity(v,normal);
		if(isGroundNormal(normal) || isCeilingNormal(normal)) {
			return(false);
		}
		// 0.4 on a first wall bounce and 0.6 after that, so speed 10 becomes 4 or 6.
		v *= (0 < reboundCount)?CONTINUOUS_REBOUND_COE:REBOUND_COE;
		return(true);
	}
	/// <summary>
	/// Ends a roll on ground-normal contact after two bounces, or after one when none of R_UP,
	/// R_DOWN and R_LEFT is held.
	/// </summary>
	bool isRollEnd(Vector3 contact_normal) {
		bool is_on_ground = false;
		if(isRolling()) {
			if(2 <= reboundCount || (1 <= reboundCount && !CheckPadButton(padStatus,PAD_BUTTON.DUMMY|PAD_BUTTON.R_UP|PAD_BUTTON.R_DOWN|PAD_BUTTON.R_LEFT))) {	// ダッシュボタンは無視
				// もう１回跳ねられなかった
				if(isGroundNormal (contact_normal)) {
					is_on_ground = true;
				}
			}
		}
		return(is_on_ground);
	}
	/// <summary>
	/// 移動。必要ならなら転がる
	/// </summary>
	protected void RejumpEnd(bool is_tire,Vector3 v,Vector3 contact_point,Vector3 contact_normal) {
		// Tire bounces reset the count and others add one. TRUMBO ends any dash jump attack and
		// drops queued tables. AIR (plus ROLL if diving) goes on and REBOUND_CLEAR_FLAGS go off,
		// with REQUEST_ON_GROUND kept when it was set. Velocity and placement apply only without
		// that request.
		if(!is_tire) {
			reboundCount++;
		}
		else {
			reboundCount = 0;
		}
		if(isTrumbo ()) {
			PlayerControl pc = (PlayerControl)this;
			if(pc.isDashJump()) {
				// ノーマルダッシュでの天井反発
				AttackEnd();
				pc.AttackExEnd();
			}
			SetNextTable(Command.TABLE.DUMMY,false);
			pc.SetPlayerStatusFlagOff((PlayerControl.PLAYER_STATUS_FLAG)160);
		}
		
		STATUS_FLAG stf = (isDive()?STATUS_FLAG.AIR|STATUS_FLAG.ROLL:STATUS_FLAG.AIR)|((CheckStatusFlag (STATUS_FLAG.REQUEST_ON_GROUND))?STATUS_FLAG.REQUEST_ON_GROUND:0);
		SetStatusFlagOnAndOff(stf,STATUS_FLAG.REBOUND_CLEAR_FLAGS);
		reboundTarget[0] = reboundTarget[1] = null;
		if(!(CheckStatusFlag (STATUS_FLAG.REQUEST_ON_GROUND))) {

			SetVelocity(v);
			ResetVirtualObjectPosition();
			// 移動
			bool is_pathole = isTrumbo() && ((PlayerControl)this).isInPinballZone();
			PrintCollision("rejump move from:"+transform.position+":"+contact_point+"+"+contact_normal);
			if(!is_pathole) {
				// Places the body just off the surface: contact (5,0), normal up and offset.y 0.5
				// give (5, 0.1). In TRUMBO's pinball zone the body instead advances one frame of
				// v.
				TranslateTo(contact_point + contact_normal * (collisionOffset.y + AVOID_COLLISION_OFFSET * 2) - new Vector3(0,collisionOffset.y));
				if(isRolling()) {
					ActivateVirtualObject(true);
				}
			}
			else {
				transform.position += v * ONE_FRAME_TIME;
			}
			PrintCollision("rejump to:"+transform.position+":v:"+v);
		}	
	}
	/// <summary>
	/// 反射
	/// </summary>
	void SetRejumpCommand() {
		// 攻撃中解除
		if(isButtStomp()) {
			AttackEnd();
		}
		// Bounce handling once REQUEST_REBOUND is set; a flipper has already moved the body. A
		// slow non-tire bounce stops: ground-like or roll-ending contact requests ground, and
		// anything else pushes off as an edge and falls. Wall bounces finish through RejumpEnd at
		// once; floor, ceiling and tire bounces pick up or down jump tables.
		jumpTime = 0;
		Vector3 vecoef;
		Vector3 point;
		Vector3 normal;
		// preset and return
		bool is_tire = false;
		bool is_dash_jump_reset = false;
		if(SetReboundTire(out vecoef,out point,out normal,ref is_tire,ref is_dash_jump_reset)) {// flipper!!
			return;
		}
		// set
		if(!is_tire) {
			// Squared speed against 16 × rate², which means speed under 4 × gravityRate; at rate
			// 1, a speed of 3 is too slow.
			if(vecoef.sqrMagnitude < 16.0f * gravityRate * gravityRate) {	// 跳ねの最小
				if(isGroundNormal (normal) || isRollEnd(normal)) {
					SetStatusFlagOnAndOff(STATUS_FLAG.REQUEST_ON_GROUND,STATUS_FLAG.REQUEST_REBOUND);
					PrintCollision("small enough ground:"+rigidbody.velocity+":norm:"+hittingNormal);
				}
				else {
					SetReboundByEdge();
					SetStatusFlagOnAndOff(STATUS_FLAG.FALL,STATUS_FLAG.REQUEST_REBOUND);
					PrintCollision("small enough edge:"+rigidbody.velocity+":norm:"+hittingNormal);
				}
				return;
			}
			if(Rebound(ref vecoef,ref point,ref normal)) {
				RejumpEnd(false,vecoef,point,normal);
				return;
			}
			else {
				PrintCollision("not tire mode:"+vecoef);
			}
		}
		else {
			reboundCount = 0;
			SetStatusFlagOff(STATUS_FLAG.FALL|STATUS_FLAG.AFTER_UPPERCUT);
		}
		Command.TABLE tbl;
		// An upward result restarts the up phase with a jump sound, a downward one the down loop;
		// the preset step survives through NOT_CLEAR_ACTION_STEP.
		if(0 <= vecoef.y) {
			tbl = Command.TABLE.JUMP_UP_START;
			PlaySE(SE_TABLE.SE_JUMP);
			actionStep = ACTION_STEP.JUMP_AIR_UP_START;
		}
		else {
			tbl = Command.TABLE.JUMP_DOWN_LOOP;
			actionStep = ACTION_STEP.JUMP_AIR_DOWN_LOOP;
		}
		if(!isRolling()) {
			if(!isJumping()) {
				SetForceCommandTable(Command.ORDER.JUMP,tbl,Command.FLAG.NOT_CLEAR_ACTION_STEP);
			}
			else {
				if(isTrumbo ()){
					PlayerControl pl = (PlayerControl)this;

					if(is_dash_jump_reset) {
						tbl = (Command.TABLE)48;
						SetStatusFlagOn(STATUS_FLAG.ROLL);
						pl.Trunk.StopShooting();
						SetAnimeByTable (tbl);
						SetAnimeLoopOn ();
					} else {
						SetAnimeByTable(tbl);
					}
				} else {
					SetAnimeByTable(tbl);
				}
			}
		}

		// The bounce height becomes the new jump base and ground height.
		hitGroundY = jumpBeginPositionY = transform.position.y;
		if(isTrumbo()) {
			PlayerControl pc = (PlayerControl)this;
			if(isRolling()) {
				SoundControl.PlaySE(pc.GetBoundSE());
			}
			else {
				pc.DestroyBodyEffect();
				DisactivateVirtualObject();
			}
			if(!is_tire && !CheckStatusFlag(STATUS_FLAG.REBOUND_BY_CHARACTER)) {
				// エフェクト関連
				MainMenu.PLAYER_EFFECT pe;
				// TRUMBO's first bounce chooses the effect; while rolling, a normal pointing
				// mostly right or mostly left picks a sideways variant.
				if(0 == reboundCount) {
					pe = (isDive())?MainMenu.PLAYER_EFFECT.boundjetR2:MainMenu.PLAYER_EFFECT.boundjetR;
					if(isRolling()) {
						GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.TrumboDiveSpin,null);
						float ny = Mathf.Abs(normal.y);
						if(ny < normal.x) {
							pe = MainMenu.PLAYER_EFFECT.hipdropVerticalL;
						}
						else if(normal.x < -ny) {
							pe = MainMenu.PLAYER_EFFECT.hipdropVerticalR;
						}
					}
				}
				else {
					if(isDive()) {
						GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.TrumboDiveSpin,null);
					}
					pe = MainMenu.PLAYER_EFFECT.landSmall;
				}
				pc.CreateEffect(pe,point,GetNormalRotation(normal.x,normal.y));
			}
		}
		RejumpEnd(is_tire,vecoef,point,normal);
	}
	/// <summary>
	/// Body center: offset.y above tra's origin through MathBase.Trans.
	/// </summary>
	Vector3 GetCenterPosition(Transform tra) {
		Vector3 ans;
		MathBase.Trans(out ans,tra,0,collisionOffset.y);
		return(ans);
	}
	/// <summary>
	/// Pushes off along hittingNormal. Speed is halved if diving, raised to 4 × gravityRate when
	/// below that, else cut to 40%, e.g. 3 becomes 4 and 20 becomes 8. The tire state ends and air
	/// steering is switched off.
	/// </summary>
	void SetReboundByEdge() {
		float v = virtualVelocity.magnitude;
		if(isDive()) {
			v *= 0.5f;
		}
		if(v < MIN_VELOCITY * gravityRate) {
			v = MIN_VELOCITY * gravityRate;
		}
		else {
			v *= REBOUND_COE;
		}
		Vector3 refpow = hittingNormal * v;
		SetVelocity(new Vector3(refpow.x,refpow.y));
		ResetVirtualObjectPosition();
		SetStatusFlagOff(STATUS_FLAG.REBOUND_BY_TIRE);
		ForbitJumpControl();
		PrintCollision("on colli rebound:"+hittingNormal+":"+rigidbody.velocity);
	}
	/// <summary>
	/// Not falling and with neither AIR nor GROUND set, the body is declared on ground.
	/// </summary>
	void CheckAndSetFall() {
		float vx = 0;
		if(CheckFall(ref vx)) {
			SetFallCommand(vx);
			PrintCollision("Set Fall:"+vx);
		}
		else if(!CheckStatusFlag (STATUS_FLAG.AIR|STATUS_FLAG.GROUND)) {
			SetStatusFlagOn(STATUS_FLAG.GROUND);
			PrintCollision("Force on Ground");
		}
	}

	/// <summary>
	/// ジャンプ終了かどうか
	/// </summary>
	/// <returns><c>true</c>, if jump end was ised, <c>false</c> otherwise.</returns>
	protected bool isJumpEnd() {
		// Also true in JUMP_BUTTSTOMP_END.
		return(ACTION_STEP.JUMP_END == actionStep || ACTION_STEP.JUMP_BUTTSTOMP_END == actionStep);
	}

	bool isReboundable() {
		return(!(isDown()));
	}
	/// <summary>
	/// 地面にある場合の処理
	/// </summary>
	void UpdateOnGround () {
		// A dead body just lands. Otherwise the center ray decides. With no floor during a jump,
		// the body lands if no fall is found and falls otherwise; outside a jump it checks for a
		// fall. With a floor, the body moves onto the hit point and the ground height is recorded.
		if(isDead()) {
			SetJumpEnd(CharacterBase.Command.TABLE.JUMP_END);
			SetStatusFlagOn(STATUS_FLAG.GROUND);
			return;
		}
		bool is_floor = CheckCenterOn();
		Collider pcol = hitChecker.collider;
		if(!is_floor) {
			if(isJumping()) {
				float rvx = 0;
				if(!isJumpEnd()) {
					if(!isOnGround() && !CheckFall(ref rvx)) {
						SetJumpEnd();
						SetStatusFlagOn(STATUS_FLAG.GROUND);
						PrintCollision("Set Ground");
					}
					else {
						SetStatusFlagOff(STATUS_FLAG.REQUEST_ON_GROUND);
						SetFallCommand(rvx);
						PushoutByWall();
						PrintCollision("Set Fall while jumping:"+rvx);
					}
				}
			}
			else {
				CheckAndSetFall();
			}
		}
		else {
			//地面の高さ
			float pyf = hitChecker.point.y;
			hitGroundY = pyf;
			TranslateTo(hitChecker.point.x,hitChecker.point.y,transform.position.z);
			// A steep surface bounces a jumping body off as an edge; otherwise the current facing
			// is applied again.
			if(!isGroundNormal(hitChecker.normal)) {
				PrintCollision("not vertical:"+hitChecker.normal);
				if(isJumping()) {
					SetReboundByEdge();
				}
				else {
					SetBodyDirection (bodyDirection);
				}
			}
			else {
				float zang;
				// Already grounded, the body eases toward the slope angle. Just landing, it snaps
				// to the angle, ends a jump or down, and swaps AIR for GROUND.
				if(CheckStatusFlag(STATUS_FLAG.GROUND)) {
					transform.localRotation = Quaternion.Slerp (transform.localRotation, GetCharacterRotation(out zang,hitChecker.normal), TimeDeltaFrameClamp1(ROTATION_SLERP_RATE));
				} 
				else {
					transform.localRotation = GetCharacterRotation(out zang,hitChecker.normal);
					PrintCollision("on ground:"+hitChecker.point+":"+Time.frameCount+":"+transform.position+":"+hitChecker.normal);
					if(isJumping()) {
						SetJumpEnd();
					}
					else if(isDown()) {
						SetJumpEnd(Command.TABLE.DOWN_IDLE);
					}
					SetStatusFlagOnAndOff(STATUS_FLAG.GROUND,STATUS_FLAG.AIR);
				}
				if(hitChecker.collider) {
					terrainObject = hitChecker.collider.gameObject;
					bool is_normal = false;
					// Layer 16 with a rigidbody carries the body at its velocity; without one, a
					// spring on that object starts a tire bounce at once.
					if(hitChecker.collider.gameObject.layer == 16) {	// LayerMask.NameToLayer("BeltConveyor")
						if(terrainObject.rigidbody) {
							PrintCollision("set terrain velocity:"+terrainObject.name+":"+terrainObject.rigidbody.velocity);
							SetVelocity(terrainObject.rigidbody.velocity);
							is_normal = true;
						}
						else if(pcol) {
							SpringObjectBase sob = pcol.GetComponent<SpringObjectBase>();
							if(sob) {
								transform.position += -GetLowerVector() * AVOID_COLLISION_OFFSET;
								SetStatusFlagOn(STATUS_FLAG.REBOUND_BY_TIRE);
								reboundTarget[0] = sob;
								SetRejumpCommand();
								is_normal = true;
							}
						}
					}
					// Except while rising, running, dashing or standing on ground-normal surfaces
					// stop the body. Idle non-TRUMBO characters on layers 8, 13 or 16 are put to
					// sleep.
					if(!is_normal && !isJumpAscending()) {
						if(isRunning () || isDashOrSlide() || isGroundNormal (hitChecker.normal)) {
							SetVelocity(Vector3.zero);
							if(!isTrumbo() && CheckAnimeAttribute(ANIME_ATTRIBUTE.IDLE) && (1 << hitChecker.collider.gameObject.layer & (256 | 8192 | 65536)) != 0) {
								rigidbody.Sleep();	// 目に見えないめりこみも考えて強制フリーズ
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// 射撃中かどうか
	/// </summary>
	/// <returns><c>true</c>, if shooting was ised, <c>false</c> otherwise.</returns>
	bool isShooting(){
		
		// TRUMBO is shooting when its trunk's order is SHOOT; any other character never is.
		if (isTrumbo ()){
			 PlayerControl pc = this as PlayerControl;
			if(pc){
				return pc.Trunk.CurrentTrunkOrder == TrunkControl.TRUNK_ORDER.SHOOT;
			}
		}
		return false;
	}
	/// <summary>
	/// 落下プロセスチェック
	/// </summary>
	/// <returns><c>true</c>, if fall was checked, <c>false</c> otherwise.</returns>
	/// <param name="vx">Vx.</param>
	bool CheckFall(ref float vx) {
		// Returns true when a fall should start, and sets vx. A sleeping non-TRUMBO body never
		// falls. With neither edge ray finding ground, a fall starts if there are no contacts or
		// the first one has no rigidbody. vx is ±8 in the facing direction when pushing front with
		// no contacts, else ±1 away from hittingPoint.
		bool isControlForFall = false;
		if (rigidbody.IsSleeping () && !isTrumbo ()) {
			PrintCollision ("rigidbody is sleeping");
		} else {
			bool is_g = false;
			if (!CheckFrontEdgeOn ()) {
				if (!CheckBackEdgeOn ()) {
					if (0 >= collisionList.Count || !(collisionList [0].hasRigidbody)) {
						vx = ((CheckLeverFrontSide () && collisionList.Count == 0) ? (isNormalBodyDirection () ? FALL_VELOCITY_X : -FALL_VELOCITY_X) : (((transform.position.x < hittingPoint.x) ? -1 : 1)));
						isControlForFall = true;
					}
				} else {
					is_g = true;
					PrintCollision("Back on:"+hitChecker.point+":"+hitChecker.normal);
				}
			} else {
				is_g = true;
				PrintCollision("Front on:" + hitChecker.point + ":" + hitChecker.normal);
			}
			if (is_g) {
				// With an edge found on something other than a BeltConveyor, ground-like footing
				// requests ground when not grounded, and nearly flat footing snaps y, stops the
				// body and puts it to sleep.
				if(!(hitChecker.collider.GetComponent<BeltConveyor>()))
				{
					if (isGroundNormal (hitChecker.normal)) {
						if(!(isOnGround())) {
							SetStatusFlagOnAndOff(STATUS_FLAG.REQUEST_ON_GROUND,STATUS_FLAG.REQUEST_REBOUND);
						}
						if (isAlmostFlatNormal (hitChecker.normal)) {
							PrintCollision ("force sleep:" + transform.position + ":" + hitChecker.point + ":" + hitChecker.normal);
							TranslateTo(transform.position.x,hitChecker.point.y,transform.position.z);	// 念のため地面に合わせる
							PrintCollision("->"+transform.position);
							SetVelocity(Vector3.zero);
							rigidbody.Sleep ();
						}
					}
				}
			}
		}
		return(isControlForFall);
	}
	/// <summary>
	/// 衝突リスト処理
	/// </summary>
	protected void CheckCollisionList() {
		// A down or dead character only sets GROUND on a contact in a matching layer. Otherwise
		// point and normal are averaged over standable contacts, with springs counting while
		// airborne, and turned into one request.
		if(isDown() || isDead()) {
			for(int i=0;i<collisionList.Count;i++) {
				CharacterBase.CollisionData col = collisionList[i];
				if((1 << col.lay & 81152) != 0) {
					SetStatusFlagOn(STATUS_FLAG.GROUND);
					break;
				}
			}
			return;
		}
		int hit_cnt = 0;
		hittingPoint = hittingNormal = Vector3.zero;
		int tire_count = 0;
		int[] can_get_on_list = new int[collisionList.Count];
		bool is_through = true;
		for(int i=0;i<collisionList.Count;i++) {
			CharacterBase.CollisionData col = collisionList[i];
			bool flg_on = col.canGetOn;
			if(isInTheAir() && col.tire) {
				flg_on = true;
				tire_count++;
			}
			if(flg_on) {
				if(!isDive()) {
					hittingPoint += col.contactPoint;
					hittingNormal += col.contactNormal;
				}
				else {
					// Diving refines each point with a ray from the body center and falls back to
					// the raw contact.
					if(SetHitCheckerByHittingPoint(col.contactPoint)) {
						hittingPoint += hitChecker.point;
						hittingNormal += hitChecker.normal;
					}
					else {
						hittingPoint += col.contactPoint;
						hittingNormal += col.contactNormal;
					}
				}
				can_get_on_list[hit_cnt++] = i;
			}
			is_through &= col.throughFlag;
		}
		// Rolling between two opposing surfaces (normals with a negative dot, e.g. floor and
		// ceiling) requests ground instead of a bounce.
		if(isRolling() && 2 == hit_cnt) {
			// 転がっていて、当たり判定が２ある場合
			float d = MathBase.DotXY(collisionList[can_get_on_list[0]].contactNormal,collisionList[can_get_on_list[1]].contactNormal);
			if(0 > d) {
				SetStatusFlagOn(STATUS_FLAG.REQUEST_ON_GROUND);
				return;
			}
		}
		// Averages; e.g. contacts at (0,0) and (2,0) give (1,0). Springs request a tire rebound
		// and fill reboundTarget, and knockback requests nothing.
		if(0 < hit_cnt) {
			hittingPoint /= hit_cnt;
			hittingNormal /= hit_cnt;
			if(0 < tire_count) {
				SetStatusFlagOnAndOff(STATUS_FLAG.REQUEST_REBOUND|STATUS_FLAG.REBOUND_BY_TIRE,STATUS_FLAG.REBOUND_BY_CHARACTER);
				tire_count = 0;
				for(int i=0;i<collisionList.Count;i++) {
					CharacterBase.CollisionData col = collisionList[i];
					if(col.tire) {
						PrintCollision("rebound by tire["+(tire_count)+"]:"+(col.tire.name)+":"+hittingNormal);
						reboundTarget[tire_count++] = col.tire;
					}
				}
			}
			else if(CheckStatusFlag(STATUS_FLAG.KNOCKBACK)) {
				PrintCollision("knockback");
			}
			else {
				// Standable contacts: not rolling, or in CANNON, asks for ground on a
				// ground-normal contact when not grounded; rolling asks for a rebound. Any such
				// contact lifts zeroVelocity unless NOT_FALL is set.
				bool is_request = false;
				for(int i=0;i<collisionList.Count;i++) {
					CharacterBase.CollisionData col = collisionList[i];
					if(col.canGetOn) {
						if(!isRolling () || CheckStatusFlag (STATUS_FLAG.CANNON)) {
						 	if (!CheckStatusFlag(STATUS_FLAG.GROUND))
						 	{
								if(isGroundNormal (col.contactNormal)) {
									PrintCollision("not roll so req ground:");
									SetStatusFlagOn(STATUS_FLAG.REQUEST_ON_GROUND);
								}
							}
						}
						else {
							PrintCollision("request rebound");
							SetStatusFlagOn(STATUS_FLAG.REQUEST_REBOUND);
						}
						is_request = true;
					}
				}
				if(is_request) {
					if(!(CheckStatusFlag (STATUS_FLAG.NOT_FALL))) {
						zeroVelocity = false;
					}
				}
				else if(is_through) {
					// No standable contact, and every contact has throughFlag: roll-through is
					// requested.
					PrintCollision("roll through:"+virtualVelocity);
					SetStatusFlagOn(STATUS_FLAG.REQUEST_ROLL_THROUGH);
				}
			}
		}
		else if(is_through){
			PrintCollision("roll through:"+virtualVelocity);
			SetStatusFlagOn(STATUS_FLAG.REQUEST_ROLL_THROUGH);
		}
	}
	/// <summary>
	/// 位置更新
	/// </summary>
	protected void PositionControl() {
		// Skipped entirely while kinematic. Contacts become requests first. Then exactly one of
		// these runs: the ground request (handled and cleared), a rebound, jump motion, or ground
		// upkeep. With zeroVelocity set, only the position is recorded.
		if(!(rigidbody.isKinematic)) {

			if(0 < collisionList.Count) {
				CheckCollisionList();
			}
			float dt = Time.deltaTime;
			// かかっているステータスに依って
			if(CheckStatusFlag(STATUS_FLAG.REQUEST_ON_GROUND)) {
				PrintCollision("requested on ground");
				UpdateOnGround();
				SetStatusFlagOff(STATUS_FLAG.REQUEST_ON_GROUND);
			}
			else if(CheckStatusFlag(STATUS_FLAG.REQUEST_REBOUND)) {
				SetRejumpCommand();
			}
			else if(!zeroVelocity) {
				if(isJumping() && !(isJumpEnd())) {
					// ジャンプ中
					bool is_ign = CheckStatusFlag (STATUS_FLAG.REQUEST_ROLL_THROUGH);
					// During a jump the body takes the virtual object's position; under
					// ZERO_GRAVITY the object is pulled back to the body instead. Without an
					// object, roll-through advances from oldPosition by virtualVelocity × dt.
					if(virtualObject && virtualObject.activeSelf) {
						if(!CheckStatusFlag (STATUS_FLAG.ZERO_GRAVITY)) {
							TranslateTo(virtualObject.transform.position);
							if(is_ign) {
								SetStatusFlagOff(STATUS_FLAG.REQUEST_ROLL_THROUGH);
							}
						}
						else {
							ResetVirtualObjectPosition();
						}
					}
					else if(is_ign) {
						TranslateTo(oldPosition + virtualVelocity * dt);
						SetStatusFlagOff(STATUS_FLAG.REQUEST_ROLL_THROUGH);
						PrintCollision("roll through off:"+rigidbody.velocity+":"+oldPosition+"->"+transform.position+":"+((virtualObject)?virtualObject.transform.position:Vector3.zero));
					}
					//y軸に重力をかける
					if(!(CheckStatusFlag (STATUS_FLAG.ZERO_GRAVITY|STATUS_FLAG.DIVE))) {
						// Gravity adds to virtualVelocity each call, e.g. -9.81 × 1/60 ≈ -0.16
						// with the default Physics.gravity, except under ZERO_GRAVITY or DIVE.
						virtualVelocity = new Vector3(virtualVelocity.x,virtualVelocity.y + Physics.gravity.y * dt,virtualVelocity.z);
					}
					if(CheckStatusFlag (STATUS_FLAG.KNOCKBACK)) {
						// Knockback ends at the apex; reboundCount 3 then blocks dive steering in
						// JumpControl.
						if(0 >= rigidbody.velocity.y) {
							SetStatusFlagOff(STATUS_FLAG.KNOCKBACK);
							reboundCount = (byte)(SPRING_MAX + 1);
						}
					}
					PushoutByWall();
				}
				else {
					if(!CheckStatusFlag (STATUS_FLAG.AIR) && !isDown()) {
						UpdateOnGround();
					}
				}
			}
			else {
				oldPosition = transform.position;
			}
		}
		GameControl gc = GameControl.GetInstance;
		// Position history stops while the game is paused. The contact list is cleared on every
		// call, so each call sees only contacts gathered since the previous one.
		if(!gc || !gc.isPausing()) {
			oldOldPosition = oldPosition;
			oldPosition = transform.position;
		}
		if(0 < collisionList.Count) {
			collisionList.Clear();
		}
	}
	/// <summary>
	/// Runs after animation each frame, so the attack trigger follows the posed joint.
	/// </summary>
	protected void LateUpdate() {
		if(isAttacking()) {
			UpdateAttackCollision();
		}
	}
	#endregion 入力制御
}
#endregion CharacterBase

#region Struct & Enum
public partial class CharacterBase {
	public delegate void CharacterDeadEventHandler(CharacterBase character);
	// コマンド制御用構造体定義
	protected struct ShiftClass {
		/// <summary>
		/// ShiftClass records a queued shift input as a value type; its Clear resets only table and
		/// flag.
		/// </summary>
		private byte button;	// PAD_BUTTONの値を使用？
		private byte direction;
		private Command.TABLE table;
		private Command.FLAG flag;
		private uint frame;
		public byte Button
		{
			get { return button; }
			set { button = value; }
		}
		public byte Direction
		{
			get { return direction; }
			set { direction = value; }
		}
		public Command.TABLE Table
		{
			get { return table; }
			set { table = value; }
		}
		public Command.FLAG Flag
		{
			get { return flag; }
			set { flag = value; }
		}
		public uint Frame
		{
			get { return frame; }
			set { frame = value; }
		}
		public void SetFlagOn(Command.FLAG val) {
			flag |= val;
		}
		public void Clear() {
			table = Command.TABLE.DUMMY;
			flag = Command.FLAG.DUMMY;
		}
		public bool CheckFlag(Command.FLAG flg) {
			return(0 != (flag & flg));
		}
	}
	/// <summary>
	/// Snapshot of one contact: first contact point and normal, instance ID, layer and any spring
	/// on the touched object.
	/// </summary>
	protected class CollisionData {
		internal Vector3 contactPoint;
		internal Vector3 contactNormal;
		internal int instanceId;
		internal int lay;
		internal SpringObjectBase tire;
		internal bool canGetOn;
		internal bool hasRigidbody;
		internal bool throughFlag;
		/// <summary>
		/// canGetOn and hasRigidbody are decided by CheckCollision; throughFlag keeps its default
		/// false here.
		/// </summary>
		internal CollisionData(Collision col,bool flg_on,bool has_rb) {
			contactPoint = col.contacts[0].point;
			contactNormal = col.contacts[0].normal;
			GameObject obj = col.collider.gameObject;
			instanceId = obj.GetInstanceID();
			lay = obj.layer;
			tire = obj.GetComponent<SpringObjectBase>();
			for(;;) {
				if(obj.transform.parent) {
					obj = obj.transform.parent.gameObject;
				}
				else {
					break;
				}
				if(!obj) {
					break;
				}
			}
			canGetOn = flg_on;
			hasRigidbody = has_rb;
		}
	}
	/// <summary>
	/// Values restart at 0 for each group, so names alias (INIT, JUMP_INIT, DOWN_INIT). A step only
	/// has meaning together with the current order, and code compares raw bytes, e.g. jump steps 8
	/// to 10 ascend.
	/// </summary>
	public enum ACTION_STEP : byte {
		INIT = 0,
		WAIT,
		END,

		SKID_INIT = 0,
		SKID_LOOP,
		SKID_END,

		RUN_INIT = 0,
		RUN_LOOP,
		RUN_END,

		JUMP_INIT = 0,
		JUMP_SQUAT_WAIT,
		JUMP_DASH_INIT,
		JUMP_UPPER_INIT,
		JUMP_KNOCKBACK_INIT,
		JUMP_UPPER_WAIT,
		JUMP_CANNON_INIT,
		JUMP_HEADBUTT_INIT,
		JUMP_AIR_UP_START,
		/// <summary>
		/// JUMP_COMMAND_OK_START to JUMP_COMMAND_OK_END (8 to 12) is the window in which
		/// SetForceCommandByPad lets a jump take commands.
		/// </summary>
		JUMP_COMMAND_OK_START = JUMP_AIR_UP_START,
		JUMP_AIR_UP_LOOP,
		JUMP_AIR_TOP_LOOP,
		JUMP_AIR_DOWN_START,
		JUMP_AIR_DOWN_LOOP,
		JUMP_COMMAND_OK_END = JUMP_AIR_DOWN_LOOP,
		JUMP_HEADBUTT_WAIT,
		JUMP_AIR_ATTACK_START,
		JUMP_AIR_ATTACK,
		JUMP_BUTTSTOMP_INIT,
		JUMP_BUTTSTOMP_START,
		JUMP_BUTTSTOMP_LOOP,
		JUMP_BUTTSTOMP_END,
		JUMP_DAMAGE_DOWN_INIT,
		JUMP_DAMAGE_DOWN_START,
		JUMP_DAMAGE_DOWN_LOOP,
		JUMP_END,

		DAMAGE_INIT = 0,
		DAMAGE_WAIT,

		DOWN_INIT = 0,
		DOWN_BEGIN,
		DOWN_LOOP,
		DOWN_LAND,
		DOWN_IDLE,
		DOWN_END,

		CHARGE_INIT = 0,
		CHARGE_BEGIN,
		CHARGE_LOOP,
		CHARGE_END,
		
		ATK_INIT = 0,
		ATK_BEGIN,
		ATK_LOOP,
		ATK_WAIT,
		ATK_END,
		ATK_EX_WAIT,
		ATK_EX_END,
		
		DEAD_INIT = 0,
		DEAD_WAIT,
		DEAD_LOOP,
		DEAD_END,
		
		GUARD_INIT = 0,
		GUARD_LOOP,
		GUARD_JUST,

		TURN_INIT = 0,
		TURN_START,
		TURN_END,
		TURN_END_WAIT,

		STANDUP_INIT = 0,
		STUN_START,
		STUN_LOOP,
		STUN_DEAD,
		STUN_DEAD_WAIT,
		STUN_END,
		STANDUP_WAIT,
		
		STUN_INIT = 0,
		STUN_WAIT,

		ROLL_INIT = 0,
		ROLL_WAIT,

		EVENT_INIT = 0,
		EVENT_ENTER,
		EVENT_EXIT, 
	}
	/// <summary>
	/// Bits set by SetAnimeParameter from the table; DAMAGE, DOWN, GUARD and DODGE make
	/// isDamageAcceptable refuse hits.
	/// </summary>
	public enum ANIME_ATTRIBUTE {
		DUMMY = 0,

		IDLE = 1 << 0,
		SQUAT = 1 << 1,
		RUN = 1 << 2,
		ATTACK = 1 << 3,
		DAMAGE = 1 << 4,
		DOWN = 1 << 5,
		STANDUP = 1 << 6,
		GUARD = 1 << 7,
		TURN = 1 << 8,
		CHANGEABLE = 1 << 9,
		WALK = 1 << 10,
		DODGE = 1 << 11,
		PUSH_OBJECT = 1 << 12,
		MASFUNI = 1 << 13,
		INVINCIBLE = 1 << 14,

		MOVING = RUN|WALK,
		DAMAGING = DAMAGE|DOWN,
	}
	/// <summary>
	/// Slot indices into attackCollider and attackJoint; MAX is the array size.
	/// </summary>
	public enum ATTACK_COLLIDER {
		DEFAULT = 0,
		EX,
		JUMP,
		SQUAT,
		SPECIAL,
		MAX,
	} ;

	public enum ATTACK_TYPE : byte {
		NONE = 0,
		NORMAL,
		SQUASH,
		DIVE,
		BUTTSTOMP,
		DASH,
		SLIDE,
		UPPERCUT,
		HEADBUTT,
		WARCRY,
		FINISH,
		WATER,
		JUMP_ATTACK,
	} ;
	/// <summary>
	/// Only NORMAL and OPPOSITE are facings; PRESSED is SetDamage's default hit direction.
	/// </summary>
	public enum BODY_DIR : byte {
		NORMAL = 0,//右
		OPPOSITE,//左
		DIR_Z,
		FAR = DIR_Z,
		NEAR,
		PRESSED,
	} ;
	public enum BULLET_TYPE : byte {
		FIRE = 0,
		WATER,
	} ;
	public enum CHARACTER_ID : byte {
		TRUMBO = 0,
		/// <summary>
		/// HOLY_SIDE aliases TRUMBO at 0. Enemies follow in order, and bosses start at P01_BOSSZ1.
		/// </summary>
		HOLY_SIDE = 0,
		
		M00_TANK,
		M01_HELICOPTER,
		M02_DRONE,
		M03_BALLSHOOTER,
		M05_BARRICADE,
		M06_ROCKSHOOTER,
		M08_SKULLBALL,
		M09_SENTRYGUN,
		M10_BOMBGUN,
		M11_LASERGUN,
		M12_ROCKGUN,
		M13_FIRETANK,
		M14_ELECTRICHELI,
		M19_MECHATROOPER,
		M20_MECHATROOPER2,
		M21_MECHATROOPER3,
		
		T00_TROOPER,
		T01_FIRETROOPER,
		T02_BOMBTROOPER,
		T03_DEPTHBOMBER,
		T04_UPPERGUNNER,
		T05_LOWERGUNNER,
		T06_SHIELDTROOPER,
		T07_GLIDERTROOPER,
		T08_SHELLTROOPER,
		T09_ELECTRICTROOPER,
		T11_SIDEGUNNER,
		T13_TROOPERZ2,
		T14_TROOPERZ3,
		T17_SEEDTROOPER,
		T18_LANCETROOPER,
		T19_JETLANCER,
		
		P01_BOSSZ1,
		P02_BOSSZ2,
		P03_BOSSZ3,
		P05_BOSSLAST1,
		P06_BOSSLAST2,
	} ;
	public delegate void DamageEventHandler(DAMAGE_ATTRIBUTE dmg_attr,DAMAGE dmg_power);
	/// <summary>
	/// Indexes CommandTable.damageTable; PlayDamageSE relies on this order for its dmg &lt; L test.
	/// </summary>
	public enum DAMAGE : byte {
		NONE = 0,
		S,
		M,
		L,
		DEATH,
		LLL,
	} ;
	public enum DAMAGE_ATTRIBUTE {
		NORMAL = 0,
		FIRE = 1,
		ELEC = 2,
		ICE = 3,
	} ;
	public enum DEATH_TYPE {
		NORMAL = 0,
		PISTON = 1,
		FALL = 2,
	} ;
	/// <summary>
	/// Relative to facing: FRONT is the way the body faces.
	/// </summary>
	public enum DIR4 : byte {
		FRONT = 0,
		UP,
		BACK,
		DOWN,
		NOT_AVAILABLE
	} ;
	/// <summary>
	/// Runs round from front through up, back and down; the Up and Down range checks depend on this
	/// order.
	/// </summary>
	public enum DIR8 : byte {
		FRONT = 0,
		FRONT_UP,
		UP,
		BACK_UP,
		BACK,
		BACK_DOWN,
		DOWN,
		FRONT_DOWN,
		NOT_AVAILABLE
	} ;
	/// <summary>
	/// Bit flags; ALL_BUT_TOP is FRONT|BACK.
	/// </summary>
	public enum GUARD_TYPE {
		DUMMY = 0,
		FRONT = 1 << 0,
		BACK = 1 << 1,
		UP = 1 << 2,
		STEP5 = 1 << 3,
		ALL_BUT_TOP = FRONT|BACK,
	} ;
	/// <summary>
	/// Result of CheckObstacleForWalk: NONE is free, UPPER_OBSTACLE is blocked only at head height,
	/// OBSTACLE is blocked.
	/// </summary>
	protected enum RUN_TYPE {
		NONE = 0,
		UPPER_OBSTACLE,
		OBSTACLE,
	}
	/// <summary>
	/// Indices into enemySeNameTable.
	/// </summary>
	public enum SE_TABLE : byte {
		SE_ATTACK = 0,
		SE_ATTACK_AIR,
		SE_DAMAGE,
		SE_DEAD,
		SE_JUMP,
		SE_JUMP_LAND,
	} ;
	/// <summary>
	/// Bit 18 is CAN_NEXT_JUMP, declared further down; STEADY is 1 &lt;&lt; 31, the sign bit of an
	/// int.
	/// </summary>
	public enum STATUS_FLAG {
		DUMMY = 0,
		IGNORE_PAD = 1 << 0,
		AIR = 1 << 1,
		FALL = 1 << 2,
		GROUND = 1 << 3,
		REQUEST_REBOUND = 1 << 4,
		SQUAT = 1 << 5,
		ROLL = 1 << 6,
		ZERO_GRAVITY = 1 << 7,
		REBOUND_BY_FLIPPER = 1 << 8,
		REBOUND_BY_CHARACTER = 1 << 9,
		KNOCKBACK = 1 << 10,
		DIVE = 1 << 11,
		ATTACKING = 1 << 12,
		NOT_FALL = 1 << 13,
		SWING_JUMP = 1 << 14,
		DASH = 1 << 15,
		REBOUND_BY_TIRE = 1 << 16,
		REQUEST_ON_GROUND = 1 << 17,
		SLIDE = 1 << 19,
		FORCE_SQUAT = 1 << 20,
		CANNON = 1 << 21,
		AFTER_UPPERCUT = 1 << 22,
		FLASH_DAMAGE = 1 << 23,
		REBOUND_FLAGS = REQUEST_REBOUND|REBOUND_BY_FLIPPER|REBOUND_BY_CHARACTER|REBOUND_BY_TIRE,
		/// <summary>
		/// Used by RejumpEnd, which sets REQUEST_ON_GROUND again when it was set before.
		/// </summary>
		REBOUND_CLEAR_FLAGS = FALL|GROUND|REQUEST_REBOUND|ZERO_GRAVITY|DIVE|SWING_JUMP|REQUEST_ON_GROUND|REQUEST_ROLL_THROUGH,
		CAN_NEXT_JUMP = 1 << 18,
		IGNORE_BAD_HIT = 1 << 24,
		STUN = 1 << 25,
		UPPERCUT = 1 << 26,
		REQUEST_ROLL_THROUGH = 1 << 27,
		KEEP_BUTTSTOMP = 1 << 28,
		LEVER_LOCK = 1 << 29,
		POP_OUT = 1 << 30,
		STEADY = 1 << 31,
	} ;
	/// <summary>
	/// Layer numbers of the scene objects. 8, 13 and 16 are the ground layers of the ray masks
	/// (MainMenu.RAY_TERRAIN_MASK); 11 holds enemies and 20 dead ones (EnemyBase.ENEMY_THROUGH_LAYER).
	/// </summary>
	public enum LAYER {
		DEFAULT = 0,
		TERRAIN = 8,
		PLAYER = 10,
		ENEMY = 11,
		ENEMY_ATTACK = 12,
		BOX = 13,
		DEBRIS = 14,
		KARIUDO = 16,
		PLAYER_ATTACK = 17,
		NONHIT_ENEMY_ATTACK = 18,
		GIMMICK_ITEM = 19,
		CHARACTER = 21,
	} ;
	
	#region command module
	/// <summary>
	/// Order, table and flag together; assigning order through its property raises
	/// orderChangeEventHandle when the value changes.
	/// </summary>
	public class Command {
		public delegate void OrderChangeEventHandler(Command command,ORDER nowOder,ORDER nextOder);
		
		/// <summary>
		/// The numeric order is the rank that CheckForceCommand compares; COMMON_MAX separates the
		/// common orders from the character-specific ones.
		/// </summary>
		public enum ORDER : byte {
			DUMMY = 0,
			IDLE = 1,
			GUARD,
			TURN,
			RUN,
			JUMP,
			SQUAT,
			ROLL,
			STUN,
			ATTACK_SHIFT,
			ATTACK_EX,
			ATTACK_SQUAT,
			MOVE_TO_TARGET,
			STANDUP,
			GUARDED,
			DAMAGE,
			DOWN,
			DEAD,
			COMMON_MAX,
			/// <summary>Boss entry wait; BOSS_ORDER and the bosses' own orders follow it.</summary>
			BOSS_ENTRY_WAIT = 22,
		} ;
		/// <summary>
		/// Results of SetForceCommandByPad.
		/// </summary>
		public enum CHECK_TYPE : sbyte {
			RETURN = -1,
			NOP = 0,
			DOWN = 1,
			GUARD
		} ;
		public enum RETURN : sbyte {
			INVALID = -1,
			REFUSED = 0,
			ACCEPTED = 1
		} ;
		/// <summary>
		/// Common tables are 1-based indices into each character's row of
		/// CommandTable.commandToAnimeTable. SetJumpAnime steps through JUMP_UP_START to
		/// JUMP_DOWN_LOOP by adding 1.
		/// </summary>
		public enum TABLE : byte {
			DUMMY = 0,
			IDLE = 1,
			TURN_START,
			TURN_END,		//TURN_STARTの逆
			RUN,
			SKID,
			SKID_END,
			JUMP_UP_START,
			JUMP_UP_LOOP,
			JUMP_TOP_LOOP,		//ジャンプの山場
			JUMP_DOWN_START,
			JUMP_DOWN_LOOP,
			JUMP_END,
			GUARD,
			GUARDED,
			DAMAGE,
			DOWN_BEGIN,
			DOWN_LOOP,
			DOWN_LAND,
			DOWN_IDLE,
			STANDUP,
			DEAD,
			DEAD_LOOP,
			SQUAT_BEGIN,
			SQUAT_LOOP,
			SQUAT_END,
			JUMP_ATTACK_START,
			JUMP_ATTACK_LOOP,
			JUMP_ATTACK_END,
			ATTACK_EX_START,
			ATTACK_EX_LOOP,
			ATTACK_EX_END,
			ATTACK_SQUAT,
			SQUAT_MOVE,
			STUN_START,
			STUN_LOOP,
			STUN_END,
			SLOPE_SKID,
			RUN_BACK,	// 逆走
			SQUAT_MOVE_BACK,		// しゃがみ逆走
			ROLL,	// 移動中回避
			RUN_STOP,
			ATTACK_SHIFT,
			COMMON_MAX,
			// Character-specific tables from here share values: each character reads them from its
			// own row of CommandTable.characteristicCommandToAnimeTable.
			BOSS_ENTRY_WAIT = COMMON_MAX,
			BOSS_APPEAR,
			/// <summary>P06's four defeat camera shots, after BOSS_LAST_TABLE (45-48) in its row.</summary>
			BOSS_LAST_CAMERA_02 = 49,
			/// <summary>The mecha's death fall, after MECH_TABLE (43-54) in its row.</summary>
			DEAD_FALL_ANIME = 55,
			DEAD_FALL_LOOP_ANIME,
		} ;
		/// <summary>
		/// Bit flags: LOOP makes SetAnimeByTable loop, and NOT_CLEAR_ACTION_STEP keeps actionStep.
		/// </summary>
		public enum FLAG : byte {
			DUMMY = 0,
			FIRST_ATTACK = 1 << 0,
			SET_OPTIONAL_ANIME_OFF = 1 << 1,
			NOT_CLEAR_ACTION_STEP = 1 << 2,
			LOOP = 1 << 3,
			NOT_CLEAR_COMMAND = 1 << 4,
		} ;
		private ORDER _order;
		private TABLE table;
		private FLAG flag;
		public event OrderChangeEventHandler orderChangeEventHandle;
		public Command() {
			Clear();
		}
		public ORDER order
		{
			get { return _order; }
			// The event fires only on a real change; setting the same order again is silent.
			set {
				if(orderChangeEventHandle != null && _order != value) {
					orderChangeEventHandle(this,_order,value);
				}
				_order = value;
			}
		}
		public TABLE Table
		{
			get { return table; }
			set { table = value; }
		}
		public CharacterBase.Command.FLAG Flag
		{
			get { return flag; }
			set { flag = value; }
		}
		
		public void SetFlagOn(FLAG val) { flag = (FLAG)((byte)flag | (byte)val); }
		public void SetFlagOff(FLAG val) { flag = (FLAG)((byte)flag & ~(byte)val); }
		
		public bool CheckFlag(FLAG val) { return(((byte)((byte)flag & (byte)val)) != 0); }
		/// <summary>
		/// Keeps the table and clears the flags.
		/// </summary>
		public void SetOrder(ORDER t) { order = t;flag = FLAG.DUMMY; }
		public void SetTable(TABLE tbl) { table = tbl; }
		public void SetOrderTable(ORDER t,TABLE tbl,FLAG flg = FLAG.DUMMY) { 
			order = t;
			table = tbl;
			flag = flg;
		}
		// 全て無効に
		public void Clear() {
			// Raises the order-change event when order was not already DUMMY.
			order = ORDER.DUMMY;
			table = TABLE.DUMMY;
			flag = FLAG.DUMMY;
		}
		/// <summary>
		/// Copies into dst; clearing first makes dst's listeners see an extra change through DUMMY.
		/// </summary>
		public void Clone(ref Command dst) {
			dst.Clear();
			dst.order = order;
			dst.table = table;
			dst.flag = flag;
		}
	}
	#endregion command module

	/// <summary>
	/// Size record for squat resizing. Boxes store width and height, spheres their radius twice,
	/// but ChangeCollisionSize reads only center and radius.
	/// </summary>
	protected class CapsuleColliderData {
		internal Vector3 center;
		internal float radius;
		internal float height;
		public CapsuleColliderData(float cx,float cy,float r,float h) {
			center = new Vector3(cx,cy);
			radius = r;
			height = h;
		}
	}
}
#endregion Struct & Enum
