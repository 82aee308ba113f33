// Stands in for the Unity player: it creates the objects of the boot scene that no code of the game
// creates (the scene itself is not here), then runs frames through the engine stand-in's host API.
// Standard input feeds the keys: one line a frame, KeyCode names separated by spaces, an empty line
// a frame with no key. It stops at Application.Quit; after the end of the input it goes on with no
// key until a level has loaded and nothing is pending (or IdleSecondsCap seconds have passed).
// Frames run as fast as they can: the saves' file reads and writes finish in real time, so the
// number of frames the boot takes varies from run to run.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	/// <summary>Seconds (real time) of frames with no key after the end of the input before giving up.</summary>
	const int IdleSecondsCap = 60;

	/// <summary>
	/// The project's Script Execution Order: AnimatorScript wakes before the scripts that call it in
	/// their own Awake (FadeObject, SystemWindow, ListOnOff).
	/// </summary>
	public static void ApplyProjectSettings()
	{
		Host.ExecutionOrder["AnimatorScript"] = -100;
	}

	/// <summary>
	/// Creates the boot scene's objects: the SoundManager prefab with its SoundControl (GameSetup
	/// sets its volumes), the pad input (kept across levels, as nothing else creates it), GameStatus
	/// and GameSetup, whose Awake starts the boot.
	/// </summary>
	public static void BuildBootScene()
	{
		ApplyProjectSettings();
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
		Host.LevelLoading += name => { levelsLoaded++; Console.WriteLine( "level loaded: " + name + " (frame " + Time.frameCount + ")" ); };
		Console.WriteLine( "data folder: " + Host.DataPath );
		BuildBootScene();

		bool inputEnded = false;
		var idleTime = new System.Diagnostics.Stopwatch();
		while ( !Host.QuitRequested )
		{
			string line = inputEnded ? null : Console.ReadLine();
			if ( line == null )
			{
				inputEnded = true;
				idleTime.Start();
				if ( IsSettled( levelsLoaded ) ) { break; }
				if ( idleTime.Elapsed.TotalSeconds > IdleSecondsCap )
				{
					Console.WriteLine( "stopped: nothing settled after " + IdleSecondsCap + " s with no input" );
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
			+ Screen.width + "x" + Screen.height + ", quality " + QualitySettings.GetQualityLevel() + ", BGM volume " + SoundControl.GetInstance.VolumeBGM + ", SE volume " + SoundControl.GetInstance.VolumeSE );
		return 0;
	}
}
