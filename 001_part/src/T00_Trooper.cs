/*
 * Sets up the shared trooper base for this character ID, then starts the idle pattern chosen in
 * the inspector through idleType.
 */
using UnityEngine;

public class T00_Trooper : T_TrooperBase
{
	public enum T00_IDLE_TYPE : byte
	{
		NONE,
		IDLE,	// 勲作たつ
		YELL,	// 叫ぶ
		LAZY,	// ぐたつ
	}

	[SerializeField] private T00_IDLE_TYPE idleType;

	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeSkulltroopBase(
			CHARACTER_ID.T00_TROOPER,
			0.0375f,
			"helmet_model",
			"Attack_01"
		);


		InitializeTrooperIdle((byte)idleType);
	}
}
