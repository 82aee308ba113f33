/*
 * Shows a RenderTexture on this object's material as _MainTex and exposes the child camera.
 * Setting displayTexture applies it at once. A value set before Start, when no renderer is cached
 * yet, is applied in Start.
 */
using UnityEngine;

public class UIDisplay : GfMonoBehaviour {

	private MeshRenderer render;

	[SerializeField]
	private RenderTexture _displayTexture;

	public RenderTexture displayTexture
	{
		get
		{
			return _displayTexture;
		}
		set
		{
			_displayTexture = value;
			ApplyDisplayTexture();
		}
	}

	private Camera _displayCamera;

	public Camera displayCamera
	{
		get
		{
			return _displayCamera;
		}
		private set
		{
			_displayCamera = value;
		}
	}


	// Use this for initialization
	void Start () {
		this.render = GetComponent<MeshRenderer>();
		this.displayCamera = GetComponentInChildren<Camera>();

		if(_displayTexture)
		{
			ApplyDisplayTexture();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void ApplyDisplayTexture()
	{
		if(render && displayTexture)
		{
			render.material.SetTexture("_MainTex" , displayTexture);
		}
	}
}
