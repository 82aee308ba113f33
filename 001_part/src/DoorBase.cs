/**
* @file	DoorBase.cs
* @brief	ドア基底クラス
* @date	2013/09/24
*/

using UnityEngine;

//v[PpXNX PlayerControl
/**
 * ドア基底クラス
 */
public class DoorBase : EventPlayerSensor {

	/// <summary>
	/// INIT opens the door and OPEN_DOOR waits for the animation. ENTER_INIT starts the fade-out
	/// and walk-in, and ENTER waits for both. ENTER_FADE warps the player and waits MOVE_WAIT. EXIT
	/// fades in, walks the player out, then returns to DUMMY.
	/// </summary>
	protected enum ACTION_STEP : byte {
		DUMMY,
		INIT,
		OPEN_DOOR,
		ENTER_INIT,
		ENTER,
		ENTER_FADE,
		EXIT,
	}
	
	[SerializeField] private	ButtonType buttonType;
	protected ACTION_STEP actionStep = ACTION_STEP.DUMMY;

	protected PlayerControl	player;

	/// <summary>
	/// Countdown for the ENTER_FADE pause. It is set to MOVE_WAIT and handed by ref to
	/// GameControl.CheckWaitTime every frame.
	/// </summary>
	private float waitTime;
	/// <summary>
	/// Set true when a MoveToTarget walk starts. CharacterOrderChangeEventHandle clears it once the
	/// MOVE_TO_TARGET order ends, and ENTER and EXIT wait on it.
	/// </summary>
	private bool waitAction;

	//C
	// Inspector -----------------------------
	[SerializeField] string openSe = string.Empty;
	[SerializeField] protected GameObject exitTarget;
	[SerializeField] protected bool isLock;
	[SerializeField] protected bool isLeftExit = false;
	// ---------------------------------------
	protected AnimatorScript animator;
	protected Vector3 _exitPosition;
		
	const float MOVE_WAIT = 0.7f;
	const float FADE_WAIT = 0.7f;
	const float FADE_TIME = 1.5f;
	const float FADE_OUT_TIME = 0.007575758f;
	protected const float WALK_FRAME = 30.0f;

	//ɂ鍀 ----------------

	public virtual Vector3 enterPosition {
		// The walk-in target is 3 units further in z than the door.
		get {
				Vector3 position = transform.position;
				position.z += 3.0f;
				return position;
		}
	}
	public virtual Vector3 exitPosition {
		get {
			// Without an exitTarget this is the door's own position, captured in Start.
			if( exitTarget )
				return exitTarget.transform.position;
			else return _exitPosition;
		}
	}
	
	////ɂ鍀 ~----------------

	/**
	* J n
	*/
	protected void Start() {
		animator = GetComponent<AnimatorScript>();
		player = GameControl.GetInstance.Player;
		_exitPosition = transform.position;

		base.Start();
	}
	protected override void OnTriggerStayPlayer(Collider other) {
		
		// Starts the sequence only when idle and unlocked, with the player holding up, on the
		// ground and not shooting.
		if( actionStep != ACTION_STEP.DUMMY ||
			isLock ) {
			return;
		}
		
		if( player.Lever4Direction == CharacterBase.DIR4.UP && 
			!player.isInTheAir() &&
			!player.isShooting() ) {
			actionStep = ACTION_STEP.INIT;
		}
	}
	
