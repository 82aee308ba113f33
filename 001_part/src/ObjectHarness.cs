/*
 * Watches up to ten groups of breakable objects and forces every linked object to break once any
 * group has been destroyed completely. At Start each group's direct children that carry a
 * ReactionObjectBase are counted, and a group-specific handler is subscribed to their break
 * events. Each handler unsubscribes itself and lowers its group's count. When a count reaches
 * zero, allBreakRequest is set, and the next Update passes that CheckSwitch sends
 * TriggerEnter(FORCE) to this object's direct children and to the children of every group.
 */
using UnityEngine;

public class ObjectHarness : GfMonoBehaviour
{
	/// <summary>
	/// Matches the ten group fields and the ten handlers; breakObjectCount is sized by it.
	/// </summary>
	private const int breakObjectNum = 10;

	#region	Inspectors.
    [SerializeField] private GameObject breakObjectGroup0;
    [SerializeField] private GameObject breakObjectGroup1;
    [SerializeField] private GameObject breakObjectGroup2;
    [SerializeField] private GameObject breakObjectGroup3;
    [SerializeField] private GameObject breakObjectGroup4;
    [SerializeField] private GameObject breakObjectGroup5;
    [SerializeField] private GameObject breakObjectGroup6;
    [SerializeField] private GameObject breakObjectGroup7;
    [SerializeField] private GameObject breakObjectGroup8;
    [SerializeField] private GameObject breakObjectGroup9;
	[SerializeField] private SwitchBase[]	switchObjectList		= null;
	#endregion
	
	#region	Private Members.
	/// <summary>
	/// Per-group count of subscribed objects that have not yet broken, indexed like the group
	/// fields.
	/// </summary>
	private int[]	breakObjectCount						= new int[breakObjectNum];
	private bool	allBreakRequest							= false;
	#endregion
	
	public ObjectHarness ()	{	}

	#region	Callbacks.
	private void	Start()
	{
        SetEvent(ref breakObjectGroup0, BreakEventHandler0, 0);
        SetEvent(ref breakObjectGroup1, BreakEventHandler1, 1);
        SetEvent(ref breakObjectGroup2, BreakEventHandler2, 2);
        SetEvent(ref breakObjectGroup3, BreakEventHandler3, 3);
        SetEvent(ref breakObjectGroup4, BreakEventHandler4, 4);
        SetEvent(ref breakObjectGroup5, BreakEventHandler5, 5);
        SetEvent(ref breakObjectGroup6, BreakEventHandler6, 6);
        SetEvent(ref breakObjectGroup7, BreakEventHandler7, 7);
        SetEvent(ref breakObjectGroup8, BreakEventHandler8, 8);
        SetEvent(ref breakObjectGroup9, BreakEventHandler9, 9);
	}
	
    /// <summary>
    /// Only direct children are scanned, and a missing group is skipped, leaving its count at 0;
    /// with no subscribers, an empty group never sets the request.
    /// </summary>
    private void SetEvent(ref GameObject breakObject , ReactionObjectBase.BreakEventHandler eventHandle, int eventNo)
    {
        if (! breakObject) {
            return;
        }
        foreach (Transform breakObj in breakObject.transform) {
            ReactionObjectBase reactionObject = ReactionObjectBase.GetReactionObjectBase(breakObj.gameObject);
            if (reactionObject) {
                // Each group has its own handler so that a break can be charged to the right count
                // and the handler can remove exactly its own subscription.
                reactionObject.breakEventHandle += eventHandle;
                breakObjectCount[eventNo]++;
            }
        }
    }

	private void Update ()
	{
		// The request is cleared after one forced pass, so the forced break runs only once for
		// each request.
		if(this.allBreakRequest && CheckSwitch()) {
			foreach (Transform breakObj in this.transform) {
                ReactionObjectBase reactionObject = ReactionObjectBase.GetReactionObjectBase(breakObj.gameObject);
                if (reactionObject) {
                    reactionObject.TriggerEnter(ButtonType.FORCE);
                }
			}
			SetTriggerGroup(this.breakObjectGroup0);
			SetTriggerGroup(this.breakObjectGroup1);
			SetTriggerGroup(this.breakObjectGroup2);
			SetTriggerGroup(this.breakObjectGroup3);
			SetTriggerGroup(this.breakObjectGroup4);
			SetTriggerGroup(this.breakObjectGroup5);
			SetTriggerGroup(this.breakObjectGroup6);
			SetTriggerGroup(this.breakObjectGroup7);
			SetTriggerGroup(this.breakObjectGroup8);
			SetTriggerGroup(this.breakObjectGroup9);
			
			this.allBreakRequest= false;
		}
	}
	#endregion
    
	#region	Private Methods.
	private bool CheckSwitch()
	{
		int switchNum	= 0;
		// Returns true at the first non-null switch, and also when none is found, because
		// switchNum then stays 0.
		foreach(SwitchBase swObj in switchObjectList) {
			if(swObj)	{ 
				switchNum++;
				
				return true;
			}
		}
		if(switchNum <= 0)
			return true;
		else
			return false;
	}

	private void SetTriggerGroup(GameObject breakObject)
	{
		if(!breakObject)
        	return;

		foreach(Transform breakObj in breakObject.transform) {
        	ReactionObjectBase reactionObject = ReactionObjectBase.GetReactionObjectBase(breakObj.gameObject);
        	if (reactionObject) {
            	reactionObject.TriggerEnter(ButtonType.FORCE);
        	}
		}
	}

    /// <summary>
    /// Takes the count by ref so the array element itself is decremented; a group of three
    /// breakables sets the request on its third break, since the count goes 3, 2, 1, 0.
    /// </summary>
    void RemoveHarness(ref int breakObjectCount)
    {
        breakObjectCount--;
        if (breakObjectCount <= 0) {
            allBreakRequest = true;
        }
    }

    void BreakEventHandler0(ReactionObjectBase reactionObject)
    {
        // Unsubscribing first stops the same object from lowering the count again if it reports
        // another break.
        reactionObject.breakEventHandle -= BreakEventHandler0;
        RemoveHarness(ref breakObjectCount[0]);        
    }

    void BreakEventHandler1(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler1;
        RemoveHarness(ref breakObjectCount[1]);
    }

    void BreakEventHandler2(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler2;
        RemoveHarness(ref breakObjectCount[2]);
    }

    void BreakEventHandler3(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler3;
        RemoveHarness(ref breakObjectCount[3]);
    }

    void BreakEventHandler4(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler4;
        RemoveHarness(ref breakObjectCount[4]);
    }

    void BreakEventHandler5(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler5;
        RemoveHarness(ref breakObjectCount[5]);
    }

    void BreakEventHandler6(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler6;
        RemoveHarness(ref breakObjectCount[6]);
    }

    void BreakEventHandler7(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler7;
        RemoveHarness(ref breakObjectCount[7]);
    }

    void BreakEventHandler8(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler8;
        RemoveHarness(ref breakObjectCount[8]);
    }

    void BreakEventHandler9(ReactionObjectBase reactionObject)
    {
        reactionObject.breakEventHandle -= BreakEventHandler9;
        RemoveHarness(ref breakObjectCount[9]);
    }


	#endregion
}
