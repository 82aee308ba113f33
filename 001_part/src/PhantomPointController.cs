/*
 * Shows a count label tied to a world point and destroys itself after displayTime seconds. Setup
 * raises the point by 3 units and writes the count. LateUpdate projects the point with the main
 * camera into the view's 2D effect layer.
 */
using UnityEngine;

public class PhantomPointController : GfMonoBehaviour {
	[SerializeField]
	private float displayTime = 1f;

	private UIViewControl uiView;
	private Vector3 initPos;
	
	void Awake() {
	}
	
	void Update() {
		displayTime -= Time.deltaTime;
		
		if (displayTime <= 0f) {
			Destroy(this.gameObject);
		}
	}
	
	void LateUpdate() {
		this.UpdateScreenPos();
	}
	
	internal void Setup(UIViewControl uiViewControl, Vector3 pos, int count) {
		this.uiView = uiViewControl;

		pos.y += 3f;
		this.initPos = pos;

		this.transform.FindChild("root/phantom_point").GetComponent<TextMesh>().text = count.ToString();

		this.UpdateScreenPos();
	}

	private void UpdateScreenPos()
	{
		// Until Setup assigns the view, positioning is skipped.
		if (this.uiView) {
			Vector3 pos = Camera.main.camera.WorldToScreenPoint(this.initPos);
			this.transform.parent = this.uiView.Effect2D.transform;
			this.transform.localPosition = this.uiView.ScreenTo2DCamWorldPoint(pos);
		}
	}
}
