 /**
* @file	GateBase.cs
* @brief	通り抜けて世界移動をするドアベースクラス
* @date	2013/09/13
*/

using UnityEngine;

/**
 * ゲートベースクラス
 */
public class GateBase : DoorBase {
		
	private float exitTargetHalfWidth;
	
	public override Vector3 enterPosition {
		get {
			// The gate's walk-in target is 5 units along x from where the player already stands,
			// toward the exit side, with no change in z.
			Vector3 toPosition = player.transform.position;
			if( isLeftExit ) {
				toPosition.x -= 5.0f;
			}
			else {
				toPosition.x += 5.0f;
			}
			return toPosition;
		}
	}
	
	public Vector3 exitStartPosition {
		get {
			GameObject exitTarget_ = this.gameObject;
			if( exitTarget ) {
				exitTarget_ = exitTarget;
			}
			// Moves from the exit object's centre, or from the gate's own centre when there is
			// none, out to its collider edge along x.
			Vector3 toPosition = exitTarget_.transform.position;
			if( isLeftExit ) {
				toPosition.x -= exitTargetHalfWidth;
			}
			else {
				toPosition.x += exitTargetHalfWidth;
			}
			return toPosition;
		}
	}
	
	public override Vector3 exitPosition {
		get {
			// For an exit centred at x=10 with half-width 2 and no left exit, the walk starts at
			// 12 and ends at 17.
			Vector3 toPosition = exitStartPosition;
			float	walkRange = 5.0f;
			if( isLeftExit ) {
				toPosition.x -= walkRange;
			}
			else {
				toPosition.x += walkRange;
			}
			return toPosition;
		}
	}
	
	protected void Start() {
		base.Start();
		
		if ( exitTarget ) {
			// The half-width is read once at Start, so a collider resized later is not reflected.
			exitTargetHalfWidth = exitTarget.collider.bounds.extents.x;
		}
		else {
			exitTargetHalfWidth = collider.bounds.extents.x;
		}
	}
	
	protected override void InitWalkOutParam() {
		// Replaces the door's offset warp by placing the player at the exit edge and starting the
		// walk-out straight away. StartMoveOut later sends a second walk to the same point.
		player.transform.position = exitStartPosition;
		player.MoveToTarget( exitPosition, 1.0f );
	}
	
	protected override void OnTriggerStayPlayer( Collider other ) {
		
		if( actionStep != ACTION_STEP.DUMMY ||
			isLock ) {
			return;
		}
		
		// Unlike a door, a gate needs no up input. Standing in it on the ground without shooting
		// is enough.
		if( !player.isInTheAir() &&
			!player.isShooting() ) {
			actionStep = ACTION_STEP.INIT;
		}
	}
}