	/**
	* XV
	*/
	protected void Update() {
		
		base.Update();
		
		switch( actionStep ) {
		case ACTION_STEP.INIT :
			if ( exitTarget ) {
				// The exit object's collider stays off for the whole transition and is switched
				// back on at the end of EXIT.
				exitTarget.collider.enabled = false;
			}

			// IGNORE_PAD is set here and cleared only when EXIT completes.
			player.SetStatusFlagOn( CharacterBase.STATUS_FLAG.IGNORE_PAD );
			
			if( animator ) {
				// The sound plays only when the open state is not already current, so re-entering
				// a door that is already open stays silent.
				if( ! animator.GetCurrentAnimatorStateInfo(0).IsName("open") && openSe != string.Empty ) {
					SoundControl.PlaySE( openSe );
				}
				animator.Play( Animator.StringToHash("open"), 0 );
				actionStep = ACTION_STEP.OPEN_DOOR;
			}
			else {
				actionStep = ACTION_STEP.ENTER_INIT;
				
			}
			break;
			
		case ACTION_STEP.OPEN_DOOR :
			if( ! animator ) {
				actionStep = ACTION_STEP.ENTER_INIT;
			}
			else if ( animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f ) {
				actionStep = ACTION_STEP.ENTER_INIT;
			}			
			break;
			
		case ACTION_STEP.ENTER_INIT :
			//ϐ`
			actionStep = ACTION_STEP.ENTER;
			// The fade-out and the walk toward enterPosition start in the same frame, and ENTER
			// waits for both to finish.
			FadeControl.FadeOut( FadeControl.COLOR_TYPE.WHITE);
			InitWalkInParam();
			break;
		case ACTION_STEP.ENTER :
			if( FadeControl.isFadeEnd() && !waitAction ) {
				actionStep = ACTION_STEP.ENTER_FADE;
				// This runs behind the finished fade. InFadeAction fires the door's trigger, and
				// InitWalkOutParam places the player for the exit walk.
				InFadeAction();
				InitWalkOutParam();
				waitTime = MOVE_WAIT;
			}
			break;
		case ACTION_STEP.ENTER_FADE :
			if( GameControl.CheckWaitTime( ref waitTime )) {
				GameControl.GetInstance.ResetCameraPos();
				FadeControl.FadeIn(FadeControl.COLOR_TYPE.WHITE);
				StartMoveOut();
				actionStep = ACTION_STEP.EXIT;
			}
			break;
		case ACTION_STEP.EXIT :
			if( FadeControl.isFadeEnd() && !waitAction ) {
				Vector3 position = player.transform.position;
				// Only z is snapped to the exit, and x and y stay where the walk ended.
				position.z = exitPosition.z;
				player.transform.position = position;
				player.SetStatusFlagOff( CharacterBase.STATUS_FLAG.IGNORE_PAD );
				actionStep = ACTION_STEP.DUMMY;

				if ( exitTarget ) {
					exitTarget.collider.enabled = true;
				}
			}
			break;
		}

	}

	private void StartMoveOut() {
		// The handler is added before the walk starts. It removes itself when the walk's order
		// ends, so each walk adds and removes one subscription.
		player.CurrentCommand.orderChangeEventHandle += CharacterOrderChangeEventHandle;			
		waitAction = true;
		player.MoveToTarget( exitPosition, 1.0f );			
	}
	
	private void InitWalkInParam() {
		player.CurrentCommand.orderChangeEventHandle += CharacterOrderChangeEventHandle;		
		waitAction = true;
		player.MoveToTarget( enterPosition, 1.0f );
	}
	
	protected virtual void InitWalkOutParam() {
		float WARP_RANGE = 3.0f;
		
		if( isLeftExit ) {
			// For an exit at (10,0,0), the player is placed at (13,0,3) when isLeftExit is set and
			// at (7,0,3) otherwise.
			player.transform.position = 
				new Vector3( exitPosition.x + WARP_RANGE, exitPosition.y, exitPosition.z + WARP_RANGE );
		}
		else {
			player.transform.position = 
				new Vector3( exitPosition.x - WARP_RANGE, exitPosition.y, exitPosition.z + WARP_RANGE );
		}
	}

	//e󂯓n
	public override void TriggerEnter( ButtonType option ) {
		// Triggering the door unlocks it first, so later player entries can open it.
		isLock = false;
		base.TriggerEnter( option );
	}

	//iv
	public void CharacterOrderChangeEventHandle( CharacterBase.Command command, CharacterBase.Command.ORDER nowOder, CharacterBase.Command.ORDER nextOder ){
		// Acts only on a change away from MOVE_TO_TARGET, which is when the walk has finished.
		if( nowOder == CharacterBase.Command.ORDER.MOVE_TO_TARGET && nextOder != CharacterBase.Command.ORDER.MOVE_TO_TARGET ) {
			waitAction = false;
			command.orderChangeEventHandle -= CharacterOrderChangeEventHandle;			
		}
	}
	
	/// <summary>
	/// By default the door forwards its inspector buttonType to TriggerEnter, which also unlocks
	/// it.
	/// </summary>
	protected virtual void InFadeAction() {
		//e󂯓n
		TriggerEnter( buttonType );
	}
}
