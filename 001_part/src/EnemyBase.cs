/*
 * Runs an enemy character on top of CharacterBase. Each Update decays wetness, then lets UpdateAI
 * turn the player's relative position into virtual lever and pad input, then calls CommandControl,
 * FrameControl and ActionControl in that order, so the input becomes a command and the command
 * selects an action state machine. ActionControl sends shared orders to CommonAction and
 * enemy-only orders to the overridable CharacteristicAction, and each action method advances
 * actionStep frame by frame. Hits arrive through CheckAttackDamage and HitWater, which map the
 * attack type through damageActionTbl or damageActionStunTbl to a reaction and force the matching
 * command. FixedUpdate does position correction only after an Update has run to its end, and the
 * virtual UpdateAI, CommonAction, CharacteristicAction, ActionDead, OnEnableEnemy and
 * CheckEnemyWake are the points for overriding.
 */
using UnityEngine;

public class EnemyBase : CharacterBase 
{	
	#region --- enum
	/// <summary>
	/// Step values for the grabbed, thrown and dodge states. Each group restarts at 0, so
	/// GRABBED_INIT, THROWN_INIT and DODGE_INIT all equal DUMMY, and ActionEnemyGrabbed handles the
	/// grab's first step under the DUMMY label. Later members count up within their group, e.g.
	/// GRABBED_RELEASE is 3, GRABBED_DEAD is 4 and DODGE_LOOP is 1. ActionStep is cast to this
	/// type, so these numbers must match the steps actually stored.
	/// </summary>
	public enum ENEMY_ACTION_STEP : byte
	{
		DUMMY = 0,
		
		// 掴まれる
		GRABBED_INIT = 0,		// 掴まれた
		GRABBED_START,			// 掴まれ中（開始）
		GRABBED_LOOP,			// 掴まれ中（固定）
		GRABBED_RELEASE,		// リリース（通常）
		GRABBED_DEAD,			// リリース（死）
		
		// 放つ
		THROWN_INIT = 0,		// 放った
		THROWN_LOOP,			// 放った後の固定
		
		// 回避
		DODGE_INIT = 0,			// 回避開始
		DODGE_LOOP,				// 回避中
		
	};
	
	/// <summary>
	/// Reaction chosen for a hit; getDamageActionTbl returns one of these and CheckAttackDamage
	/// branches on it. Values run from DAMAGE = 0 to NO_REACTION = 9.
	/// </summary>
	public enum ENEMY_DAMAGE_ACTION_TYPE : byte
	{
		DAMAGE = 0,		// ノーマルダメージ
		DAMAGE_STUN = 1,		// スタンダメージ
		DOWN,			// 吹き飛ぶ
		DOWN_DEAD,		// 吹き飛んで死ぬ
		DEAD,			// 死ぬ
		STUN,			// スタン
		ROLL,
		ROLL_ATTACK,
		ROLL_DAMAGE,
		NO_REACTION,
	};
	
	/// <summary>
	/// Enemy-only orders numbered from 18 (GRABBED 18 through MAX 22). They are compared with
	/// Command.ORDER values through casts, as in CharacteristicAction and setClifAI, so changing a
	/// number changes which command they match.
	/// </summary>
	public enum ENEMY_ORDER : byte
	{
		GRABBED = 18, 		// 掴まれる
		THROWN, 		// ほおる
		RELEASE, 		// 離す
		DODGE, 			// (攻撃を)避ける
		MAX,
	};
	
	/// <summary>
	/// Enemy-only animation table indices numbered from 43, so DODGE, after GRABBED_THROWN, is 47.
	/// </summary>
	public enum ENEMY_TABLE : byte
	{
		GRABBED_START = 43, 
		GRABBED_LOOP,
		GRABBED_RELEASE,
		GRABBED_THROWN,
		
		DODGE,
	};
	
	/// <summary>
	/// Chooses how ResetEnemybodyDirection sets the facing: TRUMBO follows the side the player is
	/// on and TRUMBO_R does the reverse, while LEFT and RIGHT fix the facing and also make isNoTurn
	/// true, so the AI never turns.
	/// </summary>
	public enum ENEMY_PUT_DIRECTION : byte
	{
		TRUMBO = 0,
		LEFT,			// Left
		RIGHT,			// Right
		TRUMBO_R,			// Right
	};
	
	public enum ENEMY_REQUEST : int
	{
		DUMMY = 0,
		GOTO_LEFT_SIDE,
		GOTO_RIGHT_SIDE,
	};
	#endregion
	
	#region --- define
	// Z軸の奥行き
	private const float GAP_Z = 10.0f;
	// エネミーの質量
	private const float DEFAULT_ENEMY_MASS = 70.0f;
	// 回避移動
	private const float DODGE_MOVE_RATE = 6.0f;
	// ジャンプアタック
	private const float JUMP_ATTACK_WAIT_TIME = 0.5f;
	// 兜割れ
	private const float HELMET_FALL_X_ADD = 3.0f;
	private const float HELMET_FALL_X_COE = 3.0f;
	private const float HELMET_FALL_Y_ADD = 1.0f;
	private const float HELMET_FALL_Y_COE_DOWN = 2.0f;
	private const float HELMET_FALL_Y_COE = 8.0f;
	// 移動速度
	private const float MOVE_SPEED = 0.0375f;
	/// <summary>
	/// Default for stunLoopNum, the number of STUN_LOOP plays before the stun ends.
	/// </summary>
	private const int STUN_WAIT_TIMES = 2;
	
	/// <summary>
	/// Layer given to dead enemies in ActionDead and ActionDown and to appearing enemies in
	/// SetAppearJump; an appear jump later switches the object to layer 11.
	/// </summary>
	protected const int ENEMY_THROUGH_LAYER = 20;
	#endregion

	#region --- property
	/// <summary>
	/// Looked up from phantomPointType on every read; addPhamtomPoint awards this amount.
	/// </summary>
	public int PhantomPoint
	{
		get { return GameControl.PhantomPointFromType(phantomPointType); }
    }

    /// <summary>
    /// Offset of the spot the AI walks to, relative to the player; UpdateAI flips its sign
    /// depending on which side of the player the spawn point lies.
    /// </summary>
    public float DestinationOffsetX
    {
        get { return destinationOffsetX; }
        set { destinationOffsetX = value; }
    }
	public float CannonAngle
	{
		get { return cannonAngle; }
	}
	
	public GameObject CannonObject
	{
		get { return cannonObject; }
	}
    public ENEMY_PUT_DIRECTION PutDirection
    {
        get { return putDirection; }
        set { putDirection = value; }
    }
    /// <summary>
    /// Spawn coordinates recorded by InitializeEnemy; the move limits are measured from PutEnemyX.
    /// </summary>
    public float PutEnemyX
    {
        get { return putEnemyX; }
    }
    public float PutEnemyY
    {
        get { return putEnemyY; }
    }
    /// <summary>
    /// Distances left and right of PutEnemyX that the AI may use as targets; see checkMoveLimit.
    /// </summary>
    public float MoveLimit_L
    {
        get { return moveLimit_L; }
    }
    public float MoveLimit_R
    {
        get { return moveLimit_R; }
    }
	public float SearchRange
	{
		get { return searchRange; }
	}
	
	public float RunSpeedX
	{
		get { return runSpeedX; }
		set { runSpeedX = value; }
	}
	
	public bool SleepEnemy
	{
		get { return sleepEnemy; }
		set { sleepEnemy = value; }
	}
	
	
	public float AttackInterval
	{
		get { return attackInterval; }
		set { attackInterval = value; }
	}

	/// <summary>
	/// Countdown in frame units: UpdateAI subtracts TimeDeltaFrame while the player is in range,
	/// and an attack is allowed once it is at or below zero.
	/// </summary>
	public float AttackIntervalFrame
	{
		get { return attackIntervalFrame; }
		set { attackIntervalFrame = value; }
	}
	
	/// <summary>
	/// Horizontal distance only, since it is computed as Sqrt(x*x), i.e. |x|; refreshed by UpdateAI
	/// and checkEnemyOutOfRange.
	/// </summary>
	public float PlayerDistance
	{
		get { return playerDistance; }
	}

	public float PlayerDistanceX
	{
		get { return playerDistanceX; }
		set { playerDistanceX = value; }
	}
	
	public float PlayerDistanceZ
	{
		get { return playerDistanceZ; }
	}

	public ENEMY_REQUEST EnemyRequest
	{
		get { return enemyRequest; }
		set { enemyRequest = value; }
	}

    public int AttackNum
    {
        get { return attackNum; }
    }

    public int AttackLoopCount
    {
        get { return attackLoopCount; }
        set { attackLoopCount = value; }
    }
	
	/// <summary>
	/// While true, UpdateAI leaves the lever centred and returns. A grab sets it, and a normal
	/// release clears it.
	/// </summary>
	public bool SleepAI
	{
		get { return sleepAI; }
		set { sleepAI = value; }
	}
	#endregion

	#region --- field
	[SerializeField] private ENEMY_PUT_DIRECTION putDirection = ENEMY_PUT_DIRECTION.TRUMBO;
    [SerializeField] private float searchRange = 18.0f;
	[SerializeField] private float searchRangeY = 30.0f;
	/// <summary>
	/// If the player is in front and closer than this, UpdateAI walks the enemy away. With the
	/// default 0 this never happens, because the distance is never below zero.
	/// </summary>
	[SerializeField] private float nearRange = 0.0f;	// エネミーの後方移動をさせないための座標
	/// <summary>
	/// Used only when isIntervalAttack is false: an attack is considered when the player is in
	/// front and closer than this.
	/// </summary>
	[SerializeField] private float attackRange = 4.0f;
    [SerializeField] private int attackNum = 1;
    [SerializeField] private float attackInterval = 2.0f;
	/// <summary>
	/// When set, a running turn clears attackIntervalFrame, so the enemy may attack as soon as the
	/// turn is over.
	/// </summary>
	[SerializeField] private bool quickAttack = false;
	[SerializeField] private float runSpeedX = 2.8f;
    [SerializeField] private float moveLimit_L = 30.0f;
    [SerializeField] private float moveLimit_R = 30.0f;
	[SerializeField] private float destinationOffsetX = 0;
    /// <summary>
    /// Seconds setTurnAI waits after first seeing the player behind before it pushes the lever
    /// toward them; zero or less is replaced by 0.001, so a countdown still starts.
    /// </summary>
    [SerializeField] private float turnInterval = 1.0f;
	/// <summary>
	/// Copied into stunLoopCount at the start of every stun; STUN_LOOP plays this many times, at
	/// least once, unless the enemy stuns endlessly.
	/// </summary>
	[SerializeField] private int stunLoopNum = STUN_WAIT_TIMES;
	
