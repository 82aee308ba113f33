using UnityEngine;

public class Remover : GfMonoBehaviour ,ButtonInterface {
	public delegate void RemoveHandler(Remover remover);
	public event RemoveHandler removeHandler;

	public bool buttonDisable{get;set;}

	// Use this for initialization
	void Start () {	
	}
	
	// Update is called once per frame
	void Update () {
		// Once the last child is gone (destroyed or reparented), the remover destroys itself on
		// the next frame.
		if(this.gameObject.transform.childCount <= 0) {
			Remove();
		}
	}

	void OnDestroy() {
		if(removeHandler != null) {
			removeHandler(this);
		}
	}

	private void Remove() {
		if(removeHandler != null) {
			removeHandler(this);
		}
		// Remove fires the handler here and clears it, so OnDestroy does not call subscribers
		// a second time for one removal.
		removeHandler = null;
		Destroy(this.gameObject);
	}

	public void ConnectCallBack() {
	}

	public void TriggerEnter(ButtonType option){
	}
	
	public void TriggerStay(){}
	public void TriggerExit(){}

}
