/*
 * Camera mode that copies its pose from scene objects and turns off event-camera handling.
 * Position is a source object's local position plus an offset. Rotation is a parameter object's
 * world rotation turned 180 degrees about Y. Field of view is that parameter object's local Y. On
 * leaving, it moves the camera straight onto the next mode's target.
 */
using UnityEngine;

public class CameraCopyLocatorParamMode : CameraModeBase {

	public CameraCopyLocatorParamMode( GameCameraControl gameCameraControl ):base(gameCameraControl){		
		this.disableEventCamera = true;
	}
	
	public override void CreateBaseTarget( out Vector3 target, out Quaternion targetQuaternion
	                                      , ref float smoothTimeScale, ref Vector3 offset, ref float fieldOfViewTarget ){
		if (gcc.paramCopySorce) {
			target = gcc.paramCopySorce.transform.localPosition + gcc.paramCopySorceOffset;
			Vector3 eulerAngles = gcc.fovParamObject.transform.rotation.eulerAngles;
			// 比較元が全て正面向いている前提
			eulerAngles.y -= 180f;
			targetQuaternion = Quaternion.Euler(eulerAngles);
			fieldOfViewTarget = gcc.fovParamObject.transform.localPosition.y;
		} else {
			// コピー元が消えている
			target = Vector3.zero;
			// With no source, the field of view and smoothing scale stay as the caller passed
			// them.
			targetQuaternion = Quaternion.identity;
		}
		offset = Vector3.zero;
	}
	
	public override Vector3 MargePosition( Vector3 nextBaseTarget, Vector3 baseOffset, Vector3 nextEventCameraOffset ) {
		// Offsets are ignored, so the camera sits exactly on the copied target.
		return nextBaseTarget;
	}
	
	public override void EndCameraMode( GameCameraControl gcc, CameraModeBase nextCameraModeBase ) {
		// 基準ターゲット初期化
		Vector3 baseOffset = gcc.offset;
		Vector3 nextBaseTarget;	Quaternion nextRight; Vector3 nextEventCameraOffset; float nextEventCameraFov;
		float nextSmoothTimeScale = 1f, nextFieldOfViewTarget = gcc.defaultFovy;  
		
		nextCameraModeBase.CreateBaseTarget( out nextBaseTarget, out nextRight
		                                    , ref nextSmoothTimeScale, ref baseOffset, ref nextFieldOfViewTarget );
		
		// イベントカメラ初期化
		gcc.CreateEventCameraNextOffset( gcc.eventCamera, out nextEventCameraOffset, out nextEventCameraFov );
		if ( gcc.eventCamera && gcc.eventCamera.isFixed && !nextCameraModeBase.disableEventCamera ) {
			nextBaseTarget = gcc.eventCamera.transform.position;
			baseOffset = Vector3.zero;
		}
		Vector3 position = nextCameraModeBase.MargePosition(nextBaseTarget, baseOffset, nextEventCameraOffset);

		gcc.baseTarget = nextBaseTarget;
		// Stores the jump from the old position to the new one, as old minus new, before the
		// camera is moved onto it.
		gcc.eventCameraOffset = gcc.transform.position - position;
		gcc.transform.position = position;	
		
		// Velocities are cleared so smoothing restarts from rest in the next mode.
		gcc.smoothVelocity = Vector3.zero;
		gcc.eventCameraSmoothVelocity = Vector3.zero;
	}
}
