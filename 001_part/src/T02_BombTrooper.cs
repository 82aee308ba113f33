using UnityEngine;

/// <summary>
/// Bomb trooper. All of its behaviour comes from the bomb trooper base.
/// </summary>
public class T02_BombTrooper : T_BombTrooperBase
{
	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeBombTrooperBase(CHARACTER_ID.T02_BOMBTROOPER);
	}
}
