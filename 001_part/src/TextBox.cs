/*
 * Wraps a TextMesh and its MeshRenderer, found on this object or, if either is missing, among its
 * children. Every frame, FixFontWidth squeezes the text horizontally so its unscaled rendered
 * width fits textBoxWidth, and restores full scale when it already fits. GetDrawAreaCenter shifts
 * the position according to the anchor to find the center of the box area.
 */
using UnityEngine;

public class TextBox : GfMonoBehaviour {

	private MeshRenderer meshrender;
	private TextMesh textMesh;

	[SerializeField]
	private float textBoxWidth = 100.0f;
	[SerializeField]
	private bool enableFixWidth = true;

	public float Width
	{
		get
		{
			if(meshrender)
			{
				// Rendered width in world space, including any squeeze from FixFontWidth. Returns
				// 0 without a renderer.
				return meshrender.bounds.size.x;
			}

			return 0.0f;
		}
	}

	public Font font
	{
		get
		{
			if(textMesh)
			{
				return textMesh.font;
			}
			return null;
		}
	}

	public string text
	{
		set
		{
			if(textMesh)
			{
				textMesh.text = value;
			}
		}
	}
	
	
	void Awake () {
		this.meshrender = gameObject.GetComponent<MeshRenderer>();
		this.textMesh	= gameObject.GetComponent<TextMesh>();

		// If either component is missing, both are looked up again among the children, so the pair
		// always comes from the same search.
		if(meshrender == null || textMesh == null)
		{
			this.meshrender = gameObject.GetComponentInChildren<MeshRenderer>();
			this.textMesh	= gameObject.GetComponentInChildren<TextMesh>();
		}
	}
	// Update is called once per frame
	void Update () {

		FixFontWidth(meshrender, textMesh);
	}

	//オブジェクトの測定面からはみ出していたら内側に向ける
	private void FixFontWidth(MeshRenderer meshrender, TextMesh textMesh) {

		if(!meshrender)
		{
			return;
		}

		if(!textMesh)
		{
			return;
		}

		if(!enableFixWidth)
		{
			return;
		}

		// Dividing by the current x scale gives the unsqueezed width, which keeps the result
		// stable across frames. With textBoxWidth 100 and text 150 wide, the scale becomes 0.667.
		// The bounds then read 100, and 100 / 0.667 gives 150 again.
		float fontWidth = ((meshrender.bounds.extents.x*2.0f) / textMesh.transform.localScale.x);
		
		//入力されている横幅よりあふれていたら
		if(this.textBoxWidth < fontWidth)
		{
			//長さの比率を求める
			float ratio = this.textBoxWidth / Mathf.Abs(fontWidth);
			//拡大率を適用
			textMesh.transform.localScale = new Vector3(ratio , 1.0f,1.0f);
		}
		else
		{
			//基本状態に戻す
			textMesh.transform.localScale = new Vector3(1.0f , 1.0f,1.0f);
		}
	}

	/// <summary>
	/// テキストボックスが持つメッシュの中心位置を取得する(一文字も入っていなくても中心位置は求まる)
	/// </summary>
	/// <returns>中心</returns>
	/// <param name="meshrender">Meshrender.</param>
	/// <param name="textMesh">Text mesh.</param>
	private Vector3 GetDrawAreaCenter(MeshRenderer meshrender, TextMesh textMesh)
	{
		// Starts at the anchor point and moves half the rendered height vertically and half of
		// textBoxWidth horizontally toward the box center. Middle anchors need no vertical shift,
		// and Center anchors need no horizontal shift.
		Vector3 center = this.transform.position;

		switch(textMesh.anchor)
		{
		case TextAnchor.LowerCenter:
			center.y += meshrender.bounds.size.y / 2.0f;
			break;
			
		case TextAnchor.LowerLeft:
			center.y += meshrender.bounds.size.y / 2.0f;
			center.x += textBoxWidth / 2.0f;
			break;
			
		case TextAnchor.LowerRight:
			center.y += meshrender.bounds.size.y / 2.0f;
			center.x -= textBoxWidth / 2.0f;
			break;
			
		case TextAnchor.MiddleCenter:
			
			break;
			
		case TextAnchor.MiddleLeft:
			center.x += textBoxWidth / 2.0f;
			break;
			
		case TextAnchor.MiddleRight:
			center.x -= textBoxWidth / 2.0f;
			break;
			
		case TextAnchor.UpperCenter:
			center.y -= meshrender.bounds.size.y / 2.0f;
			break;
			
		case TextAnchor.UpperLeft:
			center.y -= meshrender.bounds.size.y / 2.0f;
			center.x += textBoxWidth / 2.0f;
			break;
			
		case TextAnchor.UpperRight:
			center.y -= meshrender.bounds.size.y / 2.0f;
			center.x -= textBoxWidth / 2.0f;
			break;
			
		default:
			break;
		}

		return center;
	}
}