	[SerializeField] private GameControl.PHANTOM_POINT_TYPE phantomPointType = GameControl.PHANTOM_POINT_TYPE.TROOPER_S;
	
	[SerializeField] private bool sleepAI = false;
	
	/// <summary>
	/// Frames before the released helmet is destroyed. DestroyHelmet counts it down during
	/// ActionDead and stops at zero, so the destroy happens once per instance.
	/// </summary>
	private float helmetDestroyFrame = 4.0f;
	
	// コマンドテーブル
	protected ENEMY_DAMAGE_ACTION_TYPE[] damageActionTbl = damageActionBaseTbl;
	/// <summary>
	/// Default reaction per attack type, indexed by the byte value of ATTACK_TYPE in
	/// getDamageActionTbl; it has 13 entries, so an attack type above 12 indexes outside it.
	/// damageActionTbl and damageActionStunTbl both start out referring to this one static array,
	/// so writing an element through either changes it for every enemy; assign a new array to
	/// change one enemy.
	/// </summary>
	private static ENEMY_DAMAGE_ACTION_TYPE[] damageActionBaseTbl = new ENEMY_DAMAGE_ACTION_TYPE[]
	{
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,	// DAMAGE_NONE
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,			// DAMAGE_S
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,		// DAMAGE_M
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,			// DAMAGE_L
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,		// DAMAGE_SS
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,			// DAMAGE_WALL_S
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,			// DAMAGE_WATER
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,			// DAMAGE_ENEMY_ATTACK
		ENEMY_DAMAGE_ACTION_TYPE.DOWN,
		ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,		// DAMAGE_LL
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		ENEMY_DAMAGE_ACTION_TYPE.STUN,
		ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,	// DAMAGE_TRICKER
	};
	
	/// <summary>
	/// Table used in place of damageActionTbl while isStun() is true.
	/// </summary>
	protected ENEMY_DAMAGE_ACTION_TYPE[] damageActionStunTbl = damageActionBaseTbl;
	/// <summary>
	/// Reaction of a non-flying enemy to a butt-stomp wave; flying enemies always ignore it.
	/// </summary>
	protected ENEMY_DAMAGE_ACTION_TYPE buttStompWaveAction = ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION;
	
	
	// 兜
	protected GameObject releaseObject;
	
	/// <summary>
	/// BoxCollider centre saved when ActionDown zeroes it at launch, restored on landing.
	/// </summary>
	private Vector3 backup;
	private float playerDistanceX = 0.0f;
	private float playerDistanceZ = 0.0f;
	private float playerDistance = 0.0f;
	
    protected float attackIntervalFrame = 0.0f;	// 近距離の攻撃をしない時間を管理する(攻撃時にリセット)
	
	private bool sleepEnemy = false;
	private ENEMY_REQUEST enemyRequest = ENEMY_REQUEST.DUMMY;
	
	private int attackLoopCount = 0;
	/// <summary>
	/// Remaining STUN_LOOP repeats, decremented in ActionStun's END step.
	/// </summary>
	private int stunLoopCount = 0;
	/// <summary>
	/// Zero means no turn is pending, a positive value means a countdown in seconds is running; see
	/// setTurnAI and ResetTurnWait.
	/// </summary>
	private float turnWaitTimer = 0;
	private float putEnemyX;
	private float putEnemyY;
    
    
    // 楕円形オブジェクト
    protected GameObject normalModel = null;
    /// <summary>
    /// squashEnemy swaps normalModel for squashModel at half HP, and breakEnemy shows breakModel
    /// and detaches it before the enemy's models are destroyed.
    /// </summary>
    protected GameObject squashModel = null;
    protected GameObject breakModel = null;
    
    
    // 大砲
	protected float cannonAngle = 0;
    protected GameObject cannonObject = null;
    
	/// <summary>
	/// Set by InitializeEnemy to the last Collider found among the transforms.
	/// </summary>
	protected Collider bodyCollider;
    
    
    /// <summary>
    /// Behaviour switches for subclasses: isFlashDamage absorbs hits as HP loss without a reaction,
    /// isIntervalAttack attacks on the timer regardless of range, isCirculateMove patrols between
    /// the move limits and ignores searchRange, isZChaseEnemy ignores the depth gap and keeps its
    /// facing, and isBreakableEnemy dies by the DEAD command and destroys its whole object.
    /// </summary>
    protected bool isFlashDamage = false;
    protected bool isSeedTrooper = false;
    protected bool isHitWater = false;
    protected bool isJumpMoveEnemy = false;
    protected bool isStunAfterDead = false;
    protected bool isIntervalAttack = false;
    protected bool isCirculateMove = false;
    protected bool isZChaseEnemy = false;
    protected bool isBreakableEnemy = false;
	protected bool isEndlessStunEnemy = false;
	
	/// <summary>
	/// Passed along with awarded points; troopers spawned by EjectTrooperEventHandler get this
	/// value plus one.
	/// </summary>
	[SerializeField] private int phantomId = 0;
	
	// （イベント中に利用）高い場所から出現させて、こいつら触ったら死するとか
	private bool isAppearJump = false;		// 出現用ジャンプフラグ
	/// <summary>
	/// Knock-back (x, y) applied on every AI tick while isAppearJump is set, e.g. (±2.5 to 4.5, 30)
	/// from EjectTrooperEventHandler.
	/// </summary>
	private Vector3 appearVector;			// 出現時のジャンプ方向
	
	// ジャンプ用
	private Vector3 jumpVelocity = Vector3.zero;
	// ノックバック
	private bool isKnockBack = false;		// ノックバック有効か
	/// <summary>
	/// Current knock-back run speed: it starts at knockBackDstX * knockBackStartRate and is
	/// multiplied by knockBackDecRate once per whole frame passed, while its magnitude is still
	/// above knockBackDstX's.
	/// </summary>
	private float knockBackX = 0;
	private float knockBackDstX = 0;
	/// <summary>
	/// Zero or less turns knock-back off entirely, because ActionDamageAndKnockBack requires it to
	/// be positive.
	/// </summary>
	protected float knockBackSpd = 0;
	protected float knockBackStartRate = 0;			// ノックバック移動　場所の大きさ
	protected float knockBackDecRate = 0;
	private float damageMoveFrame = 0;
	protected bool isHitSkullBall = false;
	// 水
	public int wetLevel = 0;
	/// <summary>
	/// A water hit adds 10 to wetLevel while it is below wetLevelMax and sets wetLevelNow to 10;
	/// Update takes 1 from each per call. A hit arriving when wetLevel is already at or above the
	/// maximum counts as too wet.
	/// </summary>
	public int wetLevelNow = 0;
	protected int wetLevelMax = 200;
	/// <summary>
	/// Set at the end of each Update that runs to the end; FixedUpdate does nothing before the
	/// first one.
	/// </summary>
	private bool isUpdated = false;
	#endregion
	
	#region --- property method
	/// <summary>
	/// A tiny positive value, not zero, makes setTurnAI treat a countdown as already running, so
	/// its next call that still sees the player behind pushes the lever almost at once instead of
	/// starting a full turnInterval wait.
	/// </summary>
	protected void ResetTurnWait()
	{
		turnWaitTimer = 0.001f;
	}
	#endregion
	
	#region --- init delegate
    /// <summary>
    /// Re-enabling a live enemy replays the current command's animation from the frame it had
    /// reached. frame is read before SetAnimeByTable, so that value is restored rather than
    /// whatever the call leaves. Dead enemies skip this and OnEnableEnemy.
    /// </summary>
    private void OnEnable()
	{
		if (!isDead())
		{
			float frameTmp = frame;
			SetAnimeByTable(currentCommand.Table);
			SetAnimeFrame(frameTmp);
	        OnEnableEnemy();
		}
	}
	protected virtual void OnEnableEnemy() { }
    
    
	protected void Awake() 
	{
        base.Awake();
        
        // エネミー攻撃くらい判定の設定
        SetAttackCollider(18);
    }

	//---------------------------------------
	// エネミーの向きを調整
	protected void ResetEnemybodyDirection()
	{
		// Z-chasing enemies keep their current facing.
		if(isZChaseEnemy)
		{
			return;
		}
		PlayerControl player = GameControl.GetInstance.Player ;
		// プレイヤーから見て Trumboの位置 : pl->tm)
		bool pl2eIsLeft = (transform.position.x - player.transform.position.x) > 0; // 左ならtrue
		// プレイヤー(敵)から見た自分の向き : pl<-tm　とか
		bool e2peIsLeft = bodyDirection == BODY_DIR.OPPOSITE;
		
		// プレイヤーから見た敵の向きから求められる本来あるべきクローン敵の向き
		bool origin;
		// origin is true when the enemy should face OPPOSITE. With TRUMBO, an enemy whose x is
		// greater than the player's gets true; TRUMBO_R gives the reverse. LEFT gives true and
		// RIGHT false, whatever the positions.
		switch(putDirection)
		{
		case ENEMY_PUT_DIRECTION.TRUMBO:
		case ENEMY_PUT_DIRECTION.TRUMBO_R:
			origin = (putDirection == ENEMY_PUT_DIRECTION.TRUMBO) ? pl2eIsLeft : !pl2eIsLeft;
			break;
		default:
			origin = (putDirection == ENEMY_PUT_DIRECTION.LEFT);
			break;
		}
		
		// The body flips only on a mismatch, so a repeat call leaves a correct facing as it is.
		if(origin != e2peIsLeft)
		{
			// 身体の向きをひっくり返す
			SetBodyTurn();
		}
	}
	
	//---------------------------------------
	// 本来であれば、アクティブ化されたら処理するのだが、二体敵は専用に持っているフラグを
	protected void InitializeEnemy(float moveSpeedFrmX = MOVE_SPEED)
	{
        // Call once the enemy is placed, before its first Update.
        InitializeMoveAndJump(moveSpeedFrmX);
		
		// This position becomes the centre for checkMoveLimit, and the point UpdateAI walks back
		// to when the enemy is outside its limits.
		putEnemyX = transform.position.x;
		putEnemyY = transform.position.y;
		
		attackLoopCount = 0;
		
		SetStatusFlagOn(STATUS_FLAG.IGNORE_PAD);	// Padにいらんちょっかい掛けられないようにしておく。
		
		ResetEnemybodyDirection();
		
		// One pass of the same three steps that Update runs, so the first command and its
		// animation are set before the first Update.
		CommandControl();
		FrameControl();
		ActionControl();
		
		// 当たり判定コライダー取得
		Transform[] children = GetComponentsInChildren<Transform>();		
		// GetComponentsInChildren lists this object first, and the loop keeps the last Collider
		// found, so a child's collider wins over one on the root.
		foreach(Transform child in children) {
			Collider collider = child.GetComponent<Collider>();
			if (collider != null) {
				bodyCollider = collider;
			}
		}
	}
	
