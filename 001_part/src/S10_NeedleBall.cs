/*
 * Sets up a rolling spiked ball through S_RollingBallBase with false, plays its launch sound and
 * names its break effect, then adds a looping audio source and starts the rolling sound.
 */
using UnityEngine;

/// <summary>
/// カンバール砲台の棘玉クラス
/// </summary>
public class S10_NeedleBall : S_RollingBallBase {
	
	/**
	 * 開始処理
	 */
	private void Start()
	{
		// 大元
		InitializeRollingBallBase(false);
		
		// 発射音
		SoundControl.PlaySE("Enemy_Attack_10", this, float.MaxValue);
		
		// 破壊エフェクトを取り出す
		breakPrefabName = "F_A_Break_NeedleBall";

		// ループSEを再生
		AddAudioSourceLoop();
		// The looping audio source is added first, so the loop sound has a source to play on.
		SoundControl.PlaySE_Loop("Rolling_Needleball", this);
	}
}
