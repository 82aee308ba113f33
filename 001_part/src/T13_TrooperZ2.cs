using UnityEngine;

/// <summary>
/// Trooper variant with a choice of idle animations set in the inspector.
/// </summary>
public class T13_TrooperZ2 : T_TrooperBase
{
	/// <summary>
	/// These values are passed as a byte to InitializeTrooperIdle. NONE is 0.
	/// </summary>
	public enum T13_IDLE_TYPE : byte
	{
		NONE,
		IDLE,  //基本
		STOMP, //地面を踏む
		SKIP,  //その場でスキップ
		HIDE,  //頭を掴んで隠れ隠れ
		SEARCH,//探し探し
		SIT,   //体育座り
		BORING,//暇でぶらぶら
	}
	
	[SerializeField]
	private T13_IDLE_TYPE idleType;	

	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeSkulltroopBase(
			CHARACTER_ID.T13_TROOPERZ2,
			0.0375f,
			"helmet_model",
			"Attack_01"
		);

		InitializeTrooperIdle((byte)idleType);
	}
}
