/*
 * Relays button events to the objects in triggerObject. On Awake it calls ConnectCallBack on every
 * ButtonInterface component of each linked object, so each target counts how many buttons feed it;
 * TriggerEnter and TriggerExit later forward to the same components unless this button is
 * disabled, and Trigger is the hook a subclass overrides to act before the relay.
 */
using UnityEngine;

/// <summary>
/// とりあえずはトリガーオブジェクトのみ
/// </summary>
public class ButtonBase : GfMonoBehaviour, ButtonInterface
{
    public bool buttonDisable { get { return (_buttonDisable); } set { _buttonDisable = value; } }
    [SerializeField]
    GameObject[] triggerObject = null;

    [HideInInspector]
    [SerializeField]
    bool _buttonDisable = false;
    public int connectCallBackCount { get; set; }

    protected void Awake ()
    {
        // A null array or empty slots are skipped; an object with several ButtonInterface
        // components is counted once per component.
        if (triggerObject != null) 
		{
			for (int objectNo = 0; objectNo < triggerObject.Length; objectNo++)
			{
	            if (triggerObject[objectNo])
	            {
	                UnityEngine.Component[] comArray = triggerObject[objectNo].GetComponents(typeof(ButtonInterface));
	                foreach (UnityEngine.Component com in comArray)
	                {
	                    ButtonInterface button = com as ButtonInterface;
	                    if (button != null)
	                    {
	                        button.ConnectCallBack();
	                    }
	                }
	            }
			}
        }
    }
	
    protected void Start()
	{
	}
	
    protected virtual void Update ()
	{
	}

    #region --- ButtonInterface の実装 ---

    public void ConnectCallBack()
    {
        connectCallBackCount++;
    }

    public virtual void TriggerEnter(ButtonType option)
    {
        // With no target array nothing happens, not even Trigger; a disabled button also skips
        // both Trigger and the relay.
        if (triggerObject != null)
        {
            if (buttonDisable == true)
            {
                return;
            }
            // Trigger runs before the forward so the subclass reacts first; targets may be buttons
            // themselves, so an event can chain through several linked buttons.
            Trigger(option);
			for (int objectNo = 0; objectNo < triggerObject.Length; objectNo++)
			{
	            if (triggerObject[objectNo])
	            {
					UnityEngine.Component[] comArray = triggerObject[objectNo].GetComponents(typeof(ButtonInterface));
	                foreach (UnityEngine.Component com in comArray)
	                {
						ButtonInterface button = com as ButtonInterface;
	                    if (button != null)
	                    {
	                        button.TriggerEnter(option);
	                    }
	                }
	            }
			}
        }
    }

    protected virtual void Trigger(ButtonType option)
    {
    }

    public void TriggerExit()
    {
        if (triggerObject != null)
        {
            // Exit has no Trigger hook; it only forwards.
            if (buttonDisable == true)
            {
                return;
            }
			for (int objectNo = 0; objectNo < triggerObject.Length; objectNo++)
			{
	            if (triggerObject[objectNo])
	            {
	                UnityEngine.Component[] comArray = triggerObject[objectNo].GetComponents(typeof(ButtonInterface));
	                foreach (UnityEngine.Component com in comArray)
	                {
	                    ButtonInterface button = com as ButtonInterface;
	                    if (button != null)
	                    {
	                        button.TriggerExit();
	                    }
	                }
	            }
			}
        }
    }

    /// <summary>
    /// Staying is neither handled nor forwarded.
    /// </summary>
    public void TriggerStay()
    {
    }

    #endregion
}
