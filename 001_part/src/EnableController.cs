/*
 * Once the inherited trigger count reaches its maximum, forwards one trigger and sets every listed
 * object active or inactive, then stops reacting.
 */
using UnityEngine;

public class EnableController : TriggerCounter
{
	[SerializeField]
	private GameObject[]	controlObject;
	[SerializeField]
	private bool			setActiveState	= true;

	protected void Start()
	{
		// The count-once mode and automatic maximum are forced before the base setup runs.
		countType = TriggerCounter.TriggerCountType.COUNT_ONCE;
		autoTriggerCountMax = true;
		
		base.Start();
	}
	
	protected void Update()
	{
		// A maximum of zero never fires. Clearing enableCountTrigger makes the action happen only
		// once.
		if( triggerCount >= triggercountMax && enableCountTrigger == true && triggercountMax > 0 )
		{
			base.TriggerEnter(ButtonType.NORMAL);
			SetControlObjectActiveState();
			
			enableCountTrigger = false;
		}

		base.Update();
	}

	private void SetControlObjectActiveState()
	{
		if( controlObject.Length > 0 )
		{
			foreach( GameObject gameObject in controlObject )
			{
				gameObject.SetActive( setActiveState );
			}
		}
	}
}
