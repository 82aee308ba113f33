/*
 * Drives a tracked boss enemy: each frame it rolls forward, gets angrier as it crosses set x
 * positions, and swaps between a homing fireball volley and a barrage of bouncing fire or rolling
 * bombs. Awake loads the projectile and muzzle prefabs, and Start finds the emitter child
 * transforms that every shot and effect uses. UpdateAI counts down the attack interval and sets up
 * the next attack. CommonAction handles ordinary orders, falling off the ground, death and the
 * anger level. CharacteristicAction dispatches the boss's own orders. Every shared step machine
 * uses the base ActionStep/actionStep counter, which each routine moves forward one frame at a
 * time.
 */
using UnityEngine;

public class P01_BossZ1 : P_BossBase {

	[SerializeField]
	private bool BiteAttackExist = false;
	[SerializeField]
	private float BiteMoveSpeed = 2.5f;
	[SerializeField]
	private float DamageMoveSpeed = 1.5f;
	[SerializeField]
	private float fireBallStartX = 0;
	[SerializeField]
	private bool AngryActionExist = false;
	[SerializeField]
	private Vector3 AngryPosX = new Vector3( 75.0f-0, 95.0f-0,10000.0f);
	[SerializeField]
	private Vector3 AttackIntervalAngry = new Vector3( 3.0f, 2.0f, 1.0f );
	[SerializeField]
	private Vector3 RunSpeedAngry = new Vector3( 0.75f, 0.75f, 0.75f );
	[SerializeField]
	private Vector3 FireBallNum = new Vector3( 3, 5, 8 );
	[SerializeField]
	private Vector3 BounceFireNum = new Vector3( 1, 3, 5 );
	[SerializeField]
	private Vector3 RollingBombNum = new Vector3( 0, 1, 2 );
	[SerializeField]
	private float homingWaitTime = 1.0f;
	[SerializeField]
	private float fireBallWidth = 10f;
	[SerializeField]
	private float deadWaitTimer = 100.0f;

	/// <summary>
	/// Index 0 to 2 into the per-level vectors; CommonAction raises it by one on each idle frame
	/// spent past the current AngryPosX threshold.
	/// </summary>
	private int angryLevel = 0;
	public bool isAngryMode {
		get { return (angryLevel != 0 ); }
	}

	private GameObject	emitterCannon	= null;
	private GameObject emitterFireBall	= null;
	private GameObject emitterBody		= null;
	/// <summary>
	/// Set only to 0 in this class, so the volley's wait step goes through at once.
	/// </summary>
	private float cannonWaitTimer		= 0.0f;
	private ParticleSystem jawSmokeEffect = null;

	private Object	fireBallObject	= null;
	private Object	bounceFireObject= null;
	private Object	bombObject		= null;

	private Object	muzzleObject01	= null;
	private Object	muzzleObject02	= null;

	private bool	isDeadEffectEnd1	= false;
	private bool	isDeadEffectEnd2	= false;
	private bool	isDeadEffectEnd3	= false;
	private float	moveBackTimer		= 0.0f;

	private bool	isDeadPos			= false;
	private bool	isCaterpillarSePlay	= false;
	private float	bossOldX			= 0.0f;

	/// <summary>
	/// Delay before the next shot, counted down by Time.deltaTime during the volley; set to 0 after
	/// a fireball and to DEFAULT_MOVE_SPEED after a bounce fire or bomb.
	/// </summary>
	private float	shootInterval		= 0.0f;
	/// <summary>
	/// Per-shot homing delay and aim offset, both set at volley start and lowered after each
	/// fireball.
	/// </summary>
	private float	homingTime			= 1.0f;
	private float	aimingOfset			= 32.0f;
	/// <summary>
	/// Keeps the extra bite effect from spawning more than once per bite; biteAttack clears it when
	/// the hit window closes.
	/// </summary>
	private bool	biteEffectPlaying	= false;
	/// <summary>
	/// Flipped at every barrage start, so bomb and bounce-fire turns alternate.
	/// </summary>
	private bool	isBomb				= false;

	// 火球射撃の切り替え
	private bool	ballType			= false;

	// 登場演出フラグ
	private bool	isAppearElecEnd		= false;
	private bool	isAppearSE			= false;
	private bool	isAppearStopSE		= false;
	private GameObject gaoEff			= null;
	private GameObject gaoEff2			= null;

	// フレーム定数.
	private const float MOVE_DUST_TANK_FRAME_1 = 10.0f;
	private const float MOVE_DUST_TANK_FRAME_2 = 50.0f;

	/// <summary>
	/// Two groups of names share the values 0 to 4; the step routines cast the base ActionStep to
	/// this enum, so each case matches the step's numeric value, not its base name.
	/// </summary>
	private enum BOSS_Z1_ACTION_STEP : byte {
		BITE_INIT = 0,
		BITE_WAIT = 1,
		BITE_ATTACK = 2,
		BITE_FOLLOW = 3,
		BITE_END = 4,