	#endregion
	#region --- accessor method※get,setを定義する、nameでアクセスされるメソッド
	// 
	//---------------------------------------
	// 
	protected bool isNoTurn()
	{
		// Facing is fixed for z-chasers and for LEFT or RIGHT placement; UpdateAI then skips
		// turning.
		return isZChaseEnemy || putDirection == ENEMY_PUT_DIRECTION.LEFT || putDirection == ENEMY_PUT_DIRECTION.RIGHT;
	}
	
	//---------------------------------------
	// トロンボに掴まれているか
	public bool isGrabbed()
	{
		// Checks the pending forced command as well as the running one, so this is true from the
		// moment a grab is forced.
		return currentCommand.order == Command.ORDER.COMMON_MAX || forceCommand.order == Command.ORDER.COMMON_MAX;
	}
	
	public bool isNotPushout()
	{
		// True during a damaging animation, while in the air, or during an enemy-only order.
		return CheckAnimeAttribute(ANIME_ATTRIBUTE.DAMAGING) || isInTheAir() || isCharacteristicOrder();
	}

	#endregion
	#region --- action[※動作コントロール(パターンかな？)を行うｼﾞｬﾝﾙﾌｧに]
	//---------------------------------------
	// 兜割れ動作
	private void ReleaseHelmet(Vector3 v)
	{
		// releaseObject is cleared after release, so the helmet is launched at most once.
		if (releaseObject)
		{
			ReleaseObject(releaseObject, v);
			releaseObject = null;
		}
	}
	/// <summary>
	/// Counts down while dead; the destroy runs on the call that takes the counter to zero or
	/// below, and never again after that.
	/// </summary>
	private void DestroyHelmet()
	{
		if (helmetDestroyFrame > 0)
		{
			helmetDestroyFrame -= TimeDeltaFrame;
			if (helmetDestroyFrame <= 0.0f)
			{
				Destroy(releaseObject);
			}
		}
	}
	
	private void ReleaseWeapon(Vector3 v)
	{
		ReleaseObject(attackJoint[0], v);
	}

	//---------------------------------------
	// パーツリリース
	protected override void ReleaseBodyParts(Vector3 v)
	{
		// Only the helmet is released here. ActionDown passes its launch velocity with a random
		// spread of ±1.5 on x and y.
		ReleaseHelmet(v);
	}
	/// <summary>
	/// Reparents the object under the shared effect transform, so it no longer follows the enemy.
	/// If it has a BreakablePieceObject, that gets v as its start velocity, unit scale and is
	/// enabled; other objects are only reparented.
	/// </summary>
	protected void ReleaseObject(GameObject obj, Vector3 v)
	{
		if (!obj)
		{
			return;
		}
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		BreakablePieceObject p = obj.GetComponent<BreakablePieceObject>();
		if (p)
		{
			p.InitVelocity = v;
			// 大きさを一定化。
			p.transform.localScale = Vector3.one;
			p.enabled = true;
		}
	}
	
	/// <summary>
	/// Prepares a part to be released later: it makes sure a BoxCollider exists but disables it,
	/// puts the object on layer 14, and adds a disabled BreakablePieceObject that ReleaseObject
	/// will enable.
	/// </summary>
	protected void CreateReleaseObject(GameObject col)
	{
		releaseObject = col;
		if(!col.collider)
		{
			col.AddComponent<BoxCollider>();
		}
		col.collider.enabled = false;
		MainMenu.SetLayer(col, 14);
		col.AddComponent<BreakablePieceObject>().enabled = false;
	}
	
	//---------------------------------------
	// 
	protected void ResetScale()
	{
		// Resets the scale and faces the player: an enemy whose x is greater than the player's
		// faces OPPOSITE.
		transform.localScale = Vector3.one;
		// 位置的に対峙する向きを決める
		bool isRight = transform.position.x - GameControl.GetInstance.Player.transform.position.x > 0.0f;
		SetBodyDirection(isRight ? BODY_DIR.OPPOSITE : BODY_DIR.NORMAL);
	}
	#endregion
    
	#region --- set method
	//------------------------------
	// 攻撃フレーム
	//------------------------------
	protected void SetAttackFrame()
	{
		// Converts attackInterval into the frame units that UpdateAI counts down with
		// TimeDeltaFrame; the default 2.0 gives 120.
		attackIntervalFrame = attackInterval * 60;
	}
	#endregion
	
	#region --- control
	//---------------------------------------
	// キャラクター固有の動作
	private void ActionEnemyGrabbed()
	{
		// The DUMMY label is the grab's first step, because GRABBED_INIT has the same value 0.
		// That step removes physics and collision, stops the AI, holds the animation's last frame,
		// and attaches the enemy to the player's stretch attach object with identity rotation.
		// Setting END leaves later frames matching no case until ActionStep is changed to a
		// release step.
		switch ((ENEMY_ACTION_STEP)ActionStep)
		{
		case ENEMY_ACTION_STEP.DUMMY:

            DestroyRigidbody();
			currentCollider.enabled = false;
			sleepAI = true;
			SetAnimeFlagOff(AnimeBase.ANIME_FLAG.CHANGEABLE);
			// アニメ終了まで固定
			KeepAnimeLastFrame();
			PlayerControl player = GameControl.GetInstance.Player ;
			transform.parent = player.Trunk.StretchAttachObject.transform;
            // 安全の為、初期位置に完全リセット
            transform.localRotation = animeModel.transform.localRotation = GetIdentityRotation();
			transform.localScale = Vector3.one;
			animeModel.transform.localScale = new Vector3(-1,1,1);	// モンスターは右側を向いてしまっているので、反転しておく
			ActionStep = ACTION_STEP.END;
			break;
		// Normal release: detach, restore physics and collision, go idle and restart the AI.
		case ENEMY_ACTION_STEP.GRABBED_RELEASE:

			transform.parent = null;
            CreateRigidbody();
			currentCollider.enabled = true;
			SetIdle();
			sleepAI = false;
			break;
		// Release as dead: the same detach, but the DEAD command is forced, hp becomes 0, and
		// sleepAI is left set.
		case ENEMY_ACTION_STEP.GRABBED_DEAD:
			transform.parent = null;
            CreateRigidbody();
			currentCollider.enabled = true;
			SetForceCommandTable(Command.ORDER.DEAD, Command.TABLE.DEAD, Command.FLAG.DUMMY);
			hp = 0;
			break;
		}
	}
	
	
	//---------------------------------------
	// キャラクター固有の動作
	protected virtual void CharacteristicAction(Command.ORDER com)
	{
		// Only GRABBED is handled here; any other enemy-only order does nothing unless an override
		// handles it.
		switch ((ENEMY_ORDER)com)
		{
		case ENEMY_ORDER.GRABBED:
			ActionEnemyGrabbed();
			break;
        default:
            // オーバーライドなしの場合もあるのです。
            break;
		}
	}
	
	protected override void InterruptCommand(bool clr_pad = true, bool not_destroy_effect = false)
	{
		// Every interruption restarts the attack interval, so an interrupted enemy waits a full
		// attackInterval before it can attack again. The base always receives false for
		// not_destroy_effect, whatever the caller passed.
		SetAttackFrame();
		base.InterruptCommand(clr_pad, false);
	}
	
	//---------------------------------------
	// エネミーが半分hpになったら膨らみ
	protected void squashEnemy()
	{
		// Runs after each accepted hit and switches to the squash model once hp is at or below
		// half of hpMax. The effect prefab is spawned only while squashModel is still inactive, so
		// once per switch. normalModel must be set whenever squashModel is.
		if (hp <= hpMax / 2 && squashModel != null)
		{
			if (squashPrefabName != null)
			{
				if (!squashModel.activeSelf)
				{
					GameObject squashEffect = Instantiate(Resources.Load("Prefabs/Effects/" + squashPrefabName), transform.position, transform.rotation) as GameObject;
					squashEffect.transform.parent = squashModel.transform;
					MainMenu.SetShadowOff(squashEffect);
				}
			}
			normalModel.SetActive(false);
			squashModel.SetActive(true);
		}
	}
    
    //---------------------------------------
    // 空からトルーパーを出現させる処理
	protected void EjectTrooperEventHandler(CharacterBase character)
	{
		// Spawns a trooper prefab 3 units above this enemy with no parent, gives it the next
		// phantomId, and starts its appear jump upward at 30 with a random horizontal push.
		GameObject clone;
		Vector3 clonePos = new Vector3(transform.position.x, transform.position.y + 3.0f, transform.position.z);
		// トルーパー生成
		clone = MonoBehaviour.Instantiate(Resources.Load("Prefabs/Enemy/T00_Trooper"), clonePos, Quaternion.identity) as GameObject;
		clone.transform.parent = null;		// 親子関係の切断
		// JUMPアクション設定
		EnemyBase trot = clone.GetComponent<EnemyBase>();
		// getRandomInt(2) gives 0 or 1, so the sign is a coin flip; e.g. 3.2 with a result of 1
		// gives x = -3.2.
		float x = Random.Range(2.5f, 4.5f) * (getRandomInt(2) == 0 ? 1.0f : -1.0f);

		trot.SetAppearJump(new Vector3(x, 30.0f));
		trot.phantomId = this.phantomId + 1;
	}
	
	//---------------------------------------
	// 砕け散る処理
	protected void breakEnemy()
	{
		// breakModel is moved to this object's parent, so it stays when the enemy is destroyed,
		// and it starts its destroyed model. Breakable enemies then raise the death event and
		// destroy the whole object; others destroy only their normal and squash models and keep
		// the object.
		if(breakModel != null)
		{
			breakModel.SetActive(true);
			breakModel.transform.parent = transform.parent;
			BreakableObject breakObject = breakModel.GetComponent<BreakableObject>();
			if (breakObject)
			{
				breakObject.ActivateDestroyedModel(true, 1, false);
			}
		}
		setDeadEffect();
        if (isBreakableEnemy)
        {
            characterDeadEvent();
            Destroy(this.gameObject);
        }
        else
        {
            Destroy(normalModel);
            if (squashModel)
            {
                Destroy(squashModel);
            }
        }
	}
	
	
	
	/*****************************************************
	 * 敵をコントロールするだろう
	 */
	//
	// ※meanings
	// target : the enemy has aim.
	// enemy : opponent
	
	//---------------------------------------
	// ターゲットに近づく処理
	// @param player_is_left プレイヤーが左側に居るかどうか
	protected void ApproachOpponent(bool player_is_left, float val = 1.0f)
	{
		// Sets only the horizontal lever: -val when the player is to the left, +val otherwise. The
		// command pass turns the lever into movement.
		leverX = player_is_left ? -val : val;
	}
	
