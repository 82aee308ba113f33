using UnityEngine;
using Xunit;

/// <summary>The stage intro and the player's cannon.</summary>
public class FieldTests
{
	[Fact]
	public void StageIntroPlaysThroughToPlay()
	{
		CharacterTests.Stage( null, true );
		// The intro runs once: its camera locator hands the camera back to the player.
		Assert.False( GameSystem.globalData.introPlay );
		Assert.Equal( GameCameraControl.Mode.CHARACTER_TARGET, GameSystem.cameraControl.mode );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void CannonShootsThePlayerToItsTarget()
	{
		GameObject target = null, barrel = null;
		PlayerControl player = CharacterTests.Stage( () =>
		{
			// As its scene holds it: the animated mount, the aiming barrel (trigger) with its body collider, and the target.
			GameObject mount = new GameObject( "PlayerCannon" );
			mount.transform.position = new Vector3( 3f, 0f, 0f );
			mount.AddComponent<Animation>();
			barrel = CharacterTests.Child( mount, "barrel" );
			barrel.transform.localPosition = new Vector3( 0f, 1f, 0f );
			barrel.AddComponent<SphereCollider>().isTrigger = true;
			CharacterTests.Child( barrel, "body" ).AddComponent<BoxCollider>();
			target = new GameObject( "CannonTarget" );
			target.transform.position = new Vector3( 20f, 0f, 0f );
			PlayerCannonTarget cannon = barrel.AddComponent<PlayerCannonTarget>();
			StageTests.Set( cannon, "target", target );
			StageTests.Set( cannon, "rootObject", mount );
		} );
		Host.SetKeys( KeyCode.Z );
		Host.Run( 3 );
		Host.SetKeys();
		Host.SendMessage( barrel, "OnTriggerEnter", player.CurrentCollider );
		Host.Step();
		Assert.Equal( ( CharacterBase.Command.ORDER )PlayerControl.PLAYER_ORDER.CANNON, player.CurrentCommand.order );

		// D is ATTACK in the default key table: it fires once the barrel has turned to its aim.
		for( int i = 0; i < 120 && player.CurrentCommand.order != CharacterBase.Command.ORDER.JUMP; i++ )
		{
			Host.SetKeys( KeyCode.D );
			Host.Step();
			Host.SetKeys();
			Host.Step();
		}
		Assert.Equal( CharacterBase.Command.ORDER.JUMP, player.CurrentCommand.order );
		// The stand-in detects no landing contact: the flight is followed down to the target's height.
		for( int i = 0; i < 600 && player.transform.position.y > target.transform.position.y; i++ ) { Host.Step(); }
		Assert.True( ( target.transform.position - player.transform.position ).magnitude < 1f, "came down at " + player.transform.position );
		Assert.Empty( Host.Errors );
	}
}
