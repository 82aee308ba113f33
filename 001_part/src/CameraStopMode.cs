/*
 * Camera mode that freezes on the last target and rotation with smoothing scale 0, leaving the
 * offset and field of view unchanged.
 */
using UnityEngine;

public class CameraStopMode : CameraModeBase {

	public CameraStopMode( GameCameraControl gameCameraControl ):base(gameCameraControl){
	}

	public override void CreateBaseTarget( out Vector3 target, out Quaternion targetQuaternion
	                                       ,ref float smoothTimeScale, ref Vector3 offset, ref float fieldOfViewTarget ){
		// カメラの動きに影響を与えなければいい。
		target = gcc.lastTarget;
		targetQuaternion = gcc.lastQuaternion;
		smoothTimeScale = 0f;
	}


}