	/// <summary>
	/// Mirror of ApproachOpponent: it pushes the lever away from the player.
	/// </summary>
	private void AvoidOpponent(bool player_is_left, float val = 1.0f)
	{
		leverX = player_is_left ? val : -val;
	}
	
	private void PrintAI(string str)
	{
	}
	
	//---------------------------------------
	// 振り向く
	// @param player_is_left プレイヤーが左側に居るかどうか
	// @return:振り向くかどうか
	protected bool setTurnAI(bool player_is_left)
	{
		// Returns whether the player is behind. While that holds and no turn is running, the first
		// call starts a turnInterval countdown, later calls subtract Time.deltaTime (seconds,
		// unlike the frame counters elsewhere), and the call that reaches zero pushes the lever
		// toward the player; e.g. with turnInterval 1.0 and 0.02 s frames, that happens about 50
		// calls later.
		bool direction_is_left = bodyDirection == BODY_DIR.OPPOSITE;
		bool isTurn = player_is_left != direction_is_left;
        
		if ( isTurn && currentCommand.order != Command.ORDER.TURN )
		{
			if (turnWaitTimer > 0.0f)
			{
				turnWaitTimer -= Time.deltaTime;
				if (turnWaitTimer <= 0.0f)
				{
					leverX = player_is_left ? -1.0f : 1.0f;
				}
			}
			else
			{
				turnWaitTimer = turnInterval > 0 ? turnInterval : 0.001f;
			}
		}
		else
		{
			// Facing the player, or a turn already running, clears the countdown, so the next time
			// the player is behind a fresh wait begins.
			turnWaitTimer = 0.0f;
		}
        
		return isTurn;
	}
	
	
	//---------------------------------------
	// 崖の端に来た！回避中の場合は行動を中断する
	// ジャンプ中も行動しない
	// @return : trueで以下の行動停止
	protected bool setClifAI()
	{
		// At a cliff edge, a dodging enemy is forced back to idle and a non-jumping one stops the
		// rest of the AI; both return true. A jumping enemy continues.
		bool ret = false;
		if ( CheckCliff() )
		{
			PrintAI("edge");
			if (currentCommand.order == (Command.ORDER)ENEMY_ORDER.DODGE)
			{
				SetForceCommand(Command.ORDER.IDLE);
				ret = true;
			}
			else if (!isJumping())
			{
				ret = true;
			}
		}
		return ret;
	}
	
	//---------------------------------------
	// 最大までインターバルカウントは加算しては駄目だよ
	protected bool setAttackAI(bool isPlayerFront = true, float dist = 0.0f)
	{
		// isAttack is true once the interval counter is at or below zero. Interval attackers act
		// on that timer alone; others also need the player in front and closer than attackRange.
		// In range with time still left, it returns true without attacking, so UpdateAI stops and
		// the enemy stands still instead of walking on.
		bool ret = false;
		bool isAttack = CheckJustFrameOrLesser(attackIntervalFrame, 0.0f);
		bool	d = isIntervalAttack ? isAttack : isPlayerFront && dist < attackRange;
		if (d)
		{
			if (isAttack)
			{
				padTrigger = PAD_BUTTON.ATTACK;
				leverY = 1.0f;
				PrintAI("attack near jab");
				// 攻撃成功後にセットする
				SetAttackFrame();
			}
			ret = true;
		}
		return ret;
	}

	//---------------------------------------
	// エネミーの左移動リミット
	protected bool checkMoveLimitL(float destinationX)
	{
        // Allowed while destinationX is at least putEnemyX - moveLimit_L; e.g. spawn 100 and limit
        // 30 allow down to 70.
        bool ret = true;
		if (destinationX < (putEnemyX - moveLimit_L))
		{
			ret = false;
		}
		return ret;
	}
	
	//---------------------------------------
	// エネミーの右移動リミット
	protected bool checkMoveLimitR(float destinationX)
	{
        // Allowed while destinationX is at most putEnemyX + moveLimit_R; e.g. spawn 100 and limit
        // 30 allow up to 130.
        bool ret = true;
		if (destinationX > (putEnemyX + moveLimit_R))
		{
			ret = false;
		}
		return ret;
	}
	
	//---------------------------------------
	// エネミーの移動リミット
	protected bool checkMoveLimit(float destinationX)
	{
        // Both bounds inclusive: with spawn 100 and both limits 30, any x from 70 to 130 passes.
        bool ret = true;
		if (destinationX < (putEnemyX - moveLimit_L) || destinationX > (putEnemyX + moveLimit_R))
		{
            ret = false;
		}
		return ret;
	}
	
