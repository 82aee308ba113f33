using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The boot: GameSetup from the boot scene of the start (stubs/Player) to the load of "Company_GF".</summary>
public class BootTests
{
	/// <summary>Builds the boot scene in a fresh world and runs frames until the first level has loaded and nothing is pending.</summary>
	static List<string> Boot()
	{
		Host.Reset();
		List<string> levels = LevelsLoadedDuring( loaded =>
		{
			Program.BuildBootScene();
			// The saves' file reads and writes finish in real time, so the frame count varies.
			for ( int i = 0; i < 100000 && !Program.IsSettled( loaded.Count ); i++ ) { Host.Step(); }
		} );
		Assert.Empty( Host.Errors );
		return levels;
	}

	/// <summary>The levels whose load completes while <paramref name="run"/> runs (it sees them as they come).</summary>
	internal static List<string> LevelsLoadedDuring( Action<List<string>> run )
	{
		var levels = new List<string>();
		Action<string> hook = levels.Add;
		Host.LevelLoading += hook;
		try { run( levels ); } finally { Host.LevelLoading -= hook; }
		return levels;
	}

	[Fact]
	public void BootWritesTheSystemSaveAppliesItAndLoadsCompanyGF()
	{
		string dataPath = Host.DataPath;
		Host.DataPath = Directory.CreateTempSubdirectory( "boot" ).FullName;
		try {
			Assert.Equal( new[] { "Company_GF" }, Boot() );
			Assert.NotEmpty( Directory.GetFiles( Host.DataPath, "*", SearchOption.AllDirectories ) );
			Assert.Equal( 1, QualitySettings.GetQualityLevel() );
			Assert.Equal( 0.5f, SoundControl.GetInstance.VolumeBGM );

			// The next boot reads the system save written here: a BGM volume of 80 comes back as 0.8.
			GameSystem.systemSaveData.bgmVolume = 80;
			GameSystem.instance.SaveSystemSaveRequest();
			SaveMenuTests.WaitSaves();
			Assert.Equal( new[] { "Company_GF" }, Boot() );
			Assert.Equal( 0.8f, SoundControl.GetInstance.VolumeBGM );
			Assert.Equal( 0.8f, typeof( SoundManager ).GetField( "volumeMusic", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).GetValue( SoundManager.Instance ) );
		} finally {
			Directory.Delete( Host.DataPath, true );
			Host.DataPath = dataPath;
		}
	}
}
