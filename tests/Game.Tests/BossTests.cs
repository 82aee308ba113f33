using UnityEngine;
using Xunit;

/// <summary>The bosses: each boss starts as its scene holds it, and an entrance runs from its switch to the first attack, a defeat clears the stage.</summary>
public class BossTests
{
	/// <summary>
	/// A boss as its scene holds it: the body (its collider, and its entry_wait clip, which loops), the children its Start finds
	/// (names separated by spaces; a "...Mesh" is a skinned mesh with its flash animation), and the fields <paramref name="fields"/> sets before its Awake.
	/// </summary>
	static T Boss<T>( string children, System.Action<T> fields = null ) where T : P_BossBase
	{
		GameObject root = new GameObject( typeof( T ).Name );
		root.SetActive( false );
		root.layer = ( int )CharacterBase.LAYER.ENEMY;
		root.transform.position = new Vector3( 20f, 0f, 0f );
		root.AddComponent<Rigidbody>();
		GameObject model = CharacterTests.Child( root, "Model" );
		model.AddComponent<Animation>().AddClip( new AnimationClip { name = "entry_wait", wrapMode = WrapMode.Loop }, "entry_wait" );
		model.AddComponent<CapsuleCollider>();
		foreach( string name in children.Split( ' ' ) )
		{
			GameObject child = CharacterTests.Child( root, name );
			if( name.EndsWith( "Mesh" ) )
			{
				child.AddComponent<SkinnedMeshRenderer>();
				child.AddComponent<Animation>();
			}
		}
		T boss = root.AddComponent<T>();
		if( fields != null ) { fields( boss ); }
		root.SetActive( true );
		return boss;
	}

	const string BossZ1Children = "Attack01 Attack02 Attack03 Attack04 Attack05 Waist Body";
	const string BossLast2Children = "Attack_01 Attack_02 Attack_03 normal Waist";

	/// <summary>The stage objects the last boss's defeat switches between.</summary>
	static void Buildings( P06_BossLast2 boss )
	{
		foreach( string field in new[] { "beforeBuildingObject", "afterBuildingObject", "breakBuildingObject", "beforeSkyObject", "afterSkyObject" } ) { StageTests.Set( boss, field, new GameObject( field ) ); }
	}

	const string BossZ3Children = "normal break Waist Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 normalpanels_00 normalpanels_01 normalpanels_02 normalpanels_03 breakpanels_00 breakpanels_01 breakpanels_02 breakpanels_03";

	[Fact]
	public void EveryBossStartsAsItsSceneHoldsIt()
	{
		CharacterTests.Stage( () =>
		{
			Boss<P01_BossZ1>( BossZ1Children );
			Boss<P02_BossZ2>( "Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 Attack_06 Attack_07 Attack_08 LeftUpperWing03 RightUpperWing03 LeftLowerWing03 RightLowerWing03 Waist Eff_Head P02_BossZ2_model" );
			Boss<P03_BossZ3>( BossZ3Children );
			Boss<P05_BossLast1>( "bodyMesh helmetMesh leftArmMesh rightArmMesh Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 LeftHand RightHand LeftElbow RightElbow LeftArm RightArm Head Waist break00" );
			Boss<P06_BossLast2>( BossLast2Children, Buildings );
		} );
		Assert.Empty( Host.Errors );
	}

	/// <summary>The player steps into the boss's switch, which starts its entrance.</summary>
	static void Enter( P_BossBase boss, PlayerControl player )
	{
		GameObject sensor = new GameObject( "BossSwitch" );
		sensor.SetActive( false );
		sensor.AddComponent<BoxCollider>().isTrigger = true;
		StageTests.Set( sensor.AddComponent<SwitchBase>(), "triggerObject", new[] { boss.gameObject } );
		sensor.SetActive( true );
		Host.Step();

		Host.SendMessage( sensor, "OnTriggerEnter", player.CurrentCollider );
		Host.Run( 2 );
	}

