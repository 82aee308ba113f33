/*
 * Keeps camera viewports in step with the resolution settings. The static method sets the screen
 * resolution, stores a 16:9 camera rect in global data and bumps a shared counter. Each camera
 * carrying this component copies that rect in Awake, and again on its first Update after the
 * counter changes.
 */
using UnityEngine;

// 解像度の変更の監視
public class AspectControl : MonoBehaviour {
	public static float monitorWidth = 0, monitorHeight;	// モニター解像度
	public static float fakeWidth, fakeHeight;				// スクショ等に使用する解像度の計算方法を誤魔化す為の数字

	// 解像度の変わったカウント 実際に値が変わる度に＋1される
	// AspectControlコンポーネントが理由で初期化が遅れないように保険
	static uint resolutionResetCount;
	uint resolutionReset;

	// Use this for initialization
	void Awake(){
		this.cameraRectReset();
	}

	// Update is called once per frame
	void Update () {
		if(this.resolutionReset != AspectControl.resolutionResetCount ){
			this.cameraRectReset();
			this.resolutionReset = AspectControl.resolutionResetCount;
		}
	}

	// カメラの範囲をリセットする
	void cameraRectReset(){
		Camera camera = this.GetComponent<Camera>();
		if ( camera ) {
			camera.rect = GameSystem.globalData.cameraRect;
		}
	}

	// カメラにAspectControlコンポーネントをつける(カメラにしか効果ない)
	public static void AddAspectControlComponent(GameObject obj){
		if (obj.GetComponent<AspectControl>() == null) {
			obj.AddComponent<AspectControl>();
		}
	}

	// 解像度の設定 カメラの範囲の再計算
	public static void SetResolutionAndCameraRect(int width=0, int height=0){
		// Outside full screen, this full-view rect is stored unchanged.
		Rect cameraRect = new Rect(0, 0, 1, 1);
		SystemSaveData systemSaveData = GameSystem.systemSaveData;
		
		// A width or height of 0 falls back to the saved setting.
		float resolutionWidth = (width == 0)? systemSaveData.resolutionWidth : width;
		float resolutionHeight = (height == 0)? systemSaveData.resolutionHeight : height;
		
		if ( systemSaveData.isFullScreen ) {
			// モニターの解像度を取得(最大のアスペクトのを選択)
			int resNum = Screen.resolutions.Length - 1;
			AspectControl.monitorWidth = Screen.resolutions[resNum].width;
			AspectControl.monitorHeight = Screen.resolutions[resNum].height;
			
			// モニターのアスペクト比
			float monitorAspect = AspectControl.monitorWidth / AspectControl.monitorHeight;
			
			// 16:9とモニターのアスペクト比の差分。差分が分かれば足りない部分を見切れないで表示出来るはず。
			float diff = monitorAspect / (16f / 9f);
			
			// Example: a 1920x1200 monitor has aspect 1.6 and diff 0.9, so the rect is letterboxed
			// to y 0.05 and height 0.9. A 2560x1080 monitor gives diff about 1.33, inverted to
			// 0.75, so x is 0.125 and width is 0.75.
			if ( 1f > diff ) {
				cameraRect.x = 0f;
				cameraRect.width = 1.0f;
				cameraRect.y = (1f - diff)/2f;
				cameraRect.height = diff;
			} else {
				diff = 1f / diff;
				cameraRect.x = (1f - diff)/2f;
				cameraRect.width = diff;
				cameraRect.y = 0f;
				cameraRect.height = 1.0f;
			}
			
			// 表記上の解像度(検討中)
			AspectControl.fakeWidth = resolutionWidth;
			AspectControl.fakeHeight = resolutionWidth / monitorAspect;
		} 
		
		// 解像度の設定
		Screen.SetResolution( (int)resolutionWidth, (int)resolutionHeight, systemSaveData.isFullScreen);
		
		// カメラの範囲を設定
		GameSystem.globalData.cameraRect = cameraRect;
		
		// Raised after the rect is stored, so each camera reads the new value on its next Update.
		AspectControl.resolutionResetCount++;
	}
}
