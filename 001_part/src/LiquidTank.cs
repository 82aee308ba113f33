/**
* @file	LiquidTank.cs
* @brief	液体タンク
* @date	
*/
using UnityEngine;


public class LiquidTank : EventBase {
	public enum ACTION_STEP : byte {
		RESPAWN_WAIT = 7,
	}
	public enum ADD_WATER_SPEED : int {
		ITEM_M = 75,
	}
	
	/// <summary>
	/// The cap for player.WaterAmount, and reaching it ends the refill.
	/// </summary>
	public const int BALL_MAX = 300;

	private const float ADD_WATER = 16.0f;
	
	private Vector3 waterBallPosition;
	private bool setFreez = false;

	/**
	 * Awake
	 */
	private void Awake() {
		base.Awake();
		
		// Searches grandchildren for "water_ball". Setting i to childCount stops the outer loop
		// after the first match, and with no match the position stays at the origin.
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform objTransform = transform.GetChild( i );
			for( int j = 0; j < objTransform.transform.childCount; j++ ) {
				Transform childTransform = objTransform.transform.GetChild( j );
				if( childTransform.name == "water_ball" ) {
					waterBallPosition = childTransform.transform.position;
					i = transform.childCount;
					break;
				}
			}
		}
	}
	
	private void Start () {
		ReactionObjectBase reactionObject = GetComponent<ReactionObjectBase>();
		// Needs a ReactionObjectBase on the same object, whose break event calls
		// BreakEventHandler.
		reactionObject.breakEventHandle += BreakEventHandler;
		animation.Play( "awa_idle" );
	}
	
	/**
	 * タンク破壊
	 */
	public void BreakEventHandler( ReactionObjectBase reactionObject ) {
		// Only this component is removed, not the tank object. A player still frozen in the drink
		// is given a NONE-damage pressed reaction and released.
		Destroy( this );
		
		if( setFreez ) {
			PlayerControl player = GameControl.GetInstance.Player;
			player.SetDamage( gameObject, CharacterBase.DAMAGE.NONE, collider.bounds.center, CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL );
			GameControl.GetInstance.Player.UnsetFreezeCommand();
		}
	}
	private void Respawn( GameObject obj ) {
		// Plays the popup only while the step is RESPAWN and the leaving object is the main
		// character.
		if( actionStep == EventBase.ACTION_STEP.RESPAWN && GameControl.GetInstance.isMainCharacter( obj ) ) {
			animation.Play( "awa_popup" );
			actionStep = EventBase.ACTION_STEP.RESPAWN;
		}
	}
	private void OnTriggerExit( Collider other ) {
		Respawn( other.gameObject );
	}
	private void OnCollisionExit( Collision other ) {
		Respawn( other.gameObject );
	}
	
	private void IncrementBall() {
		PlayerControl player = GameControl.GetInstance.Player;
		if( player ) {
			// The added amount is truncated to int. At TimeDeltaFrame 1.0 it adds 16 per frame, so
			// from 0 the cap of 300 is passed on the 19th frame and clamped.
			player.WaterAmount += (int)( ADD_WATER * AnimeBase.TimeDeltaFrame ); // フレームで時間貯め...
			if( BALL_MAX <= player.WaterAmount ) {
				player.WaterAmount = BALL_MAX;
				actionStep = EventBase.ACTION_STEP.DELETE;
			}
		}
	}
	
	/**
	 * XV
	 */
	private void Update() {

		PlayerControl player = GameControl.GetInstance.Player;
		switch( actionStep ) {
		case EventBase.ACTION_STEP.INIT:
			if( player ) {
		        bool flg = false;
				// Drinking starts only when the player is not full, is on the ground, is not
				// shooting, and has the trunk model within 1 unit of the water ball.
				if( player.WaterAmount < BALL_MAX && !player.isInTheAir() && !player.isShooting() ) {
					if((player.Trunk.GetTrunkModel().transform.position - waterBallPosition).sqrMagnitude < 1.0f ) {
						flg = true;
					}
	            }

		        if( flg ) {
		            // Records that the player was forced into the drink order, so a break can undo
		            // it.
		            setFreez = true;
		            player.SetForceCommandTable( ( CharacterBase.Command.ORDER )PlayerControl.PLAYER_ORDER.DRINK, ( CharacterBase.Command.TABLE )PlayerControl.PLAYER_TABLE.DRINK_START, CharacterBase.Command.FLAG.DUMMY );
		        }
		        else {
					// Otherwise the tank goes idle without starting a drink.
					actionStep = EventBase.ACTION_STEP.DUMMY;
					break;
				}
			}
			// With no player the step stays at INIT.
			if( player ) {
				actionStep = EventBase.ACTION_STEP.WAIT;
			}
			break;
		case EventBase.ACTION_STEP.WAIT:
			// Refill lasts while the DRINK order is current.
			if( player.CurrentCommand.order != ( CharacterBase.Command.ORDER )PlayerControl.PLAYER_ORDER.DRINK ) {
				actionStep = EventBase.ACTION_STEP.DELETE;
			}
			else {
				IncrementBall();
			}
            break;
		case EventBase.ACTION_STEP.DESTROY:
			// Refills continue while the trunk stays in PICKUP_BALL.
			if( player.Trunk.CurrentTrunkOrder != TrunkControl.TRUNK_ORDER.PICKUP_BALL ) {
				actionStep = EventBase.ACTION_STEP.DELETE;
			}
			else {
				IncrementBall();
			}
            break;
		case EventBase.ACTION_STEP.DELETE:
            // Spawns the waterCharge prefab at the player, clears the freeze record and plays the
            // delete animation before respawning.
            MainMenu.CreateInstance( MainMenu.PREFAB.waterCharge, player.transform.position, new Quaternion() );
            setFreez = false;
            animation.Play( "awa_delete" );
            actionStep = EventBase.ACTION_STEP.RESPAWN;
            break;
		case EventBase.ACTION_STEP.RESPAWN:
			// The tank waits for the delete animation to finish before returning to idle.
			if( ! animation.isPlaying ) {	
				animation.Play( "awa_idle" );
				actionStep = EventBase.ACTION_STEP.DUMMY;
			}
			break;
		}
	}
}
