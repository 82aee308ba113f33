using UnityEngine;



/// <summary>
/// シーンを初期化する
/// </summary>
public class SceneInitializer : MonoBehaviour {
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake () {
		//ダウンロードファイルを簡易ロード
		DLCLoader.Load(Application.loadedLevelName, null, DLCLoader.LOAD_TYPE.GRAPHICS);
	}

	void Start () {
		//サウンド接続のイントロ設定
		if( SoundControl.GetInstance) {
			SoundControl.GetInstance.SetSoundConnectionIntro();
		}
		// Only the component is removed; the GameObject stays.
		Destroy( this );
	}
}
