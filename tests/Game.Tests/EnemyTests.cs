using UnityEngine;
using Xunit;

/// <summary>Troopers and mechas with their shots: a mecha fires its shot from its own AI and the shot hurts the player.</summary>
public class EnemyTests
{
	/// <summary>A sentry gun as its scene holds it: animated body with its collider, the turning barrel with its muzzle, normal and broken models.</summary>
	static M09_SentryGun SentryGun( float x )
	{
		GameObject root = new GameObject( "M09_SentryGun" );
		root.layer = ( int )CharacterBase.LAYER.ENEMY;
		root.transform.position = new Vector3( x, 0f, 0f );
		root.AddComponent<Rigidbody>();
		GameObject model = CharacterTests.Child( root, "Model" );
		model.AddComponent<Animation>();
		model.AddComponent<BoxCollider>();
		CharacterTests.Child( model, "normal" );
		CharacterTests.Child( model, "break00" );
		GameObject barrel = CharacterTests.Child( model, "Rotate_01" );
		CharacterTests.Child( barrel, "Attack_01" ).transform.localPosition = new Vector3( -1f, 1f, 0f );
		return root.AddComponent<M09_SentryGun>();
	}

	[Fact]
	public void SentryGunShellBurstsOnThePlayerAndItsBlastHurtsHim()
	{
		M09_SentryGun gun = null;
		PlayerControl player = CharacterTests.Stage( () => gun = SentryGun( 6f ) );
		S02_Shell shell = null;
		for( int i = 0; i < 600 && !shell; i++ ) { Host.Step(); shell = Object.FindObjectOfType<S02_Shell>(); }
		Assert.NotNull( shell );
		Assert.Same( gun, shell.Shooter );
		Host.Step();
		Assert.True( shell.rigidbody.velocity.x < 0f, "toward the player: " + shell.rigidbody.velocity );

		// The stand-in detects no contacts: the shell, then its blast, touch the player's body.
		Host.SendMessage( shell.gameObject, "OnTriggerEnter", player.CurrentCollider );
		Host.Step();
		BombBlast blast = Object.FindObjectOfType<BombBlast>();
		Assert.NotNull( blast );
		Host.SendMessage( blast.gameObject, "OnTriggerEnter", player.CurrentCollider );
		Host.Step();
		Assert.Equal( PlayerControl.HP_MAX - CommandTable.damageTable[ ( byte )shell.AttackPower ], player.Hp );
		Assert.Equal( CharacterBase.Command.ORDER.DAMAGE, player.CurrentCommand.order );
		Assert.Empty( Host.Errors );
	}
}