    //---------------------------------------
    // 処理を継続させる必要がある時かどうか
    protected bool isContinueAI()
    {
        // ダメージで死んだ、何もしなくていいだろ
		if (CheckAnimeAttribute(ANIME_ATTRIBUTE.DAMAGING))
		{
			// A true result tells UpdateAI to leave the running command alone. Taking damage also
			// clears attackIntervalFrame, so the enemy may attack as soon as it recovers.
			attackIntervalFrame = 0.0f;
			return true;
		}
		
		if (isTurning())
		{
			if (quickAttack) attackIntervalFrame = 0.0f;
			return true;
		}
		
		if (isAttacking() || currentCommand.order == Command.ORDER.ATTACK_EX || isJumping() || isCharacteristicOrder())
		{
			leverX = 0;
			return true;
		}
		
		if (isAppearJump)
		{
			SetKnockBack(this.gameObject, appearVector.x, appearVector.y);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Out of range when the horizontal gap to the offset player position exceeds searchRange (not
	/// for patrol movers), when the vertical gap exceeds searchRangeY, or, except for z-chasers,
	/// when the depth gap exceeds GAP_Z. E.g. enemy at x 20 and player at 0 with no offset: 20 &gt;
	/// 18 with the defaults, so out of range.
	/// </summary>
	protected bool checkEnemyOutOfRange(PlayerControl player = null, float offsetX = 0.0f)
	{
		if (player == null)
		{
			player = GameControl.GetInstance.Player;
		}
		float pl_x = player.transform.position.x + offsetX;
		float x = transform.position.x - pl_x;
		float y = transform.position.y - player.transform.position.y;
		float z = transform.position.z - player.transform.position.z;
		
		// 位置取得の更新
		float len = playerDistance = Mathf.Sqrt(x*x);
		
		return (!isCirculateMove && searchRange < len) || searchRangeY < Mathf.Abs(y) || (!isZChaseEnemy && GAP_Z < Mathf.Abs(z));
	}
	//---------------------------------------
	// もし更に細かく指示が必要であれば、こいつをはeoorrriddeしておこうYo
	protected virtual void UpdateAI(PlayerControl player)
	{
		// The order matters. The check for running actions comes first so they are not disturbed;
		// then the lever is cleared; then range, close retreat, turning, attack, cliff and jump
		// checks can each return before the final approach.
		if (isContinueAI())
		{
			padStatus |= PAD_BUTTON.R_UP;
			return;
		}
		
		// 飛行エネミーはそもそも地面に障害物がない！
		if (isFlyingEnemy)
		{
			// Flying enemies get the GROUND flag on every tick that passes the first check.
			SetStatusFlagOn(STATUS_FLAG.GROUND);
		}

		// ここから先はAIの基礎だよー。
		leverX = leverY = 0.0f;
		
		// A sleeping AI, or a player who ignores pad input, leaves the enemy with a centred lever.
		if (sleepAI || player.CheckStatusFlag(STATUS_FLAG.IGNORE_PAD))
		{
			PrintAI("uncontrolable");
			return;
		}
        
        // 座標設定（移動上下リミットもあるだろ）
        float namingOffset = putEnemyX < player.transform.position.x ? -destinationOffsetX : destinationOffsetX;

        // The target sits on the spawn side of the player: e.g. spawn 50, player 60 and offset 3
        // give a target of 57.
        float pl_x = player.transform.position.x + namingOffset;
        float e_x = transform.position.x;
        
        float x = e_x - pl_x;
        float z = transform.position.z - player.transform.position.z;
		
		// 位置取得の更新
		playerDistance = Mathf.Sqrt(x*x);
		playerDistanceZ = Mathf.Abs(z);

        float len = playerDistance;
		
		// 離れている時の処理
		if (checkEnemyOutOfRange(player, namingOffset))
		{
			// Out of range, the enemy idles and the attack counter keeps its value, since it is
			// only decremented below.
			PrintAI("Idling Mode");
			return;
		}
		
		// The counter counts down only while the player is in range.
		attackIntervalFrame -= TimeDeltaFrame;
		
		// x > 0 means the enemy is to the right of the target, so the player is on its left.
		bool isPlayerLeft = 0.0f < x;
        
		// ここから先はcloneの位置関係に基づいた処理だ。
        if (isCirculateMove)
        {
            // Patrol movers use their facing as the direction to go and aim at the move limit on
            // that side instead of at the player.
            isPlayerLeft = bodyDirection == BODY_DIR.OPPOSITE;
            pl_x = putEnemyX - (isPlayerLeft ? moveLimit_L : -moveLimit_R);
        }
        
		// The player is in front when the side the player is on matches the facing, OPPOSITE being
		// the left-facing one.
		bool isPlayerFront = (0.0f < x) == (bodyDirection == BODY_DIR.OPPOSITE);
		bool atPositionMin = false;
		
		// 移動しているならばこの処理は必要かも知れない
		if (!checkMoveLimit(this.transform.position.x))
		{
			// Outside its limits the enemy heads back toward the spawn x, and atPositionMin
			// records this.
			isPlayerLeft = putEnemyX < this.transform.position.x;
			pl_x = putEnemyX;
			atPositionMin = true;
		}
        else if (isPlayerFront && len < nearRange && !CheckObstacleForBackWalk())
        {
            // Too close in front: the side is reversed so ApproachOpponent walks away, unless
            // something blocks walking backwards.
            isPlayerLeft = !isPlayerLeft;
            ApproachOpponent(isPlayerLeft);
            padStatus |= PAD_BUTTON.R_UP;
            return;
        }
        
		// プレイヤーがエネミーの正面に来るように回転
		// isNoTurnで向きを決めている場合は合計値は同等のはず。
		if(isNoTurn())
		{
			// With a fixed facing the player counts as in front, so the attack check runs even
			// when the player is behind.
			padStatus |= PAD_BUTTON.R_UP;
			isPlayerFront = true;
		}
		else if (isCirculateMove || !isPlayerFront)
		{
			// Returns while the player is behind, whether or not the turn countdown has ended.
			if (setTurnAI(isPlayerLeft))
			{
				return;
			}
		}
        
		// ある程度プレイヤーに接近していたら攻撃を決める
        if (!isUpperWeakEnemy || !atPositionMin)
        {
            // Skipped only for isUpperWeakEnemy enemies that are walking back into their limits.
            if (setAttackAI(isPlayerFront, len))
            {
                return;
            }
        }
        
		// 崖の端に来た！回避中の場合は行動を中断する
		if (!isFlyingEnemy && setClifAI())
		{
			return;
		}
		
		// ★ジャンプしてくるエネミーがおるかも知れない。
		if (isJumpMoveEnemy)
		{
			// Jumping movers jump on the same counter they attack on and restart it; between jumps
			// they do not walk.
			if (attackIntervalFrame < 0.0f) 
			{
				padTrigger |= PAD_BUTTON.R_DOWN;
				SetAttackFrame();
			}
			else
			{
				return;
			}
		}

		// AIのリミット設定
		if (isCirculateMove || checkMoveLimit(pl_x))
		{
			// Non-patrol enemies approach only while the target x lies within the limits, so they
			// stop at a limit rather than follow the player past it.
			ApproachOpponent(isPlayerLeft);
		}
	}
	
	/// <summary>
	/// ATTACK_SHIFT always gives RETURN, which makes PadControlChara stop. While the animation
	/// can't be changed, the pad may force a command. A down animation gives DOWN, which skips the
	/// normal commands. Otherwise NOP lets them run.
	/// </summary>
	private Command.CHECK_TYPE GetCommandCheckType(PAD_BUTTON now, PAD_BUTTON on)
	{
		// 最初のコマンド判定
		Command.CHECK_TYPE ret = Command.CHECK_TYPE.NOP;
		if (currentCommand.order == Command.ORDER.ATTACK_SHIFT)
		{
			// 特殊攻撃の場合無条件で許可しちゃろ(・∀・)
			// メモ：ここのRETURNはcheck_type
			ret = Command.CHECK_TYPE.RETURN;
		}
		else if (!CheckAnimeFlag(AnimeBase.ANIME_FLAG.CHANGEABLE))
		{
			// このせいで攻撃キャンセルしてる
			ret = SetForceCommandByPad(now, on);
		}
		else if (CheckAnimeAttribute(ANIME_ATTRIBUTE.DOWN))
		{
			ret = Command.CHECK_TYPE.DOWN;
		}
		return ret;
	}
	
	/// <summary>
	/// ATTACK while jumping switches to the jump-attack table when CheckStatusFlag reports false
	/// for AIR | CAN_NEXT_JUMP. On the ground, ATTACK queues the extended attack if its table
	/// exists and it isn't already running. Without ATTACK, a jump request may be accepted.
	/// </summary>
	private Command.RETURN CheckNormalCommand(PAD_BUTTON on)
	{
		// 通常アクションコマンド判定
		Command.RETURN ret = Command.RETURN.REFUSED;
		if (CheckPadButton (on, PAD_BUTTON.ATTACK))
		{
			if (isJumping())
			{
				if(!CheckStatusFlag(STATUS_FLAG.AIR | STATUS_FLAG.CAN_NEXT_JUMP))
				{
					ActionStep = ACTION_STEP.JUMP_AIR_ATTACK_START;
					SetForceCommandTable (Command.ORDER.JUMP, Command.TABLE.JUMP_ATTACK_START, Command.FLAG.NOT_CLEAR_ACTION_STEP);			
					ret = Command.RETURN.ACCEPTED;
				}
			}
			else if (currentCommand.order != Command.ORDER.ATTACK_EX && isCommandTableAvailable(Command.TABLE.ATTACK_EX_START))
			{
				// 攻撃
				requestCommand.SetOrderTable (Command.ORDER.ATTACK_EX, Command.TABLE.ATTACK_EX_START, Command.FLAG.FIRST_ATTACK);
				ret = Command.RETURN.ACCEPTED;
			}
		}
		else if (isJumpCommandAcceptable(on))
		{
			// ジャンプ開始
			requestCommand.SetOrderTable (Command.ORDER.JUMP, Command.TABLE.JUMP_UP_START);			
			ret = Command.RETURN.ACCEPTED;
		}
		
		return ret;
	}
	
	//---------------------------------------
	// パッドの入力によるキャラクタコントロール
	private bool PadControlChara(PAD_BUTTON now, PAD_BUTTON on)
	{
		// Returns true only when PadControlAfter should still run: false once a command was
		// accepted or the check type says to stop.
		Command.CHECK_TYPE check_type = GetCommandCheckType (now, on);
		
		if (check_type == Command.CHECK_TYPE.RETURN || check_type == Command.CHECK_TYPE.GUARD)
		{
			return false;
		}
		
		Command.RETURN ret = Command.RETURN.REFUSED;
		if (check_type != Command.CHECK_TYPE.DOWN)
		{
			ret = CheckNormalCommand(on);
			if (ret == Command.RETURN.ACCEPTED)
			{
				return false;
			}
			else if (ret == Command.RETURN.INVALID)
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Pad handling runs first. A pending forced command then replaces the request and is cleared,
	/// and SetCommand applies it even while the animation can't be changed. Without one, an
	/// unchangeable animation keeps the current command.
	/// </summary>
	protected void CommandControl()
	{
		PAD_BUTTON now = SetPadNow();
		PAD_BUTTON on = SetPadOn();
		
		// パッドを触る処理
		if (PadControlBefore(now, on) && PadControlChara(now, on))
		{
			PadControlAfter(now);
		}
		
		// 最後にコマンドをセットしていくよ
		if (forceCommand.order != Command.ORDER.DUMMY)
		{
			forceCommand.Clone(ref requestCommand);
			forceCommand.Clear();
		}
		else if (!CheckAnimeFlag (AnimeBase.ANIME_FLAG.CHANGEABLE))
		{
			return;
		}
		SetCommand ();
	}
	
	
	//---------------------------------------
	// 空中攻撃の処理
	//---------------------------------------
	
	/** エネミー限定動作 */
	protected void ActionAttackEx()
	{
		ActionAttack();
	}
	#endregion
	#region --- action
	
	//---------------------------------------
	// Enemyダウン
	// 
	// インスタンス生成するならば、ここで生成しよう…気付かなくてごめんなさい
	private void ActionDown ()
	{
		// Three steps: INIT launches the body, END waits for landing, and JUMP_UPPER_INIT waits
		// out the landing animation and then ends the enemy.
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
            isFlyingEnemy = false;
            SetDownBegin();
			//向きは入力から　吹っ飛びは向きから
			// X軸・Y軸・Z軸のベロシティを見て、最終的にはそこに飛んでいくわ
			float vx = 0.0f, vy, vz = vx;
			// An enemy in the air starts from its current vertical velocity negated; one on the
			// ground starts from DOWN_VELOCITY_Y.
			vy = isInTheAir() ? -rigidbody.velocity.y : (DOWN_VELOCITY_Y );
			
			// Directions ordered before PRESSED get DOWN_VELOCITY_X with a sign from DownDirection
			// plus up to GAP_Z of random extra on x and y; e.g. Random.value 0.5 adds 5. PRESSED
			// and later get no horizontal speed.
			if (downDirection < BODY_DIR.PRESSED)
			{
				vx = (DownDirection == BODY_DIR.NORMAL ? DOWN_VELOCITY_X : -DOWN_VELOCITY_X);
				vx += Random.value * GAP_Z * (DownDirection == BODY_DIR.NORMAL ? 1.0f : -1.0f);
				vy += Random.value * GAP_Z;
			}
			else
			{
				vx = 0.0f;
			}
			
			// Z軸 : ダメージで選択している向きを見る　
			vz = (DownDirection == BODY_DIR.DIR_Z ? DOWN_VELOCITY_Z : (DownDirection == BODY_DIR.NEAR ? -DOWN_VELOCITY_Z : (Random.value < 0.5f ? 1.0f : -1.0f)));
			// Ｚ方向の動きはシステム的に支障が無いように
			
			SetJumpBegin();
			// z movement is unfrozen only for NEAR or DIR_Z downs; other directions get a random z
			// speed of ±1.
			if (rigidbody != null)
            {
                if (DownDirection == BODY_DIR.NEAR || DownDirection == BODY_DIR.DIR_Z)
                {
					// ※Z軸移動の解放 
                    rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionZ;
                }
				// 泣き顔トルーパー限定処理
				if (isEeeeTrooper)
				{
					GameObject effect = Instantiate(Resources.Load("Prefabs/Effects/F_A_Enemy_Cry"), transform.position, transform.rotation) as GameObject;
					effect.transform.parent = transform;
					MainMenu.SetShadowOff(effect);
					// This variant launches 1.2 times harder, e.g. vx 10 becomes 12.
					vx *= 1.2f;
					vy *= 1.2f;
				}

				SetVelocity (vx, vy, vz);
				float ang = isNormalBodyDirection() ? GAP_Z : -GAP_Z;
				// Spin around z of up to GAP_Z, signed by the facing.
				rigidbody.angularVelocity = new Vector3 (0, 0, ang * Random.value);
			}

			ReleaseBodyParts (new Vector3 (vx + (Random.value - 0.5f) * 3, vy + (Random.value - 0.5f) * 3, vz));
			// Only the third SE name entry is checked. Enemy_Cry01 picks a cry by offsetting from
			// that SE id with Random.value * 3, so the cry ids must be consecutive.
			string key = enemySeNameTable[2];
			
			switch (key)
			{
			case "Enemy_Cry01":
			{
				SoundControl.SE_ID se_id = (SoundControl.SE_ID)((int)SoundControl.SE_ID.Enemy_Cry01 + (int)(Random.value * 3));
				SoundControl.PlaySE(se_id, this);
			}
				break;
			}
			
			actionStep = ACTION_STEP.END;
			
			// The box collider's centre is saved and zeroed while flying; on landing the position
			// is shifted back by the same amount and the centre is restored.
			BoxCollider col = currentCollider as BoxCollider;
			if (col != null)
			{
				backup = col.center;
				col.center = Vector3.zero;
			}
			
			// 当たり判定解除
			if (isDead())
			{
				// Dead enemies move to the pass-through layer for the fall.
				MainMenu.SetLayer(this.gameObject, ENEMY_THROUGH_LAYER);
			}
			SetNextTable(Command.TABLE.DOWN_LOOP, true);
			break;
		case ACTION_STEP.END:
			if (DownDirection == BODY_DIR.DIR_Z)
			{
				// z座標をいじっているならば地面のｚをチェックしてあげよう
				if (rigidbody.velocity.z < 0)
				{
					SetVelocity (new Vector3 (rigidbody.velocity.x, rigidbody.velocity.y, 0));
				}
			}
			// Landing stops all motion, resets rotation, plays the land effect and sound, and
			// starts the landing animation.
			if (isOnGround())
			{
				MainMenu.CreateInstance(MainMenu.PREFAB.landTroop, transform.position, new Quaternion());
				PlaySE (SE_TABLE.SE_JUMP_LAND);
				ClearAir ();
				ResetRotation ();
				SetVelocity (Vector3.zero);
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				SetAnimeByTable (Command.TABLE.DOWN_LAND);
				col = currentCollider as BoxCollider;
				if (col != null)
				{
					// 地面からひょこっと出て終わる
					transform.position -= backup;
					col.center = backup;
				}
				// The landing wait is frameMax frames converted to time; whichever of the
				// animation end or this timer comes first ends the step.
				waitTimer = frameMax * ONE_FRAME_TIME;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			// 停止
			SetVelocity (Vector3.zero);
			if (isAnimeEnd () || GameControl.CheckWaitTime(ref waitTimer))
			{
				// Breakable enemies are forced into the DEAD command; others remove themselves at
				// once with Suicide. Either way the step moves to JUMP_UPPER_WAIT, which no case
				// here handles.
				if (isBreakableEnemy)
				{
					SetForceCommandTable(Command.ORDER.DEAD, Command.TABLE.DEAD, Command.FLAG.DUMMY);
				}
				else
                {
					// 即死させるぞ。
					this.Suicide();	// ここでGhostも生成する
				}

				// 死段階te
				actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			break;
		}
	}
    
	/// <summary>
	/// A null deadPrefabName uses the shared death prefab; otherwise the named prefab under
	/// Prefabs/Effects is spawned under the effect transform without shadows. The death SE plays in
	/// both cases.
	/// </summary>
	protected void setDeadEffect()
	{
		// 死亡時のエフェクトを設定する
		if (deadPrefabName == null)
		{
			MainMenu.CreateInstance(MainMenu.PREFAB.death, transform.position, new Quaternion());
		}
		else
		{
			GameObject clone = Instantiate(Resources.Load("Prefabs/Effects/" + deadPrefabName), transform.position, Quaternion.identity) as GameObject;
			clone.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(clone);
		}
		PlaySE (SE_TABLE.SE_DEAD);
	}
	
	/// <summary>
	/// INIT flashes the body, moves it to the pass-through layer, and shows a hit mark if the last
	/// attacker is a character. WAIT runs the helmet destroy countdown until the animation ends and
	/// then loops DOWN_LOOP. END calls Suicide once that ends.
	/// </summary>
	protected virtual void ActionDead ()
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			FlashMeshBody (WrapMode.Default);
			MainMenu.SetLayer(this.gameObject, ENEMY_THROUGH_LAYER);
			
			// カスタマイズした結果、ヒットマークが生成されない事があったので修正しました。
			if (actionTarget != null)
			{
				CharacterBase target = CharacterBase.GetCharacterBase(actionTarget);
				if (target != null)
				{
					// ヒットマークエフェクトを表示する
					CreateHitmark(MainMenu.PREFAB.hitMark);
				}
			}
			
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			DestroyHelmet();
			
			if (isAnimeEnd())
			{
				actionStep = ACTION_STEP.END;
				FlashMeshBody (WrapMode.Default);
				SetAnimeByTable(Command.TABLE.DOWN_LOOP);
			}
			break;
		case ACTION_STEP.END:
            
			if (isAnimeEnd())
			{
				// 即消滅
				Suicide ();
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		}
	}
	
	/// <summary>
	/// The facing flips only after the turn animation has ended, so the old facing applies for the
	/// whole turn.
	/// </summary>
	private void ActionTurn()				// Command.ORDER.TURN
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			if (isAnimeEnd ())
			{
				// 実際に人が反対を向くようにひっくり返す
				SetBodyTurn();
			}
			break;
		}
	}
	
	// 出現ジャンプフラグを設定
	public void SetAppearJump(Vector3 v)
	{
		// Puts the enemy on the pass-through layer; it goes to layer 11 when the jump starts
		// falling or when CheckAttackDamage rejects a hit.
		isAppearJump = true;
		appearVector = v;
		this.gameObject.layer = ENEMY_THROUGH_LAYER;
	}
	
	private void ActionJump()				// Commmand.ORDER.JUMP
	{
		// A normal jump waits in WAIT for the take-off animation and then launches with
		// jumpVelocity. An appear jump goes straight to the rising step, its motion coming from
		// the knock-back that isContinueAI applies each tick.
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			PlaySE(SE_TABLE.SE_JUMP);
			if (!isAppearJump)
			{
				// Horizontal speed is 8 when the lever points front or back, signed by LeverX;
				// e.g. lever -1 gives -8.
				float x = (CheckLeverFrontSide() || CheckLeverBackSide()) ? 8 : 0;
				
				// レバーの向きによって移動方向を調整する
				if (LeverX < 0)
				{
					x *= -1;
				}
				
				jumpVelocity = new Vector3(x,  jumpCoefficientYMin * CharacterBase.gravityRate);
				actionStep = ACTION_STEP.WAIT;
			}
			else
			{
				SetAnimeFlagOff(AnimeBase.ANIME_FLAG.CHANGEABLE);
				
				SetJumpBegin();
				actionStep = ACTION_STEP.JUMP_AIR_UP_START;
			}
			break;
		case ACTION_STEP.WAIT:
			// ジャンプの準備です。
			if (isAnimeEnd ())
			{
				SetVelocity(jumpVelocity);
				SetJumpBegin();
				actionStep = ACTION_STEP.JUMP_AIR_UP_START;
				// The rising step also runs in the take-off frame itself.
				ActionStepJumpUpStart();
			}
			break;
		// Knock-back jumps launch with requestVelocity and turn off jump control.
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			SetVelocity (requestVelocity);
			SetJumpBegin();
			ForbitJumpControl();
			actionStep = ACTION_STEP.JUMP_AIR_UP_START;
			break;
		case ACTION_STEP.JUMP_AIR_UP_START:
			ActionStepJumpUpStart();
			break;
		case ACTION_STEP.JUMP_AIR_UP_LOOP:
			ActionStepJumpUpLoop();
			break;
		case ACTION_STEP.JUMP_AIR_DOWN_START:
			if (isAppearJump)
			{
				// Starting to fall ends the appear jump and restores layer 11.
				this.gameObject.layer = 11;
				isAppearJump = false;
			}
			ActionStepJumpDownStart();
			break;
		case ACTION_STEP.JUMP_AIR_ATTACK_START:
			SetStatusFlagOff (STATUS_FLAG.REBOUND_FLAGS);
			ResetRotation();
			AttackInit();
			ActionJumpDescending();
			actionStep = ACTION_STEP.JUMP_AIR_ATTACK;
			break;
		case ACTION_STEP.JUMP_AIR_DOWN_LOOP:
		case ACTION_STEP.JUMP_AIR_ATTACK:
			ActionJumpDescending ();
			break;
		case ACTION_STEP.JUMP_END:
			ActionStepJumpEnd();
			break;
		}
	}
	
	//---------------------------------------
	// Stan処理
	/** エネミー限定動作 */
	protected void ActionStun()
	{
		// INIT takes the helmet off with a small upward push and sets the STUN flag; breakable
		// enemies get half the usual damage invulnerability time.
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			// スタンした回数
			stunLoopCount = stunLoopNum;
			// 兜取れる
			ReleaseHelmet(new Vector3(0f, HELMET_FALL_Y_ADD, 0f));
			SetStatusFlagOn (STATUS_FLAG.STUN);
			
			actionStep = ACTION_STEP.WAIT;
			
            if (isBreakableEnemy)
            {
                this.invulnerableTime = DAMAGE_INVULNERABLE_TIME*0.5f;
            }
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd ())
			{
				SetVelocity(Vector3.zero);
				SetAnimeByTable(Command.TABLE.STUN_LOOP);
				
				// スタンした時点で、即死させる？
				if (isStunAfterDead)
				{
					// Enemies that die from a stun get their points as soon as the first loop
					// starts, then fall until near the ground.
					addPhamtomPoint();
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				else
				{
					actionStep = ACTION_STEP.END;
				}
			}
			break;
		case ACTION_STEP.END:
			// STUN_LOOP repeats while the pre-decremented count stays above zero and the table has
			// a loop animation; e.g. stunLoopNum 2 plays it twice (once from WAIT, once here), 1
			// plays it once. Endless stunners never reach STUN_END.
			if (isAnimeEnd())
			{
				// ループ回数
				if (isEndlessStunEnemy || ((--stunLoopCount) > 0 && CommandTable.commandToAnimeTable[(byte)characterId][(int)(Command.TABLE.STUN_LOOP)] != string.Empty))
				{
					SetAnimeByTable (Command.TABLE.STUN_LOOP);
				}
				else
				{
					// すごい時間差でスタン解除だよ
					SetAnimeByTable(Command.TABLE.STUN_END);
					SetStatusFlagOff (STATUS_FLAG.STUN);
					actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
				}
			}
			break;
			
		case ACTION_STEP.JUMP_UPPER_INIT:
			// Within one unit above the last ground hit counts as landed, e.g. ground 0 lands at y
			// 1 or below.
			if (transform.position.y <= hitGroundY + 1)
			{
				// 地面に何かが、着地した気持ちになる気持ちエフェクト
				MainMenu.CreateInstance(MainMenu.PREFAB.landTroop, transform.position, new Quaternion());
				PlaySE(SE_TABLE.SE_JUMP_LAND);
				// 接地脱力アニメの再生
				SetAnimeByTable(Command.TABLE.STUN_END);
				actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			else if(isAnimeEnd())
			{
				// 落下中のアニメ
				SetAnimeByTable (Command.TABLE.STUN_LOOP);
			}
			break;
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			if (isAnimeEnd ())
			{
				// After the landing animation hp is zeroed, then Suicide runs.
				hp = 0;
				this.Suicide();
				actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			}
			break;
		}
	}

	//---------------------------------------
	// 小型：ローリング（ぐるぐる体当たり）
	/** エネミー限定動作 */
	protected void ActionRoll()
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			// From frame 15 of the roll, the player is knocked back 15 away from this enemy and 15
			// up, once, as the step moves to WAIT.
			if (CheckJustFrameOrGreater(frame, 15))
			{
				CharacterBase target = GameControl.GetInstance.Player;
				// 攻撃対象の方向を求める
				float x = target.transform.position.x < this.transform.position.x ? -15 : 15;
				target.SetKnockBack(this.gameObject, x, 15);
				
				actionStep = ACTION_STEP.WAIT;
			}
			break;
		}
	}
	#endregion
	#region --- Knockback
	
