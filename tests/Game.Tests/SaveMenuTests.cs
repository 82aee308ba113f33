using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;
using static CharacterTests;

/// <summary>Saves through WindowsSaveManager, and the menus that change and write them: options, title and save slots, pause, result.</summary>
public class SaveMenuTests : IDisposable
{
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));

	public SaveMenuTests()
	{
		UnityEngine.Object.DestroyImmediate(GameSystem.instance);
		Host.Reset();
		Host.DataPath = dataPath;
	}

	public void Dispose()
	{
		if (Directory.Exists(dataPath)) { Directory.Delete(dataPath, true); }
	}

	/// <summary>
	/// Runs frames until the save manager has done every request. Its stream reads and writes
	/// complete on the thread pool, so the wait is in real time (10 s), a frame at least 1 ms.
	/// </summary>
	internal static void WaitSaves()
	{
		Stopwatch clock = Stopwatch.StartNew();
		do { Host.Step(); Thread.Sleep(1); } while (GameSystem.isSaveBusy && clock.Elapsed.TotalSeconds < 10);
		Assert.False(GameSystem.isSaveBusy);
	}

	[Fact]
	public void SlotIsSavedEncryptedAndLoadedBack()
	{
		SaveData slot = GameSystem.saveData;
		slot.peanutsCount = 123;
		slot.playTime = 45.5;
		slot.isSavedHostage[1][2] = true;
		GameSystem.saveManager.SaveRequest();
		WaitSaves();

		string file = Encoding.UTF8.GetString(File.ReadAllBytes(WindowsSaveManager.GetSaveFilePath("save0")));
		Assert.DoesNotContain("peanutsCount", file);

		string saved = JsonMapper.ToJson(slot);
		GameSystem.instance.saveDataArray[0] = new SaveData();
		GameSystem.instance.LoadAllSaveData();
		WaitSaves();
		Assert.True(GameSystem.saveData.isSaved);
		Assert.Equal(saved, JsonMapper.ToJson(GameSystem.saveData));
	}

	[Fact]
	public void DamagedSaveLoadsAsEmptySlot()
	{
		GameSystem.saveData.peanutsCount = 7;
		GameSystem.saveManager.SaveRequest();
		WaitSaves();
		string path = WindowsSaveManager.GetSaveFilePath("save0");
		byte[] bytes = File.ReadAllBytes(path);
		bytes[bytes.Length - 20] ^= 0x55;
		File.WriteAllBytes(path, bytes);

		GameSystem.instance.LoadAllSaveData();
		WaitSaves();
		Assert.False(GameSystem.saveData.isSaved);
		Assert.Equal(0, GameSystem.saveData.peanutsCount);
	}

	[Fact]
	public void DeletedSlotLosesItsFile()
	{
		GameSystem.saveManager.SaveRequest();
		WaitSaves();
		GameSystem.saveManager.DeleteRequest(SaveDataBase.GetSaveName(0), 0);
		WaitSaves();
		Assert.False(File.Exists(WindowsSaveManager.GetSaveFilePath("save0")));
		Assert.False(GameSystem.saveData.isSaved);
	}

	[Fact]
	public void KeyBindingChangedInOptionsIsInReloadedSystemSave()
	{
		// A key-config row as the option list builds it.
		GameObject row = Child(new GameObject("KeyInputList"), "KeyInputListMenu");
		Child(row, "text01").AddComponent<TextMesh>();
		GameObject icon = Child(Child(row, "KeyIcon"), "root");
		icon.AddComponent<Animator>();
		Child(icon, "button").AddComponent<SpriteRenderer>();
		OptionKeyInput keyInput = row.AddComponent<OptionKeyInput>();
		keyInput.SetKeyInfo(5, PAD_BUTTON_INDEX.B_R_DOWN);
		new UIMonopoly().SetNextController(keyInput);
		Host.Run(2);

		Host.SetKeys(KeyCode.JoystickButton0);
		Host.Step();
		Host.SetKeys();
		// Leaving the options saves the system data.
		GameSystem.instance.SaveSystemSaveRequest();
		WaitSaves();

		GameSystem.systemSaveData = new SystemSaveData();
		GameSystem.instance.LoadAllSaveData();
		WaitSaves();
		Assert.Equal(KeyCode.JoystickButton0, GameSystem.systemSaveData.inputInfo[(int)PAD_BUTTON_INDEX.B_R_DOWN].keyCode);
		Assert.Equal(KeyCode.Z, GameSystem.systemSaveData.inputInfo[(int)PAD_BUTTON_INDEX.B_R_DOWN].defaultKeyCode);
	}

	[Fact]
	public void OptionsResetAndLeaveSavesTheDefaultVolumes()
	{
		new GameObject("GamePadControl").AddComponent<GamePadControl>();
		SoundControl.Create();
		GameSystem.systemSaveData.bgmVolume = 64;
		GameSystem.systemSaveData.seVolume = 0;
		var options = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GUI/OptionController"))).GetComponent<OptionController>();
		new UIMonopoly().SetNextController(options);
		Host.Run(150);
		// Up from the first row wraps to the reset row, OK resets, Cancel leaves and saves.
		foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.Return, KeyCode.Escape }) {
			Press(key);
			Host.Run(90);
		}
		WaitSaves();
		Assert.Equal(0.5f, SoundControl.GetInstance.VolumeBGM);

		GameSystem.systemSaveData = new SystemSaveData { bgmVolume = 1, seVolume = 1 };
		GameSystem.instance.LoadAllSaveData();
		WaitSaves();
		Assert.Equal(50, GameSystem.systemSaveData.bgmVolume);
		Assert.Equal(50, GameSystem.systemSaveData.seVolume);
		Assert.Empty(Host.Errors);
	}

	/// <summary>One frame with the key held, then released.</summary>
	internal static void Press(KeyCode key)
	{
		Host.SetKeys(key);
		Host.Step();
		Host.SetKeys();
	}

	[Fact]
	public void SlotChosenOnTheTitleLoadsTheTutorial()
	{
		// Kept from the boot scene: the pad and the leaderboard source.
		new GameObject("GamePadControl").AddComponent<GamePadControl>();
		new GameObject("GameStatus").AddComponent<GameStatus>();
		List<string> levels = BootTests.LevelsLoadedDuring(loaded => {
			// The title scene's objects, as a level hook adds them.
			UnityEngine.Object.Instantiate(Resources.Load("Scenes/Title"));
			// The menu's cursor, with no decide animation.
			GameObject.Find("menu").GetComponent<SelectorUI>().cursorObject = new GameObject("menuCursor").AddComponent<UICursor>();
			Host.Run(180);
			// Any key opens the menu; OK on Play opens the slots; Down and OK choose the second slot.
			foreach (KeyCode key in new[] { KeyCode.Return, KeyCode.Return, KeyCode.DownArrow, KeyCode.Return }) {
				Press(key);
				Host.Run(150);
			}
			// The fade out, then the load scene.
			for (int frame = 0; frame < 600 && loaded.Count == 0; frame++) { Host.Step(); }
		});
		Assert.Equal(new[] { "Z0_S1_Tutorial" }, levels);
		Assert.Equal(1, GameSystem.instance.currentSaveDataIndex);
		Assert.True(GameSystem.instance.isGameStart);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseMenuStopsTimeAndResumeRestoresIt()
	{
		new GameObject("GamePadControl").AddComponent<GamePadControl>();
		// The HQ controller's own steps (camera, player) are not part of the pause: only its SetPause runs, as on START.
		ControlRoom room = new GameObject("ControlRoom").AddComponent<ControlRoom>();
		room.enabled = false;
		Time.timeScale = 0.5f;
		room.SetPause();
		Assert.Equal(0f, Time.timeScale);

		// The menu opens on unscaled time; Escape picks Resume, which closes it.
		Host.Run(150);
		Press(KeyCode.Escape);
		Host.Run(90);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.False(UnityEngine.Object.FindObjectOfType<PauseController>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ResultScoreIsComputedAndWrittenToTheSlot()
	{
		new GameObject("GamePadControl").AddComponent<GamePadControl>();
		SoundControl.Create();
		GameSystem.globalData.currentWorld = 1;
		GameSystem.globalData.currentStage = 0;
		GameData game = GameSystem.gameData;
		game.phantomPoint = 7;
		game.gameTime = 83.47;
		game.hostageSteps[0] = GameData.HOSTAGE_STEP.SAVED;
		game.hostageSteps[1] = GameData.HOSTAGE_STEP.DEAD;
		game.hostageSteps[2] = GameData.HOSTAGE_STEP.RIDING;
		// Opened as GameControl does at the stage clear.
		var result = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/GUI/ResultUI"))).GetComponent<ResultController>();
		new UIMonopoly().SetNextController(result);
		// Opening, then a second each for the two new records.
		Host.Run(240);
		Press(KeyCode.Return);
		Host.Run(2);

		SaveData.Stage stage = GameSystem.saveData.stageSaveData[1, 0];
		// Time 9000 - (83 s * 10 + 4 tenths), 2 hostages * 300, 7 phantom points * 10.
		Assert.Equal(8836, stage.score);
		Assert.Equal(2, stage.hostageCount);
		Assert.Equal(7, stage.phantomPoint);
		Assert.False(result.isEnabled);
		Assert.Empty(Host.Errors);
	}
}
