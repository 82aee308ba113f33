/*
 * Runs a stomp shockwave. It caches left and right wave and wall-hit prefabs in statics and
 * returns the shockwave prefab. Start picks the left set when initializeVelocity.x is negative,
 * otherwise the right set, and passes Speed to InitializeShockWaveBase.
 */
using UnityEngine;

//========================================
// 衝撃波クラス
//========================================
public class S27_StompShock : S_ShockWaveBase
{
	// パブリック -----------------------------
	private static Object waveObjectL;
	private static Object waveObjectR;
	private static Object hitWallObjectL;
	private static Object hitWallObjectR;
	
	/// <summary>
	/// Passed through to InitializeShockWaveBase.
	/// </summary>
	public float Speed = 30.0f;		// 衝撃波の速度
	
	//========================================
	// 初期化
	//========================================
	public static Object Initialize()
	{
		if(!waveObjectL) {
			waveObjectL = Resources.Load("Prefabs/Effects/F_A_Boss03_Impact_L");
		}
		if(!waveObjectR) {
			waveObjectR = Resources.Load("Prefabs/Effects/F_A_Boss03_Impact_R");
		}

		if(!hitWallObjectL) {
			hitWallObjectL = Resources.Load("Prefabs/Effects/F_A_Boss03_Impact_L_Wall");
		}
		
		if(!hitWallObjectR) {
			hitWallObjectR = Resources.Load("Prefabs/Effects/F_A_Boss03_Impact_R_Wall");
		}
		
		return Resources.Load("Prefabs/Enemy/S27_StompShock");
	}
	//========================================
	// Start
	//========================================
	void Start()
	{
		Initialize();

		// 方向チェックのために、衝撃波初期化前に判断しておく。
		bool dir	= this.initializeVelocity.x < 0;
		
		// The direction is read from initializeVelocity before the base initialization runs. An x
		// of exactly 0 selects the right set.
		InitializeShockWaveBase(dir ? waveObjectL : waveObjectR, dir ? hitWallObjectL : hitWallObjectR, Speed);
	}
}
