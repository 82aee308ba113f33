using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Saves through WindowsSaveManager, and the menus that change and write them.</summary>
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

	/// <summary>Runs frames until the save manager has done every request.</summary>
	static void WaitSaves()
	{
		for (int frame = 0; frame < 600 && (frame == 0 || GameSystem.isSaveBusy); frame++) { Host.Step(); }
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
		GameObject list = new GameObject("KeyInputList"), row = new GameObject("KeyInputListMenu");
		row.transform.parent = list.transform;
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

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
}
