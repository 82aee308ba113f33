/*
 * Shots are either made directly, water through S_BulletBase.CreateBullet with MainMenu.PREFAB and
 * the enemy shot from its Resources prefab, or fired by the shoot key, and are then moved only by
 * Host frames. Hits are simulated by sending OnTriggerEnter with colliders built by Solid, so no
 * physics overlap is needed. Assert.True(shot) and Assert.False(shot) use the UnityEngine.Object
 * bool conversion, so False means the object has been destroyed.
 */
using UnityEngine;
using Xunit;

/// <summary>Shots: the player's water shot and an enemy's shot, driven by the frame loop.</summary>
public class ShotTests
{
	/// <summary>A fresh world with what a stage holds for shots: MainMenu (the prefab table) and the sound control.</summary>
	static void Stage()
	{
		Host.Reset();
		new GameObject( "MainMenu" ).AddComponent<MainMenu>();
		// One frame runs so MainMenu's start-up has executed before any test reads
		// MainMenu.PREFAB.
		Host.Step();
	}

	/// <summary>A water shot made the way TrunkControl makes it.</summary>
	static BulletWater Water( Vector3 velocity, CharacterBase shooter = null )
	{
		var water = (BulletWater)S_BulletBase.CreateBullet( MainMenu.PREFAB.bulletWater, Vector3.zero, shooter );
		water.rigidbody.velocity = velocity;
		return water;
	}

	/// <summary>The tank gunner's shot, made the way T_GunnerBase fires it (facing left, flying flat).</summary>
	static S04_Bullet EnemyShot( float life )
	{
		var obj = (GameObject)Object.Instantiate( Resources.Load( "Prefabs/Enemy/S04_Bullet" ), Vector3.zero, Quaternion.identity );
		S04_Bullet shot = obj.GetComponent<S04_Bullet>();
		shot.Direction = true;
		shot.FireType = S04_Bullet.FIRE_TYPE.SIDE;
		shot.BulletLife = life;
		return shot;
	}

	static Collider Solid( string name, Vector3 pos )
	{
		var obj = new GameObject( name );
		obj.transform.position = pos;
		return obj.AddComponent<BoxCollider>();
	}

	[Fact]
	public void ShootKeyFiresWaterThatFliesByItsVelocityAndEndsAtItsLife()
	{
		// X is SHOOT in the default key table; a water drop lives 10 s (600 frames).
		PlayerControl player = CharacterTests.Stage();
		Host.SetKeys( KeyCode.X );
		// The key is held for two frames before the trunk order and the new shot are checked.
		Host.Step();
		Host.Step();
		Assert.Equal( TrunkControl.TRUNK_ORDER.SHOOT, player.Trunk.CurrentTrunkOrder );
		BulletWater water = Object.FindObjectOfType<BulletWater>();
		Assert.NotNull( water );
		Host.SetKeys();
		Vector3 from = water.transform.position, velocity = water.rigidbody.velocity;
		Assert.True( velocity.x > 1f, "forward: " + velocity );
		Host.Run( 30 );
		// 30 frames at 60 per second is 0.5 s, so the shot should have travelled velocity.x * 0.5
		// within 0.1. At 12 units/s that is 5.9 to 6.1.
		Assert.InRange( water.transform.position.x - from.x, velocity.x * 0.5f - 0.1f, velocity.x * 0.5f + 0.1f );
		// This brings the total to 595 frames, 5 short of the life, so the drop must still exist.
		// The next 10 frames reach 605 and must end it.
		Host.Run( 600 - 30 - 5 );
		Assert.True( water );
		Host.Run( 10 );
		Assert.False( water );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void WaterShotPutsOutTheFireItHitsAndSplashes()
	{
		Stage();
		Collider fireCollider = Solid( "Fire", new Vector3( 1f, 0f, 0f ) );
		FireController fire = fireCollider.gameObject.AddComponent<FireController>();
		BulletWater water = Water( new Vector3( 12f, 0f, 0f ) );
		Host.Step();
		Assert.True( fire.enableFire );

		Host.SendMessage( water.gameObject, "OnTriggerEnter", fireCollider );
		Host.Step();
		Assert.False( fire.enableFire );
		Assert.True( water.transform.Find( "hit_2" ).gameObject.activeSelf );
		Assert.False( water.transform.Find( "loop" ).gameObject.activeSelf );
		// 60 frames give the splash time to finish and the drop to be destroyed.
		Host.Run( 60 );
		Assert.False( water );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void WaterShotPassesThroughItsShooter()
	{
		Stage();
		var shooter = new GameObject( "Player" ).AddComponent<CharacterBase>();
		shooter.SetHpMax( 3 );
		BulletWater water = Water( new Vector3( 12f, 0f, 0f ), shooter );
		Host.Step();
		Host.SendMessage( water.gameObject, "OnTriggerEnter", shooter.gameObject.AddComponent<BoxCollider>() );
		Host.Run( 2 );
		// The loop effect is still active, which shows the contact with the shooter's own collider
		// was ignored.
		Assert.True( water.transform.Find( "loop" ).gameObject.activeSelf );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void EnemyShotFliesByItsVelocityAndBurstsAtItsLife()
	{
		Stage();
		S04_Bullet shot = EnemyShot( 1f );
		Host.Run( 30 );
		// The left-facing shot should be near x = -5 after 0.5 s, which means about 10 units/s,
		// with y unchanged. At 70 frames its 1 s life has passed, so it must have burst.
		Assert.InRange( shot.transform.position.x, -5.5f, -4.5f );
		Assert.Equal( 0f, shot.transform.position.y );
		Host.Run( 40 );
		Assert.False( shot );
		Assert.NotNull( GameObject.Find( "F_A_Break_Anmo(Clone)" ) );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void EnemyShotStopsAtAWall()
	{
		Stage();
		S04_Bullet shot = EnemyShot( 3f );
		Host.Step();
		// With a 3 s life the shot cannot expire within 3 frames, so its destruction here can only
		// come from the wall hit.
		Host.SendMessage( shot.gameObject, "OnTriggerEnter", Solid( "Wall", new Vector3( -1f, 0f, 0f ) ) );
		Host.Run( 3 );
		Assert.False( shot );
		Assert.NotNull( GameObject.Find( "F_A_Break_Anmo(Clone)" ) );
	}

	[Fact]
	public void ShotVanishesWhenItsShooterIsGone()
	{
		Stage();
		var shooter = new GameObject( "Heli" ).AddComponent<CharacterBase>();
		shooter.SetHpMax( 3 );
		S04_Bullet shot = EnemyShot( 3f );
		shot.SetDisappearBullet( shooter );
		Host.Run( 5 );
		Assert.True( shot );
		// The shooter is destroyed while the shot still has most of its 3 s life left; the shot
		// must vanish within 3 frames anyway.
		Object.Destroy( shooter.gameObject );
		Host.Run( 3 );
		Assert.False( shot );
		Assert.Empty( Host.Errors );
	}
}
