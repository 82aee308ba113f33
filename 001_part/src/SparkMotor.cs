/*
 * Motor that a spark switches on; nothing here switches it off again. Once on, every update it
 * relays a NORMAL button press to its own Trigger and to every ButtonInterface on the
 * sparkTriggerObject entries. The first HitSpark sets isOn, sets the animator's isOn bool, relays
 * at once and plays a sound; later hits only run the base handling.
 */
using UnityEngine;

public class SparkMotor : ReactionObjectBase {
    private bool isOn;
    private AnimatorScript animator;
    [SerializeField]
    GameObject[] sparkTriggerObject;
    private float sparkTriggerActionAfterFrame;
	// Use this for initialization
	protected void Start () {
        base.Start();
        animator = GetComponent<AnimatorScript>();	    
	}
	
	// Update is called once per frame
	protected void Update () {
        base.Update();
        
        // The relay repeats every update, so targets get TriggerEnter again and again, not once.
        if (isOn)
        {
            SparkTriggerEnter(ButtonType.NORMAL);
        }
	}

    public override void HitSpark(GameObject hitObject)
    {
        base.HitSpark(hitObject);
        if (!isOn)
        {
            isOn = true;
            animator.SetBool("isOn", isOn);
            SparkTriggerEnter(ButtonType.NORMAL);
            SoundControl.PlaySE("SparkMotor",this);
        }
    }

    public virtual void SparkTriggerEnter(ButtonType option)
    {
        if (sparkTriggerObject != null)//子オブジェクトにスパークを送る　// TriggerObject配列の要素が0かnullの場合スルー
        {
            // While buttonDisable is set, the whole relay is skipped, including this object's own
            // Trigger.
            if (buttonDisable)
                return;
            this.Trigger(option);
            for(int i = 0;i < sparkTriggerObject.Length;++i)
            {
                if(sparkTriggerObject[i])
                {
                    // Every ButtonInterface component on a target receives the press; null entries
                    // in the array are skipped.
                    Component[] controll = sparkTriggerObject[i].GetComponents(typeof(ButtonInterface));
                    foreach(Component component in controll)
                    {
                        ButtonInterface button = component as ButtonInterface;
                        if (button != null)
                        {
                            button.TriggerEnter(option);
                        }
                    }
                }
            }
        }
    }
}
