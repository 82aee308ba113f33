/*
 * Ends the stage when the player first enters the sensor, then deactivates every direct child of
 * this object. The static SetGoal, also called by GoalStatue, acts only during the GAME action
 * step. It unlocks achievements tied to specific world and stage indices, requests the stage clear
 * and freezes the player.
 */
using UnityEngine;

public class GoalEvent : EventPlayerSensor
{
    /// <summary>
	/// ステージクリアエフェクト(クリアスコアの表示やSE)を表示するかどうかです。
	/// 強制クリアイベントなどで使用されます。
	/// </summary>
	[SerializeField] private bool cutResult = false;

    protected override void OnTriggerEnterPlayerFirst(Collider other)
    {
        SetGoal(cutResult);

        foreach(Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// ゴール処理.
    /// </summary>
    /// <param name="cutResultEvent">クリアポップアップを表示するか.</param>
	public static void SetGoal(bool cutResultEvent = false, string clearEffectName = "")
	{
		// Outside the GAME step the call does nothing at all, achievements included.
		if(GameControl.GetInstance.ActionStep == GameControl.ACTION_STEP.GAME)
		{
            // World 0, stage 0 grants its achievement separately from the stage-3 check below.
            if ( ( GameSystem.globalData.currentWorld == 0 ) &&
                ( GameSystem.globalData.currentStage == 0 ) ) {
                // 始めてのお使いライク.
                GameStatus.SetAchievementOnSafe( "Private" );
            }
            // Stage index 3 grants a different achievement in each of worlds 1 to 4; any other
            // world falls through the switch with none.
            if ( GameSystem.globalData.currentStage == 3 ) {
                switch ( GameSystem.globalData.currentWorld ) {
                    case 1: // ハイウエイ チェイス.
                        GameStatus.SetAchievementOnSafe( "Corporal" );  // 伍長.
                        break;
                    case 2: // 暗黒の水中戦.
                        GameStatus.SetAchievementOnSafe( "Sergeant" );   // 軍曹.
                        break;
                    case 3: // 秘密結社の侵略実現.
                        GameStatus.SetAchievementOnSafe( "Major" );   // 少佐.
                        break;
                    case 4: // 魔竜城攻略.
                        GameStatus.SetAchievementOnSafe( "Colonel" );   // 大佐.
                        break;
                }


            }

            // clearEffectName defaults to empty and is passed through unchanged, as is the
            // cut-result flag.
            GameControl.GetInstance.SetStageClear( cutResultEvent, clearEffectName );
            GameControl.GetInstance.Player.SetFreezeCommand();
		}
	}
}
