/**
* @file	EventControlRoomButton.cs
* @brief	コントロールルームUI表示ボタン
* @date	2013/2/14
*/
using UnityEngine;

public class EventControlRoomButton
	: EventPlayerSensor 
{
	private ControlRoom controlRoom;
	
	//任意
	// Inspector -----------------------------
	[SerializeField] private StageSelectController controlUIBase;
	[SerializeField] private GameObject pushIconObject;
	private PushIcon pushIcon;
	// --------------------------------------
	public bool isInPlayer { get; private set; }
	
	// -------------------
	protected void Start() {
		
		base.Start();
		
		// The ControlRoom is looked up once here, and Update dereferences it while the player is
		// inside.
		controlRoom = (ControlRoom)FindObjectOfType(typeof(ControlRoom));
		
		if( pushIconObject ) {
			pushIcon = pushIconObject.GetComponent<PushIcon>();
		}
		
	}
	
	
	/**
	* XV
	*/
	protected void Update() {
		
		base.Update();
		
		// The display request is sent on every frame in which the player is inside, free movement
		// is allowed, the game is not paused and OK reads as pressed.
		if( isInPlayer
			&& controlRoom.isFreeMove
			&& !GameSystem.isGamePause
			&& GamePadControl.GetButton( PAD_BUTTON.OK, false ) ) {
			controlRoom.SetControllerDispRequest(controlUIBase);
		}
	}
	
	
	// Event ------------------------
	protected override void OnTriggerEnterPlayerFirst( Collider other ) {
		// This is set on the first entry and cleared on the last exit, so overlapping entries
		// count as one.
		isInPlayer = true;
		if( pushIcon ) {
			pushIcon.Open();
		}
	}
	
	protected override void OnTriggerExitPlayerLast( Collider other) {
		isInPlayer = false;
		if( pushIcon ) {
			pushIcon.Close();
		}
	}
	
	
}
