/*
 * Relays a trigger to every ButtonInterface component on a list of target objects, and Start adds
 * each child of this object to that list. TriggerEnter queues a timed entry, and Update counts it
 * down and fires it through Trigger. The Repeat type also fires on its own every repeatTime
 * seconds. With forceUpdateChildObject set, Trigger rebuilds the target list from the current
 * children on each call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Repeater : GfMonoBehaviour ,ButtonInterface {

	public enum Type{
		Delay ,
		Repeat ,
	}
	[SerializeField]
	private bool forceUpdateChildObject;

	[SerializeField]
	public Type repeaterType;

	[SerializeField]
	private ButtonType buttonType;
	//ゲーム中の有効無効
	public bool buttonDisable{get ; set;}

	/// <summary>
	/// ギズモ表示を消したいとき使用
	/// </summary>
	[SerializeField]
	public bool disableGizmo;

	[SerializeField]
	private System.Collections.Generic.List<GameObject> triggerObject;

	//Delayタイプの時に使用
	[SerializeField]
	private float delayTime;
	/// <summary>
	/// Countdown for Repeat mode. Start and each firing reset it to repeatTime, so with repeatTime
	/// 2 the repeater fires about every 2 seconds.
	/// </summary>
	private float repeatWaitTime{
		get;
		set;
	}
	//Reapitorタイプの時に使用
	[SerializeField]
	private float repeatTime;

	[SerializeField]
	private bool initTriggerEnable;
	
	private List<TriggerInfo> triggerList;

	private class TriggerInfo {
		public Type type {
			get;
			set;
		}

		public ButtonType option {
			get;
			set;
		}
		public float delayTime{
			get;
			set;
		}
	}

	void Awake() {
		triggerList = new List<TriggerInfo>();
	}

	// Use this for initialization
	void Start () {		
		// With forceUpdateChildObject set, the serialized target list is expected to hold no
		// objects, because Trigger replaces its contents with the children.
		if(forceUpdateChildObject) {
			for (int i = 0; i < triggerObject.Count; i++) { 
				if(triggerObject[i] != null) {
					Debug.LogError("Error: forceUpdateChildObjectフラグを使用するときには、トリガーオブジェクトをセットしてはいけません");
				}
			}
		}

		foreach(Transform tran in this.transform) {
			triggerObject.Add(tran.gameObject);
		}

		repeatWaitTime = repeatTime;

		if(initTriggerEnable) {
			Trigger(buttonType);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(triggerList != null) {
			// Walks backwards so that removing a fired entry does not skip the next one. An entry
			// with delayTime 0.5 fires on the first frame its remainder drops below zero.
			for (int i = triggerList.Count -1 ; i >=  0; i--) {
				triggerList[i].delayTime -= Time.deltaTime;
				if(triggerList[i].delayTime<0) {
					Trigger(triggerList[i].option);
					triggerList.Remove(triggerList[i]);
				}
			}
		}

		if(repeaterType == Type.Repeat) {
			repeatWaitTime -= Time.deltaTime;
			if(repeatWaitTime<0) {
				Trigger(buttonType);
				repeatWaitTime = repeatTime;
			}
		}
	}

	public void ConnectCallBack() {
	}

	/// <summary>
	/// The queued entry carries the serialized buttonType and delayTime.
	/// </summary>
	public void TriggerEnter(ButtonType option){
		TriggerInfo info = new TriggerInfo();
		info.option = buttonType;
		info.delayTime = delayTime;
		info.type = repeaterType;
		triggerList.Add(info);
	}
	
	public void TriggerStay(){}
	public void TriggerExit(){}


	public void Trigger(ButtonType type) {
		
		if(forceUpdateChildObject) {
			triggerObject.Clear();

			foreach(Transform tran in this.transform) {
				triggerObject.Add(tran.gameObject);
			}
		}
		
		for (int i = 0; i < triggerObject.Count; i++) {
			if(triggerObject[i]) {//存在のチェック
				// Looking up the interface type returns every component on the target that
				// implements ButtonInterface, so each of them receives the trigger.
				Component[] components = triggerObject[i].GetComponents(typeof(ButtonInterface));
				
				foreach(Component comp in components) {
					ButtonInterface buttonCompo = comp as ButtonInterface;
					if(buttonCompo != null){
						buttonCompo.TriggerEnter(type);
					}
				}
			}
		}
	}
}