	private void setDamageMoveX()
	{
		// Multiplies knockBackX by knockBackDecRate once for each whole frame index from the
		// current one through the current plus TimeDeltaFrame, so the decay follows elapsed
		// frames; e.g. damageMoveFrame 2.6 and TimeDeltaFrame 1.0 run o = 2 and 3, two
		// multiplications.
		for (int i = (int)(damageMoveFrame + TimeDeltaFrame), o = (int)damageMoveFrame; o <= i ; o++)
		{
			knockBackX *= knockBackDecRate;
		}
		damageMoveFrame += TimeDeltaFrame;
	}
	
	protected void ActionDamageAndKnockBack()
	{
		// Knock-back needs a character attacker and a positive knockBackSpd. isKnockBack is
		// recomputed on every call, and CommonAction passes it to ActionDamage.
		CharacterBase attacker = CharacterBase.GetCharacterBase(actionTarget);

		// ノックバックするかどうかの判断
		isKnockBack = (attacker != null && knockBackSpd > 0.0f);
		if (!isKnockBack)
		{
			return;
		}

		switch (actionStep)
		{
		// The target speed's sign comes from the attacker's side and is negated when facing
		// NORMAL; e.g. attacker to the right and knockBackSpd 5 give +5, or -5 when facing NORMAL.
		case ACTION_STEP.INIT:
			// ダメージを受けた攻撃者の方向に対してノックバックさせるぞ。
			knockBackDstX = attacker.transform.position.x > this.transform.position.x ? knockBackSpd : -knockBackSpd;

			// 向きに合わせて飛ばす
			if (BodyDirection == BODY_DIR.NORMAL)
			{
				knockBackDstX *= -1;
			}

			// Starts at knockBackStartRate times the target, e.g. 5 * 3 = 15, and decays in WAIT
			// only while its magnitude is above the target's.
			knockBackX = knockBackDstX * knockBackStartRate;
			damageMoveFrame = 0.0f;
			
			break;
		case ACTION_STEP.WAIT:
			if (isKnockBack)
			{
				if (Mathf.Abs(knockBackDstX) < Mathf.Abs(knockBackX))
				{
					setDamageMoveX();
				}

               
                // 移動 : 方向違いすぎ防止
				if (!CheckObstacleForBackWalk())
				{
					// No movement while something blocks walking backwards.
					UpdateRun(knockBackX);
				}
			}
			break;
		}
	}
	
