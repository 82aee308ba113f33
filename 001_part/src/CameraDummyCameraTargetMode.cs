/*
 * Camera mode that follows a dummy camera's world position and rotation, with no offset and the
 * default field of view, and turns off event-camera handling. On start, the base target is set to
 * the current position. On end, the next target is built and replaced by a fixed event camera's
 * position when the next mode allows event cameras. The old-minus-new difference is then kept as
 * the event camera offset.
 */
using UnityEngine;

public class CameraDummyCameraTargetMode : CameraModeBase {
	
	public CameraDummyCameraTargetMode( GameCameraControl gameCameraControl ):base(gameCameraControl){		
		this.disableEventCamera = true;
	}
	
	public override void CreateBaseTarget( out Vector3 target, out Quaternion targetQuaternion
	                                 , ref float smoothTimeScale, ref Vector3 offset, ref float fieldOfViewTarget ){
		fieldOfViewTarget = gcc.defaultFovy;
		
		if (gcc.dummyCamera) {
			target = gcc.dummyCamera.transform.position;
			targetQuaternion = gcc.dummyCamera.transform.rotation;
		} else {
			// カメラが存在しない
			target = Vector3.zero;
			// With no dummy camera, it aims at the origin with no rotation.
			targetQuaternion = Quaternion.identity;
		}
		
		offset = Vector3.zero;
	}

	public override void StartCameraMode( GameCameraControl gcc ) {
		// 基準ターゲットを現在の位置に
		gcc.baseTarget = gcc.transform.position;
		
		// 計算用変数の初期化
		gcc.smoothVelocity = Vector3.zero;
		gcc.eventCameraOffset = Vector3.zero;
	}

	public override void EndCameraMode( GameCameraControl gcc, CameraModeBase nextCameraModeBase ){
		// 基準ターゲット初期化
		Vector3 baseOffset = gcc.offset;
		Vector3 nextBaseTarget;	Quaternion nextRight; Vector3 nextEventCameraOffset; float nextEventCameraFov;
		
		float fieldOfViewTarget = gcc.defaultFovy, smoothTimeScale = 1f;
		gcc.CreateNextPosition( ref baseOffset, out nextBaseTarget, out nextRight, ref smoothTimeScale, ref fieldOfViewTarget, false );
		
		// イベントカメラ初期化
		gcc.CreateEventCameraNextOffset( gcc.eventCamera, out nextEventCameraOffset, out nextEventCameraFov );
		if ( gcc.eventCamera && gcc.eventCamera.isFixed && !nextCameraModeBase.disableEventCamera) {
			nextBaseTarget = gcc.eventCamera.transform.position;
			baseOffset = Vector3.zero;
		}
		Vector3 position = nextCameraModeBase.MargePosition(nextBaseTarget, baseOffset, nextEventCameraOffset);
		
		gcc.baseTarget = nextBaseTarget;
		// The transform itself is not moved here; only the difference is stored, and velocities
		// are reset.
		gcc.eventCameraOffset = gcc.transform.position - position;

		gcc.smoothVelocity = Vector3.zero;
		gcc.eventCameraSmoothVelocity = Vector3.zero;
	}
	
	public override Vector3 MargePosition( Vector3 nextBaseTarget, Vector3 baseOffset, Vector3 nextEventCameraOffset ) {
		return nextBaseTarget;
	}
    
}
