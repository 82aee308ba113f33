using UnityEngine;
using Xunit;

/// <summary>The bosses (job 22): each boss starts as its scene holds it, and an entrance runs from its switch to the first attack.</summary>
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

	[Fact]
	public void EveryBossStartsAsItsSceneHoldsIt()
	{
		CharacterTests.Stage( () =>
		{
			Boss<P01_BossZ1>( BossZ1Children );
			Boss<P02_BossZ2>( "Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 Attack_06 Attack_07 Attack_08 LeftUpperWing03 RightUpperWing03 LeftLowerWing03 RightLowerWing03 Waist Eff_Head P02_BossZ2_model" );
			Boss<P03_BossZ3>( "normal break Waist Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 normalpanels_00 normalpanels_01 normalpanels_02 normalpanels_03 breakpanels_00 breakpanels_01 breakpanels_02 breakpanels_03" );
			Boss<P05_BossLast1>( "bodyMesh helmetMesh leftArmMesh rightArmMesh Attack_01 Attack_02 Attack_03 Attack_04 Attack_05 LeftHand RightHand LeftElbow RightElbow LeftArm RightArm Head Waist break00" );
			Boss<P06_BossLast2>( "Attack_01 Attack_02 Attack_03 normal Waist", boss =>
			{
				foreach( string field in new[] { "beforeBuildingObject", "afterBuildingObject", "breakBuildingObject", "beforeSkyObject", "afterSkyObject" } ) { StageTests.Set( boss, field, new GameObject( field ) ); }
			} );
		} );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void BossEntranceFromItsSwitchReachesTheFirstAttack()
	{
		P01_BossZ1 boss = null;
		PlayerControl player = CharacterTests.Stage( () => boss = Boss<P01_BossZ1>( BossZ1Children ) );
		GameObject sensor = new GameObject( "BossSwitch" );
		sensor.SetActive( false );
		sensor.AddComponent<BoxCollider>().isTrigger = true;
		StageTests.Set( sensor.AddComponent<SwitchBase>(), "triggerObject", new[] { boss.gameObject } );
		sensor.SetActive( true );
		Host.Step();

		Host.SendMessage( sensor, "OnTriggerEnter", player.CurrentCollider );
		Host.Run( 2 );
		Assert.Equal( ( CharacterBase.Command.ORDER )P_BossBase.BOSS_ORDER.APPEAR, boss.CurrentCommand.order );
		for( int i = 0; i < 600 && boss.CurrentCommand.order != ( CharacterBase.Command.ORDER )P01_BossZ1.BOSS_Z1_ORDER.FIREBALL; i++ ) { Host.Step(); }
		Host.Run( 3 );
		Assert.Equal( ( CharacterBase.Command.ORDER )P01_BossZ1.BOSS_Z1_ORDER.FIREBALL, boss.CurrentCommand.order );
		Assert.NotNull( Object.FindObjectOfType<S17_FireBall>() );
		Assert.Empty( Host.Errors );
	}
}
