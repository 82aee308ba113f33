/*
 * Runs a boss enemy that jumps around, fires laser balls from up to five emitters and stomps out
 * shock waves, and can be knocked into a bounce and stunned. UpdateAI alternates between a jump
 * press and calling setAttackAI, and the base class calls back ActionAttack, CharacteristicAction
 * and CommonAction, which step the LAZER_BALL, BOUNCE, STOMP, guard and death sequences frame by
 * frame over ActionStep. CheckAttackDamage handles every contact: a trumbo attack is guarded while
 * the shield is up, deals damage while it is down, or starts a BOUNCE mid-jump, and during a
 * bounce it turns wall and ReactionObjectBase contacts into bounce changes instead. HP lost,
 * bucketed by getDamageLevel, getDamageStep and getDamagePanelLevel, picks the AttackGround and
 * AttackAir rows, the laser types and the broken panels, and every damage queues a stomp. Start
 * must find the Waist child before bodyObject is used, and introDemoStart must run before the
 * crate effects.
 */
using UnityEngine;

public class P03_BossZ3 : P_BossBase {


	/// <summary>
	/// Boss-specific orders numbered on from BOSS_ORDER.MAX so they follow the base orders;
	/// CharacteristicAction casts the current order to this enum to dispatch them.
	/// </summary>
	public enum BOSS_Z3_ORDER : byte{
		BOUNCE = (byte)BOSS_ORDER.MAX,
		LAZER_BALL,
		STOMP,
	}
	
	/// <summary>
	/// Animation table ids starting at 45, cast to Command.TABLE for SetAnimeByTable and
	/// SetForceCommandTable; member order fixes each id, so inserting one shifts every later id.
	/// </summary>
	public enum BOSS_Z3_TABLE : byte{
		BOUNCE_START = 45,
		BOUNCE_LOOP,
		BOUNCE_HIT_START,
		BOUNCE_HIT_LOOP,
		BOUNCE_HIT_END,
		BOUNCE_DOWN_START,
		BOUNCE_DOWN_LOOP,
		BOUNCE_DOWN_END,
		BOUNCE_STUN_LOOP,
		BOUNCE_STUN_END,
		GUARD_L,
		GUARD_R,
		STOMP_START,
		STOMP_LOOP,
		STOMP_END
	};

	/// <summary>
	/// Stages of bounceControl. ActionStep is cast to this enum there, so each ACTION_STEP value
	/// bounceControl assigns is matched against these members by its numeric value alone.
	/// </summary>
	private enum BOSS_Z3_ACTION_STEP : byte{
		BOUNCE_INIT = 0,
		BOUNCE_START,
		BOUNCE_LOOP,
		BOUNCE_HIT_START,
		BOUNCE_HIT_LOOP,
		BOUNCE_HIT_END,
		BOUNCE_STUN_LOOP,
		BOUNCE_END
	};
	
	[SerializeField]
	private bool isDisappearHitSelf;
	/// <summary>
	/// Starting value of the stun counter in bounceControl; with 3 the stun loop replays twice
	/// before STUN_END.
	/// </summary>
	public int stunLoopCnt				= 3;
	/// <summary>
	/// Given to every laser ball as BulletLife in shootLaserBall.
	/// </summary>
	public float laserBallLife			= 5;
	public float StompShockSpeed		= 30; 
	/// <summary>
	/// Rows chosen by getAttackPram from the damage level. In each row x, y and z are the ball
	/// counts for laser types 0, 1 and 2; w is the stomp wave count in ground rows and the
	/// post-volley wait frames in air rows. With these defaults, ground row 2 fires 3 balls of type
	/// 0 or 1, none of type 2, and stomps twice.
	/// </summary>
	public Vector4 AttackGround1		= new Vector4( 3, 0, 0, 1); //table45での撃ち分け
	public Vector4 AttackGround2		= new Vector4( 3, 3, 0, 2);
	public Vector4 AttackGround3		= new Vector4( 5, 5, 0, 3);
	public Vector4 AttackGround4		= new Vector4( 5, 5, 2, 3);
	public Vector4 AttackAir1			= new Vector4( 1, 1, 0, 40);
	public Vector4 AttackAir2			= new Vector4( 2, 2, 0, 30);
	public Vector4 AttackAir3			= new Vector4( 3, 3, 0, 20);
	public Vector4 AttackAir4			= new Vector4( 4, 4, 2, 0);
	
	/// <summary>
	/// One per Attack_0N child; also the length of laserBallPtn and of the angle table in
	/// shootLaserBall.
	/// </summary>
	private const int			ATTACK_EMITTER_MAX = 5;
	/// <summary>
	/// Laser type values wrap within 0 to 2 in incLaserType.
	/// </summary>
	private const int			LaserTypeMax = 3;	
	[SerializeField]
	private float				deadWaitTimer = 100;
	[SerializeField]
	private float				modelDestroyTimer = 60;
	
	/// <summary>
	/// Only attackCycle starts true; isAttackGround starts false. With attackCycle true an expired
	/// attack interval goes straight to a jump press; with it false setAttackAI is tried first.
	/// </summary>
	private bool				isAttackGround,attackCycle = true;
	private bool				isShieldOn = true;
	/// <summary>
	/// Wall touched last during a bounce (0 floor, 1 ceiling, 2 left, 3 right, -1 none), so the
	/// land effect plays once per new wall.
	/// </summary>
	int							lastWall = -1;
	private float				laserWaitTime;
	private GameObject			bodyObject;
	
	private Object				elecEffectObject;
	private Object				bounceEffectObject;
	private GameObject			elecObject;
	private Object				muzzleEffectObject,muzzleEffectObjectB,muzzleEffectObjectL;
	private Object				impactEffectObject;
	private Object				damageEffectObject;
	private Object				panelEffectObject;
	private Object				elecDamageEffectObject;
	private GameObject			damageEffectGameObject;
	private GameObject			elecCrate;
		