	#endregion
	// ヘルパー
	#region --- helper
	
	// phantomPointを生成
	private void addPhamtomPoint()
	{
		// Awards PhantomPoint at the current position, tagged with phantomId.
		GameControl.GetInstance.AddPhamtomPoint(PhantomPoint, transform.position, phantomId);
	}
	#endregion
	//---------------------------------------
	// パラメータを設定する
	protected override void SetAnimeParameter (Command.TABLE tbl)
	{
		// Points are awarded when the DOWN_BEGIN table starts, for non-breakable enemies only, and
		// whenever the DEAD table starts.
		base.SetAnimeParameter (tbl);

		switch (tbl)
		{
		case Command.TABLE.DOWN_BEGIN:
			if (!isBreakableEnemy)
			{
				addPhamtomPoint();
			}
			break;
		case Command.TABLE.DEAD:
			addPhamtomPoint();
			break;
		}
	}
	
	#region --- command control
	//---------------------------------------
	// プレイアブルント
	protected virtual void CommonAction(Command.ORDER com)
	{
		// Maps each shared order to its action method; orders not listed do nothing here.
		switch (com)
		{
		case Command.ORDER.IDLE:
			ActionIdle ();
			// Idle also zeroes the velocity on every frame.
			SetVelocity (Vector3.zero);
			break;
		case Command.ORDER.RUN:
			ActionRun (runSpeedX);
			break;
		case Command.ORDER.JUMP:
			// R_DOWN stays held in the pad status while the jump runs.
			padStatus |= PAD_BUTTON.R_DOWN;
			ActionJump ();
			break;
		case Command.ORDER.DAMAGE:
            // ノックバックを処理する
			ActionDamageAndKnockBack();
			// ActionDamageAndKnockBack runs first, so ActionDamage receives the isKnockBack it has
			// just recomputed.
			ActionDamage (isKnockBack);
			break;
		case Command.ORDER.DOWN:
			ActionDown ();
			break;
		case Command.ORDER.DEAD:
			ActionDead ();
			break;
		case Command.ORDER.ATTACK_SHIFT:
			ActionAttack ();
			break;
		case Command.ORDER.ATTACK_EX:
			ActionAttackEx ();
			break;
		case Command.ORDER.SQUAT:
			ActionSquat ();
			break;
		case Command.ORDER.TURN:
			ActionTurn ();
			break;
		case Command.ORDER.GUARD:
			ActionGuard ();
			break;
		case Command.ORDER.GUARDED:
			ActionGuarded ();
			break;
		case Command.ORDER.STANDUP:
			ActionStandup ();
			break;
		case Command.ORDER.STUN:
			ActionStun ();
			break;
		case Command.ORDER.ROLL:
			ActionRoll();
			break;
		}
	}
	
	//---------------------------------------
	// アクション管理
	protected void ActionControl()
	{
		// Enemy-only orders go to CharacteristicAction, all others to CommonAction.
		Command.ORDER com = currentCommand.order;
		if (!isCharacteristicOrder())
		{
			CommonAction (com);
		}
		else
		{
			CharacteristicAction (com);
		}
	}
	#endregion
	#region --- hit check
	//---------------------------------------
	// position processes.
	// 位置調整フラグ関連
	protected void PositionControlAir()
	{
		// Records the ground height under the enemy when the probe hits, and during a damage
		// animation marks it grounded once it is at or below that height.
		if (CheckOn(0.0f))
		{
			// 地面
			hitGroundY = hitChecker.point.y;
		}
		
		// 地面めりこめない操作
		if (CheckAnimeAttribute(ANIME_ATTRIBUTE.DAMAGING))
		{
			// めりこみ地面防止
			if (transform.position.y <= hitGroundY)
			{
				SetStatusFlagOn (STATUS_FLAG.GROUND);
			}
		}
	}
	
	//---------------------------------------
	// 攻撃を受けた場合のリアクションタイプ
	// 
	
	protected ENEMY_DAMAGE_ACTION_TYPE getDamageActionTbl(ATTACK_TYPE attackType, GameObject attacker_obj = null, CharacterBase attacker = null)
	{
		// この場合の攻撃は特例なのです。
		if (attacker != null && attacker.isButtStompWave(attacker_obj))
		{
			// A butt-stomp wave is checked before the tables: flying enemies ignore it, others use
			// buttStompWaveAction. Otherwise the attack type indexes the stun or normal table.
			return isFlyingEnemy ? ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION : buttStompWaveAction;
		}
		return isStun() ? damageActionStunTbl[(byte)attackType] : damageActionTbl[(byte)attackType];
	}
	
