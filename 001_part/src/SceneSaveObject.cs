/*
 * In Start, registers this object with the game data under saveKey, unless isAddSavedata is
 * already true.
 */
using UnityEngine;

public class SceneSaveObject : GfMonoBehaviour {

	[SerializeField]
	private string saveKey = string.Empty;

	public bool isAddSavedata {
		get;
		set;
	}

	// Use this for initialization
	void Start () {
		if (!isAddSavedata) {
			GameSystem.gameData.SetSaveObject(saveKey, this);
			isAddSavedata = true;
		}
	}
}
