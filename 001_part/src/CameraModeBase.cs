/*
 * Base for the camera modes that the game camera control switches between. Each mode fills a base
 * target, rotation, smoothing scale, offset and field of view through CreateBaseTarget, and
 * MargePosition combines these into a final position. By default the start and end hooks and the
 * smoothing update do nothing, and the end-of-smoothing check returns true.
 */
using UnityEngine;

public abstract class CameraModeBase{

	/// <summary> ベースターゲットと補正値 </summary>
	public abstract void CreateBaseTarget( out Vector3 target, out Quaternion targetQuaternion, ref float smoothTimeScale
	                                       ,ref Vector3 offset, ref float fieldOfViewTarget );

	protected	GameCameraControl 	gcc;
	
	/// <summary> イベントカメラの計算をしない </summary>
	bool	_disableEventCamera;
	public bool	 	disableEventCamera { get { return _disableEventCamera; } set { _disableEventCamera = value;} }
	
	/// <summary> X軸のスムーズを過する。結果モードでしか使わないので知らなくてOK </summary>
	public virtual bool enableXSmooth { get { return _enableXSmooth; } protected set { _enableXSmooth = value; } }
	bool	_enableXSmooth = true;

	public virtual void UpdateSmooth( bool cutSmooth ) {}

	public virtual void StartCameraMode( GameCameraControl gcc ) {}
	public virtual void EndCameraMode( GameCameraControl gcc, CameraModeBase nextCameraModeBase ) {}
	
	public CameraModeBase( GameCameraControl gameCameraControl ){
		this.gcc = gameCameraControl;
	}
	
	/// <summary> ゲームが一から始まるなどカメラリセットしていいかを判断 </summary>
	public virtual bool isEndSmooth {get{ return true; }}

	/// <summary> ベース移動補正、プレイヤー移動補正、イベントカメラ移動補正を合わせた値を返す </summary>
	public virtual Vector3 MargePosition( Vector3 nextBaseTarget, Vector3 baseOffset, Vector3 nextEventCameraOffset ) {
		// Modes that override this to return only the target ignore both offsets.
		return nextBaseTarget + baseOffset + nextEventCameraOffset;
	}
	
}
