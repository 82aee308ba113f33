using UnityEngine;
using Xunit;

/// <summary>The characters: the player runs and jumps, an enemy's AI and death, damage.</summary>
public class CharacterTests
{
	/// <summary>
	/// What a stage holds for its characters: camera, sound, MainMenu, the pad, the player, GameControl on the camera (as PlayerControl looks for it; its HUD from
	/// Resources), and a floor at y 0 on the terrain layer: the stand-in has no collision detection, so Host.Raycast
	/// answers the ground rays for it. <paramref name="scene"/> adds what else the scene holds. Runs frames until the stage is in play
	/// (through the stage intro when <paramref name="intro"/> is set).
	/// </summary>
	internal static PlayerControl Stage( System.Action scene = null, bool intro = false )
	{
		Host.Reset();
		Object.DestroyImmediate( GameSystem.instance );
		GameSystem.globalData.introPlay = intro;
		SoundControl.Create();
		GameObject camera = new GameObject( "MainCamera" );
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<GameCameraControl>();
		new GameObject( "MainMenu" ).AddComponent<MainMenu>();
		new GameObject( "GamePadControl" ).AddComponent<GamePadControl>();
		Floor();
		PlayerControl player = Player();
		if( scene != null ) { scene(); }
		GameControl gc = camera.AddComponent<GameControl>();
		gc.phatomIdCounter = 1;
		for( int i = 0; i < 600 && gc.ActionStep != GameControl.ACTION_STEP.GAME; i++ ) { Host.Step(); }
		Assert.Equal( GameControl.ACTION_STEP.GAME, gc.ActionStep );
		return player;
	}

	/// <summary>A floor at y 0 on the terrain layer, which Host.Raycast answers the ground rays with.</summary>
	internal static void Floor()
	{
		GameObject floor = new GameObject( "Floor" );
		floor.layer = ( int )CharacterBase.LAYER.TERRAIN;
		Collider ground = floor.AddComponent<BoxCollider>();
		Host.Raycast = ( Vector3 from, Vector3 dir, float len, int mask, out Vector3 point, out Vector3 normal ) =>
		{
			float t = ( dir.y < 0f ) ? from.y / -dir.y : -1f;
			point = from + dir * t;
			normal = Vector3.up;
			return ( 0f <= t && t <= len && ( mask & 1 << floor.layer ) != 0 ) ? ground : null;
		};
	}

	internal static GameObject Child( GameObject parent, string name )
	{
		GameObject obj = new GameObject( name );
		obj.transform.parent = parent.transform;
		return obj;
	}

	/// <summary>The player as its scene holds it: body collider on the root (where isTrumboBodyCollider looks), animated body (with its material player), attack colliders,
	/// listener, tusk, shadow, trunk parts and the ten hostage joints.</summary>
	internal static PlayerControl Player()
	{
		GameObject root = new GameObject( "TrumboPrefab" );
		root.tag = "Player";
		root.AddComponent<Rigidbody>();
		root.AddComponent<SphereCollider>();
		GameObject model = Child( root, "Model" );
		model.AddComponent<Animation>();
		model.AddComponent<Rev.MaterialPlay>();
		foreach( string name in new[] { "AttackCollider", "AttackExCollider", "AttackJumpCollider", "AttackSquatCollider", "AttackWarcryCollider" } )
		{
			Child( root, name ).AddComponent<SphereCollider>();
		}
		Child( root, "Listener" );
		Child( root, "j_tusk_l" );
		Child( root, "ShadowObject" ).AddComponent<MeshRenderer>();
		GameObject joint = Child( root, "j_attach_hostages" );
		for( int i = 0; i < 10; i++ ) { Child( joint, "hostage_" + i ); }
		GameObject trunk = Child( model, "Trunk" );
		trunk.AddComponent<Animation>();
		trunk.AddComponent<Rev.MaterialPlay>();
		Child( trunk, "trunk_model" );
		GameObject stretch = Child( trunk, "trunk_stretch_model" );
		Child( stretch, "mesh_trunk_stretch" ).AddComponent<MeshRenderer>();
		Child( Child( stretch, "j_scale_1" ), "j_end" );
		Child( trunk, "j_attach_object" );
		trunk.AddComponent<TrunkControl>();
		return root.AddComponent<PlayerControl>();
	}

