/*
 * Sets up the trooper base for this ID, then starts the inspector-chosen idle pattern, whose only
 * choice beyond NONE is IDLE.
 */
using UnityEngine;

public class T14_TrooperZ3 : T_TrooperBase
{
	public enum T14_IDLE_TYPE : byte
	{
		NONE,
		IDLE,  //基本
	}
	
	[SerializeField]
	private T14_IDLE_TYPE idleType;	

	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeSkulltroopBase(
			CHARACTER_ID.T14_TROOPERZ3,
			0.0375f,
			"helmet_model",
			"Attack_01"
		);

		InitializeTrooperIdle((byte)idleType);
	}
}
