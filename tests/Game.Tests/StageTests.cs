/*
 * Builds world-1 stages through CharacterTests.Stage, steps frames with Host and checks
 * GameControl, the HUD peanut count, hostage steps, the pinball zone and the parallax layers. Set
 * fills serialized fields by reflection so objects can be configured before their Awake runs.
 * FreedHostage builds a caged hostage and breaks the cage, and two tests start from it. Every test
 * ends by asserting that Host logged no errors.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>Stage flow with the HUD, items, hostages, pinball and the parallax layers.</summary>
public class StageTests
{
	/// <summary>A stage in world 1 (three hostages) holding what <paramref name="scene"/> adds, run to play.</summary>
	static GameControl Stage( System.Action scene = null )
	{
		CharacterTests.Stage( () =>
		{
			GameSystem.globalData.currentWorld = 1;
			GameSystem.globalData.currentStage = 0;
			// 42 is the baseline count, so one peanut pickup must show 43 in both the HUD and the
			// save data.
			GameSystem.saveData.peanutCounter = 42;
			if ( scene != null ) { scene(); }
		} );
		return GameControl.GetInstance;
	}

	[Fact]
	public void StageStepsFromStartToPlayWithTheHud()
	{
		GameControl gc = Stage();
		Assert.Equal( GameControl.ACTION_STEP.GAME, gc.ActionStep );
		Assert.Equal( 42, gc.GetPeanutCount() );
		Assert.Empty( Host.Errors );
	}

	/// <summary>Sets a serialized field as the scene holds it, private or of a base class.</summary>
	internal static void Set( object target, string field, object value )
	{
		// DeclaredOnly finds only fields declared on that exact type, so the loop climbs base
		// types to reach private fields of a base class. If no type declares the name, nothing is
		// set and no error is raised.
		for ( System.Type t = target.GetType(); t != null; t = t.BaseType )
		{
			FieldInfo f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
			if ( f != null ) { f.SetValue( target, value ); return; }
		}
	}

	/// <summary>A stage with a cage holding hostage 1, as its scene holds it (fields set before its Awake), the cage then broken.</summary>
	static Hostage FreedHostage()
	{
		Hostage hostage = null;
		HostageCage cage = null;
		Stage( () =>
		{
			GameObject hostageObject = new GameObject( "Hostage" );
			hostageObject.AddComponent<SphereCollider>();
			hostage = hostageObject.AddComponent<Hostage>();
			Set( hostage, "hostageID", 1 );
			GameObject cageObject = new GameObject( "HostageCage" );
			// The object stays inactive while its fields are set, so the cage's Awake runs only
			// once it is activated, with the hostage and the lists already in place.
			cageObject.SetActive( false );
			cageObject.AddComponent<BoxCollider>();
			cage = cageObject.AddComponent<HostageCage>();
			// Each model list gets an empty list rather than being left null.
			foreach ( string list in new[] { "normalModel", "breakModel", "squashModel" } ) { Set( cage, list, new System.Collections.Generic.List<ReactionObjectBase.ModelInfo>() ); }
			Set( cage, "hostageObject", hostageObject );
			cageObject.SetActive( true );
		} );
		Assert.True( hostage.InCage );
		// A FORCE trigger breaks the cage, and one step lets the freed hostage reach the player.
		cage.TriggerEnter( ButtonType.FORCE );
		Host.Step();
		return hostage;
	}

	[Fact]
	public void PeanutPickedUpRaisesTheHudCount()
	{
		GameControl gc = Stage();
		GameObject item = new GameObject( "I_PeanutS" );
		item.AddComponent<BoxCollider>();
		item.AddComponent<ItemControl>().itemType = ItemControl.ITEM_TYPE.PEANUT;
		Host.Step();

		// The message calls the handler directly with the player's collider, so no physics overlap
		// is needed.
		Host.SendMessage( item, "OnTriggerEnter", gc.Player.CurrentCollider );
		Host.Run( 60 );
		// A destroyed Unity object compares as false, so this checks the pickup removed the item.
		Assert.False( item );
		Assert.Equal( 43, gc.GetPeanutCount() );
		Assert.Equal( 43, GameSystem.saveData.peanutCounter );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void BrokenCageHostageRidesAndIsSavedAtTheClear()
	{
		Hostage hostage = FreedHostage();
		GameControl gc = GameControl.GetInstance;
		Assert.Same( hostage, gc.Player.Hostages[ 0 ] );
		Assert.Equal( 1, gc.Player.GetHostageRideCount() );
		// The array is indexed by hostage ID, here 1, not by ride order.
		Assert.Equal( GameData.HOSTAGE_STEP.RIDING, GameSystem.gameData.hostageSteps[ 1 ] );

		gc.SetStageClear();
		// This relies on the step enum's order: stepping stops once the step passes the cut-in
		// wait, or after 600 frames.
		for ( int i = 0; i < 600 && gc.ActionStep <= GameControl.ACTION_STEP.STAGE_CLEAR_CUTIN_WAIT; i++ ) { Host.Step(); }
		Assert.Equal( GameControl.ACTION_STEP.RESULT, gc.ActionStep );
		Assert.Equal( GameData.HOSTAGE_STEP.SAVED, GameSystem.gameData.hostageSteps[ 1 ] );
		Assert.Equal( 1, GameSystem.gameData.hostageCounter );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void PlayerEnteringAPinballZoneRollsWithItsHostages()
	{
		Hostage hostage = FreedHostage();
		GameControl gc = GameControl.GetInstance;
		GameObject zone = new GameObject( "PinballZone" );
		zone.AddComponent<BoxCollider>().isTrigger = true;
		zone.AddComponent<PinballZone>();
		Host.Step();

		Host.SendMessage( zone, "OnTriggerEnter", gc.Player.CurrentCollider );
		Host.Step();
		Assert.True( gc.Player.isInPinballZone() );
		Assert.Equal( Hostage.ORDER.ROLL, hostage.GetOrder() );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void PttLayersFollowTheirCamera()
	{
		Host.Reset();
		GameObject camera = new GameObject( "CameraInTower" );
		camera.transform.position = new Vector3( 0f, 10f, 0f );
		GameObject layerY = new GameObject( "layerY" ), layerXY = new GameObject( "layerXY" );
		layerY.transform.position = new Vector3( 2f, 4f, 5f );
		layerXY.transform.position = new Vector3( -1f, 4f, 5f );
		layerY.AddComponent<ptt_y_move>().CameraInTower = camera;
		layerXY.AddComponent<ptt_xy_move>().CameraInTower = camera;
		// The first step runs Start, which records each layer's offset from the camera.
		Host.Step();

		// The gap to the camera taken at Start is kept as the camera moves.
		camera.transform.position = new Vector3( 3f, 15f, 0f );
		Host.Step();
		// The offset for layerY is (2,-6,5), and only y follows the camera, giving (2, 15-6, 5).
		// For layerXY the offset is (-1,-6,5), and both x and y follow, giving (3-1, 9, 5), the
		// same point.
		Assert.Equal( new Vector3( 2f, 9f, 5f ), layerY.transform.position );
		Assert.Equal( new Vector3( 2f, 9f, 5f ), layerXY.transform.position );

		// A layer with no camera stays where it is.
		GameObject still = new GameObject( "still" );
		still.transform.position = new Vector3( 1f, 2f, 3f );
		still.AddComponent<ptt_x_move>();
		Host.Step();
		Assert.Equal( new Vector3( 1f, 2f, 3f ), still.transform.position );
		Assert.Empty( Host.Errors );
	}
}
