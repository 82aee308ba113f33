using UnityEngine;

/// <summary>
/// ピンボールゾーン.
/// While the player is inside this trigger it rolls as a pinball ball, and the attack button works
/// the flippers listed here.
/// </summary>
public class PinballZone : EventPlayerSensor
{
	#region Inspector
	public Flipper[] flipperL;	// 左フリッパー
	public Flipper[] flipperR;	// 右フリッパー
	#endregion

	#region Event
	protected override void OnTriggerEnterPlayerFirst( Collider other )
	{
		PlayerControl pc = CharacterBase.GetCharacterBase( other.gameObject ) as PlayerControl;
		if( pc )
		{
			pc.EnterPinballZone( this );
		}
	}

	/// <summary>
	/// Only asks to leave: the player switches back on its next rebound.
	/// </summary>
	protected override void OnTriggerExitPlayerLast( Collider other )
	{
		PlayerControl pc = CharacterBase.GetCharacterBase( other.gameObject ) as PlayerControl;
		if( pc )
		{
			pc.ExitPinballZone();
		}
	}
	#endregion
}
