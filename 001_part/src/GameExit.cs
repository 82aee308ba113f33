/*
 * Runs a two-step exit over successive frames: first it marks the current stage as cleared, awards
 * the phantom-point medal when enough points were gathered and requests a save, then it waits
 * until the save is done before resetting game data and loading the title scene.
 */
using UnityEngine;

public class GameExit : GfMonoBehaviour 
{
	enum Seq
	{
		SAVE_GAME,
		RETURN_TITLE,
		END,
	}
	
	private Seq seq = Seq.SAVE_GAME;
	
	void Update () 
	{
		switch(seq)
		{
			// セーブ
			case Seq.SAVE_GAME:
			int stageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage);
			SaveData.Stage stageData = GameSystem.saveData.stageSaveData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage];
			int phantomPointMax = GameSystem.globalData.stageData[stageIndex].phantomPointMax;
			// For example, with a stage maximum of 30, a stored phantomPoint of 30 or more earns
			// the medal.
			if(phantomPointMax <= stageData.phantomPoint)
			{
				stageData.isPhantomPointMedalGet = true;
			}
			stageData.isClear = true;
			GameSystem.saveData.stageSaveData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage] = stageData;

			// ステージセレクトクラスから呼ぶのでは、エディターでのテスト時にうまく動かないため
			// セーブデータに保存
			StageSelectController.SetZonePhantomClear(GameSystem.globalData.currentWorld);
			
			if(GameSystem.saveManager)
				GameSystem.saveManager.SaveRequest();

			++seq;
			break;
			
			// タイトルへ戻る
			case Seq.RETURN_TITLE:
			// Stays in this step, one check per frame, until saving finishes.
			if(GameSystem.isSaveBusy)
				return;
			
			GameSystem.ResetData();
			SceneLoader.Load(LevelManager.GetTitleSceneName(), false);
			++seq;
			break;
						
			default:
			break;
		}
	}
}
