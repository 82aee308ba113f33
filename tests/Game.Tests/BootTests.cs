using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The boot (job 1): GameSetup from the boot scene of the start (stubs/Player) to the load of "Company_GF".</summary>
public class BootTests
{
	/// <summary>Builds the boot scene in a fresh world and runs frames until the first level has loaded and nothing is pending.</summary>
	static List<string> Boot()
	{
		Host.Reset();
		var levels = new List<string>();
		Action<string> hook = levels.Add;
		Host.LevelLoading += hook;
		try {
			Program.BuildBootScene();
			// The saves' file reads and writes finish in real time, so the frame count varies.
			for ( int i = 0; i < 100000 && !Program.IsSettled( levels.Count ); i++ ) { Host.Step(); }
		} finally {
			Host.LevelLoading -= hook;
		}
		Assert.Empty( Host.Errors );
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
			for ( int i = 0; i < 100000 && GameSystem.isSaveBusy; i++ ) { Host.Step(); }
			Assert.Equal( new[] { "Company_GF" }, Boot() );
			Assert.Equal( 0.8f, SoundControl.GetInstance.VolumeBGM );
		} finally {
			Directory.Delete( Host.DataPath, true );
			Host.DataPath = dataPath;
		}
	}
}
