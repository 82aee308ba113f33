/*
 * Runs the title screen as a short sequence stepped in Update. Awake starts the fade, instantiates
 * the MainMenu prefab when no MainMenu is found, and looks up the scene's TitleController. Update
 * then waits until no save is in progress, clears the pause, restores time scale and fades in from
 * black. It waits for the fade to end, hands control to the TitleController through uiMonopoly
 * once, and then stays idle.
 */
using UnityEngine;

/// <summary>
/// タイトルシーンのコントローラー
/// </summary>
public class TitleSceneController : UIManagerBase {
	//========================================
	//列挙型
	//========================================
	/// <summary>シークエンス状況</summary>
	private enum Seq {
		FadeStart,
		WaitFade,
		StartUI,
		WaitUI,
	}

	//========================================
	//メンバ変数
	//========================================
	/// <summary>タイトル画面コントローラー</summary>
	private TitleController	titleController;
	//========================================
	//インスタンス変数
	//========================================
	/// <summary>シークエンス状況</summary>
	private Seq		seq;

	//========================================
	//メソッド
	//========================================
	//----------------------------------------
	//共通処理
	//----------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		//フェード開始
		FadeControl.FadeOn();
		//メインメニューをプレハブから設定する
		SetupMainMenu();
		//タイトル画面コントローラーを取得する
		titleController		= (TitleController)FindObjectOfType(typeof(TitleController));
	}
	/// <summary>
	/// メインメニューの設定
	/// </summary>
	private static void SetupMainMenu() {
		//メインメニューがなかったら
		if ( !MainMenu.GetInstance ) {
			//プレハブからインスタンス化
			GameObject gameObject = Instantiate(Resources.Load("Prefabs/GUI/MainMenu")) as GameObject;
		}
	}
	/// <summary>
	/// 処理開始
	/// </summary>
	private void Start() {
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		// seq starts at FadeStart, its default value. WaitUI has no exit, so after the handoff
		// this controller does nothing more.
		switch ( seq ) {
		case Seq.FadeStart:
			//セーブ作成中でなければ
			if (GameSystem.isSaveBusy == false) {
				//ゲームシステムのポーズを解除
				GameSystem.ResetPause();
				//ゲーム時間の再開
				Time.timeScale = 1.0f;
				//フェードイン
				FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
				//フェード終了待ち
				seq = Seq.WaitFade;
			}
			break;
		case Seq.WaitFade:
			//フェード終了待ち
			if ( FadeControl.isFadeEnd() ) {
				//UI開始
				seq = Seq.StartUI;
			}
			break;
		case Seq.StartUI:
			//UIを開始する
			uiMonopoly.SetNextController(titleController);
			//UI終了待ち
			seq = Seq.WaitUI;
			break;
		case Seq.WaitUI:
			break;
		}
	}
}
