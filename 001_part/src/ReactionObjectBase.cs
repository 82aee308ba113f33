/*
 * Drives a breakable or squashable world object through three visual states: normal, squashed and
 * broken. In Start it sorts child models into normal, break and squash lists, then sets the layer,
 * Rigidbody constraints, through flags and an idle effect. Each Update sends the current
 * collisionStep to an action handler. The handler picks that action's BreakState from a plain or a
 * squash field and passes it to SetBreakState, which calls SetBreak or SetSquash. When
 * collisionStep reaches END_INIT, EndInit swaps in the break models, spawns effects and pickups,
 * and removes the physics components. After a squash, noBreakFrame counts down and blocks BREAK
 * until it reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReactionObjectBase : CollideObjectBase 
{


	/// <summary>
	/// Members reuse RigidbodyConstraints bit values, so a member can be cast straight to the Unity
	/// flag.
	/// </summary>
	public enum ConstraintsPositionType
			{
				None	= 0,
				FreezeZ	= (int)(RigidbodyConstraints.FreezePositionZ),
			}
	
	public enum ConstraintsRotationType
			{
				None		= 0,
				FreezeXY	= (int)(RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY),
			}

	/// <summary>
	/// BREAK and SQUASH are acted on by SetBreakState. NORMAL makes it return false, so the calling
	/// handler rewinds collisionStep to INIT and the object stays as it is.
	/// </summary>
	public enum BreakState
		{
			NORMAL,
			BREAK,
			SQUASH,
		}

	
	/// <summary>
	/// Selects which game-control effect SetBreak requests; NONE requests nothing.
	/// </summary>
	public enum ShakeEffectType
		{
			NORAML_M,
			EXPLOSION_M,
			NONE,
		}
	
	[System.Serializable]
	public class ModelInfo{
		public GameObject model;
		public bool defaultActive;
		public bool breakActive;

		public ModelInfo(){
			
		}
	}
	
	/// <summary>
	/// Multiplier for the per-frame noBreakFrame countdown in Update; at 1 the counter drops by
	/// exactly AnimeBase.TimeDeltaFrame each frame.
	/// </summary>
	private const float ASSUME_AS_STOP		= 1f;
	private const float HEAVY_MASS			= 200f;
	private const float TRUNK_OFFSET_X		= 0.35f;
	
	
	/// <summary>
	/// These lists come from the inspector and are extended in Start by CorrectModelInfo. If
	/// squashModel is empty, SetBreakState falls back to SetBreak for SQUASH. If breakModel is
	/// empty, EndInit spawns the pickups itself.
	/// </summary>
	[SerializeField] private List<ModelInfo> normalModel;
	[SerializeField] private List<ModelInfo> breakModel;
	[SerializeField] private List<ModelInfo> squashModel;
	[SerializeField] private bool movePieceParent;				// 分離したモデルの親をはずすかどうか
	[SerializeField] private bool effectSuccessionRotation;		// エフェクトを回転するかどうか
	/// <summary>
	/// Instantiated in EndInit at the object's position and parented under the shared effect
	/// transform, so destroying this object later does not take it along.
	/// </summary>
	public GameObject breakEffect;
	/// <summary>
	/// Instantiated once, on the first squash, as a child of this object. It is kept in
	/// squashEffectObject so SetBreak can hide it.
	/// </summary>
	public GameObject squashEffect;
	/// <summary>
	/// Instantiated in Start as a child. On break, its particles are stopped, it is detached to the
	/// effect transform and it is destroyed after idleEffectAutoDeleteTime seconds.
	/// </summary>
	public Object  idleEffectRes;
	protected GameObject idleEffect;
	[SerializeField] private float idleEffectAutoDeleteTime = 5.0f;
	/// <summary>
	/// These flags decide which ButtonType values passed to TriggerEnter break the object; FORCE
	/// breaks regardless of them.
	/// </summary>
	public bool normalSwitchEnable = true;
	public bool explosionSwitchEnable = true;
	public bool breakSwitchEnable = true;
	
	/// <summary>
	/// When true, EndInit removes this component at the end of teardown; subclasses can clear it to
	/// keep the script.
	/// </summary>
	protected bool autoDestroyScript = true;
	
	private GameObject squashEffectObject;
	
	/// <summary>
	/// Set by the first SetBreak. After that, SetBreak returns false and SetSquash does nothing.
	/// </summary>
	public bool setBreak = false;
	protected bool squashMode = false;
	/// <summary>
	/// Frames of break immunity after a squash. SetSquash copies this into noBreakFrame, Update
	/// counts it down, and SetBreakState ignores BREAK while it is above zero. For example, 60 with
	/// TimeDeltaFrame 1 gives 60 frames.
	/// </summary>
	[SerializeField] protected float squashAterNoBreakFrameMax = 60f;
	protected float noBreakFrame = 0f;

	
	/// <summary>
	/// Makes GetPeanutsNum return 0 and skips peanut spawning in EndInit.
	/// </summary>
	[SerializeField] public bool noPeanut = false;
	[SerializeField] public bool getHeart = false;
	
	// スクワッシュした瞬間にスイッチONか否か
	// フレーム点滅するところにスイッチのギミックが有るものに使用
	[SerializeField] bool enableSquashSwitchTrigger = false;
	
	// 床から伸びてくる時とかを想定
	public bool freezePositonX 	 = false;
	/// <summary>
	/// The six freeze flags are OR-ed into the Rigidbody once, by InitializeRigidBody in Start, so
	/// changing them later has no effect. Together with freezePositonX, the defaults lock Z
	/// position and X/Y rotation.
	/// </summary>
	public bool freezePositonY 	 = false;
	public bool freezePositonZ 	 = true;
	public bool freezeRotationX  = true;
	public bool freezeRotationY  = true;
	public bool freezeRotationZ  = false;
	
	public bool breakFreezePositonX = false;
	public bool breakFreezePositonY = false;
	public bool breakFreezePositonZ = false;
	public bool breakFreezeRotationX = false;
	public bool breakFreezeRotationY = false;
	public bool breakFreezeRotationZ = false;

	// 割る動作が入っているのでGameDesignで設定するのは止める（割るの主導権が言い方にあるのでややこしい）
	// ギミック用に互換性を保つために残しておく。データ設定する時の上書きを防ぐ為、public で残しています
	public BreakState onTopState = BreakState.SQUASH;
	/// <summary>
	/// Each action has a pair of fields. The plain one is read while squashMode is false and the
	/// Squash one after SetSquash. The handlers pass it to SetBreakState, and isCanOverRideState
	/// compares the same field with NORMAL.
	/// </summary>
	public BreakState onTopSquashState = BreakState.BREAK;
	public BreakState buttStompState = BreakState.BREAK;
	public BreakState buttStompSquashState = BreakState.BREAK;
	public BreakState dashState = BreakState.BREAK;
	public BreakState dashSquashState = BreakState.BREAK;
	public BreakState slideState = BreakState.BREAK;
	public BreakState slideSquashState = BreakState.BREAK;
	public BreakState rollState = BreakState.BREAK;
	public BreakState rollSquashState = BreakState.BREAK;
	public BreakState onSquatState = BreakState.BREAK;					// しゃがんでる時に頭に乗る
	public BreakState onSquashSquatState = BreakState.BREAK;
	public BreakState uppercutState = BreakState.BREAK; 
	public BreakState uppercutSquashState = BreakState.BREAK;
	public BreakState headbuttState = BreakState.BREAK; 
	public BreakState headbuttSquashState = BreakState.BREAK;
	public BreakState touchState = BreakState.BREAK;
	public BreakState touchSquashState = BreakState.BREAK;
	public BreakState touchTerrainOrPlayerState = BreakState.BREAK;
	public BreakState touchTerrainOrPlayerSquashState = BreakState.BREAK;
	public BreakState touchEnemyState = BreakState.BREAK;
	public BreakState touchEnemySquashState = BreakState.BREAK;
	public BreakState touchAnyState = BreakState.BREAK;
	public BreakState touchAnySquashState = BreakState.BREAK;
	public BreakState waterHitState = BreakState.BREAK;					// 水に当たる
	public BreakState waterHitSquashState = BreakState.BREAK;
	public BreakState sparkHitState = BreakState.BREAK;					// 電撃に当たる
	public BreakState sparkHitSquashState = BreakState.BREAK;
	public BreakState enemyAttackHitState = BreakState.BREAK;			// 敵が攻撃した
	public BreakState enemyAttackHitSquashState = BreakState.BREAK;
	
	[SerializeField] protected ShakeEffectType shakeEffectType = ShakeEffectType.NORAML_M;
	
	/**< 自動削除時間 */
	[SerializeField] public float breakAutoDeleteTime = -1f;
	
	/**< 各リアクションに対するすり抜け設定 */
	[SerializeField] private bool throughFlagButtStomp = false;
	/// <summary>
	/// RefreshThroughFlag only ever sets these to true, never false, and then pushes all three to
	/// the base through SetThroughFlag.
	/// </summary>
	[SerializeField] private bool throughFlagRolling = false;
	[SerializeField] private bool throughFlagUppercut = false;

	
	public float BreakStopFrame { get{ return BREAK_STOP_FRAME; } set{ BREAK_STOP_FRAME = value; } }

	public bool NotOnGround { get{ return notOnGround; } set{ notOnGround = value; } }
	
	/// <summary>
	/// Cached in Start by GetCollisionOffset. Only y is read, as the vertical offset of the BreakFx
	/// spawn point.
	/// </summary>
	private UnityEngine.Vector2 collisionOffset = UnityEngine.Vector2.one;

		
	public delegate void BreakEventHandler(ReactionObjectBase reactionObject);
	/// <summary>
	/// Raised from EndInit only on the break-model path, after the pieces are set up and before
	/// BreakCallBack.
	/// </summary>
	public event BreakEventHandler		breakEventHandle;

	// 効果音設定
	[SerializeField] public string		squashSoundName = string.Empty;
	
	/**< 獲得ピーナッツ数の設定 */
	[SerializeField] private GameControl.PEANUTS_NUM_TYPE peanutsNumType = GameControl.PEANUTS_NUM_TYPE.GIM_S;

	/// <summary>
	/// The id argument is not read; the point value comes only from phantomPointType.
	/// </summary>
	public int GetPhantomPoint( int id = 0 ){  return	GameControl.PhantomPointFromType( phantomPointType );			}
	
	/** ピーナッツ数を取得する */
	public int GetPeanutsNum(){  
		if( noPeanut )	return	0;
		return	GameControl.PeanutsCountFromType( peanutsNumType );		
	}	

	// 点滅処置に使用するタイプ
	[SerializeField] private GameControl.PHANTOM_POINT_TYPE	phantomPointType = GameControl.PHANTOM_POINT_TYPE.NONE;
	
	// 点滅処置に使用するID
	[SerializeField] private int						phantomId = 0;

	
	
	/** 破片作成 */
	protected void CreateBreakFx()
	{
		// Spawns at the object's x, raised by collisionOffset.y, and at z 0 whatever the object's
		// depth.
		MainMenu.CreateInstance(
				MainMenu.PREFAB.BreakFx, 
				new Vector3( transform.position.x + 0.0f, transform.position.y + collisionOffset.y, 0.0f ), 
				transform.rotation );
	}
	
	/** 割れた時の状態設定 */
	protected bool SetBreakState(BreakState state){
		// Returns true when the state was taken up. BREAK succeeds only once noBreakFrame has run
		// out, so a hit just after a squash does not break. SQUASH falls back to SetBreak when
		// there are no squash models. It returns true even when SetBreak or SetSquash changed
		// nothing because the object was already broken.
		if(state == BreakState.BREAK){
			if(noBreakFrame <= 0f){
				SetBreak();
				return true;
			}
		}else if(state == BreakState.SQUASH){
			if(squashModel.Count > 0){
				SetSquash();
			}else{
				SetBreak();
			}
			return true;
		}
		return false;
	}

	/** 割れる */
	public override bool SetBreak()
	{
		// Only the first call does work; every later call returns false.
		if( !setBreak ){

			setBreak = true;

			// The break clip is skipped when isCutAnime is set or the clip is missing.
			if( animation && animation["break"] && ! isCutAnime )	animation.Play( "break" );
				
			//アイドルエフェクト停止
			if( idleEffect ){
				ParticleSystem[] particles =  idleEffect.GetComponentsInChildren<ParticleSystem>();
				foreach( ParticleSystem particle in particles ){	particle.Stop(true);	}
				
				// Detached before the timed destroy so that it is not removed together with this
				// object.
				idleEffect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				
				GameObject.Destroy( idleEffect, idleEffectAutoDeleteTime );
			}

			// actionCallByPlayer, from the base class, chooses the effect. NORAML_M requests a
			// frame stop only for player actions. EXPLOSION_M uses a frame stop with shake for
			// players and a large camera shake otherwise.
			switch( shakeEffectType ){	// ゆれエフェクト
				case ShakeEffectType.NORAML_M: 		
					if( actionCallByPlayer )
						GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.FrameStopSmall );
					break;
				case ShakeEffectType.EXPLOSION_M: 		
					if( actionCallByPlayer )
						GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.ShakeFrameStopSmall );
					else
						GameSystem.SetGameControlEffect( GameControlEffectManager.EffectID.CameraShakeLL );
					break;
				case ShakeEffectType.NONE: break;
			}

			// Only hidden; it stays a child of this object.
			if( squashEffectObject ){
				squashEffectObject.SetActive( false );
			}
			
			// This calls the base class TriggerEnter non-virtually, not this class's override, so
			// the switch-enable flags here are not consulted.
			base.TriggerEnter( ButtonType.NORMAL );
			
			base.SetBreak();
			
			return true;
		}
		
		return false;
	}
	
	/** スクワッシュ状態（コリジョンをレベルデザイン状態に戻す）*/
	public virtual void SetSquash(){
		// Does nothing once broken. The first call swaps to the squash form. Later calls while
		// squashed only ask the colliding character to stay on the ground and play the ride
		// animation.
		if(!setBreak){
			
			if(squashMode){
				if(collideCharacter){
					collideCharacter.SetStatusFlagOn( CharacterBase.STATUS_FLAG.REQUEST_ON_GROUND );
				}
				
				// 乗っている時のモーション
				if( animation && animation["squash_ride"] &&  !isCutAnime ){	animation.Play( "squash_ride" );	}
			}else{
				// いったん全て消す
				for(int i = 0 ; i < normalModel.Count ; i++){
					// All normal models are hidden and all squash models shown, regardless of
					// their defaultActive flags.
					normalModel[i].model.SetActive(false);
				}
				
				// 設定されているモデルを出す
				for(int i = 0 ; i < squashModel.Count ; i++){
					squashModel[i].model.SetActive(true);
				}
	
				// アニメーション
				if(animation && animation["squash_break"] && !isCutAnime){ animation.Play("squash_break"); }
			
				// Like SetBreak, this goes to the base TriggerEnter, but only when
				// enableSquashSwitchTrigger is set.
				if( enableSquashSwitchTrigger )
					base.TriggerEnter( ButtonType.NORMAL ); 		// スイッチで発動していた処理を反応物　に移した
				// Must run before squashMode becomes true, because SetSquashLayer returns early
				// once it is set.
				SetSquashLayer();

				if(squashEffect){
					squashEffectObject = (GameObject)GameObject.Instantiate(squashEffect,transform.position,effectSuccessionRotation ? transform.rotation : Quaternion.identity);
					squashEffectObject.transform.parent = transform;
				}
				
				squashMode = true;

				// Runs after squashMode is true so that it reads the Squash state fields.
				RefreshThroughFlag();

				SquashCallBack();
				
				noBreakFrame = squashAterNoBreakFrameMax;

				// スクワッシュ時に当たり判定とコリジョン判定を調整
				BoxCollider squashCollider = null;
				// Takes the first squash model that has a BoxCollider. Its center and size are
				// copied onto this object's box, and the source is disabled so only one box
				// remains. Without one, the box height and center y are halved: center y 1 and
				// size y 2 become 0.5 and 1.
				for(int i = 0 ; i < squashModel.Count ; i++){
					if(squashModel[i].model){
						squashCollider = squashModel[i].model.GetComponent<BoxCollider>();
					}
					if(squashCollider){
						break;
					}
				}
				
				// Only a BoxCollider on this object is reshaped; other collider types keep their
				// shape.
				BoxCollider boxCollider = collider as BoxCollider;
				if(boxCollider){
					if(squashCollider){
						boxCollider.center = squashCollider.center;
						boxCollider.size = squashCollider.size;
						squashCollider.enabled = false;
					}else{
						boxCollider.center = new Vector3(boxCollider.center.x,boxCollider.center.y * 0.5f,boxCollider.center.z);
						boxCollider.size = new Vector3(boxCollider.size.x,boxCollider.size.y * 0.5f,boxCollider.size.z);
					}
				}

				// 効果音再生
				if( squashSoundName != string.Empty ){
					SoundControl.PlaySE(squashSoundName, this);
				}
			}
			
			// Both branches rewind collisionStep to INIT, so Update dispatches nothing more until
			// a new step is set.
			collisionStep = COLLISION_STEP.INIT;
		}
	}

	/** スクワッシュの当たり判定を変更 */
	private void SetSquashLayer(){
		// Layer 12 moves to 13 via MainMenu.SetLayer; every other layer is left unchanged.
		if( squashMode )	return;
		
		if( this.gameObject.layer == 12 ){		
			MainMenu.SetLayer( this.gameObject, 13 );	
		}else if( this.gameObject.layer == 13 
				|| this.gameObject.layer == 16 ){
			// 処理無し
		}
	}

	/// <summary>
	/// 上にのられた時
	/// </summary>
	protected virtual void OnTop(){
		// The handlers below all follow this pattern. They pick the Squash or plain field by
		// squashMode and hand it to SetBreakState. If that returns false (NORMAL, or BREAK during
		// noBreakFrame), they rewind collisionStep to INIT so the step is consumed. On true,
		// collisionStep is left as SetBreak or SetSquash set it.
		if( squashMode ){
			if( SetBreakState(onTopSquashState) )		return;
		}else{
			if( SetBreakState(onTopState) )				return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// ヒップドロップ当たり
	/// </summary>
	protected virtual void ButtStomp(){
		if( squashMode ){
			if( SetBreakState(buttStompSquashState) )	return;
		}else{
			if( SetBreakState(buttStompState) ) 		return;
		}
			
		collisionStep = COLLISION_STEP.INIT;
	}
	
	/// <summary>
	/// ダッシュ当たり
	/// </summary>
	protected virtual void Dash(){
		if( squashMode ){
			if( SetBreakState(dashSquashState) )		return;
		}else{
			if( SetBreakState(dashState) )				return;
		}

		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// スライディングあたり
	/// </summary>
	protected virtual void Slide(){
		if( squashMode ){
			if( SetBreakState(slideSquashState) )		return;
		}else{
			if( SetBreakState(slideState) )				return;
	
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// ローリング
	/// </summary>
	protected virtual void Roll(){
		if( squashMode ){
			if( SetBreakState(rollSquashState) )		return;
		}else{
			if( SetBreakState(rollState) )				return;
		}
				
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// 頭つき当たり
	/// </summary>
	protected virtual void Headbutt(){
		if( squashMode ){
			if( SetBreakState(headbuttSquashState) )	return;
		}else{
			if( SetBreakState(headbuttState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}
	
	/// <summary>
	/// アッパーカット当たり
	/// </summary>
	protected virtual void Uppercut(){
		if( squashMode ){
			if( SetBreakState(uppercutSquashState) )	return;
		}else{
			if( SetBreakState(uppercutState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// とりあえず触った時全て　スイッチオブジェクトが処理されている。壊さないギミック用です
	/// </summary>
	protected virtual void Touch(){
		if( squashMode ){
			if( SetBreakState(touchSquashState) )		return;
		}else{
			if( SetBreakState(touchState) )				return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// 地面かプレイヤーが触った時
	/// </summary>
	protected virtual void TouchTerrainOrPlayer(){
		if( squashMode ){
			if( SetBreakState(touchTerrainOrPlayerSquashState) )		return;
		}else{
			if( SetBreakState(touchTerrainOrPlayerState) )				return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// 敵が触った時
	/// </summary>
	protected virtual void TouchEnemy(){
		if( squashMode ){
			if( SetBreakState(touchEnemySquashState) )		return;
		}else{
			if( SetBreakState(touchEnemyState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// とりあえず触った時全て　ギミックが発動するのに使っています
	/// </summary>
	protected virtual void TouchAny(){
		if( squashMode ){
			if( SetBreakState(touchAnySquashState) )	return;
		}else{
			if( SetBreakState(touchAnyState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;	
	}

	/// <summary>
	/// 水に触った時
	/// </summary>
	protected virtual void WaterHit(){
		// TriggerEnter with ButtonType.WATER sets the WATER step, and this runs on the next
		// Update.
		if( squashMode ){
			if( SetBreakState(waterHitSquashState) )	return;
		}else{
			if( SetBreakState(waterHitState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}

	/// <summary>
	/// 電撃に触った時
	/// </summary>
	protected virtual void SparkHit(){
		if( squashMode ){
			if( SetBreakState(sparkHitSquashState) )	return;
		}else{
			if( SetBreakState(sparkHitState) )			return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}


	/// <summary>
	/// 敵から当たられた時
	/// </summary>
	protected virtual void EnemyAttackHit(){
		// TriggerEnter with ButtonType.ENEMY_ATTACK sets the step that leads here.
		if( squashMode ){
			if( SetBreakState(enemyAttackHitSquashState) )	return;
		}else{
			if( SetBreakState(enemyAttackHitState) )		return;
		}
		
		collisionStep = COLLISION_STEP.INIT;
	}
	

	/// <summary>
	/// 特定の方法で割れた時に何かしたい場合
	/// </summary>
	protected virtual void Respawn(){}
	
	/** 破壊された時 */
	protected virtual void EndInit(){
		// Runs from Update once collisionStep is END_INIT. Normal models take their breakActive
		// visibility first. With break models, squash and break models follow their breakActive,
		// and each break model gets a BreakableObject carrying the reward settings. Without break
		// models, this object plays its sound, spawns BreakFx and creates the pickups itself.
		for(int i = 0 ; i < normalModel.Count ; i++){
			normalModel[i].model.SetActive(normalModel[i].breakActive);
		}
		
		if(breakEffect){
			GameObject obj = (GameObject)GameObject.Instantiate(breakEffect,transform.position,effectSuccessionRotation ? transform.rotation : Quaternion.identity);
			obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		}

		if(breakModel.Count > 0){
			
			for(int i = 0 ; i < squashModel.Count ; i++){
				squashModel[i].model.SetActive(squashModel[i].breakActive);
			}
			
			for(int i = 0 ; i < breakModel.Count ; i++){
				breakModel[i].model.SetActive(breakModel[i].breakActive);
			
				// 破壊モデルに破壊スクリプトを追加
				BreakableObject breakObject = breakModel[i].model.gameObject.GetComponent<BreakableObject>();
				// The component is added when missing, so break models need not carry it in the
				// prefab.
				if(!breakObject){
					breakObject = breakModel[i].model.gameObject.AddComponent<BreakableObject>();
				}
				if(breakObject){
					breakObject.forceEffectType = forceEffectType;
					breakObject.CollideCharacter = collideCharacter;
					breakObject.destroySoundName = destroySoundName;
					//バラバラになったモデルのピーナッツ設定
					breakObject.ActivateDestroyedModel(!noPeanut, GetPeanutsNum(), getHeart);
					
					if(movePieceParent){
						breakObject.RemovePieceParent();
					}
				}
			
			}
			
			if(breakEventHandle != null){ breakEventHandle(this); }
		
			BreakCallBack();
			
			// A negative value, the default of -1, keeps the object. Zero or more destroys the
			// whole GameObject after that many seconds. This happens only on the break-model path.
			if(breakAutoDeleteTime >= 0f){					// 破壊した後しばらくたったら破壊オブジェクトを自動削除する
				GameObject.Destroy( this.gameObject, breakAutoDeleteTime);
			}
		}else{
			PlayDestroySound();

			CreateBreakFx();

			BreakCallBack();
			
			
			// ピーナッツ生成
			if( ! noPeanut ){
				// The item sound plays only for a positive count, but CreatePeanut is still called
				// with the count, even when it is 0.
				if( GetPeanutsNum() > 0 ){	ItemControl.PlayItemSe( ItemControl.ITEM_TYPE.PEANUT );		}
				GameControl.GetInstance.CreatePeanut(transform.position, GetPeanutsNum() );	// ピーナッツ作成	
			}
			
			// ハート生成
			if( getHeart ){
				ItemControl.PlayItemSe( ItemControl.ITEM_TYPE.HEART_S );
				GameControl.GetInstance.CreateHeartSmall( transform.position );	// ハート小作成	
			}
		}
	
		// Phantom points are added on both paths.
		GameControl.GetInstance.AddPhamtomPoint( GetPhantomPoint(0), transform.position, phantomId );


		// 動きと共にコリジョン消滅
		collisionStep = COLLISION_STEP.END_WAIT;
		// Only the Rigidbody and the Colliders on this GameObject are destroyed; colliders on
		// child models are left alone.
		Destroy(rigidbody);

		Collider[] colliders = this.gameObject.GetComponents<Collider>();
		
		if (colliders != null)
			for (int i = 0; i < colliders.Length; i++)
				Destroy(colliders[i]);

		// From here on, Update returns at its first line, so no step is dispatched again.
		collisionStep = COLLISION_STEP.END;
		
		if(autoDestroyScript) GameObject.Destroy( this );
	}
	
	/// <summary>
	/// Sets the butt-stomp step directly; the next Update runs ButtStomp.
	/// </summary>
	public void SetButtstomp(){
		collisionStep = COLLISION_STEP.BUTT_STOMP;
	}
	
	/// <summary>
	/// Checks the object itself first, then its children through GetComponentInChildren, which
	/// returns null when none is found.
	/// </summary>
	public static ReactionObjectBase GetReactionObjectBase(GameObject searchObject) {
		ReactionObjectBase ro = null;
		ro = searchObject.GetComponent<ReactionObjectBase>();
		if(ro){
			return ro;
		}
		return searchObject.GetComponentInChildren<ReactionObjectBase>();
	}
	
	/// <summary>
	/// True only after the immunity has run out. During the noBreakFrame countdown it returns false
	/// even though squashMode is set.
	/// </summary>
	public bool isSquashed(){
		bool ret = false;
		if(squashMode && noBreakFrame <= 0f){
			ret = true;
		}
		return ret;
	}


	
	protected new void Awake(){
		base.Awake();
	}
	
	/// <summary>
	/// The order matters. Models are sorted before any list is read, and the default layer is set
	/// before RefreshThroughFlag reads it. The collider offset is cached before a break can use it,
	/// and base.Start runs last.
	/// </summary>
	protected new void Start () {
		CorrectModelInfo();
		SetDefaultLayer();
		collisionOffset = GetCollisionOffset();
		InitializeRigidBody();
		RefreshThroughFlag();
		CreateIdleEffect();
		base.Start();
	}

	
	/** アイドルエフェクトの生成 */
	private void CreateIdleEffect()
	{
		if( idleEffectRes ){
			idleEffect = (GameObject)GameObject.Instantiate( idleEffectRes, transform.position, effectSuccessionRotation ? transform.rotation : Quaternion.identity );
			idleEffect.transform.parent = transform;
		}
	}
	
	/** コリジョンオフセットを取得 */
	private UnityEngine.Vector2 GetCollisionOffset()
	{
		// A box gives half its width and its center y; size x 2 with center y 0.5 gives (1, 0.5).
		// A sphere gives its radius for both. Any other collider, or none, gives (1, 1).
		Vector2 ret;
		
		BoxCollider boxCollider = collider as BoxCollider;
		if(boxCollider){
			ret.x = boxCollider.size.x * 0.5f;
			ret.y = boxCollider.center.y;
		}else{
			SphereCollider sphere = collider as SphereCollider;
			if(sphere){
				ret.y = ret.x = sphere.radius;
			}else{
				ret.y = ret.x = 1.0f;
			}
		}
		
		return ret;
	}
	
	
	private void SetDefaultLayer(){
		//レイヤー番号が未設定であるならば
		if(gameObject.layer == 0){
			// Layer 0 counts as unset and becomes 12, which SetSquashLayer and RefreshThroughFlag
			// treat specially.
			gameObject.layer = 12;
		}
	}
	
	/** 作られたモデルの種類毎に分ける */
	private void CorrectModelInfo()
	{
		// Children are matched by exact name, so every child named "break00" is added but
		// "break01" is not. Break models start hidden and show on break. Squash models start
		// hidden and have breakActive false. Normal models start shown and hide on break.
		for(int i = 0 ; i < transform.childCount ; i++){
			Transform t = transform.GetChild(i);
			switch(t.name){
			case "break00":
				ModelInfo breakModelInfo = new ModelInfo();
				breakModelInfo.model = t.gameObject;
				breakModelInfo.defaultActive = false;
				breakModelInfo.breakActive = true;
				breakModel.Add(breakModelInfo);
				break;
			case "squash00":
				ModelInfo squashModelInfo = new ModelInfo();
				squashModelInfo.model = t.gameObject;
				squashModelInfo.defaultActive = false;
				squashModelInfo.breakActive = false;
				squashModel.Add(squashModelInfo);
				break;
			case "normal":
				ModelInfo normalModelInfo = new ModelInfo();
				normalModelInfo.model = t.gameObject;
				normalModelInfo.defaultActive = true;
				normalModelInfo.breakActive = false;
				normalModel.Add(normalModelInfo);
				break;
			}
			
		}
		
		// Visibility is applied to every entry, including those set in the inspector, so their own
		// defaultActive values are used.
		foreach(ModelInfo m in normalModel){
			m.model.SetActive(m.defaultActive);
		}
		
		foreach(ModelInfo m in breakModel){
			m.model.SetActive(m.defaultActive);
		}
		
		foreach(ModelInfo m in squashModel){
			m.model.SetActive(m.defaultActive);
		}
	}
	
	/** ローリングやヒップのすり抜け 判定をする為、レイヤーに合ったフラグ種をオンにする */
	private void RefreshThroughFlag()
	{
		// While squashed, each flag is turned on when its Squash state is BREAK. Unsquashed, layer
		// 12 turns all three on, and other layers keep the inspector values.
		if(squashMode){
			if(buttStompSquashState == BreakState.BREAK){
				throughFlagButtStomp = true;
			}
			if(rollSquashState == BreakState.BREAK){
				throughFlagRolling = true;
			}
			if(uppercutSquashState == BreakState.BREAK){
				throughFlagUppercut = true;
			}
		}else{
			if(gameObject.layer == 12){
				throughFlagButtStomp = true;
				throughFlagRolling = true;
				throughFlagUppercut = true;
			}else if( this.gameObject.layer == 13 
					|| this.gameObject.layer == 16 ){
				//処理無し
			}
		}
		
		SetThroughFlag( THROUGH_FLAG.BUTT_STOMP,	throughFlagButtStomp );
		SetThroughFlag( THROUGH_FLAG.ROLLING,		throughFlagRolling );
		SetThroughFlag( THROUGH_FLAG.UPPERCUT,		throughFlagUppercut );
	}
	
	/** アタッチされている物理演算用データを編集 */
	private void InitializeRigidBody()
	{
		// Constraints are cleared first, so constraints set on the prefab's Rigidbody are replaced
		// by the six freeze flags.
		Rigidbody rigidBody = GetComponent<Rigidbody>();
		if(rigidBody){
			rigidBody.constraints = 0;
			
			// 位置のフリーズ設定
			if(freezePositonX){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezePositionX;}
			if(freezePositonY){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezePositionY;}
			if(freezePositonZ){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezePositionZ;}
			
			// 回転のフリーズ設定
			if(freezeRotationX){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezeRotationX;}
			if(freezeRotationY){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezeRotationY;}
			if(freezeRotationZ){rigidBody.constraints = rigidBody.constraints | RigidbodyConstraints.FreezeRotationZ;}
		}
	}
	

	/** そのフレームでのリアクションが１回だけのリアクションかどうか */
	protected override bool isCanOverRideState {
		// Says whether the current step may be replaced. INIT and unlisted steps may be, the END
		// steps may not, and an action step may only when its state for the current squashMode is
		// NORMAL.
		get{
			if(!squashMode){
				switch(collisionStep){
				case COLLISION_STEP.INIT:
					return true;
				case COLLISION_STEP.ON_TOP:
					return onTopState == BreakState.NORMAL;
				case COLLISION_STEP.BUTT_STOMP:
					return buttStompState == BreakState.NORMAL;
				case COLLISION_STEP.DASH:
					return dashState == BreakState.NORMAL;
				case COLLISION_STEP.SLIDE:
					return slideState == BreakState.NORMAL;
				case COLLISION_STEP.ROLL:
					return rollState == BreakState.NORMAL;
				case COLLISION_STEP.UPPERCUT:
					return uppercutState == BreakState.NORMAL;
				case COLLISION_STEP.HEADBUTT:
					return headbuttState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH:
					return touchState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_TERRAIN_OR_PLAYER:
					return touchTerrainOrPlayerState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_ANY:
					return touchAnyState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_ENEMY:
					return touchEnemyState == BreakState.NORMAL;
				case COLLISION_STEP.ENEMY_ATTACK:
					return enemyAttackHitState == BreakState.NORMAL;
				case COLLISION_STEP.WATER:
					return waterHitState == BreakState.NORMAL;
				case COLLISION_STEP.SPARK:
					return sparkHitState == BreakState.NORMAL;	
				case COLLISION_STEP.END_INIT:
					return false;
				case COLLISION_STEP.END_WAIT:
					return false;
				case COLLISION_STEP.END:
					return false;
				default:
					return true;
				}
			}else{
				switch(collisionStep){
				case COLLISION_STEP.INIT:
					return true;
				case COLLISION_STEP.ON_TOP:
					return onTopSquashState == BreakState.NORMAL;
				case COLLISION_STEP.BUTT_STOMP:
					return buttStompSquashState == BreakState.NORMAL;
				case COLLISION_STEP.DASH:
					return dashSquashState == BreakState.NORMAL;
				case COLLISION_STEP.SLIDE:
					return slideSquashState == BreakState.NORMAL;
				case COLLISION_STEP.ROLL:
					return rollSquashState == BreakState.NORMAL;
				case COLLISION_STEP.UPPERCUT:
					return uppercutSquashState == BreakState.NORMAL;
				case COLLISION_STEP.HEADBUTT:
					return headbuttSquashState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH:
					return touchSquashState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_TERRAIN_OR_PLAYER:
					return touchTerrainOrPlayerSquashState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_ANY:
					return touchAnySquashState == BreakState.NORMAL;
				case COLLISION_STEP.TOUCH_ENEMY:
					return touchEnemySquashState == BreakState.NORMAL;
				case COLLISION_STEP.ENEMY_ATTACK:
					return enemyAttackHitSquashState == BreakState.NORMAL;
				case COLLISION_STEP.WATER:
					return waterHitSquashState == BreakState.NORMAL;
				case COLLISION_STEP.SPARK:
					return sparkHitSquashState == BreakState.NORMAL;
					
				case COLLISION_STEP.END_INIT:
					return false;
				case COLLISION_STEP.END_WAIT:
					return false;
				case COLLISION_STEP.END:
					return false;
				default:
					return true;
				}
			}
		}
	}




	/// <summary>
	/// When true, SetBreak and SetSquash skip their animations.
	/// </summary>
	protected bool isCutAnime{ get; set; }

	protected new void Update(){
		// The base Update runs first, then the step is dispatched. END_INIT is checked after the
		// switch, so a step set to END_INIT during dispatch is handled in the same frame.
		if( collisionStep == COLLISION_STEP.END )	return ;
		
		base.Update();

		switch( collisionStep ){
			case COLLISION_STEP.BUTT_STOMP :
				ButtStomp();
				break;
			case COLLISION_STEP.ON_TOP :
				OnTop();
				break;
			case COLLISION_STEP.DASH :
				Dash();
				break;
			case COLLISION_STEP.SLIDE :
				Slide();
				break;
			case COLLISION_STEP.ROLL :
				Roll();
				break;
			case COLLISION_STEP.UPPERCUT :
				Uppercut();
				break;
			case COLLISION_STEP.HEADBUTT :
				Headbutt();
				break;
			case COLLISION_STEP.TOUCH :
				Touch();
				break;
			case COLLISION_STEP.TOUCH_TERRAIN_OR_PLAYER :
				TouchTerrainOrPlayer();
				break;
			case COLLISION_STEP.TOUCH_ENEMY :
				TouchEnemy();
				break;
			case COLLISION_STEP.TOUCH_ANY :
				TouchAny();
				break;
			case COLLISION_STEP.WATER :
				WaterHit();
				break;
			case COLLISION_STEP.SPARK :
				SparkHit();
				break;
			case COLLISION_STEP.ENEMY_ATTACK :
				EnemyAttackHit();
				break;
		}
		
		if( collisionStep == COLLISION_STEP.END_INIT )	EndInit();
		
		if(noBreakFrame > 0f){
			// Clamps at 0. For example, from 60 with TimeDeltaFrame 1 it reaches 0 after 60
			// Updates, and isSquashed turns true.
			noBreakFrame -= ASSUME_AS_STOP * AnimeBase.TimeDeltaFrame;
			if(noBreakFrame < 0f){
				noBreakFrame = 0f;
			}
		}
	}
	
	
	
	
	
	/// <summary>
	/// ENEMY_ATTACK and WATER only set a step for Update to handle. FORCE always calls SetBreak.
	/// NORMAL, BREAK and EXPLOSION break only when their enable flag is set. Any other option only
	/// clears collideCharacter.
	/// </summary>
	public override void TriggerEnter(ButtonType option){
		
		collideCharacter = null;//スイッチ経由のときはコリジョンを出さない
		
		if( option == ButtonType.ENEMY_ATTACK )	
			collisionStep = COLLISION_STEP.ENEMY_ATTACK;		
		else if( option == ButtonType.WATER )	
			collisionStep = COLLISION_STEP.WATER;
		else if( option == ButtonType.FORCE || 
			( option == ButtonType.NORMAL && normalSwitchEnable ) 		|| 
			( option == ButtonType.BREAK && breakSwitchEnable ) 		|| 
			( option == ButtonType.EXPLOSION && explosionSwitchEnable ) )	SetBreak();
	}
	
	
	/// <summary>
	/// Writes one state into the plain and Squash fields of every action except the
	/// touchTerrainOrPlayer pair.
	/// </summary>
	protected void SetStateAll( BreakState state ) {
		 onTopState				= state;	 
		 onTopSquashState 		= state;
		 buttStompState 		= state;
		 buttStompSquashState	= state;
		 dashState				= state;
		 dashSquashState		= state;
		 slideState				= state;
		 slideSquashState		= state;
		 rollState				= state;
		 rollSquashState		= state;
		 onSquatState			= state;
		 onSquashSquatState 	= state;
		 uppercutState			= state;
		 uppercutSquashState	= state;
		 headbuttState			= state;
		 headbuttSquashState	= state; 
		 touchState				= state;
		 touchSquashState		= state;
		 touchEnemyState		= state;
		 touchEnemySquashState	= state;
		 touchAnyState			= state;
		 touchAnySquashState	= state;
		 waterHitState			= state;
		 waterHitSquashState	= state;
		 sparkHitState			= state;
		 sparkHitSquashState	= state;
		 enemyAttackHitState	= state;
		 enemyAttackHitSquashState	= state;
	}

	// 必要時上書きして使う
	protected virtual void BreakCallBack(){}
	/// <summary>
	/// Subclass hooks. SquashCallBack runs during the first SetSquash, after the model swap.
	/// BreakCallBack runs from EndInit on both paths.
	/// </summary>
	protected virtual void SquashCallBack(){}
}