	[Fact]
	public void RightArrowRunsThePlayerRightAndJumpKeyJumps()
	{
		PlayerControl player = Stage();
		Assert.Equal( CharacterBase.Command.ORDER.IDLE, player.CurrentCommand.order );
		float x = player.transform.position.x;

		Host.SetKeys( KeyCode.RightArrow );
		Host.Run( 30 );
		Assert.Equal( CharacterBase.Command.ORDER.RUN, player.CurrentCommand.order );
		Assert.True( player.transform.position.x > x + 1f, "moved right: " + player.transform.position );

		Host.SetKeys( KeyCode.RightArrow, KeyCode.Z );
		Host.Run( 3 );
		Assert.Equal( CharacterBase.Command.ORDER.JUMP, player.CurrentCommand.order );
		Assert.True( player.rigidbody.velocity.y > 1f, "rising: " + player.rigidbody.velocity.y );
		Assert.Empty( Host.Errors );
	}

	/// <summary>A trooper as its scene holds it: animated body with its collider, an attack collider and the one its ATTACK_EX uses.</summary>
	static T00_Trooper Trooper( float x )
	{
		GameObject root = new GameObject( "T00_Trooper" );
		root.layer = ( int )CharacterBase.LAYER.ENEMY;
		root.transform.position = new Vector3( x, 0f, 0f );
		root.AddComponent<Rigidbody>();
		GameObject model = Child( root, "Model" );
		model.AddComponent<Animation>();
		model.AddComponent<CapsuleCollider>();
		Child( root, "AttackCollider" ).AddComponent<SphereCollider>();
		Child( root, "AttackExCollider" ).AddComponent<SphereCollider>();
		return root.AddComponent<T00_Trooper>();
	}

	/// <summary>The attacker's attack collider touches the target (the stand-in detects no contacts).</summary>
	static void Hit( CharacterBase attacker, CharacterBase target )
	{
		Collider attack = System.Array.Find( attacker.GetComponentsInChildren<Collider>(), c => attacker.isCurrentAttackCollider( c.gameObject ) );
		Host.SendMessage( target.gameObject, "OnTriggerEnter", attack );
	}

	[Fact]
	public void TrooperApproachesAndDiesByTheDashAddingPhantomPoints()
	{
		PlayerControl player = Stage();
		T00_Trooper trooper = Trooper( 8f );
		Host.Run( 30 );
		Assert.Equal( CharacterBase.Command.ORDER.RUN, trooper.CurrentCommand.order );
		Assert.True( trooper.transform.position.x < 6f, "approached: " + trooper.transform.position );

		Host.SetKeys( KeyCode.D );
		Host.Run( 2 );
		Assert.Equal( CharacterBase.Command.ORDER.ATTACK_EX, player.CurrentCommand.order );
		Hit( player, trooper );
		Host.Step();
		Assert.True( trooper.isDead() );
		Assert.Equal( GameControl.PhantomPointFromType( GameControl.PHANTOM_POINT_TYPE.TROOPER_S ), GameSystem.gameData.phantomPoint );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void BarricadeStartsAndBreaksUnderTheDash()
	{
		PlayerControl player = Stage();
		GameObject root = new GameObject( "M05_Barricade" );
		root.transform.position = new Vector3( 1.5f, 0f, 0f );
		root.AddComponent<Rigidbody>();
		GameObject model = Child( root, "Model" );
		model.AddComponent<Animation>();
		model.AddComponent<BoxCollider>();
		GameObject broken = Child( model, "break00" );
		Child( model, "normal" );
		Child( model, "squash00" );
		M05_Barricade barricade = root.AddComponent<M05_Barricade>();
		Host.SetKeys( KeyCode.D );
		Host.Run( 2 );
		for( int i = 0; i < 20 && !barricade.isDead(); i++ )
		{
			Hit( player, barricade );
			Host.Run( 15 );
		}
		Assert.True( barricade.isDead() );
		Assert.True( broken.activeSelf );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void TrooperAttackTakesItsDamageTableValueFromThePlayer()
	{
		PlayerControl player = Stage();
		T00_Trooper trooper = Trooper( 2.5f );
		for( int i = 0; i < 300 && !trooper.isAttacking(); i++ ) { Host.Step(); }
		Hit( trooper, player );
		Host.Step();
		Assert.Equal( PlayerControl.HP_MAX - CommandTable.damageTable[ ( byte )trooper.AttackPower ], player.Hp );
		Assert.Equal( CharacterBase.Command.ORDER.DAMAGE, player.CurrentCommand.order );
		Assert.Empty( Host.Errors );
	}
}
