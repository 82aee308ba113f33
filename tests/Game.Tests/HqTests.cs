using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The HQ and its stage select, and the hint bar.</summary>
public class HqTests
{
	/// <summary>The HQ scene as its level would hold it: sound, the pad, the floor and the player, then the room with its camera (Scenes/ControlRoom).</summary>
	static ControlRoom Room()
	{
		Host.Reset();
		Object.DestroyImmediate( GameSystem.instance );
		SoundControl.Create();
		new GameObject( "GamePadControl" ).AddComponent<GamePadControl>();
		CharacterTests.Floor();
		CharacterTests.Player();
		Object.Instantiate( Resources.Load( "Scenes/ControlRoom" ) );
		return Object.FindObjectOfType<ControlRoom>();
	}

	[Fact]
	public void IntroTalkOpensTheMessageWindowAndOkClosesIt()
	{
		// A first visit (tutorial not cleared) plays the intro talk.
		ControlRoom room = Room();
		Host.Run( 150 );
		MessageWindow window = Object.FindObjectOfType<MessageWindow>();
		Assert.True( window.isEnabled );
		Assert.Equal( "MSG_INTRODUCTION", window.transform.FindChild( "root/Text/TextBox01/text_01" ).GetComponent<TextMesh>().text );

		SaveMenuTests.Press( KeyCode.Return );
		Host.Run( 90 );
		Assert.False( Object.FindObjectOfType<MessageWindow>() );
		Assert.True( room.isFreeMove );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void StageChosenOnTheMapLoadsItsScene()
	{
		List<string> levels = BootTests.LevelsLoadedDuring( loaded =>
		{
			Room();
			// Back from a stage: the map opens on the tutorial.
			GameSystem.saveData.isClearTutorial = true;
			GameSystem.globalData.headquaterMode = GlobalData.HqMode.StageSelectMode;
			GameSystem.globalData.currentWorld = 0;
			GameSystem.globalData.currentStage = 0;
			Host.Run( 150 );
			// Right moves to the first stage of zone 1, OK picks it.
			SaveMenuTests.Press( KeyCode.RightArrow );
			Host.Run( 30 );
			SaveMenuTests.Press( KeyCode.Return );
			for ( int frame = 0; frame < 600 && loaded.Count == 0; frame++ ) { Host.Step(); }
		} );
		Assert.Equal( new[] { "Z1_S1_Slum" }, levels );
		Assert.Equal( 1, GameSystem.globalData.currentWorld );
		Assert.True( GameSystem.globalData.introPlay );
		Assert.Empty( Host.Errors );
	}

	[Fact]
	public void HintBarPlacesItsTextAndTheKeyImage()
	{
		Host.Reset();
		Object.DestroyImmediate( GameSystem.instance );
		GameObject info = new GameObject( "InfoMessage" );
		CharacterTests.Child( info, "InfoMessageBar" ).AddComponent<InfoMessageBar>();
		info.AddComponent<InfoMessage>();
		// A second copy that awakes, as another scene's, goes and leaves the first one showing the hints.
		GameObject copy = new GameObject( "InfoMessage" );
		CharacterTests.Child( copy, "InfoMessageBar" ).AddComponent<InfoMessageBar>();
		copy.AddComponent<InfoMessage>();
		Host.Step();
		// Left bound to a pad stick in the key config: its hint shows the arrow image.
		GameSystem.systemSaveData.inputInfo[ ( int )PAD_BUTTON_INDEX.B_LEFT ].inputType = InputType.AxisNegative;

		InfoMessage.SetMessage( "SAVE_INFO_00", PAD_BUTTON_INDEX.B_LEFT );
		Host.Step();
		Transform root = info.transform.FindChild( "InfoMessageBar/root" );
		Assert.Equal( 2, root.childCount );
		Assert.True( root.GetChild( 0 ).GetComponent<SpriteRenderer>() );
		Assert.Equal( " SAVE_INFO_00", root.GetChild( 1 ).GetComponent<TextMesh>().text );
		Assert.Empty( Host.Errors );
	}
}