		FIREBALL_INIT = 0,
		FIREBALL_BEGIN = 1,
		FIREBALL_LOOP = 2,
		FIREBALL_WAIT = 3,
		FIREBALL_END = 4,
	}

	/// <summary>
	/// Boss-only orders, cast to Command.ORDER when forced and cast back in CharacteristicAction to
	/// dispatch.
	/// </summary>
	public enum BOSS_Z1_ORDER : byte {
		BITE = 24,
		FIREBALL = 25,
		ANGRY = 26,
	}

	/// <summary>
	/// Animation table ids paired with the orders above and cast to Command.TABLE.
	/// </summary>
	public enum BOSS_Z1_TABLE : byte
	{
		BITE = 45,
		FIREBALL = 46,
		ANGRY = 47,
	}

	// ボス専用の弾幕選択用enum
	public enum BOSS_Z1_ATTACK_TYPE : byte
	{
		FIRE,
		BOUNCE,
		BOMB,
	}

	//-------------------------------------
	// ダメージテーブル
	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]	damageActionBossZ1Tbl = {
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 通常
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 射撃(貫通
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// ロックショット単発
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// ロックショット貫通
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 斬撃
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// 真空波
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// 山嵐
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// 虎牙破斬
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// 飛燕連脚
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,			// 蒼破刃
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 斬地
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 斬月
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,		// 兜割
	};

	//怒りレベルとVectorから適正な値を探し出す.
	private float getFloatFromVector(Vector3 v)
	{
		// Level 1 returns y and level 2 returns z; level 0 and any other level fall through to x.
		// For example, AttackIntervalAngry (3,2,1) at level 1 gives 2.0.
		float l_result = 0.0f;
		switch (angryLevel)
		{
			case 0:
			default:
				l_result = v.x;
				break;
			case 1:
				l_result = v.y;
				break;
			case 2:
				l_result = v.z;
				break;
		}
		return l_result;
	}

	private int getIntFromVector(Vector3 v)
	{
		int l_result = 0;
		switch (angryLevel)
		{
			case 0:
			default:
				l_result = (int)v.x;
				break;
			case 1:
				l_result = (int)v.y;
				break;
			case 2:
				l_result = (int)v.z;
				break;
		}
		return l_result;
	}

	private int getAttackNumBoss( BOSS_Z1_ATTACK_TYPE type = BOSS_Z1_ATTACK_TYPE.FIRE )
	{
		// With no argument the fireball count is used; for example, at level 2 this gives
		// FireBallNum.z = 8.
		int retNum = 0;
		switch( type )
		{
			case BOSS_Z1_ATTACK_TYPE.BOMB:
				retNum	= getIntFromVector( RollingBombNum );
				break;

			case BOSS_Z1_ATTACK_TYPE.BOUNCE:
				retNum	= getIntFromVector( BounceFireNum );
				break;

			default:
			case BOSS_Z1_ATTACK_TYPE.FIRE:
				retNum	= getIntFromVector( FireBallNum );
				break;
		}

		return retNum;
	}

	//--------------------------------------------------
	new private void Awake()
	{
		// The method is declared with new, so the base Awake has to be called explicitly here.
		base.Awake();

		// ファイヤーボール
		fireBallObject = S17_FireBall.Initialize();
		
		bounceFireObject = S19_BounceFire.Initialize();

		// 爆弾
		bombObject = S24_RollingBomb.Initialize();

		// 砲台手
		if ( !muzzleObject01 )
		{
			// Each muzzle prefab is loaded only while its field is still empty.
			muzzleObject01	= Resources.Load("Prefabs/Effects/F_A_Boss01_Muzzle_01");
		}

		// 小顎
		if ( !muzzleObject02 )
		{
			muzzleObject02	= Resources.Load("Prefabs/Effects/F_A_Boss01_Muzzle_02");
		}

		// カメラシェイク演出用オブジェクトの読み込み
		createAppearCameraObject("Graphics/Character/P01_BossZ1/fbx/P01_BossZ1Camera");
	}

	void Start()
	{
		base.Start();

		// SE再生距離の設定.
		SetAudioSouceDistance( MOVE_DUST_TANK_FRAME_1, 80.0f );

		InitializeCharacterBase(CharacterBase.CHARACTER_ID.P01_BOSSZ1);

		InitializeEnemy( 0.11666667f );

		// ダメージテーブルの設定
		damageActionTbl = damageActionBossZ1Tbl;
		// 攻撃間隔は別途計算する
		isIntervalAttack = true;

		// ガード
		guardType = GUARD_TYPE.UP;

		GameObject	obj;
		// The children are matched by name: Attack01 to Attack03 get steam effects, and Attack02
		// is also the fireball cannon. Attack04 fills both attack joint slots and owns the jaw
		// smoke. Attack05 is the muzzle for bouncing fire, bombs and the bite effects, and Body
		// anchors the bite's steam.
		Transform[] tbl = this.GetChildrenTransform();
		foreach( Transform child in tbl ){
			if( child.name == "Attack01" || child.name == "Attack02" || child.name == "Attack03" ) {

				if( child.name == "Attack02" )
				{
					emitterCannon = child.gameObject;
				}

				obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Steam_04"),
									child.gameObject.transform.position,
									child.gameObject.transform.rotation) as GameObject;
				// Effects are parented to their joint so they follow the boss as it moves.
				obj.transform.parent = child.gameObject.transform;
				MainMenu.SetShadowOff( obj );
			}
			else if( child.name == "Attack04" ){
				attackJoint[0] = attackJoint[1] = child.gameObject;

				obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Steam_01"),
									child.gameObject.transform.position,
									child.gameObject.transform.rotation) as GameObject;
				obj.transform.parent = child.gameObject.transform;
				MainMenu.SetShadowOff( obj );

				jawSmokeEffect = obj.GetComponentInChildren<ParticleSystem>();
			}
			else if( child.name == "Attack05" ){
				emitterFireBall = child.gameObject;
			}
			else if( child.name == "Attach_crawler" ) {
				optionalAnime = child.GetComponentInChildren<AnimeBase>();
			}
			else if( child.name == "Waist" ){
				obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Frame_01"),
									child.gameObject.transform.position,
									child.gameObject.transform.rotation) as GameObject;
				obj.transform.parent = child.gameObject.transform;
				MainMenu.SetShadowOff( obj );
			}
			else if( child.name == "Body" ){
				emitterBody = child.gameObject;
			}
		}

		// 縦方向の位置をロック
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

		//ループ式のSourceをAdd
		AddAudioSourceLoop();
	}

	protected override void UpdateAI( PlayerControl player )
	{
		// ノックバック.
		if( moveBackTimer > 0 ) {
			// Knockback runs here before every early return, so it keeps going while other AI is
			// skipped. At DamageMoveSpeed 1.5 the boss slides 0.18 units per frame unit, about 3.6
			// units over the 20-frame timer.
			moveBackTimer -= AnimeBase.TimeDeltaFrame;
			
			float l_move = DamageMoveSpeed * 0.12f * AnimeBase.TimeDeltaFrame;

			transform.position = new Vector3(
				transform.position.x - l_move,
				transform.position.y,
				transform.position.z
			);
		}

		// Returns early while isContinueAI is true, before the attack interval is counted down.
		if( isContinueAI() ){ 
			return;
		}

		// 動作停止変数が立っているか.
		// プレイヤー側にフラグが立っていたら攻撃動作を止める
		if( SleepAI ||
			player.CheckStatusFlag( STATUS_FLAG.IGNORE_PAD ) ){
			return;
		}

		// ダメージ中.
		// 特別行動中.
		if( CheckAnimeAttribute(ANIME_ATTRIBUTE.DAMAGING) ||	// ダメージ中.
		   isCharacteristicOrder() ){							// 特別行動中.
			return;
		}

		// 攻撃間隔管理
		attackIntervalFrame -= AnimeBase.TimeDeltaFrame;

		// 攻撃.
		if(setAttackAI()){
			
			//火球射撃と通常攻撃を交互に行う
			ballType = !ballType;
			
			if(ballType){
				SetForceCommandTable((Command.ORDER)BOSS_Z1_ORDER.FIREBALL, (Command.TABLE)BOSS_Z1_TABLE.FIREBALL);
			}
			return;

		}
	}

	#region CommonAction

	private void ActionFall()
	{
		switch(ActionStep){
			case ACTION_STEP.INIT:
				// Clearing the Y freeze lets gravity act, while x velocity is set to 7 on every
				// frame of this step until the fall animation takes over.
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
				this.SetVelocity( 7.0f, 0, 0);
				if( isAnimeEnd() )
				{
					// After the current animation ends, table 17 plays and the step parks in END,
					// which does nothing.
					SetAnimeByTable((Command.TABLE)17);
					ActionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				break;
		}
	}

	// ボス死亡動作.
	private void bossDead()
	{
		switch(ActionStep){
			case ACTION_STEP.INIT:
				// カメラ揺れ演出　１回目.
				if( !isDeadEffectEnd1 &&
					CheckJustFrameOrGreater(frame, 60) ){
					
					GameObject obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_End_01"), Vector3.zero, Quaternion.identity) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff( obj );
					
					SoundControl.PlaySE( "Z1Boss_Explosion02", this );
					// キャラクターベースの死亡時カメラ演出を利用する.
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeML );
					
					// The looping caterpillar sound is stopped with the first explosion.
					audioSourceLoop.Stop();
					
					isDeadEffectEnd1 = true;
				}
				
				// カメラ揺れ演出　２回目.
				if( !isDeadEffectEnd2 &&
					CheckJustFrameOrGreater(frame, 100) ){
					
					GameObject obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_End_02"), Vector3.zero, Quaternion.identity) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff( obj );
					
					SoundControl.PlaySE( "Z1Boss_Explosion", this );
					// キャラクターベースの死亡時カメラ演出を利用する.
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeML );
					
					isDeadEffectEnd2 = true;
				}
				
				if( this.isAnimeEnd() ){
					ActionStep = ACTION_STEP.WAIT;
				}
				break;
			case ACTION_STEP.WAIT:
				// カメラ揺れ演出　３回目.
				if( !isDeadEffectEnd3 &&
					CheckJustFrameOrLesser(deadWaitTimer, 180) ){
					// キャラクターベースの死亡時カメラ演出を利用する.
					GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeLL );
					isDeadEffectEnd3 = true;
				}
				
				// Counts down in frame units, and the third shake runs once when
				// CheckJustFrameOrLesser accepts the timer against 180.
				deadWaitTimer -= AnimeBase.TimeDeltaFrame;
				
				// 待機時間が過ぎたらゴール
				if( deadWaitTimer < 0.0f ){
					GoalEvent.SetGoal(false,"");
					// JUMP_UPPER_INIT has no case here, so bossDead does nothing more after the
					// goal is set.
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;
		}
	}

	private void jawEffectControl( bool play ){
		
		// Checking isPlaying stops Play or Stop from restarting the particles on every call; when
		// no jaw smoke was found this does nothing.
		if( jawSmokeEffect ){
			if( play ){
				if( !jawSmokeEffect.particleSystem.isPlaying ) {
					jawSmokeEffect.particleSystem.Play();
				}
			}
			else{
				if( jawSmokeEffect.particleSystem.isPlaying ) {
					jawSmokeEffect.particleSystem.Stop();
				}
			}
		}
	}

	// ノックバック演出.
	private void setMoveBackEffect(){
		CreateHitmark( MainMenu.PREFAB.hitMark );
		this.PlayDamageSE( DAMAGE.L );
		GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.ShakeFrameStopLarge );

		GameObject obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Move_R2"),
									transform.position, transform.rotation) as GameObject;
		obj.transform.parent = transform;
		MainMenu.SetShadowOff( obj );
	}

	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		// Jaw smoke plays only with the idle table, so it is switched off whenever any other table
		// is applied.
		switch((byte)tbl)
		{
			// 口開き.
			case (byte)Command.TABLE.IDLE:
				jawEffectControl( true );
				break;

			default:
				jawEffectControl( false );
				break;
		}
		base.SetAnimeParameter(tbl);
	}

	protected override void CommonAction( Command.ORDER com ){
		if( isIntroNotYet ){
			ActionIdle();
			return;
		}

		// ボス死亡.
		if( !isDeadPos && !GameControl.GetInstance.Player.isDead() ){
			// 座標のスタック防止.
			if( CheckOn(0,1000,0) ){
				hitGroundY = hitChecker.point.y;
			}
			// The boss has fallen once its placed height is more than 5 units above the ground
			// found below it; the flag then makes the idle branch force the DOWN order.
			if( (PutEnemyY-5.0f) > HitGroundY ){
				isDeadPos = true;
				hp++;
				
				// ラスボスを止める.
				freezeTrumboBossDead();
			}

			// キャタピラ移動SE.
			float moveDist = Mathf.Abs(bossOldX - transform.position.x);
			// Movement is measured against the x stored at the end of the previous call, so the
			// sound starts or stops on the frame when a change of more than 0.01 units shows up.
			bool isMoving = (moveDist > 0.01f);

			// 再生中に止まったらSEを停止
			if( isCaterpillarSePlay ){
				if( !isMoving ){
					this.enemyLoopSE_Stop();
					isCaterpillarSePlay = false;
				}
			}
			// 停止中に動いたらSEを再生
			else{
				if( isMoving ){
					SoundControl.PlaySE_Loop( "Z1Boss_Caterpillar_Loop", this );
					isCaterpillarSePlay = true;
				}
			}
		}

		// Updated on every call, even after a fall, so the next frame's movement check compares
		// against this frame.
		bossOldX = transform.position.x;
		//--------------------------------------------
		// 行動分岐.
		switch(com){
			// 攻撃状態.
			case Command.ORDER.ATTACK_EX:
				ActionAttack();
				break;
			
			// ダウン
			case Command.ORDER.DOWN:
				this.ActionFall();
				break;
				
			// 攻撃に当たった時.
			case Command.ORDER.DAMAGE:
				// とりあえずノックバックのみ.
				UpdateRun(-DamageMoveSpeed);
				
				// 攻撃間隔
				attackIntervalFrame-=AnimeBase.TimeDeltaFrame;
				break;

			// ボス死亡
			case Command.ORDER.DEAD:
				bossDead();
				break;

			// 待機状態.
			default:
				// 落下したらダウンへ.
				if( isDeadPos ){
					SetForceCommandTable(Command.ORDER.DOWN,Command.TABLE.DOWN_BEGIN);
					SoundControl.PlaySE( "Z1Boss_Dead", this );
				}

				// 移動限界に達していなければ前進
				if( checkMoveLimit( transform.position.x - 1.0f ) )
				{
					// ノックバック中は前進しない
					if( moveBackTimer <= 0 ) {
						UpdateRun(RunSpeedX);
						
						// 移動砂煙
						if( CheckJustFrame( frame, MOVE_DUST_TANK_FRAME_1 ) ||
						    CheckJustFrame( frame, MOVE_DUST_TANK_FRAME_2 ) ){
							GameObject obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Move_L2"),
									transform.position, transform.rotation) as GameObject;
							obj.transform.parent = transform;
							MainMenu.SetShadowOff( obj );
						}
					}
				}
				// キャタピラを停止させる演出
				else if( optionalAnime && optionalAnime.AnimeState.name != "P01_Idle" ) {
					optionalAnime.SetAnime("P01_Idle",0.0f);
				}

				// 怒り状態に移行.
				if( transform.position.x > getFloatFromVector(AngryPosX) ){
					if( AngryActionExist ){
						// 怒り行動.
						SetForceCommandTable((Command.ORDER)BOSS_Z1_ORDER.ANGRY,(Command.TABLE)BOSS_Z1_TABLE.ANGRY);
					}
					angryLevel++;
				}
					
				// 攻撃間隔変更（怒り）.
				AttackInterval				= getFloatFromVector(AttackIntervalAngry);
				// 移動速度変更（怒り）.
				RunSpeedX					= getFloatFromVector(RunSpeedAngry);
				break;
		}
	}

	// 攻撃がヒットした時
	protected override bool CheckAttackDamage( GameObject attacker_obj, Vector3 dmg_pos, CharacterBase attacker = null )
	{
		if( attacker )
		{
			// The damage type comes from the boss's damage table, indexed by the attacker's attack
			// type.
			ENEMY_DAMAGE_ACTION_TYPE dmg_type = getDamageActionTbl( attacker.AttackType, attacker_obj, attacker );

			// プレイヤー向けにぶっとばし設定
			attacker.SetKnockBack( this.gameObject, -10.0f, 10.0f );

			// ボスに与えたダメージ位置を共有
			damagePosition = dmg_pos;

			// While a fireball volley or barrage is running, a NO_REACTION hit starts a 20-frame
			// knockback. It does this only when no knockback is already running, and the attack is
			// not cut short.
			if( currentCommand.order == (Command.ORDER)BOSS_Z1_ORDER.FIREBALL ||
				currentCommand.order == Command.ORDER.ATTACK_EX ) {	// 攻撃中.
				if( dmg_type == ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION ){	// ヒット判定なしのみ.
					if( moveBackTimer <= 0 ){
						moveBackTimer = 20.0f;
						setMoveBackEffect();
					}
				}
			}
			// ダメージモーション
			else if( !isCharacteristicOrder() ) // 専用行動中以外.
			{
				// Outside attacks and special orders, a NO_REACTION hit forces the hurt order,
				// unless the boss is already in a damage animation.
				if( dmg_type == ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION &&
					!CheckAnimeAttribute(ANIME_ATTRIBUTE.DAMAGING) ){
					SetForceCommandTable( Command.ORDER.DAMAGE, Command.TABLE.DAMAGE );
					setMoveBackEffect();
				}
			}
		}
		// Returns true on every path, including when there is no attacker.
		return true;
	}

	#endregion

	#region CharacteristicAction

	// ターゲットへの座標を返す.
	private Vector3 getTargetPosition( int type )
	{
		// Aims behind the boss by fireBallStartX plus type times fireBallWidth. With 3 shots left
		// and width 10, the aim is 30 units back, then 20, then 10.
		Vector3 cleanPos = new Vector3( transform.position.x-fireBallStartX-(type*fireBallWidth), transform.position.y, transform.position.z);
		return cleanPos;
	}

	// 球射撃関連

	/*
	==============================
	==============================
	ボール射出
	==============================
	==============================
	*/

	// 転がるボム 赤ボム
	void shootRollingBall() {

		GameObject obj_eft;
		GameObject bullet_eft;

		// 射出発射口の座標を保持.
		GameObject pObj	= emitterFireBall;
			
		Vector3 SpawnPos = new Vector3( pObj.transform.position.x, pObj.transform.position.y, pObj.transform.position.z );
			
		// 赤ボム	
		bullet_eft = Instantiate(bombObject, SpawnPos, Quaternion.identity) as GameObject;

		// Projectiles go under the shared effect transform, so they do not move with the boss.
		bullet_eft.transform.parent = MainMenu.GetInstance.GetEffectTransform;

		MainMenu.SetShadowOff( bullet_eft );
			
		// Sets the delay before the next shot, even though the barrage steps its shots by
		// animation.
		shootInterval = DEFAULT_MOVE_SPEED;
		S24_RollingBomb bomb = bullet_eft.GetComponent<S24_RollingBomb>();
		// Bombs are set to speed up and can pass through.
		bomb.isAcceleration = true;
		bomb.SetDisappearBullet( this,false );	// 貫通有り（フレンドリー貫通設定はbulletControl側で反映して
			
		// 砲台手発砲用効果
		obj_eft	= Instantiate(muzzleObject02,
		                    pObj.transform.position, pObj.transform.rotation) as GameObject;
		obj_eft.transform.parent = pObj.transform;
		MainMenu.SetShadowOff( obj_eft );
	}

	// 射出
	void shootFireBall( bool ballType ){	// true:ファイアボール, false:バウンドファイア
		
		GameObject obj_eft;
		GameObject bullet_eft;
		// true fires a homing fireball from the cannon with the first muzzle flash; false fires
		// bounce fire from the jaw emitter with the second flash.
		GameObject targetObject = ballType ? emitterCannon : emitterFireBall;

		// 射出発射口の座標を保持.
		GameObject pObj	= targetObject;
		
		Vector3 SpawnPos = new Vector3( pObj.transform.position.x, pObj.transform.position.y, pObj.transform.position.z );

		// ファイアボール	
		bullet_eft = Instantiate(ballType ? fireBallObject : bounceFireObject, SpawnPos, Quaternion.identity) as GameObject;

		bullet_eft.transform.parent = MainMenu.GetInstance.GetEffectTransform;

		MainMenu.SetShadowOff( bullet_eft );
		
		shootInterval = ballType ? 0 : DEFAULT_MOVE_SPEED;
		S_BulletBase bullet = bullet_eft.GetComponent<S_BulletBase>();
		bullet.SetDisappearBullet( this,false );	// 貫通有り（フレンドリー貫通設定はbulletControl側で反映して

		if( ballType )
		{
			S17_FireBall fireball = bullet_eft.GetComponent<S17_FireBall>();
			// AttackLoopCount is read before the caller lowers it, so the first shot gets the
			// farthest aim point.
			fireball.AimingTargetPosition	= getTargetPosition( AttackLoopCount );
			fireball.AimingOfset			= aimingOfset;
			fireball.HomingStartTime		= homingTime;
			fireball.BulletLife				= 8.00f;

			// 砲台手発砲用効果
			obj_eft	= Instantiate(muzzleObject01,
			                    pObj.transform.position, pObj.transform.rotation) as GameObject;
		}
		else
		{
			// 砲台手発砲用効果
			obj_eft	= Instantiate(muzzleObject02,
			                    pObj.transform.position, pObj.transform.rotation) as GameObject;
		}
		obj_eft.transform.parent = pObj.transform;
		MainMenu.SetShadowOff( obj_eft );
	}

	private void shootFireBallAttack()
	{
		switch((BOSS_Z1_ACTION_STEP)ActionStep){
			case BOSS_Z1_ACTION_STEP.BITE_INIT:
				// ここも火球攻撃.
				cannonWaitTimer			= 0.0f;
				// Init matches step value 0. For example, 3 shots give an offset of 38 and homing
				// of homingWaitTime+0.3; each shot then subtracts 3 and 0.1, for offsets 38, 35
				// and 32.
				AttackLoopCount			= getAttackNumBoss();
				shootInterval			= 0.0f;
				aimingOfset				= 32.0f+(2.0f*AttackLoopCount);
				homingTime				= homingWaitTime+(0.10f*AttackLoopCount);
				
				// The step moves on by assigning base step names; each case here is picked by the
				// resulting number.
				ActionStep = ACTION_STEP.END;
				SoundControl.PlaySE( "Enemy_Attack_17", this );
				break;
			case BOSS_Z1_ACTION_STEP.BITE_WAIT:
				// 発射可能状態になるまで待機.
				if( 0.0f < cannonWaitTimer ){
					cannonWaitTimer -= Time.deltaTime;
				}
				else
				{
					ActionStep = ACTION_STEP.END;
				}
				break;
			case BOSS_Z1_ACTION_STEP.BITE_ATTACK:
				// A fireball sets the interval to 0, so shots go out on back-to-back steps until
				// the count runs out.
				if( shootInterval > 0 ){
					shootInterval -= Time.deltaTime;
				}
				else
				{
					
					// 攻撃値がマイナスか０になるまで射出を繰り返す.
					if(AttackLoopCount>0)
					{
						shootFireBall( true );
						aimingOfset			-= 3.0f;
						homingTime			-= 0.10f;
						
						AttackLoopCount--;
					}
					else {
						actionStep = ACTION_STEP.JUMP_UPPER_INIT;
					}
				}
				break;
			case BOSS_Z1_ACTION_STEP.BITE_FOLLOW:
				if( isAnimeEnd() ){
					// 近くにプレイヤーがいたら噛みつきに接続する.
					PlayerControl p = GameControl.GetInstance.Player;
					// sqrt of the square is the absolute x distance. With the boss at 100 and the
					// player at 80 the gap is 20, under the 25 needed to chain into a bite.
					float distX = transform.position.x - p.transform.position.x;
					float dist = Mathf.Sqrt(distX*distX);
					if( BiteAttackExist && isAngryMode && dist < 25.0f ) {
						// Even in range, the bite is skipped when the boss cannot move forward.
						if( checkMoveLimit(transform.position.x - 1.0f) )
						{
							SetForceCommandTable((Command.ORDER)BOSS_Z1_ORDER.BITE,(Command.TABLE)BOSS_Z1_TABLE.BITE);
						}
						else
						{
							SetForceCommand(Command.ORDER.IDLE);
						}
					}
					else{
						SetForceCommand(Command.ORDER.IDLE);
					}
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}

	#region Attack2

	private void biteAttack()
	{
		switch((BOSS_Z1_ACTION_STEP)ActionStep){
			case BOSS_Z1_ACTION_STEP.BITE_INIT:
				moveBackTimer			= 0.0f;
				// The hit window is frames 100 to 120 of the bite animation; AttackStart and
				// AttackEnd bracket it.
				collisionBeginFrame		= 100.0f;	// 当たり判定ONフレーム
				collisionEndFrame		= 120.0f;	// 当たり判定OFFフレーム

				// 体勢移行Eff.
				GameObject obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Attack_01"),
											emitterFireBall.transform.position,
											emitterFireBall.transform.rotation) as GameObject;
				obj.transform.parent = emitterFireBall.transform;
				MainMenu.SetShadowOff( obj );
				
				// 蒸気Eff
				obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Steam_02"),
									emitterBody.transform.position,
									emitterBody.transform.rotation) as GameObject;
				obj.transform.parent = emitterBody.transform;
				MainMenu.SetShadowOff( obj );
				
				ActionStep = ACTION_STEP.WAIT;
				break;

			case BOSS_Z1_ACTION_STEP.BITE_WAIT:
				if( CheckJustFrameOrGreater( frame, collisionBeginFrame ) ) {
					AttackStart();
					ActionStep = ACTION_STEP.END;
				}
				break;

			// 攻撃発動時間中で動く
			case BOSS_Z1_ACTION_STEP.BITE_ATTACK:

				// During the window the boss pushes forward at BiteMoveSpeed, except while
				// knockback is running.
				if( CheckJustFrameOrLesser( frame, collisionEndFrame ) ) {
					// ノックバック中はプレイヤーの元へ近づく動作を阻止する.
					if( moveBackTimer <= 0 ){
						UpdateRun( BiteMoveSpeed );
					}

					// プレイヤーに噛み付いたら追加エフェクト
					if( !biteEffectPlaying ){
						// プレイヤーのダメージか死亡を確認.
						if( GameControl.GetInstance.Player.CurrentCommand.order == Command.ORDER.DAMAGE ||
						    GameControl.GetInstance.Player.isDead() ) {
							// 追加噛みつきEFF.
							obj	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Attack_02"),
											emitterFireBall.transform.position,
											emitterFireBall.transform.rotation) as GameObject;
							obj.transform.parent = transform;
							MainMenu.SetShadowOff( obj );
							
							biteEffectPlaying = true;
						}
					}
				}
				else {
					AttackEnd();
					biteEffectPlaying = false;
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;

			// 攻撃後の移動時間（アニメを終了さす為）
			case BOSS_Z1_ACTION_STEP.BITE_FOLLOW:
				if( isAnimeEnd() ){
					SetForceCommand(Command.ORDER.IDLE);
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}

	#endregion
	
	#region bounceFireAttack
	
	// 赤ボムとバウンドファイアの弾幕
	private void shootBounceFireAttack()
	{
		// When a fall has been detected, the barrage is dropped at once and the boss returns to
		// idle.
		if( isDeadPos ){
			SetForceCommand(Command.ORDER.IDLE);
			actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			return;
		}

		switch(actionStep){
			case ACTION_STEP.INIT:
				//赤ボムとバウンドファイアを交互に
				isBomb = !isBomb;
				// When the chosen count is 0 the step stays at INIT, so the next frame flips to
				// the other projectile type.
				AttackLoopCount = getAttackNumBoss( isBomb ? BOSS_Z1_ATTACK_TYPE.BOMB : BOSS_Z1_ATTACK_TYPE.BOUNCE );
				if( AttackLoopCount > 0 ) {
					actionStep = ACTION_STEP.WAIT;
				}
				break;
			case ACTION_STEP.WAIT:
				if( isAnimeEnd() ) {
					SetAnimeByTable((Command.TABLE)30);
					// Shots fire from END, which runs once per loop and then waits in
					// JUMP_UPPER_INIT for the animation to finish.
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if(isBomb)
				{
					// 赤ボム.
					shootRollingBall();
				}
				else
				{
					// バウンドファイア.
					shootFireBall( false );
				}
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
				break;

			case ACTION_STEP.JUMP_UPPER_WAIT:
				if( isAnimeEnd() ){
					SetAnimeByTable((Command.TABLE)30);
					actionStep = ACTION_STEP.END;
				}
				break;

			// 攻撃繰り返し
			case ACTION_STEP.JUMP_UPPER_INIT:
				if( isAnimeEnd() ){
					//攻撃回数をデクリメント
					//攻撃回数が無くなるまで攻撃繰り返し
					if( --AttackLoopCount > 0 ){
						SetAnimeByTable((Command.TABLE)30);
						// バウンドファイアは待機一周させないで撃つ.
						actionStep = isBomb ? ACTION_STEP.JUMP_UPPER_WAIT : ACTION_STEP.END;
					}
					else{
						SetAnimeByTable((Command.TABLE)31);
						// idleアニメに接続.
						actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					}
				}
			break;

			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if( isAnimeEnd() ){
					// Forces idle once the closing animation ends.
					SetForceCommand(Command.ORDER.IDLE);
				}
				//待機開始まち
			break;
		}
	}
	
	#endregion
	
	protected override void ActionAttack()
	{
		#region RollingBomb
		
		//弾幕攻撃強制
		shootBounceFireAttack();
		
		#endregion
	}

	private void ActionAngry(){
		switch(actionStep){
			case ACTION_STEP.INIT:
				// Adds one hp once, then parks in a step with no action, so this routine never
				// ends the angry order itself.
				hp++;
				actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				break;
				
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				break;
		}
	}

	// 登場時の演出.
	private void setAppearEffect( ){
		// 登場演出EFF.
		if( !isAppearElecEnd && CheckJustFrameOrGreater( frame, 320 ) ){
			GameCameraControl gc = GameSystem.cameraControl;
			
			gaoEff	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Demo_01"),
			                           gc.transform.position, gc.transform.rotation) as GameObject;
			gaoEff.transform.parent = gc.transform;
			MainMenu.SetShadowOff( gaoEff );
			
			gaoEff2	= Instantiate(Resources.Load("Prefabs/Effects/F_A_Boss01_Demo_02"),
			                           Vector3.zero, Quaternion.identity) as GameObject;
			gaoEff2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff( gaoEff2 );

			isAppearElecEnd = true;
		}

		if( !isAppearSE && CheckJustFrameOrGreater( frame, 215 ) ){
			SoundControl.PlaySE_Loop( "Z1Boss_Caterpillar_Loop", this );
			isAppearSE = true;
		}

		if( !isAppearStopSE && CheckJustFrameOrGreater( frame, 280 ) ){
			this.enemyLoopSE_Stop();
			isAppearStopSE = true;
		}
	}

	//紹介デモのBGM再生.
	protected override void introDemoStart()
	{
		SoundControl.ChangeBGM( "for_Demo/Boss01_Intro","Z1_S5_Boss1_Loop" );
	}
		
	//紹介デモ終了.
	protected override void introDemoExit()
	{
		// Removes the two intro effects made in setAppearEffect before the boss fight music
		// starts.
		Object.Destroy( gaoEff );
		Object.Destroy( gaoEff2 );
		SoundControl.ChangeBGM( "Z1_S5_Boss1_Intro","Z1_S5_Boss1_Loop" );
	}
	
	// 特別行動用
	protected override void CharacteristicAction( Command.ORDER com )
	{
		// The base handles its own orders first, then orders that match this boss's enum values
		// are dispatched here.
		base.CharacteristicAction( com );

		switch((BOSS_Z1_ORDER)com){
			// 噛みつき
			case BOSS_Z1_ORDER.BITE:
				biteAttack();
				break;

			// 火球攻撃
			case BOSS_Z1_ORDER.FIREBALL:
				shootFireBallAttack();
				break;

			// 怒り
			case BOSS_Z1_ORDER.ANGRY:
				ActionAngry();
				break;

			// 敵の登場.
			case (BOSS_Z1_ORDER)BOSS_ORDER.APPEAR:
				setAppearEffect();
				break;
		}
	}

	#endregion
}
