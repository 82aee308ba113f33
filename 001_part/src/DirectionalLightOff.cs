/*
 * Fades the scene's shared directional light toward black and back to the colour it had at Start,
 * moving one Lerp step per frame. SetLight only picks the step, and Update does the fading.
 * Reaching near-black parks the step at OFF_END. Getting back within 0.01 of the original colour
 * returns it to DUMMY.
 */
using UnityEngine;

public class DirectionalLightOff : EventBoxBase {
	private enum ACTION_STEP : byte {
		DUMMY,
		OFF_WAIT,
		OFF_END,
		ON_WAIT,
	}
	private ACTION_STEP actionStep = ACTION_STEP.DUMMY;

	private Color originalColor = new Color();

	// Inspector -----------------------------
	[SerializeField] private float colorChangeRate = 0.05f;
	// --------------------------------------

	public void SetLight( bool flg ) {
		if( flg ) {
			// ライトオンするまで繰り返す
			actionStep = ACTION_STEP.ON_WAIT;
		} else {
			// An off request is taken only while idle, so it cannot break into a running fade-in.
			// At OFF_END further off calls are ignored until SetLight(true).
			if( actionStep == ACTION_STEP.DUMMY ) {
				actionStep = ACTION_STEP.OFF_WAIT;
			}
		}
	}
	// Use this for initialization
	void Start () {
		originalColor = GameControl.GetInstance.DirectionalLight.color;
	}
	
	// Update is called once per frame
	void Update () {
		switch( actionStep ) {
		case ACTION_STEP.OFF_WAIT:
			// Each frame keeps (1 - colorChangeRate) of the gap. With 0.05, a channel at 0.8 goes
			// to 0.76 and then 0.722, so the fade speed depends on frame rate.
			GameControl.GetInstance.DirectionalLight.color = Color.Lerp( GameControl.GetInstance.DirectionalLight.color, Color.black, colorChangeRate );
			if( MathBase.isAlmostBlack( GameControl.GetInstance.DirectionalLight.color, 0.01f ) ) {
				actionStep = ACTION_STEP.OFF_END;
			}
			break;
		case ACTION_STEP.ON_WAIT:
			GameControl.GetInstance.DirectionalLight.color = Color.Lerp( GameControl.GetInstance.DirectionalLight.color, originalColor, colorChangeRate );
			if( ( MathBase.isSimilar( originalColor, GameControl.GetInstance.DirectionalLight.color, 0.01f ) ) ) {
				actionStep = ACTION_STEP.DUMMY;
			}
			break;
		}
	}
}
