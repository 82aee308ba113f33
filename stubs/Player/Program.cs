// Stands in for the Unity player: it creates the objects of the boot scene that no code of the game
// creates (the scene itself is not here), then runs frames through the engine stand-in's host API.
// Standard input feeds the keys: one line a frame, KeyCode names separated by spaces, an empty line
// a frame with no key. It stops at Application.Quit; after the end of the input it goes on with no
// key until a level has loaded and nothing is pending (or IdleFrameCap frames have passed).
using System;
using UnityEngine;

public static class Program
{
	/// <summary>Frames run with no key after the end of the input before giving up.</summary>
	const int IdleFrameCap = 36000;

	/// <summary>
	/// Creates the boot scene's objects: the SoundManager prefab with its SoundControl (GameSetup
	/// sets its volumes), the pad input (kept across levels, as nothing else creates it), GameStatus
	/// and GameSetup, whose Awake starts the boot.
	/// </summary>
	public static void BuildBootScene()
	{
		SoundControl.Create();
		GameObject pad = new GameObject( "GamePadControl" );
		pad.AddComponent<GamePadControl>();
		Object.DontDestroyOnLoad( pad );
		new GameObject( "GameStatus" ).AddComponent<GameStatus>();
		new GameObject( "GameSetup" ).AddComponent<GameSetup>();
	}

	/// <summary>True once a level has loaded and no scene load or save request is pending.</summary>
	public static bool IsSettled( int levelsLoaded )
	{
		return levelsLoaded > 0 && Object.FindObjectOfType( typeof( SceneLoader ) ) == null && !GameSystem.isSaveBusy;
	}

	static int Main()
	{
		int levelsLoaded = 0;
		Host.LevelLoading += name => { levelsLoaded++; Console.WriteLine( "level loaded: " + name ); };
		Console.WriteLine( "data folder: " + Host.DataPath );
		BuildBootScene();

		bool inputEnded = false;
		int idleFrames = 0;
		while ( !Host.QuitRequested )
		{
			string line = inputEnded ? null : Console.ReadLine();
			if ( line == null )
			{
				inputEnded = true;
				if ( IsSettled( levelsLoaded ) ) { break; }
				if ( ++idleFrames > IdleFrameCap )
				{
					Console.WriteLine( "stopped: nothing settled after " + IdleFrameCap + " frames with no input" );
					return 1;
				}
				Host.SetKeys();
			}
			else
			{
				string[] names = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
				KeyCode[] keys = new KeyCode[names.Length];
				for ( int i = 0; i < names.Length; i++ )
				{
					if ( !Enum.TryParse( names[i], out keys[i] ) )
					{
						Console.Error.WriteLine( "unknown KeyCode name: " + names[i] );
						return 2;
					}
				}
				Host.SetKeys( keys );
			}
			Host.Step();
		}
		Console.WriteLine( "ended at frame " + Time.frameCount + " in level \"" + Application.loadedLevelName + "\": screen "
			+ Screen.width + "x" + Screen.height + ", BGM volume " + SoundControl.GetInstance.VolumeBGM + ", SE volume " + SoundControl.GetInstance.VolumeSE );
		return 0;
	}
}
