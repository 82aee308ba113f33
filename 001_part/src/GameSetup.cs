/*
 * Drives game startup one step per frame. Awake starts the fade, shows a loading icon and stores
 * the first step in updateMethod, and Update runs whatever step is stored. Each step either does
 * its work and stores the next step, or polls a flag and advances only once it clears. The chain
 * is: one idle frame, load all save data, wait while GameSystem.isSaveBusy, request a system save
 * and reload, wait again, apply the stored screen, quality and volume settings, then wait for
 * GameStatus.isReady and move to the next level.
 */
using UnityEngine;

/// <summary>
/// ゲームを開始する手続きを行う
/// </summary>
public class GameSetup : MonoBehaviour {
	/// <summary>更新メソッド</summary>
	private System.Action updateMethod;
	/// <summary>ロード中アイコン</summary>
	private GameObject loadIcon;


	/// <summary>
	/// ロード中アイコンを表示して、最初の更新メソッドを登録
	/// </summary>
	void Awake() {
		FadeControl.FadeOn();
		//ロード中アイコンプレハブをインスタンス化
		loadIcon = Instantiate(Resources.Load("Prefabs/GUI/LoadUI")) as GameObject;
		updateMethod = StartGameStatusSetup;
	}
	/// <summary>
	/// 更新メソッドを実行する
	/// </summary>
	void Update() {
		if( updateMethod != null ){
			updateMethod();
		}
	}
	/// <summary>
	/// セーブデータのロードを開始する更新メソッドを登録
	/// </summary>
	private void StartGameStatusSetup() {
		updateMethod = StartLoadData;
	}
	/// <summary>
	/// ゲーム状態をロード開始し、完了を待つ更新メソッドを登録
	/// </summary>
	private void StartLoadData() {
		GameSystem.instance.LoadAllSaveData();
		updateMethod = WaitSaveLoad;
	}
	/// <summary>
	/// セーブデータのロード完了を待ち、システムセーブ作成を登録
	/// </summary>
	private void WaitSaveLoad() {
		if ( !GameSystem.isSaveBusy ) {
			updateMethod = CreateSystemSave;
		}
	}
	/// <summary>
	/// セーブデータを作成し、閲覧可能なセーブデータ一覧をロードを開始
	/// </summary>
	private void CreateSystemSave() {
		GameSystem.instance.SaveSystemSaveRequest();
		GameSystem.instance.LoadAllSaveData();
		updateMethod = WaitSystemSaveLoad;
	}
	/// <summary>
	/// システムセーブデータのロード完了を待つ
	/// </summary>
	private void WaitSystemSaveLoad() {
		if (!GameSystem.isSaveBusy) {
			updateMethod = SetSystemInfo;
		}
	}
	/// <summary>
	/// システムセーブデータを参照し、画質等の設定を適用。GameStatusセットアップ完了を待つ更新メソッドを登録
	/// </summary>
	private void SetSystemInfo() {
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		AspectControl.SetResolutionAndCameraRect(0,0);
		QualitySettings.SetQualityLevel(systemSaveData.qualitySettingsIndex,true);
		// Volumes are stored on a 0 to 100 scale, so a stored 80 becomes 0.8.
		SoundControl.GetInstance.VolumeBGM = systemSaveData.bgmVolume / 100f;
		SoundControl.GetInstance.VolumeSE = systemSaveData.seVolume / 100f;
		updateMethod = WaitGameStatusSetup;
	}
	/// <summary>
	/// GameStatusセットアップの完了を待ってクレジットシーンへ遷移
	/// </summary>
	private void WaitGameStatusSetup(){
		if (GameStatus.isReady ()) {
			// Clearing the step first stops Update from requesting the level change again on later
			// frames.
			updateMethod = null;
			// クレジットへ遷移
			LevelManager.MoveNextLevel("Company_GF");
		}
	}
}