	protected bool checkFlashDamage(CharacterBase attacker, Vector3 dmg_pos, bool forceDamage = false)
	{
		// Absorbs a hit as HP loss with flash, hit mark and screen shake but no reaction animation
		// when forced, when isFlashDamage is set, or when a breakable enemy is turning. It returns
		// true if absorbed. A hit that would bring hp to 0 or below, or whose reaction is DEAD or
		// DOWN_DEAD, returns false, so the caller takes the full damage path.
		if (forceDamage || isFlashDamage || (isTurning() && isBreakableEnemy))
		{
			if (attacker.isAttacking() && isDamageAcceptable())
			{
				int tmpHp = hp - CommandTable.damageTable[(byte)attacker.AttackPower];
				ENEMY_DAMAGE_ACTION_TYPE action = getDamageActionTbl(attacker.AttackType);
				
				// そんなエネミーは実際的な死を迎えさせることで倒す
				if (tmpHp > 0
				    && action != ENEMY_DAMAGE_ACTION_TYPE.DEAD
				    && action != ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD)
				{
					// tmpHp is positive here, e.g. hp 10 and damage 3 store 7.
					hp = (byte)tmpHp;
	                this.invulnerableTime = DAMAGE_INVULNERABLE_TIME;
	                FlashMeshBody(WrapMode.Default);
					damagePosition = dmg_pos;
					// ヒットマークを利用して、ダメージのｴﾌｪｸﾄ
					CreateHitmark(MainMenu.PREFAB.hitMark);
					GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopLarge, null);
					// Cylinderのために設定しています
					actionTarget = attacker.gameObject;
					return true;
				}
				return false;
			}
			// When the attacker isn't attacking or damage isn't accepted, flash enemies still
			// report the hit as handled and others don't.
			return isFlashDamage;
		}
		return false;

	}
	
	//---------------------------------------
	// スカルボールで相手を殺したかどうか
	protected bool isSkullBall()
	{
		return characterId == CharacterBase.CHARACTER_ID.M08_SKULLBALL;
	}
	
	//---------------------------------------
	// 同種のエネミーに殺された場合の処理
	private bool checkSameEnemyDamage(CharacterBase attacker)
	{
		// 死亡しているかつ自身がこのエネミーであれば
		EnemyBase cloneEnemy = attacker as EnemyBase;
		// cloneEnemy.isSkullBall() : 自分がスカルボールかどうか
		if(cloneEnemy != null && cloneEnemy.isDead() && cloneEnemy.isSkullBall())
		{
			// 攻撃衝突したエネミーが投げつけたエネミーの情報
			cloneEnemy.isHitSkullBall = true;
			// Marks the thrown skull ball as having hit, and returns true only when this enemy is
			// itself a living skull ball.
			return !isDead() && isSkullBall();
		}
		
		return false;
	}
	
	//---------------------------------------
	// cylinderの崖溶解に巻き込まれていないかどうか
	private bool CheckClifEdge(CharacterBase attacker)
	{
		if (attacker != null && !attacker.isJumping())
		{
			// Vector3.Angle treats both positions as directions from the world origin; the test
			// passes strictly between GAP_Z (10) and 20 degrees, e.g. (10,0,0) and (10,2.5,0) make
			// about 14 degrees.
			float a = Vector3.Angle(attacker.transform.position, transform.position);
			if (a > GAP_Z && a < 20.0f)
			{
				return true;
			}
		}
		return false;
	}
	
	//---------------------------------------
	// * ダメージ判定
	// @return 攻撃が当たったかどうか
	protected override bool CheckAttackDamage(GameObject attacker_obj, Vector3 dmg_pos, CharacterBase attacker = null)
	{
		// Returns whether the hit counts. Rejected first: no attacker, attackers for which
		// isTrumbo is false, seed troopers, allies, and attackers neither attacking nor jumping
		// unless a cliff-edge case or a guard type applies.
		bool clifEdgeFlag = CheckClifEdge(attacker);
		if (attacker == null || !attacker.isTrumbo() || isSeedTrooper || (!attacker.isAttacking() && !attacker.isJumping() && !clifEdgeFlag && guardType == GUARD_TYPE.DUMMY) || attacker.isMySide(this))
		{
			//Only Trumbo's attacks are handled; seed troopers are invulnerable.
			if (isAppearJump)
			{
				// A rejected hit also ends an appear jump and restores layer 11.
				this.gameObject.layer = 11;
				isAppearJump = false;
			}
			return false;
		}
		
		// 主にガードに使用
		bool isGuardSuccess = (GuardType != GUARD_TYPE.DUMMY && CheckGuardAttack(attacker) && !attacker.isButtStompWave(attacker_obj));
		// 点滅ダメージ処理
		if (!isGuardSuccess && checkFlashDamage(attacker, dmg_pos))
		{
			// A flash-absorbed hit returns false even though hp was lowered.
			return false;
		}
		
		// EnemyがTrumboの攻撃でダメージを受けたかどうか等を判定する
		//
		// 攻撃時の向きを取得
		BODY_DIR attackerDir = attacker.BodyDirection;
		DAMAGE power = attacker.AttackPower;
		// Cliff-edge hits count as SQUASH, whatever the attacker's type.
		ATTACK_TYPE atkType = !clifEdgeFlag ? attacker.AttackType : ATTACK_TYPE.SQUASH;
		// ±15 pointing toward the attacker's side, used for the guard bounce and the dash, slide
		// and dive knock-backs.
		float targetX = attacker.transform.position.x < this.transform.position.x ? -15 : 15;
		bool isTargetDown = false;
		bool isTargetStun = false;
		if (isGuardSuccess)
		{
			//攻撃を弾き返した
			if (attacker.isDamageAcceptable())
			{
				// A successful guard bounces the attacker: it gets flash damage, knock-back (±15,
				// 20) and damage S, and enemies without isFlashDamage play GUARDED.
				attacker.SetStatusFlagOn (STATUS_FLAG.FLASH_DAMAGE);
				attacker.SetKnockBack (gameObject, targetX, 20.0f);
				attacker.SetDamage (attacker_obj, DAMAGE.S, dmg_pos, attackerDir, atkType, attacker.isJumpDescending());
				if (!isFlashDamage)
				{
					SetForceCommandTable(Command.ORDER.GUARDED, Command.TABLE.GUARDED, Command.FLAG.DUMMY);
				}
			}
		}
		else
		{
			// ガード中ならばガード成功扱い
			if (CheckAnimeAttribute (ANIME_ATTRIBUTE.GUARD))
			{
				// A guard animation counts as a block even with no guard type, and returns true.
				SetForceCommandTable(Command.ORDER.GUARDED, Command.TABLE.GUARDED, Command.FLAG.DUMMY);
				return true;
			}
			
			ENEMY_DAMAGE_ACTION_TYPE turnDamageAction = getDamageActionTbl(atkType, attacker_obj, attacker);
			// ノーマル攻撃　と　ローリング攻撃受けた場合
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.ROLL_ATTACK
			    || turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.ROLL
			    || turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.ROLL_DAMAGE)
			{
				// Roll reactions: hit from above outside an enemy-only order, the enemy rolls, and
				// ROLL_ATTACK also damages the attacker. ROLL_DAMAGE falls through to full damage
				// only when a forced checkFlashDamage does not absorb the hit, e.g. when it would
				// be lethal. Every other roll case returns false.
				bool enforceDamage = false;
				// TrumboがEnemyの上側からの攻撃を受けてかつ、固有動作中でない
				if (isUpper(attacker)
				    && !isCharacteristicOrder())
				{

                    // ダメージ処理行うのです。
					if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.ROLL_ATTACK)
					{
						//ローリング攻撃する系だったら、Trumbo側にもダメージを与える
						attacker.SetDamage (attacker_obj, power, dmg_pos, attackerDir, atkType, attacker.isJumpDescending());
					}
					
					// ローリング 
					SetForceCommandTable(Command.ORDER.ROLL, Command.TABLE.ROLL, Command.FLAG.DUMMY);
					
					// ローリングを受けた場合
					if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.ROLL_DAMAGE)
					{
						if(!checkFlashDamage(attacker, dmg_pos, true))
						{
							enforceDamage = true;
						}
					}
				}
				if (!enforceDamage)
				{
					return false;
				}
			}
			
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION)
			{
				return false;
			}
			
			// 倒される動作に落ち着くかどうか? -> ダウン・死亡モーション
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.DEAD
			    || turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD)
			{
				// Lethal reactions raise the damage to LLL.
				power  = DAMAGE.LLL;
			}
			
			// ダウンするかどうか?
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.DOWN
			    || turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD)
			{
				isTargetDown = true;
			}
			
			/* Stun処理 */
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.STUN)
			{
				// A STUN reaction replaces damage entirely and returns true.
				SetForceCommandTable(Command.ORDER.STUN, Command.TABLE.STUN_START, Command.FLAG.DUMMY);
				return true;
			}
			
			if (turnDamageAction == ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN)
			{
				// DAMAGE_STUN: flying enemies are knocked down only if this hit brings hp to 0 or
				// below; grounded ones pass the stun flag to SetDamage.
				if (isFlyingEnemy)
				{
					if (hp - CommandTable.damageTable[(byte)power] <= 0)
					{
						isTargetDown = true;
					}
				}
				else
				{
					isTargetStun = true;
				}
			}
			
			switch (atkType)
			{
			case ATTACK_TYPE.SQUASH:
			case ATTACK_TYPE.BUTTSTOMP:
				// モンスター挟まれ(押しつぶし)
				attackerDir = BODY_DIR.PRESSED;
				if (atkType != ATTACK_TYPE.BUTTSTOMP)	// 降りてくるのが見えてたら戻る処理要らないかな。という事で
				{
					attacker.SetStatusFlagOn (STATUS_FLAG.POP_OUT | STATUS_FLAG.IGNORE_BAD_HIT);
				}
				break;
			}
			
			// ダメージを受けた時の情報
			SetDamage (attacker_obj, power, dmg_pos, attackerDir, damageType, isTargetDown, isTargetStun);

			squashEnemy();
			
			// 死んでいなければノックバック
			if (!isDead() && !isAppearJump)
			{
				// 即死とかでない場合でノックバックさせどころを求める
				if (attacker.AttackType == ATTACK_TYPE.DASH
				    || attacker.AttackType == ATTACK_TYPE.SLIDE
				    || attacker.AttackType == ATTACK_TYPE.DIVE)
				{
					// A surviving, non-appearing enemy pushes dash, slide and dive attackers back
					// with (±15, 10).
					attacker.SetKnockBack(gameObject, targetX, 10.0f);
				}
			}
			return true;
		}
		return false;
	}
	
	private bool checkGuardType(GameObject water)
	{
		// Returns true when water gets through: no guard type, or the guard's FRONT or BACK flag
		// doesn't cover the side the water comes from.
		if (GuardType == GUARD_TYPE.DUMMY)
		{
			return true;
		}
		else if (isFront(water))
		{
			return (GuardType & GUARD_TYPE.FRONT) == GUARD_TYPE.FRONT ? false : true;
		}
		else
		{
			return (GuardType & GUARD_TYPE.BACK) == GUARD_TYPE.BACK ? false : true;
		}
	}
	public override void HitWater(GameObject water)
	{
		bool tooMuchWet = false;
		// Wetness is counted before any other check, so even blocked or boss hits raise it; e.g.
		// at 195 a hit makes 205, and the next hit is too wet.
		if (wetLevel < wetLevelMax)
		{
			wetLevel += 10;
		} else
		{
			tooMuchWet = true;
		}
		wetLevelNow = 10;
		
		// Nothing more happens when damage isn't accepted, the guard covers the water's side, or
		// this is a boss.
		if (!isDamageAcceptable() || !checkGuardType(water) || isBoss())
		{
			return;
		}
		if (isSeedTrooper)
		{
			isHitWater = true;
		}
		else if (getDamageActionTbl(ATTACK_TYPE.WATER) == ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD)
		{
			// A DOWN_DEAD water reaction knocks the enemy down; a STUN reaction needs the too-wet
			// state and no stun already running.
			SetForceCommandTable(Command.ORDER.DOWN, Command.TABLE.DOWN_BEGIN, Command.FLAG.DUMMY);
		}
		else if (tooMuchWet && currentCommand.order != Command.ORDER.STUN
		         && getDamageActionTbl(ATTACK_TYPE.WATER) == ENEMY_DAMAGE_ACTION_TYPE.STUN)
		{
			isHitWater = true;
			SetForceCommandTable(Command.ORDER.STUN, Command.TABLE.STUN_START, Command.FLAG.DUMMY);
		}
	}
	#endregion
	#region --- event
	protected void Update()
	{
		// Wetness decays by one per Update, so the rate follows the frame rate.
		if (wetLevel > 0)
		{
			wetLevel--;
		}
		if (wetLevelNow > 0)
		{
			wetLevelNow--;
		}

		// Without a GameControl or a player, only the wetness decay runs.
		if (!GameControl.GetInstance)
		{
			return;
		}

		PlayerControl player = GameControl.GetInstance.Player;
		if (!player)
		{
			return;
		}

		// The AI runs only while both are alive, but the command, frame and action passes always
		// run, so a dead enemy still plays out its death actions.
		if (!player.isDead() && !isDead())
		{
			UpdateAI(player);
		}
		CommandControl();
		FrameControl();
		ActionControl();

		// EnemyがCheckPointで復活
		CheckEnemyWake();
		
		// 落下の場合
		if (transform.position.y < -300)
		{
			// Falling below y -300 removes the enemy.
			Suicide();
		}
        isUpdated = true;
	}

	private void FixedUpdate()
	{
        // Position correction waits for the first completed Update; flying enemies use the air
        // version.
        if (!isUpdated)
        {
            return;
        }

		if (isFlyingEnemy)
		{
			PositionControlAir();
		}
		else
		{
			PositionControl();
		}
	}
	#endregion
	#region --- helper method
	
	//---------------------------------------
	// 乱数
	// 
	// @param int 数値領域
	// @return int 0以上range未満の値
	protected int getRandomInt(int range)
	{
		// The float Random.Range can return range itself, and % folds that back to 0, keeping
		// results in 0 to range-1; e.g. range 2 gives 0 or 1. A range of 0 throws
		// DivideByZeroException.
		return (int)(Random.Range(0.0f, range)) % range;
	}
	#endregion
	protected void enemyLoopSE_Stop(bool forceStop = false)
	{
		// Dead enemies, or a forced stop, halt the loop audio source directly; otherwise
		// SoundControl stops the loop SE, given DEFAULT_MOVE_SPEED.
		if (isDead() || forceStop)
		{
			audioSourceLoop.Stop();
		}
		else
		{
			SoundControl.StopSE_Loop(this, DEFAULT_MOVE_SPEED);
		}
	}
	
	//---------------------------------------
	// エネミーのCheckPointからの復活
	protected virtual void CheckEnemyWake ()
	{
        
	}
}