	/// <summary>
	/// Current laser type per slot: index 0 for ground volleys, 1 for air volleys, as
	/// getLaserTypeId selects.
	/// </summary>
	private int[]							laserType = new int[2];
	private GameObject[]					elecAttackColliderList = new GameObject[ATTACK_EMITTER_MAX];
	private GameObject[]					breakPanelModel = new GameObject[4];
	private GameObject[]					normalPanelModel = new GameObject[4];
	/// <summary>
	/// isGrabOn is set on IDLE, JUMP_END and bounce landings and cleared at JUMP_UP_LOOP; isHitBomb
	/// records that the current bounce was ended by a ReactionObjectBase contact.
	/// </summary>
	private bool							isGrabOn, isHitBomb;
	private bool							jumpDir;
	/// <summary>
	/// Non-floor wall contacts in the current bounce; reaching 3 ends the fast phase, and a
	/// ReactionObjectBase hit sets it to 100 to end it at once.
	/// </summary>
	private int								hitWallCount;
	private Vector3							bounceVector;
	private int								sutnLoopCounter;
	/// <summary>
	/// Emitter indices for the next volley, filled by setLaserBallPtn.
	/// </summary>
	private int[]							laserBallPtn = new int[ATTACK_EMITTER_MAX] ;
	/// <summary>
	/// Read by ActionAttack; shootLaser and laserAttackRestart set it to 0 and each JUMP_END lowers
	/// it, so in this class it never rises above 0.
	/// </summary>
	private int								laserBallInterval;

	/// <summary>
	/// Set by setBodyDamage and cleared when a stomp starts; while set, the next IDLE or JUMP_END
	/// forces the STOMP order.
	/// </summary>
	private bool							isGotDamage;
	private int								stompWaveCount;
	
	private float							GuardMoveX;
	private float							damageLandFrame;
	
	private bool							isPlayDeadSE, isPlayDeadSE2, isPlayDeadSE3;
	
