/*
 * UI layer that finds a camera in its children during Awake and in Start directs its rendering to
 * renderTexture. It reports control as ended when an end has been requested or the layer is not
 * enabled.
 */
using UnityEngine;

public class UIControl : UIBase{
	
	/// <summary>
	/// カメラ
	/// </summary>
	protected Camera uiCamera;

	[SerializeField]
	public RenderTexture renderTexture;


	public bool	isEndControlRequest
	{
		get{ return _isEndControlRequest; }
		private set{ _isEndControlRequest = value; }
	}
	bool _isEndControlRequest;
	
	/// <summary>
	/// 操作が終了したかどうか
	/// </summary>
	/// <value>操作が終了した際にTrueになる</value>
	public bool isEndControl {
		get { return isEndControlRequest || !isEnabled; }
	}


	protected void Awake() {
		// The base Awake creates the animation wait list that UIBase.Update walks each frame.
		base.Awake ();
		uiCamera = this.transform.GetComponentInChildren<Camera> ();
	}

	protected void Start() {
		uiCamera.targetTexture = renderTexture;
	}
}
