/*---------------------------------------------------------------------------------*/
/***
 *	@file	PlayerControl.cs
 *	@brief	トランボのコントロール処理
 */
/*---------------------------------------------------------------------------------*/
using System;
using System.Collections.Generic;
using UnityEngine;

/*---------------------------------------------------------------------------------*/
/*
 *	@class	プレイヤーコントロールクラス
 *	@brief	トランボのコントロール処理
 */
/*---------------------------------------------------------------------------------*/
public class PlayerControl : CharacterBase
{
	const float	MOVE_DUST_SMALL_FRAME_1		= 10.0f;
	const float	MOVE_DUST_SMALL_FRAME_2		= 40.0f;
	/// <summary>
	/// Offsets from the swing bar used by SetHangBodyDirection. The Y offset is negated for the
	/// opposite facing, because that facing also turns the body 180 degrees about both Y and Z.
	/// </summary>
	const float	SWING_OFFSET_X				= -2.5f;
	const float	SWING_OFFSET_Y				= -1.5f;
	/// <summary>
	/// Seconds between repeats of the swing roll sound while hanging. HANG_LOOP reloads waitTimer
	/// with this value each time the sound plays.
	/// </summary>
	const float	SWING_LOOP_SE_TIME			= 0.5f;
	/// <summary>
	/// Minimum height above the ground that CheckGroundDistance requires before a butt stomp is
	/// accepted. While the player rebounds off a tire, TIRE_REJUMP_ATTACK_DISTANCE is used instead.
	/// </summary>
	const float	BUTTSTOMP_DISTANCE			= 1.5f;
	/// <summary>
	/// Downward speed given through SetTriggerObject when the butt stomp leaves its start pose and
	/// begins to fall.
	/// </summary>
	public const float	BUTTSTOMP_VELOCITY_Y	= -25.0f;
	/// <summary>
	/// Horizontal launch speed of the headbutt. SetPlayerJumpBegin negates it when the body faces
	/// the opposite way.
	/// </summary>
	const float	HEADBUTT_VELOCITY_X			= 20.0f;
	/// <summary>
	/// Value passed to UpdateRun on every dash frame in AttackExUpdate. A positive result from
	/// UpdateRun triggers the wall-stop sequence.
	/// </summary>
	const float	DASH_DISTANCE				= 8.0f;
	const float	DASH_JUMP_VELOCITY_X		= 20.0f;
	/// <summary>
	/// Minimum horizontal speed of the air dive. ActionJump keeps the current x speed only when its
	/// magnitude is already at least this, then mirrors the result by facing. Example: x speed 5
	/// while facing normal gives 70.
	/// </summary>
	const float	DIVE_SPIN_VELOCITY_X		= 70.0f;
	const float	DIVE_SPIN_VELOCITY_Y		= -60.0f;
	/// <summary>
	/// Fall height above which a landing uses the middle effect and sound. Example: jump top at 12,
	/// landing at 6, a drop of 6 is more than 5, so landMiddle is used.
	/// </summary>
	const float	JUMP_HEIGHT_MIDDLE			= 5.0f;
	/// <summary>
	/// Passed to SetHpMax in Start. isInDanger treats hp at or below a fifth of this as danger, so
	/// 10 or less with the value 50.
	/// </summary>
	public const ushort	HP_MAX				= 50;
	/// <summary>
	/// Number of completed slide animation loops, counted in dashCount, after which AttackExUpdate
	/// reports that the slide should stop.
	/// </summary>
	const int	SLIDE_REPEAT_COUNT			= 4;
	/// <summary>
	/// Vertical launch speed of the uppercut. It also caps the speed computed when an uppercut
	/// starts out of a dive.
	/// </summary>
	const float	UPPERCUT_VELOCITY_Y			= 22.5f;

	// パッドバッファクラス
	protected class PadBufferClass
	{
		/// <summary>
		/// The size must stay a power of two, because Mask wraps indices with a bitwise AND against
		/// size minus one. With 64 the mask is 63, so index 63 plus one wraps to 0.
		/// </summary>
		internal const byte	BUFFER_SIZE	= 64;					// バッファサイズ
		
		/// <summary>
		/// One frame of pad input: the buttons held, the buttons newly pressed this frame, and the
		/// release bits.
		/// </summary>
		public struct BufferStruct
		{
			// ステータス
			private PAD_BUTTON status;
			public	PAD_BUTTON Status{ get{ return status; } set{ status = value; } }
			
			// トリガー
			private PAD_BUTTON trigger;
			public	PAD_BUTTON Trigger{ get{ return trigger; } set{ trigger = value; } }
			
			// リリース
			private PAD_BUTTON release;
			public	PAD_BUTTON Release{ get{ return release; } set{ release = value; } }

			// 状態確認
			public bool	CheckStatus( PAD_BUTTON on )
			{ 
				// True when any bit of on is held. CheckStatusCompletely below requires all of
				// them.
				return ( ( status & on ) != 0 );
			}		

			// 状態確認（完全一致処理）
			public bool	CheckStatusCompletely( PAD_BUTTON on )
			{ 
				// True only when every bit in on is held. Example: on = LEFT|DOWN with only DOWN
				// held gives false.
				return ( ( status & on ) == on );
			}		
			
			// トリガー確認
			public bool	CheckTrigger( PAD_BUTTON on )
			{ 
				// True when any bit of on was newly pressed in this buffered frame.
				return ( ( trigger & on ) != 0 );
			}		
			
			// リリース確認
			public bool	CheckRelease( PAD_BUTTON off )
			{ 
				return ( ( trigger & off ) != 0 );
			}		
		}
		
		/// <summary>
		/// Ring of per-frame pad records. The slot at writePointer receives the current frame, and
		/// the slots from readPointer up to it hold presses that no command has used yet.
		/// </summary>
		private BufferStruct[]	buffer;						// パッドバッファ
		public BufferStruct[]	Buffer{ get{ return buffer; } set{ buffer = value; } }
		
		/// <summary>
		/// Oldest buffered frame that has not been consumed. PadControlChara moves it up to the
		/// scanned end when a command is accepted, and PadControlBefore pushes it forward when the
		/// ring is full.
		/// </summary>
		private byte			readPointer;				// ポインター
		public byte				ReadPointer{ get{ return readPointer; } set{ readPointer = value; } }
		
		
		/// <summary>
		/// Slot that SetPadNow and SetPadOn fill for the current frame. It advances once per frame
		/// in PadControlBefore.
		/// </summary>
		private byte			writePointer;				// ポインター
		public byte				WritePointer{ get{ return writePointer; } set{ writePointer = value; } }
		
		
		public PadBufferClass()
		{
			buffer = new BufferStruct[ BUFFER_SIZE ];
		}
		
		/// <summary>
		/// Drops every buffered press by making the readable range empty, so the next scan in
		/// PadControlChara ORs in nothing extra.
		/// </summary>
		public void ResetPointer()
		{ 
			ReadPointer = WritePointer;
		}
		
		/// <summary>
		/// Wraps a pointer into the ring. Example: Mask(64) is 0 and Mask(65) is 1; only the low
		/// six bits survive.
		/// </summary>
		public static byte Mask( byte val )
		{
			return ( byte )( val & ( BUFFER_SIZE - 1 ) );
		}

		/// <summary>
		/// Strips the given buttons from the trigger bits of every frame from readPointer up to,
		/// but not including, writePointer. Held status is left alone, so only stale presses are
		/// forgotten.
		/// </summary>
		public void ClearPadBuffer( PAD_BUTTON btn )
		{
			for( byte ptr = readPointer; ptr != WritePointer; ptr = Mask( ( byte )( ptr + 1 ) ) )
			{
				// A ref is taken so that the assignment below changes the struct stored in the
				// array rather than a copy.
				ref BufferStruct dat = ref Buffer[ ptr ];
				dat.Trigger = ( dat.Trigger & ~btn );
			}
		}
	};
	/// <summary>
	/// Buffer shared by SetPadNow, SetPadOn, PadControlBefore, PadControlChara and
	/// SetPlayerJumpEnd.
	/// </summary>
	PadBufferClass padBuffer = new PadBufferClass();
	
	// 方向
	private enum DIR2
	{
		LEFT,
		RIGHT,
		MAX
	};
	
	// プレイヤーのアクションの割り当て
	public enum PLAYER_ORDER : byte
	{
		/// <summary>
		/// Player-only orders. They are cast to CharacterBase.Command.ORDER wherever used, for
		/// example CANNON in EnterCannon and LOOK_UP in PadControlChara; CharacteristicAction casts
		/// back to dispatch them.
		/// </summary>
		HANG = 18,
		EDGE,
		LOOK_UP,
		DRINK,
		CANNON,
		PICKUP_HOSTAGE,
	};
	
	// ハンモックアクションステップ
	public enum PLAYER_ACTION_STEP : byte
	{
		/// <summary>
		/// Each action's steps restart at 0, so HANG_INIT, LOOK_INIT, WARCRY_INIT, DRINK_START and
		/// CANNON_ENTER_INIT share a value. The meaning depends on the current order, which is why
		/// ActionLookUp, ActionDrink and ActionCannon can switch on the HANG_ names.
		/// </summary>
		HANG_INIT = 0,
		HANG_WAIT = 1,
		HANG_SHRINK,
		HANG_JUMP,
		HANG_LOOP,
		HANG_TURN,
		HANG_TURN_WAIT,
		HANG_TURN_END,
		
		LOOK_INIT = 0,
		LOOK_LOOP,
		LOOK_END,
		
		WARCRY_INIT = 0,
		WARCRY_WAIT,
		WARCRY_END,
		
		DRINK_START = 0,
		DRINK_LOOP,
		DRINK_END,
		
		CANNON_ENTER_INIT = 0,
		CANNON_ENTER_WAIT,
		CANNON_LAUNCH_WAIT,
	};

	// プレイヤーテーブルの割り当て
	public enum PLAYER_TABLE : byte
	{
		/// <summary>
		/// Player animation tables, cast to Command.TABLE where used and numbered on from 43.
		/// BORED2 must stay directly after BORED, because ActionPlayerIdle picks BORED plus a
		/// random 0 or 1.
		/// </summary>
		HANG_IDLE			= 43,
		BORED,
		BORED2,
		GRAB,
		HANG_BEGIN,
		ROLL_AIR,
		ROLL_LAND,
		EDGE,
		UPPERCUT,
		DASH_EX_ATTACK,
		LOOK_START,
		LOOK_LOOP,
		LOOK_END,
		WARCRY,
		SQUAT_SKID,
		SQUAT_SKID_END,
		DRINK_START,
		DRINK,
		DRINK_END,
		ATTACK_EX_STOP,
		ENTER_CANNON,
		WAIT_CANNON,
		DAMAGE_ELEC,
		DEAD_PRESSED,
		HANG_TURN,
		LONG_JUMP_UP_START,
		LONG_JUMP_UP_LOOP,
		LONG_JUMP_DOWN_START,
		LONG_JUMP_DOWN_LOOP,
		LONG_JUMP_END,
		PUSH_OBJECT,
		PINBALL,
		STAGE_CLEAR,
		STAGE_START,
		TIRED,
	};
	
