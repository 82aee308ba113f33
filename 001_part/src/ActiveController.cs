/*
 * Steps through triggerObject, keeping only the element at activeIndex active and the rest
 * inactive. TriggerEnter only queues requests, and Update drains the queue newest first, calling
 * Trigger for each. Loop mode wraps back to the first object, while Once mode disables itself
 * after reaching the last.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveController : GfMonoBehaviour , ButtonInterface{

	[SerializeField]
	[HideInInspector]
	private int activeIndex = 0;			//現在アクティブのオブジェクトインデックス

	[ SerializeField ]
	public Type controllerType = Type.Once;
	public enum Type
	{
		Once,
		Loop,
	}

	[ SerializeField ]
	public bool disableGizmo = false;

	[HideInInspector ]
	[SerializeField]
	private bool _buttonDisable = false;

	[SerializeField ]
	public GameObject[] triggerObject;

	private class TriggerInfo
	{
		public ButtonType option {get;set;}
	}
	private List<TriggerInfo> triggerList;

	public bool buttonDisable
	{
		get{return _buttonDisable;}
		set{_buttonDisable = value;}
	}
	
	// Use this for initialization
	void Awake () {
		this.triggerList = new List<TriggerInfo>();
	}

	void Start()
	{
		// An activeIndex of -1 shows the last object at start. The -1 is then restored so the next
		// Trigger moves to index 0.
		int index = activeIndex; 
		if(activeIndex == -1)
		{
			activeIndex = triggerObject.Length - 1;
		}
		UpdateAciveStatus();
		activeIndex = index;
	}

	// Update is called once per frame
	void Update () {
		if(triggerList != null)
		{
			for(int i=triggerList.Count-1; i>=0; i--)
			{
				Trigger(triggerList[i].option);
				triggerList.Remove(triggerList[i]);
			}
		}
	}

	public void ConnectCallBack(){}
	public void TriggerEnter(ButtonType option)
	{
		TriggerInfo info = new TriggerInfo();
		info.option = option;

		this.triggerList.Add(info);
	}
	public void TriggerStay(){}
	public void TriggerExit(){}
	
	public void Trigger(ButtonType type)
	{
		if(buttonDisable)
		{
			return;
		}
		
		if(triggerObject.Length > activeIndex)
		{
			// Example with 3 objects starting at 0: the first trigger shows index 1 and the second
			// shows index 2. At 2 the index becomes -1, and in Loop mode the next trigger shows 0
			// again.
			activeIndex++;

			UpdateAciveStatus();

			if(triggerObject.Length-1 <= activeIndex)
			{
				activeIndex = -1;

				if(this.controllerType == Type.Once)
				{
					this.buttonDisable = true;
				}
			}
		}
	}

	void UpdateAciveStatus()
	{
		for(int triggerObjectIndex = 0 ; triggerObjectIndex < triggerObject.Length ; triggerObjectIndex++)
		{
			// Null entries are skipped but still take up an index.
			if(triggerObject[triggerObjectIndex])
			{
				//アクティブインデックスのオブジェクトは何があってもオンになる
				if( triggerObjectIndex == activeIndex )
				{
					triggerObject[triggerObjectIndex].SetActive(true);
				}
				else
				{
					//いづれオフ
					triggerObject[triggerObjectIndex].SetActive(false);
				}
			}

		}
	}


}
