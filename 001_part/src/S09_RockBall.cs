using UnityEngine;

/// <summary>
/// カンバール砲台の岩石クラス
/// </summary>
public class S09_RockBall : S_RollingBallBase {
	
	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 大元
		InitializeRollingBallBase(true);

		// 発射音
		SoundControl.PlaySE("Enemy_Attack_09", this, float.MaxValue);
		
		// 破壊エフェクトを取り出す
		breakPrefabName = "F_A_Brake_Rockball";

		// ループSEを再生
		AddAudioSourceLoop();
		SoundControl.PlaySE_Loop("Rolling_Rock", this);
	}
}