	// プレイヤーのステータスフラグ
	public enum PLAYER_STATUS_FLAG : int
	{
		/// <summary>
		/// Bit flags kept apart from the base STATUS_FLAG set. DUMMY means no flag and is the value
		/// Start resets to.
		/// </summary>
		DUMMY			= 0,
		HANG			= ( 1 << 0 ),	// ハンガー
		KEEP_BUTTSTOMP	= ( 1 << 2 ),	// ヒップドロップを維持
		NOT_FREEZE_POSITION	= ( 1 << 3 ),	// 位置保持しない	
		CHECK_CLEAR_HANGSPOT	= ( 1 << 4 ),	// ハンモック渡っている場合のみ、上昇から下降に変わった時にクリアさせる
		STRUGGLED		= ( 1 << 5 ),	// もがいている
		EXIT_PINBALL	= ( 1 << 6 ),	// ピンボールゾーンの終了を要求
		DASH_JUMP		= ( 1 << 7 ),	// ダッシュジャンプ中
	};
	/// <summary>
	/// Player-only flags, changed only through the helpers below.
	/// </summary>
	PLAYER_STATUS_FLAG	playerStatusFlag;
	public void SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG flg ){ playerStatusFlag |= flg; }
	public void SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG flg ){ playerStatusFlag &= ~flg; }
	/// <summary>
	/// The off bits are cleared before the on bits are set, so a flag named in both arguments ends
	/// up set.
	/// </summary>
	public void SetPlayerStatusFlagOnAndOff( PLAYER_STATUS_FLAG on, PLAYER_STATUS_FLAG off ){ playerStatusFlag = ( playerStatusFlag & ~off ) | on; }
	/// <summary>
	/// True when any bit of flg is set, not all of them.
	/// </summary>
	public bool CheckPlayerStatusFlag( PLAYER_STATUS_FLAG flg ){ return ( ( flg & playerStatusFlag ) != 0 ); }

	/// <summary>
	/// Found among the children in Start. Shooting, hanging and many checks go through it, so it
	/// must exist on the model.
	/// </summary>
	TrunkControl	trunk;
	public TrunkControl Trunk{ get{ return trunk; } }
	/// <summary>
	/// Hang state: spinnerPoint and swingBar come from the SwingPoint grabbed in ActionPlayerHang,
	/// and swingSpot is the spot itself, whose collider stays disabled until ClearHangSpot.
	/// </summary>
	Spinner			spinnerPoint;
	GameObject		swingBar;
	GameObject		swingSpot;
	/// <summary>
	/// Hang spot touched in OnTriggerEnter. HANG_INIT consumes it and sets it back to null.
	/// </summary>
	GameObject		requestObject;
	/// <summary>
	/// Child collider that Awake registers as the SPECIAL attack collider. It is resized into a
	/// stun area on butt stomp landings and on uppercut ceiling hits.
	/// </summary>
	GameObject		buttstompCollider;
	/// <summary>
	/// At most one body effect exists at a time. CreateBodyEffect destroys the previous one before
	/// making another.
	/// </summary>
	GameObject		bodyEffect;
	public GameObject	ThroughFloor{ get{ return throughFloor; } set{ throughFloor = value; } }
	/// <summary>
	/// Floor that SetPlayerJumpBegin hands to ClearThroughFloor when a jump starts.
	/// </summary>
	GameObject		throughFloor;
	/// <summary>
	/// Non-null while the damage or death effect shows. Update destroys it when damagePauseTimer
	/// runs out, and ActionDead uses its presence to hide the body instead of letting it fall.
	/// </summary>
	GameObject		damageEffect;
	/// <summary>
	/// Created in idle only in water mode, and destroyed by Update as soon as the order is no
	/// longer IDLE.
	/// </summary>
	GameObject		idleEffect;
	GameObject		barricadeEffect;
	/// <summary>
	/// Arrow created in HANG_SHRINK and destroyed when HANG_JUMP releases the bar.
	/// </summary>
	GameObject		hangJumpArrow;
	/// <summary>
	/// Non-null while in pinball mode. It changes the path taken by CommandControl, Update and
	/// FixedUpdate.
	/// </summary>
	PinballZone		pinballZone;
	Renderer		shadowRenderer;
	/// <summary>
	/// Child named Listener. Update resets its world rotation to identity every frame.
	/// </summary>
	Transform		listener;
	/// <summary>
	/// Cannon set by EnterCannon. It is used to fire and to place the player, and is cleared once
	/// the next landing reaches JUMP_END.
	/// </summary>
	PlayerCannonBase	playerCannonBase;
	/// <summary>
	/// Active water barrier. While it exists, CheckWaterBarrier spends one unit of water per call
	/// as long as SHOOT is held.
	/// </summary>
	public S_BulletBase	waterBarrierObject;

	/// <summary>
	/// Ten riding slots. HostageGetOn fills the lowest empty one, and SwapHostagePosition pairs
	/// slot i with slot i + 5 as front and back rows.
	/// </summary>
	private	Hostage[]				hostages = new Hostage[ 10 ];
	public	Hostage[]				Hostages{ get{ return hostages; } set{ hostages = value; } }
	/// <summary>
	/// Filled in Start from the first ten children of the j_attach_hostages joint, in child order.
	/// </summary>
	private	UnityEngine.Transform[]	hostageJoint = new UnityEngine.Transform[ 10 ];
	public	UnityEngine.Transform[]	HostageJoint{ get{ return hostageJoint; } set{ hostageJoint = value; } }
	
	public	GameObject	SwingSpot{ get{ return swingSpot; } set{ swingSpot = value; } }
	
	/// <summary>
	/// Seconds without input in idle. Once it passes NO_INPUT_TIME, a bored animation starts and
	/// the counter resets.
	/// </summary>
	float	noInputTime;
	[SerializeField]
	float	NO_INPUT_TIME					= 10.0f;
	/// <summary>
	/// Spin rate of the hammock, copied from the spinner when grabbed. Its sign is forced to match
	/// the facing in HANG_SHRINK and flipped by lever reversals.
	/// </summary>
	float	angularVelocityZ;
	/// <summary>
	/// Lever X from the previous hanging frame, so that only a change of lever triggers a flip
	/// request.
	/// </summary>
	float	oldLeverX;
	float	damageStopTime;
	/// <summary>
	/// Radius that ActionPlayerHang uses to build the spring target. HANG_SHRINK sets it to 3.
	/// </summary>
	float	swingDistance;
	/// <summary>
	/// Distance from bar to spot at the moment of grabbing, exposed through SpringDistance.
	/// </summary>
	float	springDistance;
	public float	SpringDistance{ get{ return springDistance; } }
	/// <summary>
	/// Reset to the bar position in HANG_SHRINK and advanced toward the swing target on every hang
	/// frame from HANG_LOOP on.
	/// </summary>
	Spring	spring = new Spring( 0.1f, 0.5f, 1.0f, 0.2722223f );
	public Spring	Spring{ get{ return spring; } }
	[SerializeField]
	float	CENTRIFUGAL_FORCE				= 25.0f;
	[SerializeField]
	float	TANGENTIAL_FORCE_COE			= 0.3f;
	/// <summary>
	/// Seconds since the skid began. A headbutt is accepted only while it stays at or below
	/// HEADBUTT_ACCEPTABLE_TIME, and SetSkid resets it to zero.
	/// </summary>
	float	headButtTimer;
	/// <summary>
	/// Countdown before damageEffect is destroyed: 10 seconds on death and one thirtieth of a
	/// second on normal damage.
	/// </summary>
	float	damagePauseTimer;
	/// <summary>
	/// Seconds spent dashing. Above 1 and 2 seconds the hostages switch to faster run animations,
	/// and a headbutt needs more than DASH_TO_HEADBUTT_TIME.
	/// </summary>
	float	dashTimer;
	/// <summary>
	/// Completed dash animation loops. It lengthens the skid and limits how long a slide lasts.
	/// </summary>
	int		dashCount;
	[SerializeField]
	float	SKID_WAIT_TIME					= 0.1f;
	[SerializeField]
	float	SKID_MAX_TIME					= 0.8f;
	[SerializeField]
	float	SLIDE_SKID_MAX_TIME				= 0.2f;
	/// <summary>
	/// Becomes changeableFrame for the butt stomp landing table. The JUMP_END step derives
	/// waitTimer from it as that many frames minus two.
	/// </summary>
	[SerializeField]
	float	BUTTSTOM_MOVABLE_FRAME			= 30.0f;
	/// <summary>
	/// Radius of the stun collider used on a butt stomp landing and when an uppercut hits a
	/// ceiling.
	/// </summary>
	[SerializeField]
	float	BUTTSTOMP_STUN_RADIUS			= 6.0f;
	[SerializeField]
	float	TIRE_REJUMP_ATTACK_DISTANCE		= 2.0f;
	[SerializeField]
	float	DASH_TO_HEADBUTT_TIME			= 0.5f;
	[SerializeField]
	float	HEADBUTT_ACCEPTABLE_TIME		= 0.5f;
	/// <summary>
	/// Water supply, kept within 0 to 300: Start fills it, bottles add 75 up to 300, shooting needs
	/// more than 0, and the barrier spends 1 per call.
	/// </summary>
	int		waterAmount;
	public int	WaterAmount{ get{ return waterAmount; } set{ waterAmount = value; } }
	[SerializeField]
	float	DASH_JUMP_DECELERATE_RATE		= 0.98f;
	public float	COMBO_WAIT_TIME		= 0.7f;
	/// <summary>
	/// Time that Hostage.someoneIsGiving has stayed set. After 10 seconds Update clears the flag so
	/// hostages may give items again.
	/// </summary>
	float	hostageItemTimer;
	[SerializeField]
	float	DASH_TURN_TIME	= 0.3f;
	/// <summary>
	/// Body direction at the start of each Update, so isBodyTurned can report a turn that happened
	/// during this frame.
	/// </summary>
	BODY_DIR	oldBodyDirection;
	/// <summary>
	/// Position sampled every sixth of a second in idle, to detect the body sliding down a slope.
	/// </summary>
	float	oldSlopeSlipPositionX			= 0.0f;
	float	oldSlopeSlipPositionY			= 0.0f;
	/// <summary>
	/// Height held in place during the jump-top hover. CheckJumpTop records it.
	/// </summary>
	float	strugglePositionY				= 0.0f;
	
	/// <summary>
	/// Set by InterruptCommand while hanging. The hang code then drops the player with no launch
	/// velocity instead of swinging off.
	/// </summary>
	bool	requestFall;
	/// <summary>
	/// Set when the lever opposes the swing direction. The next eligible hang frame reverses
	/// angularVelocityZ.
	/// </summary>
	bool	requestFlip;
	/// <summary>
	/// Switches effects to the SEWER variants and footstep or landing sounds to splashes.
	/// </summary>
	bool	effectWaterMode;
	
	/// <summary>
	/// Toggled by Update while invulnerable, to blink the body mesh on and off.
	/// </summary>
	bool	invulnerableFlash;
	public	float	invulnerableFlashTime;
	/// <summary>
	/// Set when a dash stops against something. It keeps a still-held ATTACK from starting a new
	/// dash until the button is pressed again.
	/// </summary>
	bool	stopDash;

	static	Dictionary< string, int >	spDict;
	static	Dictionary< string, int >	safeDict;

	/// <summary>
	/// True while a pinball zone is active for the player.
	/// </summary>
	public	bool	isInPinballZone() { return ( pinballZone != null ); }
	/// <summary>
	/// True only during the Update in which the body direction changed.
	/// </summary>
	public	bool	isBodyTurned() { return ( oldBodyDirection != bodyDirection ); }

	#region ハンモック

	#region 切り替え系
	/// <summary>
	/// Builds the helper object kept in virtualObject: a Rigidbody with a trigger sphere of radius
	/// 0.5 raised 0.5 units, created inactive so it does nothing until the jump code activates it.
	/// </summary>
	void	CreateVirtualObject()
	{
		GameObject obj = new GameObject( "VirtualObject" );
		virtualObject = obj;
		obj.AddComponent< Rigidbody >();
		SphereCollider col = obj.AddComponent< SphereCollider >();
		col.radius = 0.5f;
		col.center = new Vector3( 0.0f, 0.5f, 0.0f );
		col.isTrigger = true;
		obj.SetActive( false );
	}
	#endregion
	
	#region 初期化
	/// <summary>
	/// Runs base.Awake first, then changes the attack colliders the base created. The child
	/// AttackWarcryCollider becomes the SPECIAL collider, and its joint is the child holding the
	/// Animation component.
	/// </summary>
	protected	void	Awake()
	{
		base.Awake();
		AddAudioSourceLoop();

		// キャラクター設定
		squatCollider = new CapsuleColliderData( 0.4f, 1.2f, 1.2f, 1.2f );

		// アタックジョイントとアタックコライダーの初期化
		SetAttackCollider( ( int )LAYER.PLAYER_ATTACK );
		buttstompCollider = transform.FindChild( "AttackWarcryCollider" ).gameObject;
		buttstompCollider.layer = ( int )LAYER.PLAYER_ATTACK;
		buttstompCollider.SetActive( false );
		// The jump attack collider is made solid rather than a trigger.
		attackCollider[ ( int )ATTACK_COLLIDER.JUMP ].collider.isTrigger = false;
		attackCollider[ ( int )ATTACK_COLLIDER.SPECIAL ] = buttstompCollider;
		attackJoint[ ( int )ATTACK_COLLIDER.SPECIAL ] = transform.GetComponentInChildren< Animation >().gameObject;
		
		// The flag is static, so it is reset here and a value left over from an earlier player
		// does not block hostage item giving.
		Hostage.someoneIsGiving = false;
		
		// 仮想オブジェクトの作成
		CreateVirtualObject();
		
		// デフォルトの障害物
		obstackleMask = ( 1 << ( int )LAYER.TERRAIN ) | ( 1 << ( int )LAYER.KARIUDO );
	}

	/// <summary>
	/// Runs after Awake. It sets hp, water and character parameters, finds the trunk and the named
	/// joints, registers the player with GameControl, and loads player effect sets chosen by the
	/// scene name.
	/// </summary>
	private	void	Start()
	{
		base.Start();
		
		SetHpMax( HP_MAX );
		waterAmount = 300;

		// キャラクター情報の初期化
		InitializeCharacterBase( CHARACTER_ID.TRUMBO );
		InitializeMoveAndJump( DEFAULT_MOVE_SPEED, 0.1f, 0 );

		playerStatusFlag = PLAYER_STATUS_FLAG.DUMMY;
		
		trunk	= transform.GetComponentInChildren< TrunkControl >();
		trunk.InitializeTrunkRenderer( this );
		Transform[] ts = base.GetComponentsInChildren< Transform >();
		// Joints are matched by exact name. Update uses listener and shadowRenderer without a null
		// check, so the model must contain Listener and ShadowObject children.
		foreach( Transform t in ts )
		{
			switch( t.name )
			{
			case "j_tusk_l":
				attackJoint[ ( int )ATTACK_COLLIDER.SQUAT ] = t.gameObject;
				break;
			case "Listener":
				listener = t;
				break;
			case "ShadowObject":
				shadowRenderer = t.renderer;
				break;
			case "j_attach_hostages":
				// Takes children 0 to 9 in order, so the child order fixes the slot order of
				// riding hostages. The joint needs at least ten children.
				for( int i = 0; i < 10; i++ )
				{
					hostageJoint[ i ] = t.GetChild( i );
				}
				break;
			}
		}
		// The trunk is registered as the optional animation of this character.
		optionalAnime = trunk;
		
		if( GameControl.GetInstance )
		{
			GameControl.GetInstance.SetMainCharacter( this );
		}
		
		// NORMAL is loaded unless the scene overrides it. MAX in sewerType means no second set,
		// and only the slum scene loads the SEWER set as well.
		MainMenu.PLAYER_EFFECT_TYPE	normalType = MainMenu.PLAYER_EFFECT_TYPE.NORMAL;
		MainMenu.PLAYER_EFFECT_TYPE	sewerType = MainMenu.PLAYER_EFFECT_TYPE.MAX;
		switch( Application.loadedLevelName )
		{
		case "Z1_S1_Slum":
			sewerType = MainMenu.PLAYER_EFFECT_TYPE.SEWER;
			break;
		case "Z2_S1_Mountain1":
		case "Z2_S2_Mountain2":
			normalType = MainMenu.PLAYER_EFFECT_TYPE.ON_MEMORY_MAX;
			break;
		case "Z4_S1_IceCity1":
		case "Z4_S2_IceCity2":
			normalType = MainMenu.PLAYER_EFFECT_TYPE.COLD;
			break;
		}
		MainMenu.GetInstance.LoadPlayerEffect( normalType );
		if( sewerType != MainMenu.PLAYER_EFFECT_TYPE.MAX )
		{
			MainMenu.GetInstance.LoadPlayerEffect( sewerType );
		}
	}

	// 大砲に入れるか
	public bool	canEnterCannon() { return isJumping(); }
	/// <summary>
	/// Stores the cannon, drops the current action and forces the CANNON order with the
	/// enter-cannon table. The player is then snapped to the cannon's parent and any hostage roll
	/// is ended.
	/// </summary>
	public	void	EnterCannon( PlayerCannonBase pcb )
	{
		playerCannonBase = pcb;
		InterruptCommand( true, false );
		SetForceCommandTable( ( CharacterBase.Command.ORDER )PLAYER_ORDER.CANNON, ( CharacterBase.Command.TABLE )PLAYER_TABLE.ENTER_CANNON, CharacterBase.Command.FLAG.DUMMY, true );

		transform.position = pcb.transform.parent.position;
		SetHostageOrderRollEnd();
	}

	/// <summary>
	/// Items are ignored once dead. Example for HEART_S: hp 45 + 10 = 55 exceeds hpMax 50, so hp
	/// becomes 50. Example for BOTTLE_M: water 250 + 75 = 325 is capped to 300.
	/// </summary>
	public	void	AddItem( ItemControl.ITEM_TYPE t )
	{
		if( isDead() ){ return; }
		switch( t )
		{
			case ItemControl.ITEM_TYPE.HEART_FULL:
				hp = hpMax;
				break;
			case ItemControl.ITEM_TYPE.HEART_S:
				{
					int val = hp + 10;
					if( hpMax < val ){ val = hpMax; }
					hp = ( byte )val;
				}
				break;
			case ItemControl.ITEM_TYPE.PEANUT:
				GameControl.GetInstance.AddPeanut();
				break;
			case ItemControl.ITEM_TYPE.PEANUT_BUTTER:
				GameControl.GetInstance.AddPeanutButter();
				break;
			case ItemControl.ITEM_TYPE.BOTTLE_M:
				waterAmount += 75;
				if( 300 < waterAmount ){ waterAmount = 300; }
				break;
		}
	}
	#endregion
	#region コマンド入力
	/// <summary>
	/// Hanging is identified by the COMMON_MAX order, which OnTriggerEnter forces when a hang spot
	/// is touched.
	/// </summary>
	private	bool	isHang(){ return ( currentCommand.order == CharacterBase.Command.ORDER.COMMON_MAX ); }

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプのコマンド入力チェック
	 *	@param	on	入力状態
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	protected	bool	CheckJumpCommand( PAD_BUTTON on )
	{
		// Handles a jump press in three ways: from a dash early in its steps or from a slide it
		// switches to the long-jump table; while hanging it may release the bar; otherwise it
		// starts a normal jump and returns true.
		bool	result = false;
		if( isJumpCommandAcceptable( on ) )
		{
			bool	isAttackEx = ( currentCommand.order == CharacterBase.Command.ORDER.ATTACK_EX );
			// The first test compares step numbers, so it holds for dash steps numbered at or
			// below ACTION_STEP.END. actionStep is set to END before the force, and
			// NOT_CLEAR_ACTION_STEP keeps it.
			if( ( isAttackEx && ( byte )actionStep <= ( byte )ACTION_STEP.END ) || currentCommand.order == CharacterBase.Command.ORDER.ATTACK_SQUAT )
			{
				actionStep = ACTION_STEP.END;
				SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, ( CharacterBase.Command.TABLE )PLAYER_TABLE.LONG_JUMP_UP_START, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
			}
			else if( isHang() )
			{
				// While hanging, a jump press in the JUMP_KNOCKBACK_INIT step advances to
				// JUMP_UPPER_INIT, which leads to the release from the swing.
				if( actionStep == ACTION_STEP.JUMP_KNOCKBACK_INIT && CheckPadButton( PAD_BUTTON.R_DOWN, on ) )
				{
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
					result = true;
				}
			}
			else
			{
				if( !isAttackEx )
				{
					SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, CharacterBase.Command.TABLE.JUMP_UP_START, CharacterBase.Command.FLAG.DUMMY, false );
				}
				else
				{
					// Jumping out of a dash. In the skid step, JUMP_UPPER_INIT in ActionAttackEx,
					// the jump keeps the current skid speed, mirrored for the opposite facing; in
					// any other dash step the horizontal speed is zeroed.
					SetStatusFlagOff( CharacterBase.STATUS_FLAG.DASH );
					float	v_x;
					if( actionStep == ACTION_STEP.JUMP_UPPER_INIT )
					{
						v_x = GetSkidVelocity();
						if( isOppositeBodyDirection() ){ v_x = -v_x; }
					}
					else
					{
						v_x = 0.0f;
					}
					SetVelocity( v_x, rigidbody.velocity.y, 0.0f );
					SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, CharacterBase.Command.TABLE.JUMP_UP_START, CharacterBase.Command.FLAG.DUMMY, false );
				}
				result = true;
			}
		}
		return result;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	アッパーのコマンド入力チェック
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool		CheckCommandUppercut()
	{
		// Refused while rolling, squatting or in the cannon. NOT_CLEAR_ACTION_STEP keeps the
		// JUMP_UPPER_INIT step set just after the force, so ActionJump launches the uppercut on
		// its next run.
		bool	result = false;
		if( !CheckStatusFlag( CharacterBase.STATUS_FLAG.ROLL | CharacterBase.STATUS_FLAG.SQUAT | CharacterBase.STATUS_FLAG.CANNON ) )
		{
			trunk.StopShooting();
			SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, ( CharacterBase.Command.TABLE )PLAYER_TABLE.UPPERCUT, ( CharacterBase.Command.FLAG )( CharacterBase.Command.FLAG.FIRST_ATTACK | CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP ), false );
			actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			result = true;
		}
		return result;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	地面からの距離チェックを行います。
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CheckGroundDistance( float dist )
	{
		// Casts 100 units straight down against TERRAIN, KARIUDO and BOX. Returns true when the
		// ground is farther than dist or nothing is hit. Example: ground 1.2 below with dist 1.5
		// gives false.
		if( Physics.Raycast( transform.position, Vector3.down, out hitChecker, 100.0f, 1 << ( int )LAYER.TERRAIN | 1 << ( int )LAYER.KARIUDO | 1 << ( int )LAYER.BOX ) )
		{
			return dist < hitChecker.distance;
		}
		return true;
	}

	#region 空中攻撃
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	敵へのとどめを刺せるかチェックを行います。
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CanAttackFinishEnemy( EnemyBase eb )
	{
		// Accepts an enemy closer than 5 units on the X axis and, as a side effect, makes it the
		// actionTarget.
		if( eb.PlayerDistanceX < 5.0f )
		{
			actionTarget = eb.gameObject;
			return true;
		}
		return false;
	}
	#endregion
	
	#region リクエストオーダー
	/// <summary>
	/// Both helpers refuse a request for the order already running, so repeating an input does not
	/// restart the action.
	/// </summary>
	private	CharacterBase.Command.RETURN	RequestOrder( CharacterBase.Command.ORDER order )
	{
		if( order != currentCommand.order )
		{
			requestCommand.SetOrder( order );
			return CharacterBase.Command.RETURN.ACCEPTED;
		}
		return CharacterBase.Command.RETURN.REFUSED;
	}
	private	CharacterBase.Command.RETURN	RequestOrderTable( CharacterBase.Command.ORDER order, CharacterBase.Command.TABLE tbl, CharacterBase.Command.FLAG flg = CharacterBase.Command.FLAG.DUMMY )
	{
		if( order != currentCommand.order )
		{
			requestCommand.SetOrderTable( order, tbl, flg );
			return CharacterBase.Command.RETURN.ACCEPTED;
		}
		return CharacterBase.Command.RETURN.REFUSED;
	}
	#endregion
	
	/// <summary>
	/// 水を吐けないと判断された時に行う
	/// </summary>
	private	void	CouldNotShoot()
	{
		// Shows the could-not-shoot marker at the trunk's attach point, plays a shot sound and
		// flushes buffered input, so the empty press is not retried.
		MainMenu.CreateInstance( MainMenu.PREFAB.couldNotShoot, trunk.AttachObject.position );
		SoundControl.PlaySE( SoundControl.SE_ID.Water_Shoot00, this, float.MaxValue );
		ClearPadBuffer();
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	地面ドンのコマンド入力チェック
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CheckCommandButtstomp()
	{
		// Needs the 8-way lever straight down, no roll, squat or cannon, no shooting, and enough
		// height. The step is set after the force because NOT_CLEAR_ACTION_STEP leaves it
		// untouched.
		bool	result = false;
		if( lever8Direction == DIR8.DOWN && !CheckStatusFlag( CharacterBase.STATUS_FLAG.ROLL | CharacterBase.STATUS_FLAG.SQUAT | CharacterBase.STATUS_FLAG.CANNON ) )
		{
			if( !isShooting() )
			{
				if( CheckGroundDistance( CheckStatusFlag( CharacterBase.STATUS_FLAG.REBOUND_BY_TIRE )	? TIRE_REJUMP_ATTACK_DISTANCE
																										: BUTTSTOMP_DISTANCE ) )
				{
					// アクションステップを設定して、特殊ジャンプに切り替える
					SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, CharacterBase.Command.TABLE.JUMP_ATTACK_START, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
					actionStep = ACTION_STEP.JUMP_BUTTSTOMP_INIT;
					result = true;
				}
			}
		}
		return result;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	アッパーを行う際の、レバー入力の判別
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CheckLeverForUppercut()
	{
		// True only when the 8-way lever points up.
		bool result = false;
		if( isLever8DirectionUp() )
		{
			result = true;
		}
		return result;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	トランボのコマンド入力確認
	 *	@param	on	入力状態
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	CharacterBase.Command.RETURN	CheckNormalCommand( PAD_BUTTON on )
	{
		// Checks inputs in priority order: firing the cannon, then actions while jumping, then
		// starting a jump, then ground actions. ACCEPTED tells PadControlChara to consume the
		// buffered presses.
		CharacterBase.Command.RETURN	result = CharacterBase.Command.RETURN.REFUSED;
		bool	isAttack = CheckPadButton( on, PAD_BUTTON.ATTACK );
		if( currentCommand.order == ( CharacterBase.Command.ORDER )PLAYER_ORDER.CANNON && ( isAttack || CheckPadButton( on, PAD_BUTTON.ATTACK_SPECIAL ) ) )
		{
			// The cannon fires only once ActionCannon has reached its END step, which loops the
			// waiting animation.
			if( actionStep == ACTION_STEP.END && playerCannonBase != null )
			{
				// 大砲を打つ
				playerCannonBase.ShotCanon();
				result = CharacterBase.Command.RETURN.ACCEPTED;
			}
		}
		else if( currentCommand.order == CharacterBase.Command.ORDER.JUMP && !isJumpEnd() )
		{
			// ジャンプ中のアクション
			if( CheckPadButton( on, PAD_BUTTON.SHOOT ) && !isShooting() && !isButtStomp() && !isDashJump() )
			{
				if( 0 < waterAmount )
				{
					result = trunk.SetForceCommand( isRolling() ? TrunkControl.TRUNK_ORDER.ROLL_SHOOT : TrunkControl.TRUNK_ORDER.SHOOT );
				}
				else
				{
					CouldNotShoot();
				}
			}
			else
			{
				// The dive steps are skipped here because ActionJump checks uppercut and butt
				// stomp for them itself.
				if( !( actionStep == ACTION_STEP.JUMP_AIR_ATTACK_START || actionStep == ACTION_STEP.JUMP_AIR_ATTACK ) )
				{
					if( !CheckStatusFlag( CharacterBase.STATUS_FLAG.GROUND ) )
					{
						if( CheckCommandButtstomp() )
						{
							result = CharacterBase.Command.RETURN.ACCEPTED;
						}
						else if( isAttack && !CheckStatusFlag( CharacterBase.STATUS_FLAG.UPPERCUT | CharacterBase.STATUS_FLAG.CANNON ) )
						{
							// During a tire rebound, attack presses are ignored while the body
							// still rises faster than 30.
							if( !( CheckStatusFlag( CharacterBase.STATUS_FLAG.REBOUND_BY_TIRE ) && 30.0f < virtualVelocity.y ) )
							{
								if( currentCommand.Table != ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK )
								{
									// With the lever up, an attack becomes an uppercut. Otherwise
									// it becomes the air dive, unless dashing or knocked back.
									if( CheckLeverForUppercut() && CheckCommandUppercut() )
									{
										result = CharacterBase.Command.RETURN.ACCEPTED;
									}
									else if( !CheckStatusFlag( CharacterBase.STATUS_FLAG.DASH | CharacterBase.STATUS_FLAG.KNOCKBACK ) )
									{
										ActionStep = ACTION_STEP.JUMP_AIR_ATTACK_START;
										SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, ( CharacterBase.Command.TABLE )PLAYER_TABLE.ROLL_AIR, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
										result = CharacterBase.Command.RETURN.ACCEPTED;
									}
								}
							}
						}
					}
				}
			}
		}
		else if( CheckJumpCommand( on ) )
		{
			result = CharacterBase.Command.RETURN.ACCEPTED;
		}
		else if( !isHang() )
		{
			// 地上の場合
			if( CheckPadButton( on, PAD_BUTTON.SHOOT ) && trunk.CurrentTrunkOrder != TrunkControl.TRUNK_ORDER.PICKUP_BALL && !CheckStatusFlag( CharacterBase.STATUS_FLAG.ATTACKING ) && !isShooting() )
			{
				if( 0 < waterAmount )
				{
					result = trunk.SetForceCommand( TrunkControl.TRUNK_ORDER.SHOOT );
				}
				else
				{
					CouldNotShoot();
				}
			}
			else if( isAttack && isSquating() )
			{
				if( currentCommand.order != CharacterBase.Command.ORDER.ATTACK_SQUAT )
				{
					SetForceCommandTable( CharacterBase.Command.ORDER.ATTACK_SQUAT, CharacterBase.Command.TABLE.ATTACK_SQUAT, CharacterBase.Command.FLAG.DUMMY, false );
					result = CharacterBase.Command.RETURN.ACCEPTED;
				}
			}
			else if( isAttack || ( lever4Direction != DIR4.DOWN && CheckPadButton( padStatus, PAD_BUTTON.ATTACK ) && !stopDash) )
			{
				stopDash = false;
				// On the ground an uppercut needs UP pressed this frame with the lever up, or the
				// player to be in the look-up loop.
				if( ( ( CheckPadButton( on, PAD_BUTTON.UP ) && CheckLeverForUppercut() ) || currentCommand.Table == ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_LOOP ) && CheckCommandUppercut() )
				{
					result = CharacterBase.Command.RETURN.ACCEPTED;
				}
				else
				{
					result = RequestOrderTable( CharacterBase.Command.ORDER.ATTACK_EX, CharacterBase.Command.TABLE.ATTACK_EX_LOOP, CharacterBase.Command.FLAG.FIRST_ATTACK );
				}
			}
		}
		return result;
	}
	/// <summary>
	/// 無入力を当初の状態に戻す
	/// </summary>
	public	void	ResetNoInputTime(){ noInputTime = 0.0f; }

	/// <summary>
	/// パッドインプットによって描かれるコマンドの判別タイプ
	/// </summary>
	/// <param name="now">Now.</param>
	/// <param name="on">On.</param>
	CharacterBase.Command.CHECK_TYPE	GetCommandCheckType( PAD_BUTTON now, PAD_BUTTON on )
	{
		CharacterBase.Command.CHECK_TYPE	result = CharacterBase.Command.CHECK_TYPE.NOP;
		if( !isSquating() )
		{
			switch( currentCommand.order )
			{
			case CharacterBase.Command.ORDER.RUN:
			case ( CharacterBase.Command.ORDER )PLAYER_ORDER.LOOK_UP:
				break;
			default:
				if( !CheckAnimeFlag( AnimeBase.ANIME_FLAG.CHANGEABLE ) )
				{
					result = SetForceCommandByPad( now, on );
				}
				break;
			}
		}
		return result;
	}
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	各キャラクターのコマンド入力チェック
	 *	@param	on	入力状態
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	PadControlChara( PAD_BUTTON now, PAD_BUTTON on )
	{
		// 共通強制コマンド
		CharacterBase.Command.CHECK_TYPE	type = GetCommandCheckType( now, on );
		// Returns true when the common squat and lever handling in CommandControl should still
		// run.
		if( type == CharacterBase.Command.CHECK_TYPE.RETURN || type == CharacterBase.Command.CHECK_TYPE.GUARD )
		{
			return false;
		}
		else
		{
			// 通常コマンド入力
			CharacterBase.Command.RETURN	result = CharacterBase.Command.RETURN.REFUSED;
			byte	ptr = padBuffer.ReadPointer;
			// When the base reports CHECK_TYPE.DOWN, buffered commands are skipped for this frame.
			if( type != CharacterBase.Command.CHECK_TYPE.DOWN )
			{
				// Merges the presses of every buffered frame into on, so a press made while an
				// action was locked still counts once it can be accepted. Example: ATTACK pressed
				// five frames ago and not yet consumed still starts a dash now.
				for( ; ptr != padBuffer.WritePointer; ptr = PadBufferClass.Mask( ( byte )( ptr + 1 ) ) )
				{
					on |= padBuffer.Buffer[ ptr ].Trigger;
				}
				result = CheckNormalCommand( on );
				if( result == CharacterBase.Command.RETURN.ACCEPTED )
				{
					// Marks all scanned presses as used, so they cannot fire a second command.
					padBuffer.ReadPointer = ptr;
					return false;
				}
				else if( result == CharacterBase.Command.RETURN.INVALID )
				{
					return false;
				}
			}
			
			if( isHang() )
			{
				// Hanging lever handling runs only in the JUMP_KNOCKBACK_INIT step once actionTime
				// has run out. A pending fall wins over a pending flip.
				if( actionStep == ACTION_STEP.JUMP_KNOCKBACK_INIT && actionTime <= 0.0f )
				{
					if( requestFall )
					{
						actionStep = ACTION_STEP.JUMP_UPPER_INIT;
					}
					else if( requestFlip )
					{
						angularVelocityZ = -angularVelocityZ;
						requestFlip = false;
						actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
					}
					else
					{
						// Only a change of lever X counts. Example: spin -3 with the lever newly
						// pushed right sets requestFlip, and the next eligible frame makes the
						// spin +3.
						if( leverX != oldLeverX )
						{
							if( 0.0f < leverX )
							{
								if( angularVelocityZ < 0.0f )
								{
									requestFlip = true;
								}
							}						
							else if( leverX < 0.0f )
							{
								if( 0.0f < angularVelocityZ )
								{
									requestFlip = true;
								}
							}
						}
						oldLeverX = leverX;
					}
				}
			}
			else
			{
		        //　見上げる処理
		        if ((lever4Direction == DIR4.UP) && (currentCommand.order == CharacterBase.Command.ORDER.IDLE) && (!isShooting()) && (!isSquating()))
		        {
		            RequestOrderTable((CharacterBase.Command.ORDER)PLAYER_ORDER.LOOK_UP, (CharacterBase.Command.TABLE)PLAYER_TABLE.LOOK_START);
		            return false;
		        }
			}
		}
		//　共通部が処理されない場合
		return true;
	}
	
	/// <summary>
	/// Runs after SetPadNow and SetPadOn have written the current slot, so advancing the write
	/// pointer moves this frame into the readable range. When the ring is full the oldest frame is
	/// dropped. Example: write 63 wraps to 0, and a read of 0 becomes 1.
	/// </summary>
	private	bool	PadControlBefore( PAD_BUTTON now, PAD_BUTTON on )
	{
		padBuffer.WritePointer = PadBufferClass.Mask( ( byte )( padBuffer.WritePointer + 1 ) );
		if( padBuffer.ReadPointer == padBuffer.WritePointer )
		{
			padBuffer.ReadPointer = PadBufferClass.Mask( ( byte )( padBuffer.ReadPointer + 1 ) );
		}
		return base.PadControlBefore( now, on );
	}
	
	/// <summary>
	/// Saves the held buttons of this frame into the current write slot as well as returning them.
	/// </summary>
	protected	PAD_BUTTON	SetPadNow()
	{
		PAD_BUTTON	status = base.SetPadNow();
		padBuffer.Buffer[ padBuffer.WritePointer ].Status = status;
		return status;
	}
	/// <summary>
	/// Saves the newly pressed buttons of this frame into the current write slot.
	/// </summary>
	protected	PAD_BUTTON	SetPadOn()
	{
		PAD_BUTTON	trigger = base.SetPadOn();
		padBuffer.Buffer[ padBuffer.WritePointer ].Trigger = trigger;
		return trigger;
	}
	
	public	void	ResetPadPointer(){ padBuffer.ResetPointer(); }

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ピンボールゾーン用のフリッパー射出オフ
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	SetFlipperOff()
	{
		// Releases every left and right flipper of the current zone.
		foreach( Flipper fl in pinballZone.flipperL ){ fl.SetOff(); }
		foreach( Flipper fr in pinballZone.flipperR ){ fr.SetOff(); }
	}
	
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	各キャラクターのコマンド入力
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	CommandControl()
	{
		// Per-frame input pipeline. It reads the pad, handles pinball or normal command input,
		// then turns any forced or requested command into the running one.
		PAD_BUTTON	now = SetPadNow();
		PAD_BUTTON	on = SetPadOn();
		
		if( !isDead() )
		{
			if( pinballZone != null )
			{
				// Pinball mode takes the pad back from IGNORE_PAD. The jump button raises all
				// flippers and they drop when it is no longer held.
				if( CheckStatusFlag( CharacterBase.STATUS_FLAG.IGNORE_PAD ) )
				{
					SetStatusFlagOff( CharacterBase.STATUS_FLAG.IGNORE_PAD );
				}
				if( CheckPadButton( on, PAD_BUTTON.R_DOWN ) )
				{
					foreach( Flipper fl in pinballZone.flipperL ){ fl.SetOn(); }
					foreach( Flipper fr in pinballZone.flipperR ){ fr.SetOn(); }
					SoundControl.PlaySE( SoundControl.SE_ID.Flippers2, this, float.MaxValue );
				}
				else if( !CheckPadButton( now, PAD_BUTTON.R_DOWN ) )
				{
					SetFlipperOff();
				}
				
				// Sideways steering only while a direction or A_1 is held and nothing is being
				// touched. The target speed is ±rollJumpLeverCoefficient, or 0 when neither side
				// is held.
				if( CheckPadButton( now, PAD_BUTTON.DOWN | PAD_BUTTON.LEFT | PAD_BUTTON.RIGHT | PAD_BUTTON.A_1 ) && collisionList.Count == 0 )
				{
					// 横移動に関しての処理を求める
					float	velocityX = rigidbody.velocity.x, leverResult = GamePadControl.GetButton( PAD_BUTTON.RIGHT, false ) ? 1 : GamePadControl.GetButton( PAD_BUTTON.LEFT, false ) ? -1 : 0;
					float	targetVelocityX = leverResult * rollJumpLeverCoefficient;
					// Speed changes only when moving against the target or slower than it, easing
					// at Time.deltaTime × 10 per frame. Example: velocity 2, target -5: the
					// product is negative, so velocity moves toward -5.
					if( velocityX * targetVelocityX < 0.0f || Mathf.Abs( velocityX ) < Mathf.Abs( targetVelocityX ) )
					{
						velocityX = Mathf.Lerp( velocityX, targetVelocityX, Time.deltaTime * 10.0f );
						SetVelocity( velocityX, rigidbody.velocity.y, rigidbody.velocity.z );
					}
				}
			}
			else
			{
				if( PadControlBefore( now, on ) )
				{
					//	キャラクター個別処理
					if( PadControlChara( now, on ) )
					{
					  	//　共通強制処理
					   	if( !isInTheAir() )
						{
							if( !isShooting() )
							{
								CheckSquatCommand();
							}
							CheckLeverCommand( now );
						}
					}
				}
			}
		}
		
		//　強制移動オーダーコマンド設定処理
		if( forceCommand.order != CharacterBase.Command.ORDER.DUMMY )
		{
			forceCommand.Clone( ref requestCommand );
			forceCommand.Clear();
		}
		else if( CheckAnimeFlag( AnimeBase.ANIME_FLAG.CHANGEABLE ) == false )
		{
			return;
		}
		
		//　オーダーコマンド変更処理
		if( requestCommand.order != CharacterBase.Command.ORDER.DUMMY && !isRolling() )
		{
			AttackEnd();
			SetNextTable( CharacterBase.Command.TABLE.DUMMY, false );
		}
		
		//　共通強制オーダーコマンド設定処理
		SetCommand();
	}
	#endregion
	#region アニメーション
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ボディエフェクトを点滅させる
	 *	@param	flg	有効か
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	BlinkBodyEffect( bool flg )
	{
		// The rolling effect is never blinked, so it stays visible while the body flashes.
		if( bodyEffect != null && !bodyEffect.name.Contains( "Rolling" ) )
		{
			bodyEffect.SetActive( flg );
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ボディメッシュをレンダー可能に
	 *	@param	flg	有効か
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	RenderMeshBody( bool flg = true )
	{
		// Sets the notReflectVisibility flag on both body and trunk materials. Showing returns
		// hostages to idle unless in the cannon; hiding turns off the enabled body meshes and
		// hides the hostages.
		materialPlay.notReflectVisibility = trunk.MaterialPlay.notReflectVisibility = !flg;
		if( flg )
		{
			if( !CheckStatusFlag( CharacterBase.STATUS_FLAG.CANNON ) )
			{
				SetHostageAnimeAll( "idle" );
			}
			BlinkBodyEffect( true );
		}
		else
		{
			foreach( SkinnedMeshRenderer mesh in meshBodyList )
			{
				if( mesh.enabled ){ mesh.enabled = flg; }
			}
			SetHostageAnimeAll( "hidden" );
			BlinkBodyEffect( false );
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	トランボのアニメーションパラメータを設定
	 *	@param	tbl	テーブルナンバー
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	protected	override	void	SetAnimeParameter( CharacterBase.Command.TABLE tbl )
	{
		// Runs after base.SetAnimeParameter and then sets the attack type and power for the
		// player's tables. Some tables also set collision frames, animation flags or attributes.
		base.SetAnimeParameter( tbl );
		switch( tbl )
		{
			case CharacterBase.Command.TABLE.JUMP_UP_START:
			case CharacterBase.Command.TABLE.JUMP_UP_LOOP:
				attackType = ATTACK_TYPE.JUMP_ATTACK;
				attackPower = DAMAGE.S;
				break;
			case CharacterBase.Command.TABLE.JUMP_DOWN_START:
			case CharacterBase.Command.TABLE.JUMP_DOWN_LOOP:
				attackType = ATTACK_TYPE.SQUASH;
				attackPower = DAMAGE.S;
				break;
			case CharacterBase.Command.TABLE.JUMP_ATTACK_START:
			case CharacterBase.Command.TABLE.JUMP_ATTACK_LOOP:
				collisionBeginFrame = 0;
				attackType = ATTACK_TYPE.BUTTSTOMP;
				attackPower = DAMAGE.M;
				break;
			case CharacterBase.Command.TABLE.JUMP_ATTACK_END:
				collisionBeginFrame = 0;
				changeableFrame = BUTTSTOM_MOVABLE_FRAME;				
				attackType = ATTACK_TYPE.BUTTSTOMP;
				attackPower = DAMAGE.M;
				break;
			case CharacterBase.Command.TABLE.ATTACK_EX_LOOP:
			case CharacterBase.Command.TABLE.ATTACK_EX_END:
				collisionBeginFrame = 0;
				attackType = ATTACK_TYPE.DASH;
				attackPower = DAMAGE.M;
				break;
			case CharacterBase.Command.TABLE.ATTACK_SQUAT:
				collisionBeginFrame = 0;
				attackType = ATTACK_TYPE.SLIDE;
				attackPower = DAMAGE.M;
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.ROLL_AIR:
				attackType = ATTACK_TYPE.DIVE;
				attackPower = DAMAGE.M;
				// The rolling body effect is placed at the height of the collision center.
				CreateBodyEffect( MainMenu.PLAYER_EFFECT.rolling, MainMenu.PLAYER_EFFECT.rolling );
				bodyEffect.transform.localPosition = new Vector3( 0.0f, collisionOffset.y );
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.UPPERCUT:
				KeepAnimeLastFrame();
				// The uppercut collision may last to frame 30, but ActionJump ends the uppercut
				// attack at frame 25.
				collisionEndFrame = 30;
				attackType = ATTACK_TYPE.UPPERCUT;
				attackPower = DAMAGE.M;
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK:
				attackType = ATTACK_TYPE.HEADBUTT;
				attackPower = DAMAGE.L;
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.PUSH_OBJECT:
				animeAttribute |= ( CharacterBase.ANIME_ATTRIBUTE.PUSH_OBJECT | CharacterBase.ANIME_ATTRIBUTE.MASFUNI );
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_START:
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_LOOP:
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_END:
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.LONG_JUMP_END:
				SetAnimeFlagOn( AnimeBase.ANIME_FLAG.CHANGEABLE );
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.BORED:
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.BORED2:
				// Bored tables are changeable and carry the BORED flag, which ActionPlayerIdle
				// watches to stand up again when they end.
				SetAnimeFlagOn( AnimeBase.ANIME_FLAG.CHANGEABLE | AnimeBase.ANIME_FLAG.BORED );
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.DAMAGE_ELEC:
				animeAttribute |= CharacterBase.ANIME_ATTRIBUTE.DAMAGE;
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.DEAD_PRESSED:
				KeepAnimeLastFrame();
				break;
			case ( CharacterBase.Command.TABLE )PLAYER_TABLE.TIRED:
				animeAttribute |= CharacterBase.ANIME_ATTRIBUTE.INVINCIBLE | CharacterBase.ANIME_ATTRIBUTE.MASFUNI;
				SetAnimeFlagOn( AnimeBase.ANIME_FLAG.CHANGEABLE );
				break;
		}
	}
	
	/// <summary>
	/// 射撃状態か判別する
	/// </summary>
	public	bool	isShooting()
	{
		// Counts both the normal shot and the rolling shot.
		return( trunk.CurrentTrunkOrder == TrunkControl.TRUNK_ORDER.SHOOT || trunk.CurrentTrunkOrder == TrunkControl.TRUNK_ORDER.ROLL_SHOOT );
	}

	/// <summary>
	/// ヘッドバットしているか
	/// </summary>
	public	bool	isHeadbutt(){ return ( attackType == ATTACK_TYPE.HEADBUTT ) && isAttacking(); }

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	プレイヤーのジャンプコントロール、ボタンを押している間、上昇速度を加算する
	 *	@param	vy	上昇方向の加算値
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	public	bool	PlayerJumpControl( ref float v_y )
	{
		// Adds jumpCoefficientYAccel × gravityRate × TimeDeltaFrame to v_y while ATTACK or SHOOT
		// is held and the body is not rolling, with the added amount capped at five times the base
		// acceleration. Returns whether anything was added.
		bool	b_result = false;

		// ローリング状態の場合は加算しない
		float	maxJumpCoefficient	= jumpCoefficientYAccel * 5.0f;
		
		if( CheckPadButton( padStatus, PAD_BUTTON.ATTACK | PAD_BUTTON.SHOOT ) && !isRolling() )
		{
			float	plusJumpSpeedAccel	= jumpCoefficientYAccel * CharacterBase.gravityRate * AnimeBase.TimeDeltaFrame;
			float	newJumpCoefficientY = plusJumpSpeedAccel;
			if( maxJumpCoefficient < newJumpCoefficientY ){ plusJumpSpeedAccel = maxJumpCoefficient; }
			
			v_y += plusJumpSpeedAccel;
			b_result = true;
		}
		return b_result;
	}
	
	/// <summary>
	/// Switches to pinball physics. Moving up by the collision offset while zeroing the sphere's
	/// center leaves the collider where it was, and only Z rotation is left free so the body rolls.
	/// Animation freezes and the shadow hides.
	/// </summary>
	public	void	EnterPinballZone( PinballZone pz )
	{
		pinballZone = pz;
		transform.position += transform.rotation * new Vector3( 0.0f, originalCollisionOffset.y, 0.0f );
		SetHostageOrderAll( Hostage.ORDER.ROLL );
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		( ( SphereCollider )currentCollider ).center = Vector3.zero;
		rigidbody.maxAngularVelocity = 180.0f;
		
		if( isInTheAir() )
		{
			SetVelocity( virtualVelocity );
			if( isRolling() )
			{
				// A body already rolling in the air gets a spin of 30 whose sign follows the
				// facing.
				rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, isNormalBodyDirection() ? -30.0f : 30.0f );
			}
		}
		
		SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.ROLL, CharacterBase.STATUS_FLAG.KNOCKBACK | CharacterBase.STATUS_FLAG.UPPERCUT | CharacterBase.STATUS_FLAG.CANNON );
		SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.EXIT_PINBALL );

		trunk.StopShooting();
		SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.PINBALL );
		SetNextTable();
		SetAnimeSpeed( 0.0f );
		DestroyBodyEffect();
		DisactivateVirtualObject();
		shadowRenderer.enabled = false;
	}
	
	/// <summary>
	/// Leaves pinball mode from FixedUpdate. It restores upright rotation, hostage transforms,
	/// constraints and the collider center, runs a landing with no effect, then forces a roll jump.
	/// </summary>
	private	void	PinballToNormal()
	{
		transform.rotation = GetIdentityRotation();
		SetHostageOffsetAll();
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		( ( SphereCollider )currentCollider ).center = new Vector3( 0.0f, originalCollisionOffset.y, 0.0f );
		
		SetPlayerJumpEnd( CharacterBase.Command.TABLE.JUMP_END, true );
		SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, CharacterBase.Command.TABLE.ROLL, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
		shadowRenderer.enabled = true;
		
		SetFlipperOff();
		pinballZone = null;
		
		SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.EXIT_PINBALL );
	}

	/// <summary>
	/// Only requests the exit. FixedUpdate performs it on the next frame that also has
	/// REQUEST_REBOUND.
	/// </summary>
	public	void	ExitPinballZone()
	{
		SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.EXIT_PINBALL );
	}
	
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	着地モーションのエンドテーブルの設定
	 *	@param	エンドテーブル
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	public	void	SetPlayerJumpEnd( CharacterBase.Command.TABLE next_tbl, bool no_effect )
	{
		// Landing handler. Effect and sound are chosen in priority order: butt stomp, dash jump
		// with ATTACK held, a drop of more than JUMP_HEIGHT_MIDDLE, otherwise a small landing.
		// With no_effect set, none of them are chosen and se stays dummy.
		DisactivateVirtualObject();
		MainMenu.PLAYER_EFFECT	eff = MainMenu.PLAYER_EFFECT.MAX;
		SoundControl.SE_ID	se = SoundControl.SE_ID.dummy;
		if( !no_effect )
		{
			if( isButtStomp() )
			{
				eff	= MainMenu.PLAYER_EFFECT.buttstompLand;
				se	= !effectWaterMode ? SoundControl.SE_ID.HipDrop03 : SoundControl.SE_ID.Splash2;
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboButtstomp );
			}
			else if( isDashJump() && CheckPadButton( padStatus, PAD_BUTTON.ATTACK ) )
			{
				eff	= isNormalBodyDirection() ? MainMenu.PLAYER_EFFECT.dashJumpLand : MainMenu.PLAYER_EFFECT.dashJumpLandL;
				se	= GetLandSE_M();
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboLandingHigh );
			}
			else if( JUMP_HEIGHT_MIDDLE < jumpTopPositionY - transform.position.y )
			{
				eff	= MainMenu.PLAYER_EFFECT.landMiddle;
				se	= GetLandSE_M();
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboLandingHigh );
			}
			else
			{
				eff	= MainMenu.PLAYER_EFFECT.landSmall;
				se	= GetLandSE_S();
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboLandingLow );
			}
		}
		SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.DASH_JUMP | PLAYER_STATUS_FLAG.STRUGGLED );
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
		// Unless leaving pinball, the long-jump and butt-stomp loops replace the requested table
		// with their own end tables.
		if( !CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.EXIT_PINBALL ) )
		{
			if( currentCommand.Table == ( CharacterBase.Command.TABLE )PLAYER_TABLE.LONG_JUMP_DOWN_LOOP )
			{
				next_tbl = ( CharacterBase.Command.TABLE )PLAYER_TABLE.LONG_JUMP_END;
			}
			else if( currentCommand.Table == CharacterBase.Command.TABLE.JUMP_ATTACK_LOOP )
			{
				next_tbl = CharacterBase.Command.TABLE.JUMP_ATTACK_END;
			}
		}
		SoundControl.PlaySE( se, this, float.MaxValue );
		if( eff != MainMenu.PLAYER_EFFECT.MAX )
		{
			CreateEffect( eff, transform.position, GetGroundNormalRotation() );
		}
		// The cannon flag is read before InterruptCommand runs, so the snap below uses the state
		// from the flight.
		bool	result = CheckStatusFlag( CharacterBase.STATUS_FLAG.CANNON );
		InterruptCommand( false, isDashJump() && CheckPadButton( padStatus, PAD_BUTTON.ATTACK ) );
		// Presses made during the jump are forgotten, so they do not fire a new action on landing.
		padBuffer.ClearPadBuffer(
			PAD_BUTTON.SHOOT
			| PAD_BUTTON.L_DOWN_FORBID
			| PAD_BUTTON.L_UP_FORBID
			| PAD_BUTTON.ATTACK
			| PAD_BUTTON.A_1
			| PAD_BUTTON.A_2 );
		SetAnimeByTable( next_tbl );
		PrintCollision( "set jump end anime:" + next_tbl + ":" + animeState.name );
		requestCommand.Clear();
		
		// 大砲だった場合、大砲の位置に持ってくる
		if( result )
		{
			GameObject target = playerCannonBase.TargetPosObject;
			if( target ){ transform.position = target.transform.position; }
			
			SetAnimeFlagOff( AnimeBase.ANIME_FLAG.CHANGEABLE );
		}
		
		SetHostageAnimeAll( "jumpland" );
		// Leaves the jump order in its end step, which ActionJump finishes through
		// ActionStepJumpEnd.
		actionStep = ACTION_STEP.JUMP_END;
	}
	#endregion
	#region ハンモック
	/// <summary>
	/// Marks every riding hostage saved, stops the current action and plays the clear animation
	/// with no order running.
	/// </summary>
	public	void	HostageIsSaved()
	{
		for( int i = 0; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst != null )
			{
				hst.SetOrder( Hostage.ORDER.SAVED );
			}
		}
		InterruptCommand( true, false );
		currentCommand.order = CharacterBase.Command.ORDER.DUMMY;
		SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.STAGE_CLEAR );
	}
	
	#region ハンモック
	/// <summary>
	/// Counts joints from slot 0 that hold a child and stops at the first empty one. Example: slots
	/// 0 and 1 filled, 2 empty, 3 filled gives 2.
	/// </summary>
	public	int		GetHostageRideCount()
	{
		int	result = 0;
		for( int i = 0; i < 10; i++ )
		{
			Transform	jnt = hostageJoint[ i ];
			if( 0 < jnt.childCount )
			{
				++result;
			}
			else
			{
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// 捕虜の位置の入れ替え
	/// </summary>
	/// <param name="norm">正方向（手前に表示）に表示するかどうか</param>
	public	void	SwapHostagePosition( bool norm )
	{
		int		l	= 5;
		float[]	hostageZOffset = new float[]{ 0.02f, 0.01f, 0.03f, 0.0f, 0.04f };	// 一定の間隔だと見ていて気持ち悪いため、少し間隔を調整
		int		i;
		for( i = 0; i < l; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst != null )
			{
				Transform	t = hst.transform;
				// A front hostage with no partner in slot i + 5 always stays in front.
				t.localPosition = new Vector3( t.localPosition.x, t.localPosition.y, ( norm || hostages[ i + l ] == null ? -0.1f + hostageZOffset[ i ] : 0.1f ) - t.parent.localPosition.z );
			}
		}
		for( ; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst != null )
			{
				Transform	t = hst.transform;
				t.localPosition = new Vector3( t.localPosition.x, t.localPosition.y, ( norm ? 0.1f : -0.1f + hostageZOffset[ i - l ] ) - t.parent.localPosition.z );
			}
		}
	}
	/// <summary>
	/// Refused during the PICKUP_HOSTAGE order, for null, or when all ten slots are full. Otherwise
	/// the hostage is seated in the lowest empty slot.
	/// </summary>
	public	bool	HostageGetOn( Hostage hst, bool restart = false )
	{
		bool	result = false;
		if( hst != null )
		{
			if( currentCommand.order != ( CharacterBase.Command.ORDER )PLAYER_ORDER.PICKUP_HOSTAGE )
			{
				for( int i = 0; i < 10; i++ )
				{
					if( hostages[ i ] == null )
					{
						hst.GetOnTrumbo( this, i, restart );
						result = true;
						break;
					}
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Only hostages flagged idling take the animation. next_str is queued after it and may be
	/// null.
	/// </summary>
	public	void	SetHostageAnimeAll( string str, string next_str = null )
	{
		int i;
		for( i = 0; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst != null && hst.idling )
			{
				hst.SetHostageAnime( str );
				hst.SetHostageAnimeNext( next_str );
			}
		}
	}
	/// <summary>
	/// Only attached hostages whose order differs receive the new order.
	/// </summary>
	public	void	SetHostageOrderAll( Hostage.ORDER odr )
	{
		int i;
		for( i = 0; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst != null && hst.isAttached() && hst.GetOrder() != odr )
			{
				hst.SetOrder( odr );
			}
		}
	}
	/// <summary>
	/// Resets each hostage's local position, rotation and scale after pinball rolling.
	/// </summary>
	private	void	SetHostageOffsetAll()
	{
		int	i;
		for( i = 0; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst )
			{
				hst.transform.localPosition = Vector3.zero;
				hst.transform.localRotation = Quaternion.identity;
				hst.transform.localScale = Vector3.one;
			}
		}
	}
	private	void	SetHostageOrderRollEnd()
	{
		int i;
		for( i = 0; i < 10; i++ )
		{
			Hostage	hst = hostages[ i ];
			if( hst )
			{
				hst.RollEnd();
			}
		}
	}
	/// <summary>
	/// Squatting hostages use the duck animation, the rest idle.
	/// </summary>
	private	void	SetHostageAnimeAllIdle()
	{
		SetHostageAnimeAll( !isSquating() ? "idle" : "duck" );
	}
	#endregion

	#region 攻撃エフェクト
	/// <summary>
	/// Destroys the barrier and stops the player's looping sound. Without a barrier it does
	/// nothing.
	/// </summary>
	void	WaterBarrierEnd()
	{
		if( waterBarrierObject )
		{
			UnityEngine.Object.Destroy( waterBarrierObject.gameObject );
			waterBarrierObject = null;
			SoundControl.StopSE_Loop( this, 0.5f );
		}
	}
	/// <summary>
	/// Uses the SEWER effect variant in water mode and the NORMAL one otherwise.
	/// </summary>
	public	GameObject	CreateEffect( MainMenu.PLAYER_EFFECT eff, Vector3 pos, Quaternion qt = default( Quaternion ) )
	{
		return MainMenu.CreateInstance( eff, pos, qt, effectWaterMode ? MainMenu.PLAYER_EFFECT_TYPE.SEWER : MainMenu.PLAYER_EFFECT_TYPE.NORMAL );
	}
	public	GameObject	CreateEffect( MainMenu.PLAYER_EFFECT eff, MainMenu.PLAYER_EFFECT effL, Vector3 pos, Quaternion qt = default( Quaternion ) )
	{
		return CreateEffect( isNormalBodyDirection() ? eff : effL, pos, qt );
	}
	/// <summary>
	/// Replaces the body effect and parents it to the player. When a separate left variant exists
	/// and the body faces the opposite way, it is rotated 180 degrees about Y; with one shared
	/// effect no rotation is applied.
	/// </summary>
	public	void	CreateBodyEffect( MainMenu.PLAYER_EFFECT eff, MainMenu.PLAYER_EFFECT effL )
	{
		DestroyBodyEffect();
		bodyEffect = CreateEffect( eff == effL || isNormalBodyDirection() ? eff : effL, transform.position );
		if( bodyEffect != null )
		{
			bodyEffect.transform.parent = transform;
			bodyEffect.transform.localRotation = ( ( eff != effL && !isNormalBodyDirection() ) ? new Quaternion( 0.0f, 1.0f, 0.0f, 0.0f ) : Quaternion.identity );
		}
	}
	/// <summary>
	/// Stops the particle child and forgets the reference. The object itself is not destroyed here.
	/// </summary>
	void	StopBarricadeEffect()
	{
		if( barricadeEffect != null )
		{
			( barricadeEffect.transform.GetChild( 0 ).particleSystem ).Stop();
			barricadeEffect = null;
		}
	}
	/// <summary>
	/// Stops the particles and adds ParticlePlay, but keeps bodyEffect set. DestroyBodyEffect
	/// removes it at once instead.
	/// </summary>
	void	StopBodyEffect()
	{
		if( bodyEffect != null )
		{
			( bodyEffect.transform.GetChild( 0 ).particleSystem ).Stop();
			bodyEffect.AddComponent< ParticlePlay >();
		}
		StopBarricadeEffect();
	}
	public	void	DestroyBodyEffect()
	{
		if( bodyEffect != null )
		{
			UnityEngine.Object.Destroy( bodyEffect );
			bodyEffect = null;
		}
		StopBarricadeEffect();
	}
	/// <summary>
	/// Each call with SHOOT held and water left spends one unit and keeps the barrier alive.
	/// Otherwise the barrier ends and true tells the caller to put the dash effect back. Example:
	/// at one call per frame, 300 water lasts 300 frames.
	/// </summary>
	private	bool	CheckWaterBarrier()
	{
		bool	result = false;
		if( waterBarrierObject != null )
		{
			if( 0 < waterAmount && CheckPadButton( padStatus, PAD_BUTTON.SHOOT ) )
			{
				--waterAmount;
				waterBarrierObject.SetNotDisappear();
			}
			else
			{
				WaterBarrierEnd();
				result = true;
			}
		}
		return result;
	}
	/// <summary>
	/// Does nothing without water. The barrier replaces the body effect, uses the prefab for the
	/// facing, is parented to the player and attacks on the player attack layer.
	/// </summary>
	private	void	CreateWaterBarriorEffect()
	{
		if( 0 < waterAmount )
		{
			DestroyBodyEffect();
			S_BulletBase barrier = S_BulletBase.CreateBullet( isNormalBodyDirection() ? MainMenu.PREFAB.playerBarrierR : MainMenu.PREFAB.playerBarrierL, transform.position, this );
			barrier.transform.parent = transform;
			waterBarrierObject = barrier;
			MainMenu.SetLayer( barrier.gameObject, ( int )LAYER.PLAYER_ATTACK );				
			SoundControl.PlaySE_Loop( SoundControl.SE_ID.Water_Shoot_Lp, this );
		}
	}
	public	void	CreateBarricadeEffect()
	{
		GameObject	obj = MainMenu.CreateInstance( MainMenu.PREFAB.crashBarricade, transform.position );
		obj.transform.parent = transform;
		obj.transform.localRotation = Quaternion.identity;
		barricadeEffect = obj;
	}
	#endregion

	/// <summary>
	/// Moves the dash or slide one frame. A positive UpdateRun result, outside init, plays the wall
	/// stop, enters the stop-wait step and returns false. Otherwise it returns true when a slide
	/// has looped enough or ATTACK is released on the ground.
	/// </summary>
	private	bool	AttackExUpdate( bool init = false )
	{
		bool	result = 0 < ( int )UpdateRun( DASH_DISTANCE );
		if( CheckWaterBarrier() )
		{
			CreateBodyEffect( MainMenu.PLAYER_EFFECT.dash, MainMenu.PLAYER_EFFECT.dashL );
		}

		// Every sixth of a second on the ground: dust, slide dust when squatting, plus the dash
		// sound, which is not played for slides.
		if( GameControl.CheckWaitTime( ref waitTimer ) )
		{
			if( !isInTheAir() )
			{
				CreateEffect(	isSquating() ? isNormalBodyDirection() ? MainMenu.PLAYER_EFFECT.dustSlideR : MainMenu.PLAYER_EFFECT.dustSlideL
											 : isNormalBodyDirection() ? MainMenu.PLAYER_EFFECT.dustDash : MainMenu.PLAYER_EFFECT.dustDashL, transform.position, GetGroundNormalRotation() );
				if( !isSlide() )
				{
					SoundControl.PlaySE( !effectWaterMode ? SoundControl.SE_ID.Dash_Loop : SoundControl.SE_ID.Splash2, this, float.MaxValue );
				}
			}
			waitTimer = 1.0f / 6.0f;
		}
		if( !result )
		{
			if( isAnimeEnd() && currentCommand.Table != ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK )
			{
		   		++dashCount;
				SetAnimeByTable( currentCommand.Table );
				if( isSlide() && SLIDE_REPEAT_COUNT <= dashCount )
				{
					result = true;
				}
			}
			// Releasing ATTACK during an air dash turns it into a fall at ±25 following the
			// facing. On the ground the caller starts a skid.
			if( isDashOrDashJump() && !CheckPadButton( padStatus, PAD_BUTTON.ATTACK ) && currentCommand.Table != ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK )
			{
				if( CheckStatusFlag( CharacterBase.STATUS_FLAG.AIR ) )
				{
					SetStatusFlagOff( CharacterBase.STATUS_FLAG.KNOCKBACK | CharacterBase.STATUS_FLAG.AFTER_UPPERCUT );
					SetFallCommand( isNormalBodyDirection() ? 25.0f : -25.0f );
				}
				else
				{
					result = true;
				}
			}
		}
		else if( !init )
		{
			// waitTimer is pushed out to float.MaxValue so the dust timer stops firing.
			waitTimer = float.MaxValue;
			AttackEnd();
			AttackExEnd();
			SetStatusFlagOff( CharacterBase.STATUS_FLAG.DASH | CharacterBase.STATUS_FLAG.LEVER_LOCK | CharacterBase.STATUS_FLAG.SQUAT );
			SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.ATTACK_EX_STOP );
			GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboDashStop );
			StopBodyEffect();
			stopDash = true;
			SoundControl.PlaySE( SoundControl.SE_ID.Wallhit_S, this, float.MaxValue );
			CreateEffect( MainMenu.PLAYER_EFFECT.wallStopR, MainMenu.PLAYER_EFFECT.wallStopL, hitChecker.point, GetGroundNormalRotation() );
			// In ActionAttackEx this step waits for the stop animation to end.
			actionStep = ACTION_STEP.JUMP_CANNON_INIT;
			result = false;
		}
		return result;
	}
	/// <summary>
	/// スキッドエフェクトの作成
	/// </summary>
	private void	SetSkidEffect()
	{
		CreateEffect( MainMenu.PLAYER_EFFECT.dustDashStop, MainMenu.PLAYER_EFFECT.dustDashStopL, transform.position, GetGroundNormalRotation() );
	}
	/// <summary>
	/// Starts the skid step, JUMP_UPPER_INIT in ActionAttackEx. A dash skid lasts SKID_WAIT_TIME ×
	/// (dashCount + 1), capped at SKID_MAX_TIME; a slide skid always lasts SLIDE_SKID_MAX_TIME. The
	/// headbutt window also restarts here.
	/// </summary>
	private	void	SetSkid()
	{
		AttackEnd();
		if( !isSlide() )
		{
			actionTime = ( SKID_WAIT_TIME * ( dashCount + 1 ) );
			if( SKID_MAX_TIME < actionTime ){ actionTime = SKID_MAX_TIME; }
		}
		else
		{
			actionTime = SLIDE_SKID_MAX_TIME;
		}

		waitTimer = 1.0f / 6.0f;
		headButtTimer = 0.0f;
		actionStep = ACTION_STEP.JUMP_UPPER_INIT;
		
		StopBodyEffect();
		SetSkidEffect();
	}
	/// <summary>
	/// Clears all dash state: count, dash, steady and knockback flags, body effect, barrier and the
	/// EX collider. Hostages return to idle if on the ground.
	/// </summary>
	public	void	AttackExEnd()
	{
		dashCount = 0;
		SetStatusFlagOff( CharacterBase.STATUS_FLAG.DASH | CharacterBase.STATUS_FLAG.STEADY | CharacterBase.STATUS_FLAG.KNOCKBACK );

		DestroyBodyEffect();
		WaterBarrierEnd();
		StopBodyEffect();
		
		if( !isInTheAir() )
		{
			SetHostageAnimeAllIdle();
		}

		attackCollider[ ( int )ATTACK_COLLIDER.EX ].SetActive( false );
		PrintCollision( "attack ex end" );
	}
	/// <summary>
	/// UP pressed with the lever up while not squating cancels the dash into an uppercut. Otherwise
	/// a SHOOT press without a barrier starts one.
	/// </summary>
	private	bool	CheckDashUppercut()
	{
		bool result = false;
		if( CheckPadButton( padTrigger, PAD_BUTTON.UP ) && CheckLeverForUppercut() && !isSquating() && CheckCommandUppercut() )
		{
			AttackEnd();
			AttackExEnd();
			result = true;
		}
		else if( !waterBarrierObject && CheckPadButton( padTrigger, PAD_BUTTON.SHOOT ) )
		{
			CreateWaterBarriorEffect();
		}
		return result;
	}
	/// <summary>
	/// The lever held down turns a dash into a slide at once.
	/// </summary>
	private	bool	CheckDashSlide()
	{
		if( lever4Direction == DIR4.DOWN )
		{
			AttackEnd();
			AttackExEnd();
			SetForceCommandTable( CharacterBase.Command.ORDER.ATTACK_SQUAT, CharacterBase.Command.TABLE.ATTACK_SQUAT, CharacterBase.Command.FLAG.DUMMY, false );
			SetNextTable();
			return true;
		}
		return false;
	}
	/// <summary>
	/// Accepts ATTACK only after dashing more than DASH_TO_HEADBUTT_TIME and within
	/// HEADBUTT_ACCEPTABLE_TIME of the skid start. Example: dashTimer 0.8 with a press 0.3 s into
	/// the skid gives a headbutt.
	/// </summary>
	private	bool	CheckDashExAttack()
	{
		if( CheckPadButton( padTrigger, PAD_BUTTON.ATTACK ) && DASH_TO_HEADBUTT_TIME < dashTimer && headButtTimer <= HEADBUTT_ACCEPTABLE_TIME )
		{
			actionStep = ACTION_STEP.JUMP_HEADBUTT_INIT;
			SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
			return true;
		}
		headButtTimer += Time.deltaTime;
		return false;
	}

	/// <summary>
	/// スキッド時の移動速度
	/// </summary>
	private	float	GetSkidVelocity()
	{
		// Skid speed falls from about 8 to 0 as actionTime runs down, computed as 8 × remaining
		// time / uncapped duration. Example: dashCount 1, so a duration of 0.2 with 0.1 left gives
		// 4.
		return 8.0f * actionTime / ( SKID_WAIT_TIME * ( dashCount + 1 ) );
	}
	/// <summary>
	/// スキッド効果音の再生
	/// </summary>
	private	void	PlaySkidSE(){ SoundControl.PlaySE( actionTime < 0.2f ? SoundControl.SE_ID.Dash_End2 : SoundControl.SE_ID.Dash_End, this, float.MaxValue ); }

	/// <summary>
	/// 射撃特殊動作ということを判別
	/// </summary>
	/// <returns>シューティングではない</returns>
	private	bool	CanShoot(){ return ( trunk.CurrentTrunkOrder != TrunkControl.TRUNK_ORDER.PICKUP_BALL && !CheckStatusFlag( CharacterBase.STATUS_FLAG.SQUAT ) ); }

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ダッシュアタックの制御
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionAttackEx()
	{
		// Dash state machine: INIT starts the dash, END runs it, JUMP_UPPER_INIT skids,
		// JUMP_UPPER_WAIT handles the turn skid and JUMP_CANNON_INIT waits for the stop animation.
		switch( actionStep )
		{
			case ACTION_STEP.INIT:	// アクションステップが設定されてない時
	 			if( !CheckDashUppercut() && !CheckDashSlide() )
				{
					// Holding the lever back when the dash starts turns the body first, so the
					// dash goes the way the lever points.
					if( CheckLeverBackSide() )
					{
						SetBodyDirection( bodyDirection == BODY_DIR.NORMAL ? BODY_DIR.OPPOSITE : BODY_DIR.NORMAL );
					}
					
					ClearPadBuffer();
					SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.DASH, CharacterBase.STATUS_FLAG.SQUAT );
					AttackInit();
					AttackStart();
					AttackExUpdate( true );
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboDash );
					bool	res = false;
					// Holding SHOOT at dash start with water left stops the shot and uses the
					// barrier instead of the dash effect.
					if( CheckPadButton( padStatus, PAD_BUTTON.SHOOT ) )
					{
						if( isShooting() || CanShoot() )
						{
							if( 0 < waterAmount )
							{
								trunk.StopShooting();
								if( waterBarrierObject == null )
								{
									CreateWaterBarriorEffect();
								}
								res = true;
							}
						}
					}
					if( !res ){ CreateBodyEffect( MainMenu.PLAYER_EFFECT.dash, MainMenu.PLAYER_EFFECT.dashL ); }
					SetHostageAnimeAll( "run01" );
					ActionStep = ACTION_STEP.END;
					SoundControl.PlaySE( SoundControl.SE_ID.Dash_Start, this, float.MaxValue );
					SoundControl.PlaySE( SoundControl.SE_ID.Dash_Start02_0, this, 3 );
					waitTimer = 1.0f / 6.0f;
					dashTimer = 0.0f;
					dashCount = 0;
				}
				break;
			case ACTION_STEP.END:
				if( CheckDashUppercut() || CheckDashSlide() ){ break; }
				// Lever back during a dash starts a turn skid. When it ends, the body turns and a
				// fresh dash is forced.
				if( lever4Direction == DIR4.BACK )
				{
					AttackExEnd();
					AttackEnd();
					SetAnimeByTable( CharacterBase.Command.TABLE.TURN_START );
					KeepAnimeLastFrame();
					PlaySkidSE();
					SetSkidEffect();
					CreateBodyEffect( MainMenu.PLAYER_EFFECT.dashTurnR, MainMenu.PLAYER_EFFECT.dashTurnL );
					actionTime = DASH_TURN_TIME;
					actionStep = ACTION_STEP.JUMP_UPPER_WAIT;
				}
				else
				{
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboDash );
					dashTimer += Time.deltaTime;
					if( 2.0f < dashTimer ){ SetHostageAnimeAll( "run03" ); }
					else if( 1.0f < dashTimer ){ SetHostageAnimeAll( "run02" ); }
					if( AttackExUpdate() )
					{
		   				// The loop table skids. The end table goes straight to the stop-wait step
		   				// with no skid time.
		   				if( currentCommand.Table != CharacterBase.Command.TABLE.ATTACK_EX_END )
						{
							SetAnimeByTable( CharacterBase.Command.TABLE.ATTACK_EX_LOOP );
							SetAnimeLoopOn();
							SetSkid();
							PlaySkidSE();
						}
						else
						{
							actionTime = 0.0f;
							actionStep = ACTION_STEP.JUMP_CANNON_INIT;
						}
					}
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboSkid );
				UpdateRun( GetSkidVelocity() );
				CheckWaterBarrier();
				if( CheckDashExAttack() ){ break; }
				if( GameControl.CheckWaitTime( ref actionTime ) )
				{
					AttackExEnd();
					SetAnimeByTable( CharacterBase.Command.TABLE.ATTACK_EX_END );
					actionTime = 0.0f;
					actionStep = ACTION_STEP.JUMP_CANNON_INIT;
				}
				break;
			case ACTION_STEP.JUMP_UPPER_WAIT:
				// Example: with 0.15 s of the 0.3 s turn left, the run speed is 4.
				UpdateRun( 8.0f * actionTime / DASH_TURN_TIME );
				if( GameControl.CheckWaitTime( ref actionTime ) )
				{
					SetBodyTurn();
					SetForceCommandTable( CharacterBase.Command.ORDER.ATTACK_EX, CharacterBase.Command.TABLE.ATTACK_EX_LOOP, CharacterBase.Command.FLAG.DUMMY, false );
				}
				break;
			case ACTION_STEP.JUMP_CANNON_INIT:
				if( CheckDashExAttack() ){ break; }
				// Time is counted up during the stop animation, which CheckDashExAttack can still
				// cancel into a headbutt.
				actionTime += Time.deltaTime;		// 棒立ちのアニメを追加したから
				if( isAnimeEnd() )
				{
					AttackExEnd();
					AttackEnd();
					ClearPadBuffer();
				}
				break;
		}
	}
	/// <summary>
	/// スライドエフェクトチェック
	/// </summary>
	private	void	CheckSlideEffect()
	{
		if( waterBarrierObject == null && bodyEffect == null )
		{
			CreateBodyEffect( MainMenu.PLAYER_EFFECT.slideAttackR, MainMenu.PLAYER_EFFECT.slideAttackL );
		}
	}
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	スライディングの制御
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionAttackSlide()
	{
		// Slide state machine: INIT sets the slide, squat, attack and effects; WAIT runs until an
		// uppercut or stop; JUMP_UPPER_INIT skids with the same speed formula as GetSkidVelocity,
		// then ends in a squat or idle.
		switch( actionStep )
		{
			case ACTION_STEP.INIT:	// アクションステップが設定されてない時
				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.SLIDE, CharacterBase.STATUS_FLAG.DASH );
				SetSquatOn();
				AttackStart();
				CheckSlideEffect();
				SoundControl.PlaySE( SoundControl.SE_ID.Sliding, this, float.MaxValue );
				SoundControl.PlaySE( SoundControl.SE_ID.Sliding02, this, float.MaxValue );
				SetHostageAnimeAll( "slide" );
				dashCount = 0;
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				CheckSlideEffect();
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboSlide );
				if( CheckDashUppercut() || AttackExUpdate() )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.SQUAT_SKID );
					SetAnimeLoopOn();
					SetSkid();
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboSlide );
				UpdateRun( 8.0f * actionTime / ( SKID_WAIT_TIME * ( dashCount + 1 ) ) );
				CheckWaterBarrier();
				if( GameControl.CheckWaitTime( ref actionTime ) )
				{
					AttackExEnd();
					AttackEnd();
					// The exit depends on the lever direction and on CheckObstacleUpper: squat end
					// when both tests pass, idle otherwise.
					if( ( ( byte )lever8Direction < ( byte )DIR8.UP || lever8Direction == DIR8.NOT_AVAILABLE ) && !CheckObstacleUpper() )
					{
						SetForceCommandTable( CharacterBase.Command.ORDER.SQUAT, CharacterBase.Command.TABLE.SQUAT_END, CharacterBase.Command.FLAG.DUMMY, false );
					}
					else
					{
						SetIdle();				
					}
				}
				break;
		}
	}
	
	/// <summary>
	/// Turns the pass-through floor's collider back into a trigger and forgets the floor.
	/// </summary>
	public	void	ClearThroughFloor()
	{
		if( throughFloor != null )
		{
			if( throughFloor.collider != null )
			{
				throughFloor.collider.isTrigger = true;
			}
			throughFloor = null;
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプ開始の設定
	 *	@param	vx	横方向の設定値
	 *	@param	vy	縦方向の設定値
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	SetPlayerJumpBegin( MainMenu.PLAYER_EFFECT eff = MainMenu.PLAYER_EFFECT.MAX, float vx = 0.0f, float vy = 0.0f, SoundControl.SE_ID se = SoundControl.SE_ID.Jump )
	{
		DisactivateVirtualObject();
		ClearPadBuffer();
		CreateRigidbody();
		bool	air = CheckStatusFlag( CharacterBase.STATUS_FLAG.AIR );
		if( !air )
		{
			if( vy != 0.0f )
			{
				if( isOppositeBodyDirection() ){ vx = -vx; }
				if( rigidbody.velocity.y < 0.0f ){ rigidbody.velocity = new Vector3( rigidbody.velocity.x, rigidbody.velocity.y * 0.5f ); }
				rigidbody.velocity += new Vector3( vx, vy - Physics.gravity.y * Time.deltaTime );
			}
			if( eff != MainMenu.PLAYER_EFFECT.MAX ){ CreateEffect( eff, transform.position, GetGroundNormalRotation() ); }
			GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboJump );
			SetHostageAnimeAll( "jumpupstart", "jumpup" );
		}
		SoundControl.PlaySE( se, this, float.MaxValue );
		// The extra voice sound plays only for the plain jump sound.
		if( se == SoundControl.SE_ID.Jump )
		{
			SoundControl.PlaySE( SoundControl.SE_ID.Jump02_0, this, 3 );
		}

		SetNextTable();
		SetJumpBegin();
		
		// スルーフロアのコンポーネントを外す
		ClearThroughFloor();

		// A jump from a dash sets DASH_JUMP. Every jump clears STRUGGLED, so a new hover becomes
		// possible.
		if( !isDashOrDashJump() )
		{
			SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.DASH_JUMP | PLAYER_STATUS_FLAG.STRUGGLED );
		}
		else
		{
			SetPlayerStatusFlagOnAndOff( PLAYER_STATUS_FLAG.DASH_JUMP, PLAYER_STATUS_FLAG.STRUGGLED );
		}
		
		actionStep = ACTION_STEP.JUMP_AIR_UP_START;

		//ジャンプ開始時のめりこみ回避として、障害物のレイヤーを一時的に変更して押し出す
		obstackleMask = ( 1 << ( int )LAYER.TERRAIN ) | ( 1 << ( int )LAYER.KARIUDO ) | ( 1 << ( int )LAYER.NONHIT_ENEMY_ATTACK );
		PushoutByWall();
		obstackleMask = ( 1 << ( int )LAYER.TERRAIN ) | ( 1 << ( int )LAYER.KARIUDO );
	}
	
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプ下降複合処理
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	PlayerActionJumpDescending()
	{
		// After a swing release with upward speed over 5, the hang spot stays disabled until the
		// body starts falling, so it cannot be grabbed again while rising through it.
		ActionJumpDescending();
		if( CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.CHECK_CLEAR_HANGSPOT ) )
		{
			if( rigidbody.velocity.y < 0.0f )
			{
				ClearHangSpot();
				SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.CHECK_CLEAR_HANGSPOT );
			}
 		}
	}

	private	void	SetTriggerObject( float vx, float vy, float vz = 0.0f, bool not_change_vx = true )
	{
		// not_change_vx true uses vx as given; false mirrors it for the opposite facing. Rigidbody
		// and virtual velocity start from the same value.
		rigidbody.velocity = virtualVelocity = new Vector3( not_change_vx || isNormalBodyDirection() ? vx : -vx, vy, vz );
		SetVirtualObject();
		ResetVirtualObjectPosition();
		PrintCollision( "SetTriggerVelocity:" + virtualVelocity );
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	大砲からの発射
	 *	@param	not_freeze	位置を固定しないか
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	public	void			ShotByCannon( bool not_freeze )
	{
		// Launches from the cannon as an air roll. not_freeze keeps the position constraints for
		// this one launch.
		actionStep = ACTION_STEP.JUMP_CANNON_INIT;
		SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, ( CharacterBase.Command.TABLE )PLAYER_TABLE.ROLL_AIR, CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP, false );
		if( not_freeze ){ SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.NOT_FREEZE_POSITION ); }
	}
	
	private	void	SetDashOff()
	{
		AttackExEnd();
		AttackEnd();
		SetStatusFlagOff( CharacterBase.STATUS_FLAG.DASH );
		// Switches the attack type to SQUASH, so the falling body attacks as in a normal descent.
		attackType = ATTACK_TYPE.SQUASH;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプ下降の初期化処理
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	JumpDownStart()
	{
		// A dash jump keeps its own pose instead of switching to the falling animation.
		if( !CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.DASH_JUMP ) )
		{
			SetAnimeByTable( CharacterBase.Command.TABLE.JUMP_DOWN_START );
			SetNextTable();
		}
		SetStatusFlagOff( CharacterBase.STATUS_FLAG.ZERO_GRAVITY );
		actionStep = ACTION_STEP.JUMP_AIR_DOWN_START;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプ中の最高点のチェックを行います。（ボタンを押しっぱなしの時のみ処理する）
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CheckJumpTop()
	{
		// Holding jump at the apex starts a hover with zero gravity. It is not allowed while
		// dashing or knocked back, or once STRUGGLED is set; STRUGGLED is set when a hover ends,
		// so each jump hovers at most once.
		bool	result = false;
		if( CheckPadButton( padStatus, PAD_BUTTON.R_DOWN ) && !CheckStatusFlag( CharacterBase.STATUS_FLAG.DASH | CharacterBase.STATUS_FLAG.KNOCKBACK ) && !CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.STRUGGLED ) )
		{
			// 縦速度を0にして先程のジャンプの高さを保持する
			SetVelocity( virtualVelocity.x, 0.0f, virtualVelocity.z );
			SetStatusFlagOn( CharacterBase.STATUS_FLAG.ZERO_GRAVITY );
			CreateBodyEffect( MainMenu.PLAYER_EFFECT.jumpTop, MainMenu.PLAYER_EFFECT.jumpTop );
			SetNextTable();
			waitTimer = ONE_FRAME_TIME;
			strugglePositionY = transform.position.y;
			actionStep = ACTION_STEP.JUMP_AIR_TOP_LOOP;
			result = true;
		}
		return result;
	}
	
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ジャンプ、空中時のコマンド処理
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionJump()
	{
		PrintCollision( "step:" + ( int )actionStep + ":" + currentCommand.Table + ":p:" + transform.position + ":vir:" + ( virtualObject ? virtualObject.transform.position : Vector3.zero ) + ":" + animeState.name + ":" + frame + "/" + frameMax + ( rigidbody ? ":" + rigidbody.velocity : string.Empty ) + ":vir:" + virtualVelocity );
		switch( actionStep )
		{
			case ACTION_STEP.INIT:	// アクションステップが設定されてない時
				// Plain jump: the running speed carries into the jump and any attack left over is
				// ended.
				SetPlayerJumpBegin( MainMenu.PLAYER_EFFECT.launchSmall, GetRunningVelocity(), jumpCoefficientYMin, SoundControl.SE_ID.Jump );
				AttackEnd();
				AttackExEnd();
				break;
			case ACTION_STEP.END:
				// Dash jump: STRUGGLED is set at once so it cannot hover, and the EX collider
				// attacks as a dash.
				SetPlayerJumpBegin( isNormalBodyDirection() ? MainMenu.PLAYER_EFFECT.launchLargeDiagonal : MainMenu.PLAYER_EFFECT.launchLargeDiagonalL, DASH_JUMP_VELOCITY_X, jumpCoefficientYMin, SoundControl.SE_ID.Jump );
				SetStatusFlagOn( CharacterBase.STATUS_FLAG.DASH );
				SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.STRUGGLED );
				AttackStart( ATTACK_COLLIDER.EX );
				attackType = ATTACK_TYPE.DASH;
				actionStep = ACTION_STEP.JUMP_AIR_UP_START;
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				// The top height is saved before SetPlayerJumpBegin. Out of a dive the speed is
				// the one that climbs back to that height, sqrt(2gh), capped at
				// UPPERCUT_VELOCITY_Y. Example: 5 units below with g 9.81 gives about 9.9.
				float	tempJumpTopY = jumpTopPositionY;
				SetPlayerJumpBegin( MainMenu.PLAYER_EFFECT.launchLargeVertical, 0.0f, UPPERCUT_VELOCITY_Y, SoundControl.SE_ID.Uppercut );
				SoundControl.PlaySE( SoundControl.SE_ID.Uppercut02, this, float.MaxValue );
				SetNextTable( CharacterBase.Command.TABLE.JUMP_DOWN_START );
				if( isDive() )
				{
					float	vy	= Mathf.Sqrt( ( tempJumpTopY - transform.position.y ) * -2.0f * Physics.gravity.y );
					SetTriggerObject( 0.0f, vy < UPPERCUT_VELOCITY_Y ? vy : UPPERCUT_VELOCITY_Y );
				}
				else
				{
					SetTriggerObject( rigidbody.velocity.x, rigidbody.velocity.y );
				}

				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.UPPERCUT, CharacterBase.STATUS_FLAG.ROLL );
				SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.DASH_JUMP );
				AttackExEnd();
				AttackStart();
				CreateBodyEffect( MainMenu.PLAYER_EFFECT.uppercut, MainMenu.PLAYER_EFFECT.uppercutL );
				{
					// The jump collider starts as a radius-2 sphere above the joint. It grows each
					// frame below.
					SphereCollider	spCol = attackCollider[ ( int )ATTACK_COLLIDER.JUMP ].collider as SphereCollider;
					spCol.radius = 2.0f;
					spCol.center = new Vector3( 0.0f, 2.0f );
					spCol.transform.localPosition = Vector3.zero;
					spCol.transform.rotation = Quaternion.identity;
				}
				actionStep = ACTION_STEP.JUMP_AIR_DOWN_START;
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				SetVelocity( requestVelocity );
				SetPlayerJumpBegin( MainMenu.PLAYER_EFFECT.launchSmall, 0.0f, 0.0f, SoundControl.SE_ID.Jump );
				SetStatusFlagOn( CharacterBase.STATUS_FLAG.KNOCKBACK );
				ResetComboCounter();
				break;
			// Headbutt: the EX collider is swapped for the default one, the body launches forward
			// and the jump control is locked.
			case ACTION_STEP.JUMP_HEADBUTT_INIT:
				attackCollider[ ( int )ATTACK_COLLIDER.EX ].SetActive( false );
				AttackStart( ATTACK_COLLIDER.DEFAULT );
				CreateBodyEffect( MainMenu.PLAYER_EFFECT.headbutt, MainMenu.PLAYER_EFFECT.headbuttL );
				SetPlayerJumpBegin( MainMenu.PLAYER_EFFECT.launchSmall, HEADBUTT_VELOCITY_X, jumpCoefficientYMin, SoundControl.SE_ID.HeadButt );
				ActivateVirtualObject( true );
				actionStep = ACTION_STEP.JUMP_HEADBUTT_WAIT;
				ForbitJumpControl();
				break;
			case ACTION_STEP.JUMP_HEADBUTT_WAIT:
				// When the headbutt animation ends or the body lands, the attack ends and the body
				// continues as a dashing fall.
				if( isAnimeEnd() || !isInTheAir() )
				{
					AttackExEnd();
					AttackEnd();
					
					ActivateVirtualObject( true );
					SetStatusFlagOn( CharacterBase.STATUS_FLAG.DASH );
					attackType = ATTACK_TYPE.SQUASH;
				}
				if( isAnimeEnd() )
				{
					SetAnimeByTable( CharacterBase.Command.TABLE.JUMP_DOWN_LOOP );
					SetAnimeLoopOn();
					jumpTime = 0.0f;
				}
				PlayerActionJumpDescending();
				break;

			// Cannon launch: the body is placed below the cannon by the collision offset. Unless
			// NOT_FREEZE_POSITION was set, only rotation stays frozen so the flight can move in Z
			// too; the flag is consumed here.
			case ACTION_STEP.JUMP_CANNON_INIT:		// 大砲
				UnsetFreezeCommand();
				SetJumpBegin();

				transform.position = playerCannonBase.transform.position - new Vector3( 0.0f, originalCollisionOffset.y );
				ForbitJumpControl();
				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.CANNON | CharacterBase.STATUS_FLAG.DASH, CharacterBase.STATUS_FLAG.REBOUND_FLAGS );
				ZeroVelocity = false;
				SetTriggerObject( rigidbody.velocity.x, rigidbody.velocity.y, rigidbody.velocity.z );
				if( CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.NOT_FREEZE_POSITION ) )
				{
					SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.NOT_FREEZE_POSITION );
				}
				else
				{
					rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
				}
				
				trunk.StopShooting();
				
				SoundControl.PlaySE( SoundControl.SE_ID.Cannon_Shoot, this, float.MaxValue );

				SetHostageOrderAll( Hostage.ORDER.ROLL );
				
				ActivateVirtualObject( true );
				actionStep = ACTION_STEP.JUMP_AIR_ATTACK;
				break;
			case ACTION_STEP.JUMP_AIR_UP_START:		// 上昇開始
				ActionStepJumpUpStart();
				break;
			case ACTION_STEP.JUMP_AIR_UP_LOOP:		// 上昇開始アニメ / 上昇ループアニメ
				// At the end of the rise, a roll or uppercut moves to the next step in ACTION_STEP
				// order. Other jumps try to hover and fall if that is refused.
				if( ActionStepJumpUpLoop() )
				{
					if( isRollOrUppercut() )
					{
						++actionStep;
					}
					else if( !CheckJumpTop() )
					{
						JumpDownStart();
						SetHostageAnimeAll( "jumpdownstart", "jumpdown" );
					}
				}
				break;
			case ACTION_STEP.JUMP_AIR_TOP_LOOP:
				// Hover: the height is locked to strugglePositionY, and the struggle sound repeats
				// every sixth of a second.
				if( !JumpControl( false ) ){ virtualVelocity = new Vector3( virtualVelocity.x * DASH_JUMP_DECELERATE_RATE, 0.0f, virtualVelocity.z ); }
				TranslateTo( transform.position.x, strugglePositionY, transform.position.z );
				if( GameControl.CheckWaitTime( ref waitTimer ) )
				{
					SoundControl.PlaySE( SoundControl.SE_ID.Struggle, this, float.MaxValue );
					SoundControl.PlaySE( SoundControl.SE_ID.Struggle02_0, this, 4 );
					waitTimer = 1.0f / 6.0f;
				}
				
				// The hover ends when its animation ends or jump is released. STRUGGLED then
				// blocks another hover in this jump.
				if( isAnimeEnd() || !CheckPadButton( padStatus, PAD_BUTTON.R_DOWN ) )
				{
					SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.STRUGGLED );
					JumpDownStart();

					SetHostageAnimeAll( "jumpdownstart", "jumpdown" );
				}
				break;
			case ACTION_STEP.JUMP_AIR_DOWN_START:	// 下降開始
				ActionStepJumpDownStart();
				if( CheckJumpTop() )
				{
					SetAnimeByTable( CharacterBase.Command.TABLE.JUMP_TOP_LOOP );
				}
				break;
			case ACTION_STEP.JUMP_AIR_DOWN_LOOP:	// 下降ループ
				PlayerActionJumpDescending();
				if( CheckJumpTop() )
				{
					SetAnimeByTable( CharacterBase.Command.TABLE.JUMP_TOP_LOOP );
				}
				break;
			// Dive start: an uppercut or butt stomp on this frame still wins. Otherwise a fast
			// diagonal spin toward the ground starts and hostages roll.
			case ACTION_STEP.JUMP_AIR_ATTACK_START:	// ローリング攻撃発生
				if( CheckLeverForUppercut() && CheckCommandUppercut() ){ break; }
				if( CheckCommandButtstomp() ){ break; }

				// ローリング追加時
				zeroVelocity = false;
				SoundControl.PlaySE( SoundControl.SE_ID.Rolling, this, float.MaxValue );
				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.DIVE, CharacterBase.STATUS_FLAG.ROLL | CharacterBase.STATUS_FLAG.UPPERCUT | CharacterBase.STATUS_FLAG.SQUAT | CharacterBase.STATUS_FLAG.KNOCKBACK | CharacterBase.STATUS_FLAG.STEADY | CharacterBase.STATUS_FLAG.AFTER_UPPERCUT );

				{ float	velX = virtualVelocity.x; SetTriggerObject( Mathf.Abs( velX ) < DIVE_SPIN_VELOCITY_X ? DIVE_SPIN_VELOCITY_X : velX, DIVE_SPIN_VELOCITY_Y, 0.0f, false ); }
				ResetRotation();
				AttackInit();
				PlayerActionJumpDescending();
				SetAnimeLoopOn();

				trunk.StopShooting();

				SetHostageOrderAll( Hostage.ORDER.ROLL );

				ActivateVirtualObject( false );
				actionStep = ACTION_STEP.JUMP_AIR_ATTACK;
				break;
			case ACTION_STEP.JUMP_AIR_ATTACK:	// ローリング攻撃
				if( CheckLeverForUppercut() && CheckCommandUppercut() ){ break; }
				if( CheckCommandButtstomp() ){ break; }
				ClearPadBuffer();
				PlayerActionJumpDescending();
				break;

			// Butt stomp setup: stops other attacks, shooting and the barrier. The fall itself
			// waits for the next step.
			case ACTION_STEP.JUMP_BUTTSTOMP_INIT:
				AttackInit();
				
				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.KEEP_BUTTSTOMP | CharacterBase.STATUS_FLAG.ATTACKING, CharacterBase.STATUS_FLAG.ROLL | CharacterBase.STATUS_FLAG.UPPERCUT | CharacterBase.STATUS_FLAG.KNOCKBACK );

				CreateBodyEffect( MainMenu.PLAYER_EFFECT.buttstomp, MainMenu.PLAYER_EFFECT.buttstomp );
				
				SoundControl.PlaySE( SoundControl.SE_ID.Hipdrop, this, float.MaxValue );
				SoundControl.PlaySE( SoundControl.SE_ID.Hipdrop02, this, float.MaxValue );
				SetNextTable();

				trunk.StopShooting();

				SetHostageAnimeAll( "buttstomp" );

				WaterBarrierEnd();

				actionStep = ACTION_STEP.JUMP_BUTTSTOMP_START;
				break;
			// The body hangs still until the start animation ends or the ground is reached, then
			// falls at BUTTSTOMP_VELOCITY_Y. The loop table is assumed to follow the start table.
			case ACTION_STEP.JUMP_BUTTSTOMP_START:
				SetVelocity( Vector3.zero );
				if( isAnimeEnd() || isOnGround() )
				{
					SetTriggerObject( 0.0f, BUTTSTOMP_VELOCITY_Y );
					actionStep = ACTION_STEP.JUMP_BUTTSTOMP_LOOP;
					SetAnimeByTable( ( CharacterBase.Command.TABLE )( byte )( currentCommand.Table + 1 ) );
					SetAnimeLoopOn();
				}
				break;
			// On a butt stomp landing the SPECIAL collider becomes a stun sphere at body-center
			// height. Any cannon used for this flight gets its collider back.
			case ACTION_STEP.JUMP_END:
				ActionStepJumpEnd();
				if( currentCommand.Table == CharacterBase.Command.TABLE.JUMP_ATTACK_END )
				{
					AttackStart( ATTACK_COLLIDER.SPECIAL );
					SphereCollider spCol = buttstompCollider.collider as SphereCollider;
					spCol.radius = BUTTSTOMP_STUN_RADIUS;
					spCol.transform.localPosition = spCol.center = new Vector3( 0.0f, collisionOffset.y );
					spCol.transform.localScale = Vector3.one;
					waitTimer = ONE_FRAME_TIME * ( changeableFrame - 2 );

					SetHostageAnimeAll( "buttstomp_end" );
					
					actionStep = ACTION_STEP.JUMP_BUTTSTOMP_END;
				}
				if( playerCannonBase != null )
				{
					if( playerCannonBase.transform.GetChild( 0 ).collider != null )
					{
						playerCannonBase.transform.GetChild( 0 ).collider.enabled = true;
					}
					playerCannonBase = null;
				}
				break;
			case ACTION_STEP.JUMP_BUTTSTOMP_END:
				if( isAnimeEnd() )
				{
					StopBodyEffect();
					AttackEnd();
					SetIdle();
				}
				break;
			case ACTION_STEP.JUMP_DAMAGE_DOWN_LOOP:
				SetInvulnerableTime( animeState.length );
				PlayerActionJumpDescending();
				break;
		}
		// zeroVelocity pins the body in place for this frame.
		if( zeroVelocity ){ SetVelocity( Vector3.zero ); }
		
		// The uppercut collider grows by 0.3 per frame up to 4, with its center following the
		// radius so the bottom stays at the joint. From 2 it reaches the cap after 7 frames. At
		// frame 25 the attack ends and AFTER_UPPERCUT is set.
		if( isUpperCut() )
		{
			SphereCollider	spCol = attackCollider[ ( int )ATTACK_COLLIDER.JUMP ].collider as SphereCollider;
			if( spCol.radius < 4.0f )
			{
				spCol.radius += 0.3f;
				if( 4.0f < spCol.radius ){ spCol.radius = 4.0f; }
				spCol.center = new Vector3( 0.0f, spCol.radius, 0.0f );
			}
			if( CheckJustFrameOrGreater( frame, 25 ) )
			{
				AttackEnd();
				SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.AFTER_UPPERCUT, CharacterBase.STATUS_FLAG.ATTACKING | CharacterBase.STATUS_FLAG.UPPERCUT );
			}
		}
		else if( isDashOrDashJump() && currentCommand.Table != ( CharacterBase.Command.TABLE )PLAYER_TABLE.DASH_EX_ATTACK )
		{
			if( CheckPadButton( padTrigger, PAD_BUTTON.SHOOT ) )
			{
				CreateWaterBarriorEffect();
			}
			if( CheckWaterBarrier() )
			{
				CreateBodyEffect( MainMenu.PLAYER_EFFECT.dash, MainMenu.PLAYER_EFFECT.dashL );
			}
			if( !CheckPadButton( padStatus, PAD_BUTTON.ATTACK ) )
			{
				SetDashOff();
			}
		}
		// Outside pinball the rigidbody takes the velocity computed for this frame, overriding the
		// physics result.
		if( pinballZone == null )
		{
			rigidbody.velocity = virtualVelocity;
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	振り向きの制御
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionTurn()
	{
		// Turn: waits for the turn animation, flips the body, plays stand-up and then sets the
		// order to IDLE directly.
		switch( actionStep )
		{
			case ACTION_STEP.INIT:			// 振り向きモーションの設定
				KeepAnimeLastFrame();
				ClearPadBuffer();
				SetNextTable();
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				if( isAnimeEnd() )
				{
					SetBodyTurn();
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				SetAnimeByTable( CharacterBase.Command.TABLE.STANDUP );
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				currentCommand.SetOrder( CharacterBase.Command.ORDER.IDLE );
				break;
		}
	}
	#endregion
	#region 死亡
	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	死亡ムーブ
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionDead()
	{
		// Death: if a death effect was created the body is hidden and frozen; otherwise it keeps
		// its previous velocity. After 0.15 s the game restarts and this component disables
		// itself.
		switch( actionStep )
		{
			case ACTION_STEP.INIT:
				{
					Vector3	tempVel = rigidbody.velocity;
					InterruptCommand( true, false );
					DestroyBodyEffect();
					SoundControl.PlaySE( SoundControl.SE_ID.dead, this );
					GameControl.GetInstance.GetComponent< GameCameraControl >().mode = GameCameraControl.Mode.STOP;
					if( damageEffect != null )
					{
						DestroyRigidbody();
						SetAnimeSpeed( 0.0f );
						materialPlay.SetVisibityOff();
						invulnerableTime = 0.0f;
						currentCollider.enabled = false;
					}
					else
					{
						SetVelocity( tempVel );
					}
					SoundManager.StopMusic();
					
					actionStep = ACTION_STEP.WAIT;

					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboDead );
					
					SoundControl.PlaySE( SoundControl.SE_ID.J_Dead );
					audioSourceLoop.Stop();
					actionTime = 0.15f;
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if( GameControl.CheckWaitTime( ref actionTime ) )
				{
					actionStep = ACTION_STEP.JUMP_UPPER_INIT;
					GameControl.GetInstance.DeadRestartGame();
					enabled = false;
				}
				break;
		}
	}
	#endregion
	#endregion
	#region ハンモック処理以外
	/// <summary>
	/// Safe to call without a GameControl instance.
	/// </summary>
	private	void	ResetComboCounter()
	{
		if( GameControl.GetInstance )
		{
			GameControl.GetInstance.ResetComboCounter();
		}
	}
	/// <summary>
	/// Each sound has a splash counterpart in water mode.
	/// </summary>
	public	SoundControl.SE_ID	GetLandSE_S(){ return !effectWaterMode ? SoundControl.SE_ID.Land_S : SoundControl.SE_ID.Splash1; }
	public	SoundControl.SE_ID	GetLandSE_M(){ return !effectWaterMode ? SoundControl.SE_ID.Land_M : SoundControl.SE_ID.Splash2; }
	public	SoundControl.SE_ID	GetBoundSE(){ return !effectWaterMode ? SoundControl.SE_ID.Bounce : SoundControl.SE_ID.Splash1; }
	/// <summary>
	/// Hostages may throw items only while idle with more than one second of no input.
	/// </summary>
	public	bool	canHostageThrowItem()
	{
		return( currentCommand.order == CharacterBase.Command.ORDER.IDLE && 1.0f < noInputTime );
	}
	/// <summary>
	/// Example: hpMax 50 means danger at hp 10 or less. The integer division rounds down.
	/// </summary>
	private	bool	isInDanger()
	{
		return( hp <= hpMax / 5 );
	}
	/// <summary>
	/// Idle update. On init it records the position. Then every sixth of a second on solid ground
	/// it checks for a slide down a slope. Afterwards it picks squat exit, tired, bored or no-input
	/// animations.
	/// </summary>
	private	void	ActionPlayerIdle()
	{
		if( actionStep == ACTION_STEP.INIT )
		{
			if( effectWaterMode && !isSquating() && idleEffect == null )
			{
				idleEffect = MainMenu.CreateInstance( MainMenu.PLAYER_EFFECT.idle, transform.position, Quaternion.identity, MainMenu.PLAYER_EFFECT_TYPE.SEWER );
			}
			oldSlopeSlipPositionX = transform.position.x;
			oldSlopeSlipPositionY = transform.position.y;
		}
		else if( waitTimer <= 0.0f && isOnGround() && terrainObject != null && ( ( 1 << terrainObject.layer ) & ( 1 << ( int )LAYER.TERRAIN | 1 << ( int )LAYER.KARIUDO | 1 << ( int )LAYER.BOX ) ) != 0 && terrainObject.GetComponent< BeltConveyor >() == null )
		{
			bool	result = false;
			float	v_x = transform.position.x - oldSlopeSlipPositionX;
			float	v_y = transform.position.y - oldSlopeSlipPositionY;
				
			// Squared distance over a sixth of a second. 0.0025 equals 0.05 units; the slope skid
			// starts only when that motion is toward the facing.
			float	vel = v_x * v_x + v_y * v_y;
			if( 0.0025f < vel )
			{
				if( isNormalBodyDirection() )
				{
					if( 0.0f < v_x ){ result = true; }
				}
				else
				{
					if( v_x < 0.0f ){ result = true; }
				}
			}
			if( result )
			{
				if( currentCommand.Table != CharacterBase.Command.TABLE.SLOPE_SKID )
				{
					// The skid animation starts only when the Z euler angle, which runs from 0 to
					// 360, is below 346.
					if( transform.localRotation.eulerAngles.z < 346.0f )
					{
		             	SetAnimeByTable( CharacterBase.Command.TABLE.SLOPE_SKID );
						SetAnimeLoopOn();
					}
				}
			}
			else if( currentCommand.Table == CharacterBase.Command.TABLE.SLOPE_SKID )
			{
				SetAnimeByTable( GetIdleTable() );
			}
			waitTimer = 1.0f / 6.0f;
			oldSlopeSlipPositionX = transform.position.x;
			oldSlopeSlipPositionY = transform.position.y;
		}
		else
		{
			waitTimer -= Time.deltaTime;
		}

		ActionIdle();
		if( isSquating() )
		{
			if( !isLever8DirectionDown() )
			{
				if( !CheckObstacleUpper() )
				{
					SetForceCommandTable( CharacterBase.Command.ORDER.SQUAT, CharacterBase.Command.TABLE.SQUAT_END, CharacterBase.Command.FLAG.DUMMY, false );
				}
			}
		}
		else if( isInDanger() )
		{
			if( isAnimeEnd() || currentCommand.Table != (CharacterBase.Command.TABLE)PLAYER_TABLE.TIRED )
			{
		       	SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.TIRED );
			}
		}
		else if( CheckAnimeFlag( AnimeBase.ANIME_FLAG.BORED ) )
		{
			if( isAnimeEnd() )
			{
				SetAnimeByTable( CharacterBase.Command.TABLE.STANDUP );
				ResetNoInputTime();
			}
		}
		else if( !CheckLeverStatus() && ( int )padStatus == 0 && !isSquating() )
		{
			noInputTime += Time.deltaTime;
			if( NO_INPUT_TIME < noInputTime )
			{
				fadeTimer = 2.0f / 15.0f;
		      	// Random.value lies between 0 and 1, so rounding picks BORED or BORED2 with about
		      	// equal chance.
		      	SetAnimeByTable( ( CharacterBase.Command.TABLE )( ( byte )PLAYER_TABLE.BORED + ( int )Mathf.Round( UnityEngine.Random.value ) ) );
				ResetNoInputTime();
			}
		}
	}
	
	/// <summary>
	/// Dispatches the shared orders to their action handlers. Player-only orders go through
	/// CharacteristicAction instead.
	/// </summary>
	protected	void	CommonAction( CharacterBase.Command.ORDER com )
	{
		switch( com )
		{
		case CharacterBase.Command.ORDER.IDLE:
			ActionPlayerIdle();
			break;
		case CharacterBase.Command.ORDER.RUN:
			if( !effectWaterMode )
			{
				// Footstep dust and sound at the listed run frames. Water mode adds frame 30 and
				// uses splashes.
				if( ( actionStep == ACTION_STEP.INIT ) || CheckJustFrame( frame, MOVE_DUST_SMALL_FRAME_1 ) || CheckJustFrame( frame, MOVE_DUST_SMALL_FRAME_2 ) )
				{
	          		CreateEffect( MainMenu.PLAYER_EFFECT.walk, transform.position, GetGroundNormalRotation() );
	              	SoundControl.PlaySE( !isSquating() ? SoundControl.SE_ID.Run : SoundControl.SE_ID.Walk, this, float.MaxValue );
	   			}
			}
			else
			{
				if( ( actionStep == ACTION_STEP.INIT ) || CheckJustFrame( frame, MOVE_DUST_SMALL_FRAME_1 ) || CheckJustFrame( frame, 30 ) || CheckJustFrame( frame, MOVE_DUST_SMALL_FRAME_2 ) )
				{
	          		MainMenu.CreateInstance( isNormalBodyDirection() ? MainMenu.PLAYER_EFFECT.walk : MainMenu.PLAYER_EFFECT.walkL, transform.position, GetGroundNormalRotation(), MainMenu.PLAYER_EFFECT_TYPE.SEWER );
	              	SoundControl.PlaySE( SoundControl.SE_ID.Splash1, this, float.MaxValue );
				}
			}
			ActionRun( 2.8f, 1.0f );
			if( currentCommand.Table == ( CharacterBase.Command.TABLE )PLAYER_TABLE.PUSH_OBJECT )
			{
				// Pushing stops when the lever leaves the front side or ATTACK or SHOOT is
				// pressed.
				if( !CheckLeverFrontSide() || CheckPadButton( padTrigger, PAD_BUTTON.ATTACK | PAD_BUTTON.SHOOT ) )
				{
					SetIdle();
				}
			}
			break;
		case CharacterBase.Command.ORDER.JUMP:
			ActionJump();
			break;
		case CharacterBase.Command.ORDER.DAMAGE:
			ActionDamage( false );
			break;
		case CharacterBase.Command.ORDER.DOWN:
		case CharacterBase.Command.ORDER.DEAD:
			ActionDead();
			break;
		case CharacterBase.Command.ORDER.ATTACK_SQUAT:		// スライディングコマンド
			ActionAttackSlide();
			break;
		case CharacterBase.Command.ORDER.ATTACK_EX:			// ダッシュアタックコマンド
			ActionAttackEx();
			break;
		case CharacterBase.Command.ORDER.SQUAT:				// しゃがむコマンド
			ActionSquat();
			break;
		case CharacterBase.Command.ORDER.TURN:					// 振り向きコマンド
			ActionTurn();
			break;
		case CharacterBase.Command.ORDER.GUARD:					// シールドガードコマンド
			ActionGuard();
			break;
		case CharacterBase.Command.ORDER.GUARDED:				// シールドガードヒットコマンド
			ActionGuarded();
			break;
		case CharacterBase.Command.ORDER.MOVE_TO_TARGET:		// 目標場所までの移動
			ActionMoveToTarget();
			break;
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ハンモックの上昇コマンドによるぶら下がり処理
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	CharacterBase.Command.TABLE	HangToJump()
	{
		SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.HANG );
		float	v_x, v_y;
		float	rad = swingBar.transform.rotation.eulerAngles.z * ( float )Math.PI / 180.0f;
		float	x = -Mathf.Cos( rad );
		float	y = -Mathf.Sin( rad );
		CharacterBase.Command.TABLE	tbl;
		if( !requestFall )
		{
			v_x = transform.parent.rigidbody.velocity.x * TANGENTIAL_FORCE_COE + x * CENTRIFUGAL_FORCE;
			v_y = transform.parent.rigidbody.velocity.y * TANGENTIAL_FORCE_COE + y * CENTRIFUGAL_FORCE;
			SetStatusFlagOnAndOff( CharacterBase.STATUS_FLAG.KNOCKBACK | CharacterBase.STATUS_FLAG.SWING_JUMP, CharacterBase.STATUS_FLAG.FLASH_DAMAGE );
			tbl = ( CharacterBase.Command.TABLE )PLAYER_TABLE.ROLL_AIR;
		}
		else
		{
			SetStatusFlagOff( CharacterBase.STATUS_FLAG.FLASH_DAMAGE );
			tbl = CharacterBase.Command.TABLE.JUMP_DOWN_LOOP;
			v_x = v_y = 0.0f;
		}
		transform.parent = null;
		// The body is moved so its collision center stays put while the rotation returns upright.
		Vector3 pos = transform.position + transform.rotation * new Vector3( 0.0f, collisionOffset.y );
		transform.position = pos - new Vector3( 0.0f, collisionOffset.y );
		transform.localRotation = GetIdentityRotation();
		trunk.ChangeTrunk( TrunkControl.TRUNK_RENDERER.DEFAULT );
		// リジットボディの生成
		CreateRigidbody();
		SetJumpBegin();
		if( !requestFall )
		{
			SetTriggerObject( v_x, v_y );
			// A fast upward release sets CHECK_CLEAR_HANGSPOT, so the spot is re-enabled only once
			// the body falls.
			if( 5.0f < rigidbody.velocity.y ){ SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.CHECK_CLEAR_HANGSPOT ); }
		}
		ClearPadBuffer();
		shadowRenderer.enabled = true;
		return tbl;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ハンモック、左右反転を設定します
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	void	SetHangBodyDirection()
	{
		// Places the body at the bar offset. The opposite facing is mirrored by a 180-degree Y and
		// Z rotation with the Y offset flipped.
		if( isNormalBodyDirection() )
		{
			transform.localPosition = new Vector3( SWING_OFFSET_X, SWING_OFFSET_Y );
			transform.localRotation = Quaternion.identity;
		}
		else
		{
			transform.localPosition = new Vector3( SWING_OFFSET_X, -SWING_OFFSET_Y );
			transform.localRotation = Quaternion.Euler( 0.0f, 180.0f, 180.0f );
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	ハンモックとの接触処理
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionPlayerHang()
	{
		// Hang state machine: grab the spot, turn toward it, attach to the bar, swing, turn
		// around, then release. From HANG_LOOP on, the shared code at the end drives the spinner,
		// bar and spring each frame.
		switch( ( PLAYER_ACTION_STEP )ActionStep )
		{
			case PLAYER_ACTION_STEP.HANG_INIT:		// つかまる瞬間
				InterruptCommand( true, false );
				// Without a valid spot, bar and spinner the hang is abandoned to idle.
				if( requestObject == null )
				{
					ForceToIdle();
				}
				else
				{
					swingSpot = requestObject;
					SwingPoint sp = swingSpot.GetComponent< SwingPoint >();
					requestObject = swingBar = null;
					swingBar = sp.GetSwingBar();
					if( swingBar != null && swingBar.rigidbody != null )
					{
						swingBar.rigidbody.Sleep();
					}
					spinnerPoint = sp.GetSpinner();
					if( swingBar == null || spinnerPoint == null )
					{
						ForceToIdle();
					}
					else
					{
						trunk.StopShooting();
						ResetNoInputTime();
						// The spot's collider is disabled while it is held. ClearHangSpot enables
						// it again.
						swingSpot.collider.enabled = false;
						angularVelocityZ = spinnerPoint.rigidbody.angularVelocity.z;
						DestroyRigidbody();
						SetNextTable( CharacterBase.Command.TABLE.COMMON_MAX, true );
				
						trunk.GrabTarget( swingSpot.transform.position );
						SoundControl.PlaySE( SoundControl.SE_ID.Swing_Set, this, float.MaxValue );
						SetStatusFlagOn( CharacterBase.STATUS_FLAG.FLASH_DAMAGE );
				
						SetPlayerStatusFlagOff( PLAYER_STATUS_FLAG.CHECK_CLEAR_HANGSPOT );
						shadowRenderer.enabled = false;

						actionStep = ACTION_STEP.WAIT;
					}
				}
				break;
			case PLAYER_ACTION_STEP.HANG_WAIT:
				{
					// Each frame the body turns smoothly about Z toward the spot, measured from
					// one unit along its own up. The opposite facing mirrors X and keeps a
					// 180-degree yaw.
					Vector3	obj = swingSpot.transform.position - transform.position - transform.rotation * new Vector3( 0.0f, 1.0f );
					float	pos_y = obj.y;
					float	pos_x;
					float	direction_y;
					if( isOppositeBodyDirection() )
					{
						pos_x = -obj.x;
						direction_y = 180.0f;
					}
					else
					{
						pos_x = obj.x;
						direction_y = 0.0f;
					}
					transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.Euler( 0.0f, direction_y, Mathf.Atan2( pos_y, pos_x ) * ( 180.0f / Mathf.PI ) ), AnimeBase.TimeDeltaFrameClamp1( 0.3f ) );
				}
				break;
			case PLAYER_ACTION_STEP.HANG_SHRINK:
				{
					// The bar is placed at the trunk's stretched end and aimed along the trunk,
					// before the body is parented to it.
					Vector3	vec = trunk.StretchAttachObject.position - trunk.ScaleBegin.position;
					float	deg = Mathf.Atan2( vec.y, vec.x );
					swingBar.transform.localPosition = new Vector3( vec.x, vec.y );
					swingBar.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, deg * ( 180.0f / Mathf.PI ) );
					trunk.ResetTrunkScale();
					trunk.SetForceCommand( TrunkControl.TRUNK_ORDER.HANG );

					SetPlayerStatusFlagOn( PLAYER_STATUS_FLAG.HANG );
					SetStatusFlagOff( CharacterBase.STATUS_FLAG.GROUND );
					waitTimer = ONE_FRAME_TIME;
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					requestFall = requestFlip = false;
					oldLeverX = leverX;
					// The spin sign must match the facing: positive for normal, zero or negative
					// for opposite. Example: -2 while facing normal becomes 2, and the spinner is
					// updated to match.
					if( ( 0.0f < angularVelocityZ && isOppositeBodyDirection() ) || ( angularVelocityZ <= 0.0f && isNormalBodyDirection() ) )
					{
						angularVelocityZ = -angularVelocityZ;
						spinnerPoint.rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, angularVelocityZ );
					}
					actionTime = 0.1f;
					const float	HANGMOCK_OFFSET_POS_X	= -2.0f;
					const float	HANGMOCK_OFFSET_POS_Y	= 2.0f;
					const float	HANGMOCK_OFFSET_DEG_Z	= 180.0f;
					GameObject	tumboArrow = MainMenu.CreateInstance( MainMenu.PREFAB.hangJumpArrow, transform.position );
					tumboArrow.transform.parent = transform;
					tumboArrow.transform.localPosition = new Vector3( HANGMOCK_OFFSET_POS_X, HANGMOCK_OFFSET_POS_Y );
					tumboArrow.transform.localRotation = Quaternion.Euler( 0.0f, 0.0f, HANGMOCK_OFFSET_DEG_Z );
					hangJumpArrow = tumboArrow;
					transform.parent = swingBar.transform;
					SetHangBodyDirection();
					swingBar.rigidbody.WakeUp();
					spring.Reset( swingBar.transform.position );
					springDistance = ( swingBar.transform.position - swingSpot.transform.position ).magnitude;
					swingDistance = 3.0f;
				}
				break;
			// While swinging the roll sound repeats and the idle timer stays at zero.
			case PLAYER_ACTION_STEP.HANG_LOOP:
				if( GameControl.CheckWaitTime( ref waitTimer ) )
				{
					SoundControl.PlaySE( SoundControl.SE_ID.Swing_Roll, this, float.MaxValue );
					waitTimer = SWING_LOOP_SE_TIME;
				}
				animeAttribute = CharacterBase.ANIME_ATTRIBUTE.DUMMY;
				noInputTime = 0.0f;

				break;
			case PLAYER_ACTION_STEP.HANG_TURN:
				SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.HANG_TURN );
				trunk.SetAnimeFlagOff( AnimeBase.ANIME_FLAG.CHANGEABLE );
				actionTime = 0.1f;
				actionStep = ACTION_STEP.JUMP_CANNON_INIT;
				break;
			case PLAYER_ACTION_STEP.HANG_TURN_WAIT:
				if( isAnimeEnd() )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.HANG_IDLE );
					SetAnimeLoopOn();
					SetBodyDirection( isNormalBodyDirection() ? BODY_DIR.OPPOSITE : BODY_DIR.NORMAL );
					SetHangBodyDirection();
					trunk.SetAnimeFlagOff( AnimeBase.ANIME_FLAG.CHANGEABLE );
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
			// Restores the spinner speed, then releases. NOT_CLEAR_ACTION_STEP keeps the falling
			// step set just above for the new jump.
			case PLAYER_ACTION_STEP.HANG_JUMP:
				spinnerPoint.rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, angularVelocityZ );
				trunk.SetForceCommand( TrunkControl.TRUNK_ORDER.IGNORE );
				ActionStep = ACTION_STEP.JUMP_AIR_DOWN_LOOP;
				SetForceCommandTable( CharacterBase.Command.ORDER.JUMP, HangToJump(), CharacterBase.Command.FLAG.NOT_CLEAR_ACTION_STEP | CharacterBase.Command.FLAG.NOT_CLEAR_COMMAND, false );
				SoundControl.PlaySE( SoundControl.SE_ID.Swing_Shoot, this, float.MaxValue );

				UnityEngine.Object.Destroy( hangJumpArrow );
				hangJumpArrow = null;
				
				break;
		}
		// From HANG_LOOP on: the spinner eases 8% per frame toward the target spin (example: 0
		// toward 5 gives 0.4), the bar spins at the target, and the spring follows a point
		// swingDistance from the spot toward the bar.
		if( ( byte )PLAYER_ACTION_STEP.HANG_LOOP <= ( byte )actionStep )
		{
			actionTime -= Time.deltaTime;
			spinnerPoint.rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, Mathf.Lerp( spinnerPoint.rigidbody.angularVelocity.z, angularVelocityZ, 0.08f ) );
			swingBar.rigidbody.angularVelocity = new Vector3( 0.0f, 0.0f, angularVelocityZ );
			swingBar.rigidbody.maxAngularVelocity = angularVelocityZ;
			Vector3	springVec = swingBar.transform.position - swingSpot.transform.position;
			springVec = swingDistance * springVec.normalized;
			spring.Calculate( springVec + swingSpot.transform.position );
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	『見上げる』アクション
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	ActionLookUp()
	{
		// Looking up lasts while the lever stays up. Letting go plays the end animation and
		// flushes buffered input.
		switch( ( PLAYER_ACTION_STEP )actionStep )
		{
			case PLAYER_ACTION_STEP.HANG_INIT:					// アクションステップが設定されてない時
				SetHostageAnimeAll( "up_start", "up_loop" );

				SetNextTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_LOOP, true );
				actionStep = ACTION_STEP.WAIT;
				break;
			case PLAYER_ACTION_STEP.HANG_WAIT:
				if( lever4Direction != DIR4.UP )
				{
					SetHostageAnimeAll( "up_end" );

					SetNextTable( CharacterBase.Command.TABLE.DUMMY, true );
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.LOOK_END );
					ClearPadBuffer();
					actionStep = ACTION_STEP.END;
				}
				break;
		}
	}
	/// <summary>
	/// After the start animation, drinking loops until waterAmount reaches 300. This method itself
	/// adds no water.
	/// </summary>
	private	void	ActionDrink()
	{
		switch( ( PLAYER_ACTION_STEP )actionStep )
		{
			case PLAYER_ACTION_STEP.HANG_INIT:					// アクションステップが設定されてない時
				if( isAnimeEnd() )
				{
					AttackEnd();
					AttackExEnd();
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.DRINK );
					SoundControl.PlaySE( SoundControl.SE_ID.Water_Charge, this, float.MaxValue );
					actionStep = ACTION_STEP.WAIT;
				}
				break;
			case PLAYER_ACTION_STEP.HANG_WAIT:
				if( 300 <= waterAmount )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.DRINK_END );
					actionStep = ACTION_STEP.END;
				}
				break;
		}
	}
	/// <summary>
	/// Sets the cannon flag. Once the enter animation ends it loops the waiting table, and
	/// CheckNormalCommand then accepts a fire press.
	/// </summary>
	private	void	ActionCannon()
	{
		switch( ( PLAYER_ACTION_STEP )actionStep )
		{
			case PLAYER_ACTION_STEP.HANG_INIT:					// アクションステップが設定されてない時
				SetStatusFlagOn( CharacterBase.STATUS_FLAG.CANNON );
				SoundControl.PlaySE( SoundControl.SE_ID.Cannon_Set, this, float.MaxValue );
				actionStep = ACTION_STEP.WAIT;
				break;
			case PLAYER_ACTION_STEP.HANG_WAIT:
				if( isAnimeEnd() )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.WAIT_CANNON );
					SetAnimeLoopOn();
					actionStep = ACTION_STEP.END;
				}
				break;
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	その他の、ハンモック絡みのコマンドを処理します
	 *	@param	なし
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	void	CharacteristicAction( CharacterBase.Command.ORDER com )
	{
		// Player-only orders. Values not listed do nothing here.
		switch( ( PLAYER_ORDER )com )
		{
			case PLAYER_ORDER.HANG:					// ハンモック
				ActionPlayerHang();
				break;
			case PLAYER_ORDER.LOOK_UP:					// 見上げる
				ActionLookUp();
				break;
			case PLAYER_ORDER.DRINK:			// 水を吸う
				ActionDrink();
				break;
			case PLAYER_ORDER.CANNON:			// 大砲
				ActionCannon();
				break;
		}
	}
	#endregion
	#region ゲーム制御
	/// <summary>
	/// Chooses effect, sounds and pause length for death or damage. On damage actionTarget must be
	/// set: sparks give the thunder effect, fire without a barrier knocks the body away from it.
	/// Riding hostage 0 voices a reaction.
	/// </summary>
	public	void	PlayerDamaged( bool dead_eff )
	{
		MainMenu.PREFAB	deadEffect;
		SoundControl.SE_ID	seId;
		if( isDead() )
		{
			deadEffect	= isNormalBodyDirection() ? MainMenu.PREFAB.trumboDead : MainMenu.PREFAB.trumboDeadL;
			damagePauseTimer = 10.0f;
			SetHostageOrderAll( Hostage.ORDER.DEAD );
			seId		= SoundControl.SE_ID.Falling;					
		}
		else
		{
			if( actionTarget.GetComponent< SparkController >() )
			{
				SoundControl.PlaySE( SoundControl.SE_ID.Damage_Electric, this, float.MaxValue );
				PrintAttackDamage( "special damage" );
				deadEffect	= isNormalBodyDirection() ? MainMenu.PREFAB.trumboDamageThunder : MainMenu.PREFAB.trumboDamageThunderL;
			}
			else
			{
				if( waterBarrierObject == null && actionTarget.GetComponent< S08_Fire >() )
				{
					// The knockback pushes 10 away from the fire on X and 10 upward.
					SetKnockBack( actionTarget, transform.position.x < actionTarget.transform.position.x ? -10.0f : 10.0f, 10.0f );
					SoundControl.PlaySE( SoundControl.SE_ID.Damage_Fire, this, float.MaxValue );
				}
				else
				{
					SoundControl.PlaySE( SoundControl.SE_ID.Damage_Normal, this, float.MaxValue );
				}
				deadEffect	= isNormalBodyDirection() ? MainMenu.PREFAB.trumboDamaged : MainMenu.PREFAB.trumboDamagedL;
			}
			damagePauseTimer = 1.0f / 30.0f;
			seId		= SoundControl.SE_ID.Encourage;
			WaterBarrierEnd();
			SoundControl.PlaySE( SoundControl.SE_ID.Damage02, this, float.MaxValue );
		}
		if( isInTheAir() && trunk != null ){ trunk.StopShooting(); }

		CreateHitmark( MainMenu.PREFAB.hitMark );
		if( hostages[ 0 ] != null )
		{
			SoundControl.PlaySE( seId, hostages[ 0 ], float.MaxValue );
		}
		
		GameControl.GetInstance.TimeStopBegin( 20.0f );
		
		if( dead_eff )
		{
			damageEffect = MainMenu.CreateInstance( deadEffect, transform.position );
			RenderMeshBody( false );
		}
		ResetComboCounter();
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	オーダーアクションの中身をクリアします
	 *	@param	clr_pad	パッドバッファをクリアさせるか
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	protected	override	void	InterruptCommand( bool clr_pad = true, bool not_destroy_effect = true )
	{
		if( !isHang() )
		{
			ClearHangSpot();
			if( trunk != null )
			{
				trunk.ResetTrunkAngle();
				trunk.ResetTrunkScale();
			}
			if( !not_destroy_effect ){ AttackExEnd(); }
			dashCount = 0;
			SetNextTable( CharacterBase.Command.TABLE.DUMMY, true );
			base.InterruptCommand( clr_pad, false );
		}
		else
		{
			requestFall = true;
		}
	}
	
	public	void	SetEffectWater( bool flg ){ effectWaterMode = flg; }

	/// <summary>
	/// Re-enables the held spot's collider so it can be grabbed again.
	/// </summary>
	public	void	ClearHangSpot()
	{
		if( swingSpot != null )
		{
			swingSpot.collider.enabled = true;
			swingSpot = null;
		}
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	イベントチェック
	 *	@param	other	コライダー
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	private	bool	CheckEvent( Collider other )
	{
		// Starts an event only if it has not started yet, reporting whether it did.
		EventBase	evt = other.GetComponent< EventBase >();
		bool	result = false;
		if( evt != null && evt.ActionStep == EventBase.ACTION_STEP.DUMMY )
		{
			evt.ActionStep = EventBase.ACTION_STEP.INIT;
			result = true;
		}
		return result;
	}

	/*-----------------------------------------------------------------------------*/
	/*
	 *	@brief	他のコリジョン（ゲームコントロールから呼び出されて探す）
	 *	@param	other_collider コライダー
	 *	@param	other_collision コリジョン
	 *	@return	なし
	 */
	/*-----------------------------------------------------------------------------*/
	public	void	CheckCollideObject( Collider other_collider, Collision other_collision )
	{
		// Dispatches a touched object by component type: collide objects, events, hostages. A
		// through-uppercut object keeps the body moving and marks the contact. An uppercut that
		// hits a ceiling becomes a butt-stomp-style stun.
		bool	isThroughUpperCut = false;
		GfMonoBehaviour gmb = other_collider.GetComponent< GfMonoBehaviour >();
		if( gmb != null )
		{
			CollideObjectBase	cob = gmb as CollideObjectBase;
			PrintCollision( "hit cob:" + cob );
			if( cob != null )
			{
				// Ground contact while dashing or sliding on the ground without a barrier is
				// ignored.
				if( other_collision != null && isGroundNormal( other_collision.contacts[ 0 ].normal ) && isDashOrSlide() && !isInTheAir() && waterBarrierObject == null ) { return; }

				cob.CollideToCharacter( this, other_collision );
				isThroughUpperCut = cob.throughUppercut;
			}
			else
			{
				EventBase	evt = gmb as EventBase;
				if( evt != null )
				{
					if( evt.ActionStep == EventBase.ACTION_STEP.DUMMY )
					{
						evt.ActionStep = EventBase.ACTION_STEP.INIT;
					}
				}
				else
				{
					Hostage	hst = gmb as Hostage;
					if( hst != null )
					{
						HostageGetOn( hst, false );
					}
				}
			}
		}
		PrintCollision( "chk collide:" + other_collider + ":through:" + isThroughUpperCut );
		if( isThroughUpperCut )
		{
			if( !rigidbody.isKinematic )
			{
				rigidbody.velocity = virtualVelocity;
			}
			int id = GetCollisionListId( other_collision );
			if( id != -1 )
			{
				collisionList[ id ].throughFlag = true;
			}
		}
		else if( isUpperCut() && attackType != ATTACK_TYPE.BUTTSTOMP )
		{
			PrintCollision( other_collider.gameObject.layer + ":" + ( other_collision != null && isCeilingNormal( other_collision.contacts[ 0 ].normal ) ) );
			if( ( ( 1 << other_collider.gameObject.layer ) & ( 1 << ( int )LAYER.TERRAIN | 1 << ( int )LAYER.KARIUDO | 1 << ( int )LAYER.BOX ) ) != 0 && other_collision != null && isCeilingNormal( other_collision.contacts[ 0 ].normal ) )
			{
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.TrumboButtstomp );
				AttackEnd();
				AttackStart( ATTACK_COLLIDER.SPECIAL );
				SphereCollider spCol = buttstompCollider.collider as SphereCollider;
				spCol.radius = BUTTSTOMP_STUN_RADIUS;
				// The stun sphere is centered 3.5 collision offsets up, near the head during the
				// uppercut.
				spCol.transform.localPosition = spCol.center = new Vector3( 0.0f, collisionOffset.y * 3.5f );
				spCol.transform.localScale = Vector3.one;
				// The body stops only when neither the ceiling nor its parent has a rigidbody.
				if( other_collider.rigidbody == null )
				{
					if( other_collider.transform.parent == null || other_collider.transform.parent.rigidbody == null )
					{
						SetVelocity( Vector3.zero );
					}
				}
				attackType = ATTACK_TYPE.BUTTSTOMP;
				PrintCollision( "change collision:" + other_collider.name );
			}
		}
	}
	private	void	OnCollisionEnter( Collision other )
	{
		base.OnCollisionEnter( other );
		if( canGetOn( other.collider ) ) { ClearHangSpot(); }
		CheckCollideObject( other.collider, other );
	}
	/// <summary>
	/// Running forward into a movable box or gimmick item on the faced side switches to the push
	/// animation.
	/// </summary>
	void	OnCollisionStay( Collision other )
	{
		if( CheckLeverFrontSide() &&
		    currentCommand.order == CharacterBase.Command.ORDER.RUN && currentCommand.Table != ( CharacterBase.Command.TABLE )PLAYER_TABLE.PUSH_OBJECT && terrainObject != other.collider.gameObject &&
			other.rigidbody != null && ( ( 1 << other.collider.gameObject.layer ) & ( 1 << ( int )LAYER.BOX | 1 << ( int )LAYER.GIMMICK_ITEM ) ) != 0 )
		{
			if( isNormalBodyDirection() )
			{
				if( !isLeft( other.collider.gameObject ) )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.PUSH_OBJECT );
					SetAnimeLoopOn();
				}
			}
			else
			{
				if( isLeft( other.collider.gameObject ) )
				{
					SetAnimeByTable( ( CharacterBase.Command.TABLE )PLAYER_TABLE.PUSH_OBJECT );
					SetAnimeLoopOn();
				}
			}
		}
		base.OnCollisionStay( other );
	}
	/// <summary>
	/// Touching a hang spot forces a grab unless knocked back, rolling, dashing, uppercutting,
	/// airborne or swing jumping, though a dash jump may grab. The same spot cannot be grabbed
	/// twice, and hang spots get no other trigger handling.
	/// </summary>
	protected	void	OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( "HangSpot" ) )
		{
			if( !isDead() )
			{
				if( !CheckStatusFlag( CharacterBase.STATUS_FLAG.KNOCKBACK | CharacterBase.STATUS_FLAG.ROLL | CharacterBase.STATUS_FLAG.DASH | CharacterBase.STATUS_FLAG.UPPERCUT | CharacterBase.STATUS_FLAG.AFTER_UPPERCUT | CharacterBase.STATUS_FLAG.AIR | CharacterBase.STATUS_FLAG.SWING_JUMP ) || isDashJump() )
				{
					if( !isHang() && swingSpot != other.gameObject )
					{
						requestObject = other.gameObject;
						InterruptCommand( true, false );
						SetForceCommandTable( CharacterBase.Command.ORDER.COMMON_MAX, ( CharacterBase.Command.TABLE )PLAYER_TABLE.HANG_BEGIN, CharacterBase.Command.FLAG.DUMMY, false );
						SetStatusFlagOn( CharacterBase.STATUS_FLAG.NOT_FALL );
						PrintCollision( "force hang" );
					}
				}
			}
			return;
		}
		if( CheckEvent( other ) ){ return; }

		CheckCollideObject( other, null );
		base.OnTriggerEnter( other );
	}
	/// <summary>
	/// Camera and light boxes act while inside them. Other events start only when not jumping and
	/// damage is acceptable.
	/// </summary>
	private	void	OnTriggerStay( Collider other )
	{
		GfMonoBehaviour	evt = other.GetComponent< EventBoxBase >();
		if( evt != null )
		{
			EventCamera	ec = evt as EventCamera;
			if( ec != null && GameSystem.cameraControl != null )
			{
				GameSystem.cameraControl.SetEventCamera( ec );
			}
			else
			{
				DirectionalLightOff	dlo = evt as DirectionalLightOff;
				if( dlo != null )
				{
					dlo.SetLight( false );
				}
			}
		}
		else if( !isJumping() && isDamageAcceptable() )
		{
			CheckEvent( other );
		}
	}
	/// <summary>
	/// The event camera is cleared only if it is the one currently active.
	/// </summary>
	private	void	OnTriggerExit( Collider other )
	{
		EventBoxBase evt = other.GetComponent< EventBoxBase >();
		if( evt != null )
		{
			EventCamera	ec = evt as EventCamera;
			if( ec != null )
			{
				if( GameSystem.cameraControl != null && ec == GameSystem.cameraControl.GetEventCamera() )
				{
					GameSystem.cameraControl.SetEventCamera( null );
				}
			}
			else
			{
				DirectionalLightOff	dlo = evt as DirectionalLightOff;
				if( dlo != null )
				{
					dlo.SetLight( true );
				}
			}
		}
	}
	/// <summary>
	/// Sends player-only orders to CharacteristicAction and the rest to CommonAction.
	/// </summary>
	protected	void	ActionControl()
	{
		CharacterBase.Command.ORDER	com = currentCommand.order;
		if( !isCharacteristicOrder() )
		{
			CommonAction( com );
		}
		else
		{
			CharacteristicAction( com );
		}
	}
	
	public	bool	isBlinking(){ return invulnerableFlash; }
	#endregion
	
	#region Unity関連の機能
	/// <summary>
	/// Per-frame order: pause check, facing snapshot, input, then either stop for pinball or run
	/// actions, effect timers, invulnerability blink, the hostage item timer, the pinch sound,
	/// trunk update and listener rotation.
	/// </summary>
	protected	void	Update()
	{
		if( GameControl.GetInstance )
		{
			if( GameControl.GetInstance.isGamePause )
			{
				return;
			}
		}

		oldBodyDirection = bodyDirection;
		CommandControl();
		if( pinballZone != null )
		{
			return;
		}
		
		// When FrameControl returns true, the blink restarts in the visible state.
		if( FrameControl() )
		{
			invulnerableFlash = true;
			invulnerableFlashTime = 0.0f;
			RenderMeshBody( true );
		}
		ActionControl();
		if( currentCommand.order != CharacterBase.Command.ORDER.IDLE )
		{
			ResetNoInputTime();
			if( idleEffect != null )
			{
				Destroy( idleEffect );
				idleEffect = null;
			}
		}
		
		if( damageEffect != null )
		{
			if( GameControl.CheckWaitTime( ref damagePauseTimer ) )
			{
				Destroy( damageEffect );
				damageEffect = null;
			}
		}
		else if( 0.0f < invulnerableTime )
		{
			if( GameControl.CheckWaitTime( ref invulnerableFlashTime ) )
			{
				RenderMeshBody( invulnerableFlash );
				invulnerableFlash = !invulnerableFlash;
				// The blink interval is 10% of the remaining invulnerability, clamped between 1/15
				// and 1/7.5 seconds. Example: 1.0 s left gives 0.1; 2.0 s gives 0.2, clamped to
				// about 0.133.
				invulnerableFlashTime = invulnerableTime * 0.1f;
				MathBase.Clamp( ref invulnerableFlashTime, 1.0f / 15.0f, 1.0f / 7.50f );
			}
		}
		
		//捕虜がセリフを言っていない場合、一定時間たつと、言えるようになる。
		if( Hostage.someoneIsGiving )
		{
			hostageItemTimer += Time.deltaTime;
			if( 10.0f < hostageItemTimer )
			{
				Hostage.someoneIsGiving = false;
				hostageItemTimer = 0.0f;
			}
		}
		
		// The pinch loop plays only while in danger, alive and with the game playing.
		if( !isInDanger() || !GameControl.GetInstance.isGamePlaying() )
		{
			if( audioSourceLoop.isPlaying ){ audioSourceLoop.Stop(); }
		}
		else if( !isDead() && !audioSourceLoop.isPlaying )
		{
			SoundControl.PlaySE_Loop( SoundControl.SE_ID.Pinch, this );
		}
		trunk.UpdateTrunk();
		
		listener.rotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Normal position control outside pinball. Inside it, a pending exit waits for a rebound, and
	/// otherwise collisions are checked, tire rebounds resolved and the contact list cleared each
	/// physics step.
	/// </summary>
	private	void	FixedUpdate()
	{
		if( pinballZone == null )
		{
			PositionControl();
		}
		else
		{
			if( CheckPlayerStatusFlag( PLAYER_STATUS_FLAG.EXIT_PINBALL ) && CheckStatusFlag( CharacterBase.STATUS_FLAG.REQUEST_REBOUND ) )
			{
				PinballToNormal();
			}
			else
			{
				// チェック
				if( 0 < collisionList.Count ){ CheckCollisionList(); }
				Vector3	v;
				Vector3	n;
				Vector3 t;
				bool	t_hit = false;
				bool	t_rebound = false;
				// When SetReboundTire returns false after a tire hit, the rebound ends through
				// RejumpEnd.
				if( !SetReboundTire( out v, out n, out t, ref t_hit, ref t_rebound ) )
				{
					if( t_hit )
					{
						SetStatusFlagOff( CharacterBase.STATUS_FLAG.REQUEST_ON_GROUND );
						RejumpEnd( t_hit, v, n, t );
					}
				}
				if( 0 < collisionList.Count )
				{
					collisionList.Clear();
				}
			}
		}
	}
	#endregion
}