	/// <summary>
	/// One entry per damage type, all NO_REACTION, installed as damageActionTbl in Start.
	/// </summary>
	private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionBoss3Tbl = new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]{
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// DEF
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// NORMAL
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// POWER
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// SPLIT
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// EXPLOSION
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// JETLOOP
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_BOUBLE
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_WALL
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_THORN
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_TICKLE
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_ELECTRIC
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_FIRE
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,						// E_THUNDER
	};
	
	/// <summary>
	/// Damage band from HP lost: 0 to 19 lost gives 0, 45 lost gives 2. Any band outside 1 to 3
	/// falls to the default cases, which use the level 0 rows.
	/// </summary>
	private int getDamageLevel(){
		return ( HpMax - hp ) / 20;		// 20ずつ変わる
	}
	
	/// <summary>
	/// Finer band read on DAMAGE in SetAnimeParameter: 20 to 29 HP lost gives 2, 60 to 69 gives 6.
	/// </summary>
	private int getDamageStep(){
		return ( HpMax - hp ) / 10;		// 10ずつ変わる
	}
	
	/// <summary>
	/// Panel index for setBodyDamage: 40 to 49 HP lost gives 0, 70 to 79 gives 3; under 40 lost the
	/// result is negative and no panel breaks.
	/// </summary>
	private int getDamagePanelLevel(){
		return ( HpMax - hp ) / 10 - 4 ;
	}
	
	/// <summary>
	/// Takes w of the air row for the damage level as the wait after a volley; with defaults that
	/// is 40, 30, 20 and 0 frames.
	/// </summary>
	private void setLaserWaitTime(){
		switch( getDamageLevel() ){
		case 1: laserWaitTime = AttackAir2.w;break;
		case 2: laserWaitTime = AttackAir3.w;break;
		case 3: laserWaitTime = AttackAir4.w;break;
		case 0:
		default: laserWaitTime = AttackAir1.w;break;
		}
	}
	
	/// <summary>
	/// Reads component i as an int: 0 x, 1 y, 2 z, 3 w; any other i reads x.
	/// </summary>
	private int getIntFromVector( Vector4 vec , int i ){
		int n = 0;
		switch( i ){
		case 1 : n = (int)vec.y; break;
		case 2 : n = (int)vec.z; break;
		case 3 : n = (int)vec.w; break;
		case 0 :
		default: n = (int)vec.x; break;
		}	
		return n;
	}
	
	private int getLaserTypeId(){
		return isAttackGround ? 0: 1;
	}
	
	private int getLaserType(){
		return laserType[ (int)getLaserTypeId() ];
	}
	
	/// <summary>
	/// Returns the ground or air row for the current damage level, falling back to row 1 for level
	/// 0 and any level outside 1 to 3.
	/// </summary>
	private Vector4 getAttackPram( bool isGround ){
		Vector4 vec = Vector4.zero;
		switch( getDamageLevel() ){
		case 1: vec = isGround ? AttackGround2 : AttackAir2; break;
		case 2: vec = isGround ? AttackGround3 : AttackAir3; break;
		case 3: vec = isGround ? AttackGround4 : AttackAir4; break;
		case 0:
		default: vec = isGround ? AttackGround1 : AttackAir1; break;
		}	
		return vec;
	}
	
		
	private Vector4 getAttackPram(){
		return getAttackPram( isAttackGround );
	}
	
	
	/// <summary>
	/// Ball count for the current slot and laser type, taken from x, y or z of the row; it also
	/// refills laserBallPtn for that count, and shootLaser depends on that before it reads the
	/// pattern.
	/// </summary>
	private int getLaserBallNum(){
		int laserNum = getIntFromVector( getAttackPram(), getLaserType() );
		setLaserBallPtn( laserNum );
		return laserNum;
	}
	
	/// <summary>
	/// Always reads w of the ground row, whatever isAttackGround holds.
	/// </summary>
	private int getStompWaveNum(){
		return getIntFromVector( getAttackPram( true ), 3 ) ;
	}
	
	/// <summary>
	/// Always returns 0, so each volley leaves laserBallInterval at 0.
	/// </summary>
	private int getLaserBallInt(){
		int intervalFrame = 0;
		return intervalFrame;
	}
	
	///////////////////////////////////////////////////////////////
	
	// Use this for initialization
	
	new private void Awake(){
		base.Awake();
		// Each effect prefab is loaded only if not already set, and the four projectile classes
		// are initialised before any instance is spawned.
		if( !elecEffectObject ) 	elecEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Barrier_01" );
		if( !bounceEffectObject ) 	bounceEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Land" );
		if( !muzzleEffectObject ) 	muzzleEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Ball01_Muzzle" );
		if( !muzzleEffectObjectB ) 	muzzleEffectObjectB	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Lazer01_Muzzle" );
		if( !muzzleEffectObjectL ) 	muzzleEffectObjectL	= Resources.Load( "Prefabs/Effects/F_A_Boss03_BigBall01_Muzzle" );
		if( !impactEffectObject ) 	impactEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Impact" );
		if( !damageEffectObject ) 	damageEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Damage_01" );
		if( !panelEffectObject ) 	panelEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Pannel" );
		if( !elecDamageEffectObject ) 	elecDamageEffectObject	= Resources.Load( "Prefabs/Effects/F_A_Boss03_Concent_Damage" );
		S21_LaserBallB.Initialize();
		S22_LaserBall.Initialize();
		S32_LaserBallL.Initialize();
		S27_StompShock.Initialize();
		createAppearCameraObject( "Graphics/Character/P03_BossZ3/fbx/P03_BossZ3Camera" );
	}
		
	/// <summary>
	/// Looks up model parts by child name; the model needs a Waist child, because bodyObject is
	/// dereferenced as soon as the search ends.
	/// </summary>
	new void Start (){
		base.Start();
		InitializeCharacterBase( CharacterBase.CHARACTER_ID.P03_BOSSZ3 );
		InitializeEnemy( 0.11666667f ) ;
		damageActionTbl = damageActionBoss3Tbl;
		isBigLegEnemy = true ;
		deadPrefabName 			= "F_A_Boss03_End_01";
		
		Transform[] transList		= GetChildrenTransform();
		
		// Name matching picks the normal and break models, the Waist body, the five Attack_0N
		// emitters and the four normal and broken panel sets; break models are hidden as they are
		// found.
		foreach(Transform targetTrans in transList){
			if( targetTrans.name == "normal" ){ normalModel = targetTrans.gameObject;normalModel.SetActive( true );}
			else if( targetTrans.name == "break" || targetTrans.name == "break00"  ){ breakModel =  targetTrans.gameObject;breakModel.SetActive( false );}
			else if( targetTrans.name == "Waist" ){ bodyObject= targetTrans.gameObject;}
			else if( targetTrans.name == "Attack_01" ){ elecAttackColliderList[0] = targetTrans.gameObject;}
			else if( targetTrans.name == "Attack_02" ){ elecAttackColliderList[1] = targetTrans.gameObject;}
			else if( targetTrans.name == "Attack_03" ){ elecAttackColliderList[2] = targetTrans.gameObject;}
			else if( targetTrans.name == "Attack_04" ){ elecAttackColliderList[3] = targetTrans.gameObject;}
			else if( targetTrans.name == "Attack_05" ){ elecAttackColliderList[4] = targetTrans.gameObject;}
			else if( targetTrans.name == "normalpanels_00" ){normalPanelModel[0] = targetTrans.gameObject;}
			else if( targetTrans.name == "normalpanels_01" ){normalPanelModel[1] = targetTrans.gameObject;}
			else if( targetTrans.name == "normalpanels_02" ){normalPanelModel[2] = targetTrans.gameObject;}
			else if( targetTrans.name == "normalpanels_03" ){normalPanelModel[3] = targetTrans.gameObject;}
			else if( targetTrans.name == "breakpanels_00" ){setBreakModels( targetTrans.gameObject , 0 );}
			else if( targetTrans.name == "breakpanels_01" ){setBreakModels( targetTrans.gameObject , 1 );}
			else if( targetTrans.name == "breakpanels_02" ){setBreakModels( targetTrans.gameObject , 2 );}
			else if( targetTrans.name == "breakpanels_03" ){setBreakModels( targetTrans.gameObject , 3 );}
		}
		knockBackSpd = 0.2f;
		knockBackStartRate = 70;
		knockBackDecRate = 0.95f;
		
		enemySeNameTable[ 4 ] = "Z3Boss_Jump";
		enemySeNameTable[ 5 ] = "Z3Boss_Fall03";
		enemySeNameTable[ 3 ] = "";
		
		// The shield effect is parented to the body, then turned off silently: isShieldOn starts
		// true, so setShieldBody(false, true) passes its state check and skips the break sound.
		elecObject = Instantiate( elecEffectObject, bodyObject.transform.position, Quaternion.identity ) as GameObject;
		elecObject.transform.parent = bodyObject.transform;
		MainMenu.SetShadowOff( elecObject );
		setShieldBody( false ,true );
	}
	
	/// <summary>
	/// Stores the MoveCrate scene object that introDemoExit and setAppearElecEffect use later, so
	/// this must run before either of them.
	/// </summary>
	protected override void introDemoStart(){
		elecCrate = GameObject.Find( "MoveCrate" );
		GameObject pannel = Instantiate( Resources.Load( "Prefabs/Effects/F_A_Boss03_Demo_02" ) , bodyObject.transform.position, bodyObject.transform.rotation ) as GameObject;
		pannel.transform.parent = bodyObject.transform;
		MainMenu.SetShadowOff( pannel );
		SoundControl.ChangeBGM( "for_Demo/Boss03_Intro" , "Z3_S5_Boss3_Loop" );
	}
	
	protected override void introDemoExit(){
		Animator anime = elecCrate.GetComponent<Animator>();
		anime.SetTrigger( "moveStart" );
		Vector3 pos = elecCrate.transform.position;
		// Crate effects are placed one unit below the crate's origin.
		pos.y -=1;
		GameObject pannel = Instantiate( Resources.Load( "Prefabs/Effects/F_A_Boss03_Concent" ) , pos, Quaternion.identity ) as GameObject;
		pannel.transform.parent = elecCrate.transform;
		MainMenu.SetShadowOff( pannel );
		SoundControl.ChangeBGM( "Z3_S5_Boss3_Intro" , "Z3_S5_Boss3_Loop" );
	}
	
	/// <summary>
	/// Keeps the broken panel set hidden until setBodyDamage shows it.
	/// </summary>
	private void setBreakModels( GameObject obj , int id ){
		breakPanelModel[id] = obj;
		breakPanelModel[id].SetActive(false);
	}
	
	/// <summary>
	/// Called after a successful SetDamage. It sets isGotDamage so a stomp follows, then breaks the
	/// panel for the current panel level once, since the normal panel's activeSelf check stops a
	/// repeat. At level 3 it also attaches the damage effect that boss3ActionDead later destroys.
	/// </summary>
	private void setBodyDamage(){
		isGotDamage = true;
		int level = getDamagePanelLevel();
		if( level < 0 || level >3) return;
		if( level == 3 ){
			damageEffectGameObject = Instantiate( damageEffectObject, bodyObject.transform.position, bodyObject.transform.rotation ) as GameObject;
			damageEffectGameObject.transform.parent = bodyObject.transform;
			MainMenu.SetShadowOff( damageEffectGameObject );
		}
		if( level > 3 )level = 3;
		if( normalPanelModel[ level ].activeSelf ){
			normalPanelModel[ level ].SetActive( false );
			breakPanelModel[ level ].SetActive( true );
			BreakableObject breakObj = breakPanelModel[ level ].GetComponent<BreakableObject>();
			if( breakObj ){
				breakObj.ActivateDestroyedModel( true , 1 , false , null );
			}
			// GetComponentsInChildren includes the panel root itself, so one effect is spawned for
			// the root and one for each descendant.
			Transform[] pannels = breakPanelModel[ level ].transform.GetComponentsInChildren<Transform>();
			
			foreach( Transform t  in pannels ){
				GameObject pannel = Instantiate( panelEffectObject, t.transform.position, t.transform.rotation ) as GameObject;
				pannel.transform.parent = bodyObject.transform;
				MainMenu.SetShadowOff( pannel);
			}
		}
	}
	
	/// <summary>
	/// Returns unchanged when there is no shield object or the state already matches, so the sounds
	/// play only on real transitions; isInit silences the break sound.
	/// </summary>
	private void setShieldBody( bool sw , bool isInit = false){
		if( !elecObject || isShieldOn == sw ) return;
		if( sw ){
			elecObject.SetActive( true );
			SoundControl.PlaySE("Z3Boss_Barrier" , this , float.MaxValue );
		} else {
			elecObject.SetActive( false );
			if ( !isInit ) SoundControl.PlaySE("Z3Boss_BreakBarrier" , this , float.MaxValue );
		}
		isShieldOn = sw;
	}
	
	private void setGrabBody( bool sw ){
		isGrabOn = sw;
		if( sw ) SetStatusFlagOnAndOff( STATUS_FLAG.GROUND , STATUS_FLAG.AIR );
	}
	
	/// <summary>
	/// Reacts to table changes. IDLE and JUMP_END restore shield and grab and queue a stomp after
	/// damage, and JUMP_END also lowers laserBallInterval; JUMP_UP_LOOP drops grab, and
	/// JUMP_DOWN_START fires an air volley.
	/// </summary>
	protected override void SetAnimeParameter( Command.TABLE tbl ){
		base.SetAnimeParameter( tbl );
		switch( tbl ){
		case Command.TABLE.IDLE		:
		case Command.TABLE.JUMP_END	:
			isFlyingEnemy = false;
			setShieldBody( true , false );
			setGrabBody(true);
			if( isGotDamage ) SetForceCommandTable( (Command.ORDER)BOSS_Z3_ORDER.STOMP , (Command.TABLE)BOSS_Z3_TABLE.STOMP_START , Command.FLAG.DUMMY ,false);
			if( tbl == Command.TABLE.JUMP_END ){
				setLandEffect(transform.position,Quaternion.identity);
				laserBallInterval -- ;
				bodyObject.collider.isTrigger = true;
			}
			break;
		case Command.TABLE.JUMP_UP_LOOP	:
			setGrabBody(false);
			break;
		case Command.TABLE.DEAD:
			freezeTrumboBossDead();
			GameSystem.gameControlEffectManager.FrameStopStop( 30 );
		break;
		case Command.TABLE.JUMP_DOWN_START:
			bodyObject.collider.isTrigger = true;			shootLaser( false );			break;
			
		
		case Command.TABLE.DAMAGE:
			// The ground laser type is set to 1 when a DAMAGE table starts with 20 to 29 HP lost,
			// and to 2 with 60 to 69 lost.
			int level = getDamageStep();
			if( level == 2 ) laserType[0] = 1;
			else if( level == 6 ) laserType[0] = 2;
			break;
		}
	}
	
	private void setLandEffect( Vector3 pos , Quaternion angle ){
		GameObject bounceFoot = Instantiate( bounceEffectObject , pos, angle) as GameObject;
		bounceFoot.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff( bounceFoot )			;
	}
	protected override  bool CheckAttackDamage( GameObject attacker_obj , Vector3 dmg_pos , CharacterBase attacker = null ){
		// Push for the attacker: -15 when it is left of the boss, 15 when right, 0 with no
		// attacker.
		float s = attacker ? ( ( attacker.transform.position.x < transform.position.x ) ? -15.0f : 15.0f ): 0;
		
		//バウンド中！爆弾ヒット判定
		if( !isHitBomb && currentCommand.order == (Command.ORDER)BOSS_Z3_ORDER.BOUNCE ){
			// Only counts once per bounce, and only while ActionStep is END, the step
			// bounceControl sets once the loop animation starts.
			ReactionObjectBase reaction = attacker_obj.GetComponent<ReactionObjectBase>();
			if( reaction && isDamageAcceptable() && ActionStep == ACTION_STEP.END ){
				isHitBomb = true;
				// Forces the next BOUNCE_LOOP frame into its exit branch, which then picks the
				// BOUNCE_DOWN animations.
				hitWallCount = 100;
				GameObject sparkObj = Instantiate( elecDamageEffectObject, bodyObject.transform.position, bodyObject.transform.rotation ) as GameObject;
				sparkObj.transform.parent = bodyObject.transform;
				MainMenu.SetShadowOff( sparkObj );
				Vector3 sePos = transform.position;
				sePos.y = 0;
				SoundControl.PlaySE( "Z3Boss_ElectricShock" , sePos  );
			}
			else if( !attacker && attacker_obj.layer == 8 ){	//プレイヤーじゃない、動く足場
				Vector3 dmgPos = attacker_obj.transform.position;
				float ambientZ = 0;
				bool isCutEnable = false;
				int currentWall = -1;
				// The contact's world position picks the wall: below y 10 floor, above 28 ceiling,
				// left of x -30 or right of 30 the side walls, and the matching velocity component
				// is turned away from it. A contact matching none leaves the vector unchanged and
				// currentWall at -1.
				if( dmgPos.y < 10 ){
						bounceVector.y = Mathf.Abs(bounceVector.y);
						isCutEnable = true;
						currentWall = 0;
					}
				else if( dmgPos.y > 28 ){
					    bounceVector.y = -Mathf.Abs(bounceVector.y);
						ambientZ = 180;
						currentWall = 1;
					}
				else if( dmgPos.x < -30 ){
					    bounceVector.x = Mathf.Abs(bounceVector.x);
						ambientZ = -90;
						currentWall = 2;
					}
				else if( dmgPos.x > 30 ){
					    bounceVector.x = -Mathf.Abs(bounceVector.x);
						ambientZ = 90;
						currentWall = 3;
					}
				// Floor contacts never count toward the 3; ceiling, floor, left wall and right
				// wall in turn reach 3.
				if( !isCutEnable ) hitWallCount ++;
				// Effect and sound play only when the wall differs from the last one, and floor
				// ones stop once the count reaches 3.
				if( lastWall != currentWall  ){
					if( hitWallCount < 3 || !isCutEnable ){
						setLandEffect(dmg_pos, Quaternion.Euler(0 , 0, ambientZ) ) ;
						SoundControl.PlaySE( "Z3Boss_Bounce" , this );
					}
				}
				lastWall = currentWall;
			}
			else if( attacker ){
				attacker.SetKnockBack( base.gameObject , s ,10  ) ;
			}
			// Every contact during a bounce shakes the camera and returns false, so nothing here
			// damages the boss.
			GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeLL );
			return false;
		}
		
		// Only a trumbo attacker can damage or provoke the boss, and never while it is already
		// damaged, appearing or stomping.
		if( !attacker || !attacker.isTrumbo() || currentCommand.order == Command.ORDER.DAMAGE || currentCommand.order == (Command.ORDER)BOSS_ORDER.APPEAR || currentCommand.order == (Command.ORDER)BOSS_Z3_ORDER.STOMP ) return false; 
		
		// For an attacking trumbo: when grabbed, the shield decides between damage and a guard;
		// when neither grabbed nor flying, a bounce starts.
		if( attacker.isAttacking() ){
			if( isGrabOn ){
				if( !isShieldOn ){
					if( SetDamage(  attacker_obj , DAMAGE.S , dmg_pos , BODY_DIR.PRESSED , ATTACK_TYPE.NORMAL ) ){
						setBodyDamage();
					}
				}
				else {
					// s below 0 means the attacker is on the left, which picks GUARD_R.
					Command.TABLE guardTable = ( s < 0 ) ? (Command.TABLE)BOSS_Z3_TABLE.GUARD_R  : (Command.TABLE)BOSS_Z3_TABLE.GUARD_L;
					SetForceCommandTable( Command.ORDER.GUARDED , guardTable , Command.FLAG.DUMMY ,false );
					damagePosition = dmg_pos;
					SoundControl.PlaySE("Guard" , this );					
				}
			}
			else if( !isFlyingEnemy ){
				SetForceCommandTable( (Command.ORDER)BOSS_Z3_ORDER.BOUNCE , (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_START , Command.FLAG.DUMMY ,false );
				SoundControl.PlaySE("Guard" , this );					
			}
		}
		// Every trumbo contact that gets this far is knocked back and returns true, even one that
		// is not attacking.
		attacker.SetKnockBack( base.gameObject , s , 10 ) ;
		
		return true;
	}
	
	/// <summary>
	/// Runs each frame. When attackIntervalFrame drops below 0 it alternates: with attackCycle
	/// false it first tries setAttackAI; if that fails, or attackCycle is true, it presses R_DOWN
	/// with the lever toward jumpDir and clears attackCycle.
	/// </summary>
	protected override void UpdateAI( PlayerControl player ){
		if( isContinueAI() ){
			padStatus |= PAD_BUTTON.R_UP;
			return;
		}
		//進入停止中のAIを行わない
		if( SleepAI || player.CheckStatusFlag( STATUS_FLAG.IGNORE_PAD) ) return;
		
		attackIntervalFrame -= AnimeBase.TimeDeltaFrame;
		if( attackIntervalFrame < 0 ){
			
			if( !attackCycle ){
				if( setAttackAI( true , 0 ) ){attackCycle = true; return; }
			}
			SetAttackFrame();
			// jumpDir is re-aimed at PutEnemyX only when checkMoveLimit returns false for the
			// current x; otherwise the previous direction stays.
			if( !checkMoveLimit( transform.position.x ) ){
				jumpDir = ( PutEnemyX > transform.position.x  ) ;
			}
			padTrigger |= PAD_BUTTON.R_DOWN;
			padStatus |= PAD_BUTTON.R_UP;
			leverX = jumpDir ? 1 : -1;
			attackCycle = false;
		}
	}
	
	/// <summary>
	/// Forces LAZER_BALL while laserBallInterval is 0 or less, otherwise IDLE.
	/// </summary>
	protected override void ActionAttack()	{
		switch( ActionStep ){
		case ACTION_STEP.INIT:
			if( laserBallInterval <= 0 ){
				SetForceCommandTable( (Command.ORDER)BOSS_Z3_ORDER.LAZER_BALL , Command.TABLE.ATTACK_EX_START , Command.FLAG.DUMMY ,false);
			}
			else{
				SetForceCommand( Command.ORDER.IDLE  , false );}
			ActionStep = ACTION_STEP.WAIT;
			break;
		}
	}
	
	/// <summary>
	/// Frame-by-frame stages of the BOUNCE order, started by CheckAttackDamage, which also feeds it
	/// wall contacts.
	/// </summary>
	private void bounceControl(){
		switch( (BOSS_Z3_ACTION_STEP)ActionStep ){
		case BOSS_Z3_ACTION_STEP.BOUNCE_INIT:
			isHitBomb = false;
			// While flying, the main collider is off and the body collider solid, so contacts
			// arrive through the body; both switch back when the bounce slows.
			collider.enabled = false;
			bodyObject.collider.isTrigger = false;
			hitWallCount = 0;
			sutnLoopCounter = stunLoopCnt;
			isFlyingEnemy = true;
			// Launch runs from the player's collider toward the body's at speed 80: a player
			// directly to the left gives (80, 0, 0).
			bounceVector = bodyObject.collider.transform.position - GameControl.GetInstance.Player.collider.transform.position;
			bounceVector = bounceVector.normalized * 80;
			SoundControl.PlaySE( "Z3Boss_Blown" , this);
			ActionStep = ACTION_STEP.WAIT;
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_START:
			if( isAnimeEnd() ) {
				SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_LOOP );
				ActionStep = ACTION_STEP.END;
			}
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_LOOP:
			// Velocity is reapplied every frame so the flips from CheckAttackDamage take effect;
			// once 3 walls are counted it drops to 20% and the bounce ends.
			if( hitWallCount < 3 ){
				SetVelocity(bounceVector.x , bounceVector.y , 0 );
			}
			else{
				SetVelocity(bounceVector.x *0.2f, bounceVector.y*0.2f , 0 );
				collider.enabled = true;
				bodyObject.collider.isTrigger = true;
				SetAnimeByTable( isHitBomb ? (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_DOWN_START : (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_HIT_START );
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_HIT_START:
			// If the front leg is already on the ground it goes straight to the end animation;
			// otherwise it waits for the start animation to end and switches to the falling loop.
			if( CheckFrontLegOn() ){
				isFlyingEnemy = false;
				SetAnimeByTable( isHitBomb ? (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_DOWN_END : (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_HIT_END );
				ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
			} else if ( isAnimeEnd() ) {
				//トランボ上昇注意
				SetAnimeByTable( isHitBomb ? (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_DOWN_LOOP : (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_HIT_LOOP );
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_HIT_LOOP:
			// On landing, a ReactionObjectBase hit drops the shield and enters the stun stage,
			// otherwise the hit end plays. Both restore grab, which with the shield down lets
			// trumbo attacks deal damage.
			if( CheckFrontLegOn() ){
				if( isHitBomb ){
					setShieldBody( false , false );
					setLandEffect(transform.position,Quaternion.identity);
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_DOWN_END );
					SoundControl.PlaySE("Z3Boss_Fall01"  , this);
					ActionStep =ACTION_STEP.JUMP_CANNON_INIT;
				}
				else{
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_HIT_END );
					SoundControl.PlaySE("Z3Boss_Fall03"  , this);
					ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
				}
				setGrabBody(true);
				isFlyingEnemy = false;
			}
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_STUN_LOOP:
			if( isAnimeEnd() ){
				// The counter starts at stunLoopCnt and is decremented before the test: with 3 the
				// stun loop replays twice, then STUN_END plays.
				if( --sutnLoopCounter > 0){
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_STUN_LOOP );
					ActionStep =ACTION_STEP.JUMP_CANNON_INIT;
				}
				else{
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.BOUNCE_STUN_END );
					ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
				}
			}
			break;
		case BOSS_Z3_ACTION_STEP.BOUNCE_HIT_END:
			// After the end animation, laserAttackRestart makes the AI try an attack first once 60
			// frames pass.
			if( isAnimeEnd() ){
				bodyObject.collider.isTrigger = false;
				laserAttackRestart();
				SetForceCommand( Command.ORDER.IDLE , false);
				ActionStep = ACTION_STEP.JUMP_HEADBUTT_INIT;
			}
			break;
		}
	}
	
	/// <summary>
	/// Advances the current slot's type, wrapping 2 back to 0, and reports whether that type fires
	/// any balls.
	/// </summary>
	private bool incLaserType(){
		int type = laserType[(int)getLaserTypeId()];
		if( ( ++ type ) >= (int)LaserTypeMax ){
			type = 0;
		}
		laserType[ (int)getLaserTypeId()] = type;
		return getLaserBallNum() != 0;
	}
	
	private string getLaserName(){
		string name;
		switch( getLaserType() ){
		case 0: name = "S22_LaserBall"; break;
		case 1: name = "S21_LaserBallB"; break;
		case 2: name = "S32_LaserBallL" ; break;
		default: name = "S22_LaserBall"; break;
		}
		return name;
	}
	
	private Object getLaserMuzzleObj(){
		Object obj;
		switch( getLaserType() ){
		case 0: obj = muzzleEffectObject; break;
		case 1: obj = muzzleEffectObjectB; break;
		case 2: obj = muzzleEffectObjectL; break;
		default: obj = muzzleEffectObject;break;
		}
		return obj;
	}
	
	/// <summary>
	/// Spawns one ball at emitter num, aimed along (-1, 0, 0) turned by -angle about z: 90 gives
	/// up, 135 up-right, 45 up-left, 180 right, 0 left.
	/// </summary>
	private void shootLaserBall( int num ){
		
		float[]	laserAngles =  new float[] {  90,  135, 45, 180,0  };
		float angle = laserAngles[num];
		GameObject shootPos = elecAttackColliderList[num];

		string laserName = getLaserName();
		GameObject laserObj	 = Instantiate( Resources.Load( "Prefabs/Enemy/"+ laserName ) , shootPos.transform.position, transform.rotation) as GameObject;
		laserObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff( laserObj );
		S_LaserBallBase ball = laserObj.GetComponent<S_LaserBallBase>();
		ball.initializeVelocity = Quaternion.Euler(0, 0, -angle) * new Vector3( -1,0,0);
		ball.BulletLife = laserBallLife;
		ball.SetDisappearBullet( this , false);
		// Type 2 balls never vanish on hitting a character; the other types follow
		// isDisappearHitSelf.
		ball.IsDisappearWhenHitChar = ( getLaserType() == 2 ) ? false : isDisappearHitSelf ;
		GameObject muzzle = Instantiate( getLaserMuzzleObj() , shootPos.transform.position , shootPos.transform.rotation ) as GameObject;
		muzzle.transform.parent = shootPos.transform;
		MainMenu.SetShadowOff( muzzle );
	}
	
	/// <summary>
	/// Maps a ball count to emitter indices: 2 uses emitters 1 and 2, 4 uses 1 to 4, and any other
	/// count takes emitters from 0 in order, so 1 fires straight up and 3 fires up, up-right and
	/// up-left.
	/// </summary>
	private void setLaserBallPtn(int num){
		for(int cnt =0 ; cnt < ATTACK_EMITTER_MAX ; cnt ++){
			laserBallPtn[cnt] = cnt ;
		}
		
		switch( num ){
		case 2: laserBallPtn[0] =1; laserBallPtn[1] =2; break;
		case 4: laserBallPtn[0] =1; laserBallPtn[1] =2; laserBallPtn[2] =3; laserBallPtn[3] =4;  break;
		default: break;
		}
	}
	
	/// <summary>
	/// Tries up to three type advances, stopping at the first type with a non-zero ball count, then
	/// fires that many balls; if all three counts are zero the volley is empty. incLaserType reads
	/// isAttackGround as it stood before this call stores isGround.
	/// </summary>
	private void shootLaser( bool isGround = true){
		laserBallInterval = getLaserBallInt();
		for( int cnt = 0 ; cnt < LaserTypeMax ; cnt ++){
			if( incLaserType( ) ) break;
		}
		isAttackGround = isGround;
		
		// getLaserBallNum is evaluated again on every pass and refills laserBallPtn each time.
		for( int n =0; n < getLaserBallNum() ; n ++){
			shootLaserBall( laserBallPtn[ n ] );
		}
	}
	
	/// <summary>
	/// Frame-by-frame stages of the LAZER_BALL order: a ground volley at frame 0, then IDLE when
	/// the animation ends or laserWaitTime frames pass.
	/// </summary>
	private void shootLaserBall(){
		switch( ActionStep ){
		case ACTION_STEP.INIT:
			setLaserWaitTime();
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if( CheckJustFrameOrGreater( frame , 0 ) ){
				shootLaser();
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if( isAnimeEnd() || CheckJustFrameOrGreater( frame , laserWaitTime ) ) {
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			SetForceCommand( Command.ORDER.IDLE , false );
			break;
		}
	}
	
	/// <summary>
	/// Two shocks move right and left at StompShockSpeed, with an impact effect and a camera shake.
	/// </summary>
	private void landingShock(){
		for( int cnt=0 ; cnt < 2 ; cnt ++ ){
			GameObject shockObj = Instantiate( Resources.Load( "Prefabs/Enemy/S27_StompShock" ) , transform.position , transform.rotation ) as GameObject;
			shockObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff( shockObj );
			S27_StompShock shock = shockObj.GetComponent<S27_StompShock>();
			shock.initializeVelocity = new Vector3( (cnt == 0)?  1 : -1 ,0 );
			shock.Speed = StompShockSpeed;
		}
		GameObject impactObj = Instantiate( impactEffectObject , transform.position , Quaternion.identity ) as GameObject;
		impactObj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff( impactObj )				;
		GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeSL );
	}
	
	/// <summary>
	/// Makes the next expired interval, 60 frames on, try setAttackAI before any jump.
	/// </summary>
	private void laserAttackRestart(){
		attackCycle = false;
		laserBallInterval = 0;
		attackIntervalFrame =60;
	}
	
	/// <summary>
	/// Frame-by-frame stages of the STOMP order. Each animation end releases a shock and lowers the
	/// count: with 3 waves STOMP_LOOP plays twice, then STOMP_END, for three shocks; a count of 0
	/// or 1 goes straight to STOMP_END.
	/// </summary>
	private void stompAttack(){
		switch( ActionStep ){
		case ACTION_STEP.INIT:
			stompWaveCount = getStompWaveNum();
			isGotDamage = false;
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if( isAnimeEnd() ){
				if( --stompWaveCount <= 0 ){
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.STOMP_END );
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				else{
					SetAnimeByTable( (Command.TABLE)BOSS_Z3_TABLE.STOMP_LOOP );
				}
				landingShock(); 
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if( isAnimeEnd() ){
				laserAttackRestart();
				SetForceCommand( Command.ORDER.IDLE , false);
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}
	}
	
	/// <summary>
	/// Guard slide: starts at 5 away from the player and shrinks by 20% on each WAIT frame, 5, 4,
	/// 3.2 and so on.
	/// </summary>
	private void guardMove(){
		switch ( actionStep ) {
		case ACTION_STEP.INIT :
			GuardMoveX = ( GameControl.GetInstance.Player.transform.position.x < transform.position.x ) ? 5 : -5;
		break;
		case ACTION_STEP.WAIT :
			GuardMoveX *= 0.8f; 
			UpdateRun( GuardMoveX );
		break;
		}
	}

	/// <summary>
	/// Death sequence: entry moves the body to layer 20 and plays sounds, then the frame 50 fall
	/// sound and the animation end lead to END, where deadWaitTimer and modelDestroyTimer count
	/// down. Each one-shot sound or shake has its own flag. After the goal is set the step becomes
	/// JUMP_UPPER_INIT, which has no case, so nothing further runs.
	/// </summary>
	private void boss3ActionDead(){
		switch ( actionStep ) {
		case ACTION_STEP.INIT :
			bodyObject.layer = 20;
			SoundControl.PlaySE( "Boss_FinishBlow" , this);
			SoundControl.PlaySE( "Z3Boss_Dead" , this);
			actionStep = ACTION_STEP.WAIT;
		break;
		case ACTION_STEP.WAIT :
			if( !isPlayDeadSE && CheckJustFrameOrGreater( frame, 50.0f ) ){
				SoundControl.PlaySE( "Z3Boss_Fall03" , this);
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeML );
				isPlayDeadSE = true;
			}
			if( isAnimeEnd() ){
				setDeadEffect();
				SoundControl.PlaySE( "Z3Boss_Flash" , this);
				actionStep = ACTION_STEP.END;
			}
		break;
		case ACTION_STEP.END :
			if( !isPlayDeadSE2 && CheckJustFrameOrLesser( deadWaitTimer, 120.0f )  ){
					SoundControl.PlaySE( "Z3Boss_Explosion" , this);
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeML );
				isPlayDeadSE2 = true;
			}
			if( !isPlayDeadSE3 && CheckJustFrameOrLesser( deadWaitTimer, 50.0f )  ){
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeLL );
				isPlayDeadSE3 = true;
			}
			// The > 0 test makes the destroy happen only on the frame the timer crosses zero.
			if( modelDestroyTimer > 0 && ( modelDestroyTimer -= AnimeBase.TimeDeltaFrame ) <= 0 ){
				Destroy( damageEffectGameObject );
				Destroy( normalModel );
			}
			if( ( deadWaitTimer -= AnimeBase.TimeDeltaFrame ) < 0){
				GoalEvent.SetGoal( false  , "" );
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
		break;
		}
	}
	
	/// <summary>
	/// GUARDED and DAMAGE get extra handling before the base call; DEAD is handled entirely here
	/// and returns before it.
	/// </summary>
	protected override void CommonAction( Command.ORDER com ){
	
		switch ( com ) {
		case Command.ORDER.GUARDED:	
			guardMove();	
		break;
		case Command.ORDER.DAMAGE:
			// On entry the landing effect is scheduled for frame 20; once it plays the threshold
			// moves to 100.
			if( actionStep == 0 ){ 
				damageLandFrame = 20;	
				bodyObject.collider.isTrigger = false;
				GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.ShakeFrameStopLarge );
			}
			else if( CheckJustFrameOrGreater( frame , damageLandFrame ) ){
				setLandEffect(transform.position,Quaternion.identity);
				damageLandFrame = 100;
			}
		break;
		case Command.ORDER.DEAD	: 
			boss3ActionDead();
			return;
		}
	
		base.CommonAction( com)	;
	}

	private void setAppearLandEffect(){
		// Frames of the intro landings; appearLandStep moves on after each effect, and the final
		// 10000 holds it after the fifth landing.
		float[] appearLandFrame = new float[]{ 111.0f  ,142.0f ,169.0f , 281.0f,475f,10000}; 
		if( CheckJustFrameOrGreater( frame , appearLandFrame[ appearLandStep ] ) ){
			setLandEffect( transform.position , Quaternion.identity );
			appearLandStep ++;
		}
	}

	private int appearLandStep;
	
	void setAppearElecEffect( float frm ){
		// Fires once, at frame frm, and uses the elecCrate found by introDemoStart.
		if( !isAppearElecEnd && CheckJustFrameOrGreater( frame , frm ) ){
			Vector3 pos = elecCrate.transform.position;			pos.y -=1;
			GameObject pannel = Instantiate( Resources.Load( "Prefabs/Effects/F_A_Boss03_Demo_01" ) , pos, Quaternion.identity ) as GameObject;
			pannel.transform.parent = elecCrate.transform;
			MainMenu.SetShadowOff( pannel );
			isAppearElecEnd = true;
		}
	}
	
	private bool isAppearElecEnd;
	
	
	/// <summary>
	/// Runs the base action first, then the stages of whichever Z3 order is current.
	/// </summary>
	protected override void CharacteristicAction( Command.ORDER com ){
	
		base.CharacteristicAction( com );
		switch( ( BOSS_Z3_ORDER )com ){
			case BOSS_Z3_ORDER.BOUNCE : 	bounceControl();	break;
			case BOSS_Z3_ORDER.LAZER_BALL : shootLaserBall();	break;
			case BOSS_Z3_ORDER.STOMP : stompAttack();	break;
			// BOUNCE - 1 is BOSS_ORDER.APPEAR, the order played during the appearance, which times the
			// intro landing and crate effects.
			case BOSS_Z3_ORDER.BOUNCE - 1 : setAppearLandEffect(); setAppearElecEffect( 80 );
				break;
		}
	}
	
}
