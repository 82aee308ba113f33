/*
 * Forwards a button trigger to a set of target objects and can change their rigidbodies'
 * isKinematic first. Any option passed to TriggerEnter is sent on as NORMAL.
 */
using UnityEngine;

public class PhysicsParamaterController : GfMonoBehaviour, ButtonInterface
{
	
	[SerializeField] public GameObject[] triggerObject;
	[SerializeField] private bool  setIsKinematic                    = false;
	[SerializeField] private bool  isKinematic                       = false;
	
	
	public PhysicsParamaterController () {}

	public bool	buttonDisable{ get; set; }
	
	void Awake()
	{
	}
	
	void Start()
	{
	}
	
	void Update()
	{
        
	}
    
    public void ConnectCallBack(){}
	public void TriggerEnter(ButtonType option)
	{
		Trigger(ButtonType.NORMAL);
	}
	public void TriggerStay() {}
	public void TriggerExit(){}
	
	
	public void Trigger(ButtonType type)
	{
		// Null entries are skipped; each target gets its physics change before its button is
		// triggered, so the button sees the new state.
		for(int t = 0; t < triggerObject.Length;++t)
		{
			if(triggerObject[t])
			{
				// GetComponentInChildren searches the target itself and then its children, and
				// only the first ButtonInterface found is triggered.
				ButtonInterface button		= (ButtonInterface)triggerObject[t].GetComponentInChildren(typeof(ButtonInterface));
				SetParamater(triggerObject[t]);
				if(button != null)	{
					button.TriggerEnter(type);
				}
			}
		}
	}

	private void SetParamater(GameObject target)
	{
		// Applies only when setIsKinematic is on and the target has a rigidbody; WakeUp makes a
		// sleeping body respond to the change.
		if(target.rigidbody && setIsKinematic) {
			target.rigidbody.isKinematic		= isKinematic;
			target.rigidbody.WakeUp();
		}
    }

}