	[Fact]
	public void BossEntranceFromItsSwitchReachesTheFirstAttack()
	{
		P01_BossZ1 boss = null;
		PlayerControl player = CharacterTests.Stage( () => boss = Boss<P01_BossZ1>( BossZ1Children ) );
		Enter( boss, player );
		Assert.Equal( ( CharacterBase.Command.ORDER )P_BossBase.BOSS_ORDER.APPEAR, boss.CurrentCommand.order );
		for( int i = 0; i < 600 && boss.CurrentCommand.order != ( CharacterBase.Command.ORDER )P01_BossZ1.BOSS_Z1_ORDER.FIREBALL; i++ ) { Host.Step(); }
		Host.Run( 3 );
		Assert.Equal( ( CharacterBase.Command.ORDER )P01_BossZ1.BOSS_Z1_ORDER.FIREBALL, boss.CurrentCommand.order );
		Assert.NotNull( Object.FindObjectOfType<S17_FireBall>() );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void BossZ3AfterItsEntranceJumpsAndFiresItsLaserBalls()
	{
		P03_BossZ3 boss = null;
		PlayerControl player = CharacterTests.Stage( () =>
		{
			new GameObject( "MoveCrate" ).AddComponent<Animator>();
			boss = Boss<P03_BossZ3>( BossZ3Children, b => b.transform.Find( "Waist" ).gameObject.AddComponent<SphereCollider>() );
		} );
		Enter( boss, player );
		// Its attack is a jump with laser balls on the way down; before, it only ran and turned.
		for( int i = 0; i < 600 && !Object.FindObjectOfType<S_LaserBallBase>(); i++ ) { Host.Step(); }
		Assert.Equal( CharacterBase.Command.ORDER.JUMP, boss.CurrentCommand.order );
		Assert.NotNull( Object.FindObjectOfType<S_LaserBallBase>() );
	}

	[Fact]
	public void BossZ2DefeatedClearsTheStage()
	{
		P02_BossZ2 boss = null;
		PlayerControl player = CharacterTests.Stage( () =>
		{
			// The camera's shake rig, which the defeat's frame stop and shakes use.
			GameObject camera = GameObject.FindGameObjectWithTag( "MainCamera" );
			GameObject net = CharacterTests.Child( camera, "camera_net" );
			net.AddComponent<Animator>();
			CharacterTests.Child( net, "j_cam_shake_01" );
			camera.AddComponent<GameControlEffectManager>();
			boss = Boss<P02_BossZ2>( "Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 Attack_06 Attack_07 Attack_08 LeftUpperWing03 RightUpperWing03 LeftLowerWing03 RightLowerWing03 Waist Eff_Head P02_BossZ2_model", b =>
			{
				b.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
				b.transform.position = new Vector3( 20f, 5f, 0f );
				StageTests.Set( b, "adjustHpMax", 15 );
			} );
		} );
		Enter( boss, player );
		// The floor holds the frozen player up (the stand-in has no contacts).
		player.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
		Host.Run( 300 );
		// A head hit, as the player's contact deals it.
		boss.SetDamage( player.gameObject, CharacterBase.DAMAGE.L, boss.transform.position );
		GameControl gc = GameControl.GetInstance;
		for( int i = 0; i < 900 && gc.ActionStep < GameControl.ACTION_STEP.RESULT; i++ ) { Host.Step(); }
		Assert.Equal( GameControl.ACTION_STEP.RESULT, gc.ActionStep );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void LastBallSentBackFinishesTheLastBoss()
	{
		P06_BossLast2 boss = null;
		PlayerControl player = CharacterTests.Stage( () => boss = Boss<P06_BossLast2>( BossLast2Children, b =>
		{
			Buildings( b );
			StageTests.Set( b, "adjustHpMax", 15 );
			// Its floor holds it up (the stand-in has no contacts).
			b.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
		} ) );
		Enter( boss, player );
		S29_CannonBallBoss ball = null;
		for( int i = 0; i < 3000 && !ball; i++ ) { Host.Step(); ball = Object.FindObjectOfType<S29_CannonBallBoss>(); }
		// Under 20 hp the ball is the last one: the dash sends it back, and it bursts on the boss.
		Host.SetKeys( KeyCode.D );
		Host.Run( 2 );
		Host.SendMessage( ball.gameObject, "OnTriggerEnter", player.CurrentCollider );
		Host.Step();
		Host.SendMessage( ball.gameObject, "OnTriggerEnter", boss.GetComponentInChildren<Collider>() );
		GameControl gc = GameControl.GetInstance;
		for( int i = 0; i < 900 && gc.ActionStep < GameControl.ACTION_STEP.RESULT; i++ ) { Host.Step(); }
		Assert.Equal( 0, boss.Hp );
		Assert.Equal( GameControl.ACTION_STEP.RESULT, gc.ActionStep );
		Assert.Empty( Host.Errors );
	}
}
