/**
* @file	EventFog.cs
* @brief	フォグ変更
* @date	2013/11/11
*/
using UnityEngine;

public class EventFog : EventBase {
	//C
	// Inspector -----------------------------
	[SerializeField] float				FAR_CLIP		= 230.0f;
	[SerializeField] float				FOG_DENSITY	= 0.2f;
	[SerializeField] float				FOG_CHANGE_SPEED	= 0.1f;
	[SerializeField] Color				FOG_COLOR	= new Color(0.7f,0.7f,0.7f);
	// --------------------------------------

	private void Update() {
		
		// Only INIT does anything, and another object must set it through ActionStep.
		ACTION_STEP actionStep = this.actionStep;
		
		switch( actionStep ) {
		case ACTION_STEP.INIT:
			GameControl gameControl = GameControl.GetInstance;
			if( gameControl.FarClip != FAR_CLIP )	gameControl.FarClip = FAR_CLIP;
			
			GlobalFog fog = gameControl.GetComponent<GlobalFog>();
			
			// Density and colour each close FOG_CHANGE_SPEED of the remaining gap per frame.
			fog.globalDensity = Mathf.Lerp( fog.globalDensity, FOG_DENSITY, FOG_CHANGE_SPEED );
			fog.globalFogColor = Color.Lerp( fog.globalFogColor, FOG_COLOR, FOG_CHANGE_SPEED );
			
			Vector3	disV3 = new Vector3 (FOG_COLOR.r - fog.globalFogColor.r, FOG_COLOR.g - fog.globalFogColor.g, FOG_COLOR.b - fog.globalFogColor.b);
			// Stops when the squared RGB distance is below 0.0025, within 0.05 in distance.
			// Density is then snapped along with colour, and the step returns to DUMMY.
			if( disV3.sqrMagnitude < 0.0025f ){
				fog.globalDensity = FOG_DENSITY;
				fog.globalFogColor = FOG_COLOR;
				this.actionStep = ACTION_STEP.DUMMY;
			}
			break;
		}
	}
}
