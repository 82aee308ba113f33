/*
 * Holds game state that outlives scenes: the game mode, headquarters mode, current world and
 * stage, message and stage data, DLC loaders and camera rect. OnEnable creates the message data
 * and calls ResetAll, which resets the play state and replaces the DLC list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// グローバル情報.
/// 全シーンを通してデストロイされない参照情報を持ちます.
/// </summary>
public class GlobalData : ScriptableObject
{
	public enum GameMode {
		normal = 0,
		timeAttack = 1,
		hostageRescue = 2,
		NUM
	};
	public enum HqMode {
		StageSelectMode = 0,///<ステージセレクトへ
		ClearMainGame,		//!<クリア演出開始
		FreeMove,			//!<フリームーブモードへ
		InToTitle,			//!<タイトルから開始
		ReturnDead			//!<死亡してHQへ戻ってきた.
	}
	//!< オープニングを再生するかどうか.
	public bool					introPlay = true;
	
	public HqMode				headquaterMode = HqMode.InToTitle;
	
	public int 	currentWorld;
	public int	currentStage;
	
	public MessageData			messageData;
	public StageData			stageData;
	private SystemLanguage 		_language = SystemLanguage.English;
	
	public GameMode gameMode;

	//! DLCローダー一覧.
	public Dictionary<string, DLCLoader> dlcList;
	//! 最後に記録したファントムポイント.
	public int lastRecordPhantomPoint;

	// カメラ描画座標.
	public Rect cameraRect = new Rect( 0, 0, 1, 1 );
	/// <summary>現在使用中の言語を返す.</summary>
	public SystemLanguage language {
		// Read-only; returns _language, which starts as English.
		get{return( _language ) ;}
	}


	/// <summary>全リセット.</summary>
	public void ResetAll()
	{
		ResetGame();

		dlcList = new Dictionary<string, DLCLoader>();

	}
	/// <summary>
	/// Resets only play progress. The message, stage and DLC data, lastRecordPhantomPoint and
	/// cameraRect are kept.
	/// </summary>
	public void ResetGame() 
	{

		introPlay			= true;
		headquaterMode = HqMode.InToTitle;
		gameMode			= GameMode.normal;
		currentWorld		= 0;
		currentStage		= 0;

	}
	/// <summary>ワールドIDとステージIDを指定し、現在のステージがそれに該当するか調べる</summary>
	/// <returns>true == 対象ステージ</returns>
	public bool CheckCurrentStage(int zoneID, int stageID)
    {
		// zoneID is compared with currentWorld.
		return( ( currentWorld == zoneID ) && ( currentStage == stageID ) );
	}


	public void OnEnable( )
	{
		// メッセージデータ作る.
		messageData = ScriptableObject.CreateInstance< MessageData >();
		ResetAll();
	}
}
