/*
 * Steps a one-way sequence by calling the current action delegate each frame. It fades in from
 * black, holds for dispTimeMax seconds, fades out to black, then resets game data and loads the
 * title scene.
 */
using UnityEngine;

public class Demo201503Exit : GfMonoBehaviour {

	System.Action action;
	[SerializeField] float dispTimeMax = 5f;
	float dispTime;
	
	// Use this for initialization
	void Start () {
		action = FadeIn;
	}
	
	// Update is called once per frame
	void Update () {
		if( action != null ) action();
	}

	void FadeIn() {
		FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
		action = WaitFade;
	}

	void WaitFade() {
		if (FadeControl.isFadeEnd()) {
			dispTime = dispTimeMax;
			action = WaitDisp;
		}
	}

	void WaitDisp() {
		dispTime -= Time.deltaTime;
		if (dispTime < 0) {
			FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
			action = FadeOutWait;
		}
	}

	void FadeOutWait() {
		if (FadeControl.isFadeEnd()) {
			// With action null, Update stops calling anything, so the reset and scene load run
			// once.
			action = null;
			GameSystem.globalData.ResetGame();
			SceneLoader.Load(LevelManager.GetTitleSceneName(), false);
		}
	}
}
