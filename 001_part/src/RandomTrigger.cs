/*
 * Passes a trigger on to a random subset of objects. Trigger shuffles the indices with a
 * Fisher–Yates loop, then sends TriggerEnter to the ButtonInterface found under each of the first
 * triggerCont shuffled entries. Start fires once if initTriggerEnable is set; the other interface
 * methods do nothing.
 */
using UnityEngine;

public class RandomTrigger : GfMonoBehaviour ,ButtonInterface {
	
	public bool buttonDisable { get; set; }
	
	[SerializeField]
	private int triggerCont;
	[SerializeField]
	public GameObject[] triggerObject;
	[SerializeField]
	private bool initTriggerEnable = false;
	
	
	// Use this for initialization
	void Awake () {
	}
	
	void Start () {
		if( initTriggerEnable )
		{
			Trigger ( ButtonType.NORMAL );
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void ConnectCallBack()
	{
	}
	
	public void TriggerEnter ( ButtonType option )
	{
		Trigger( option );
	}
	
	public void TriggerStay ()
	{
	}
	
	public void TriggerExit ()
	{
	}
	
	public void Trigger( ButtonType type )
	{
		int num = triggerObject.Length;
		int[] list = new int[num];
		for( int i=0; i<list.Length; ++i )
		{
			list[i] = i;
		}
		
		while( num > 1 )
		{
			num--;
			// The int Random.Range excludes its max, so k runs from 0 to num, which keeps the
			// shuffle uniform.
			int k = Random.Range(0,num + 1);
			int value = list[k];
			list[k]=list[num];
			list[num]=value;
		}
		
		int num2 =0;
		for( int i=0; i<list.Length ; ++i )
		{
			if(triggerObject[list[i]])
			{
				ButtonInterface reaction = triggerObject[list[i]].GetComponentInChildren(typeof(ButtonInterface)) as ButtonInterface;
				if(reaction != null)
				{
					reaction.TriggerEnter(type);
				}
			}
			// Null entries still count toward triggerCont. The check runs after the increment, so
			// a triggerCont of 0 or 1 fires one entry.
			num2++;
			if( triggerCont <= num2 )
				break;
		}
		
	}
}
