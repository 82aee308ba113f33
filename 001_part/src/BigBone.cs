/*
 * Flips a child animator between its "on" and "off" states on a timer: Start finds the
 * AnimatorFlagControler among the children and fills both countdowns, Update counts down the timer
 * of whichever state has finished, and Trigger resets both timers before sending a NORMAL trigger.
 */
using UnityEngine;

public class BigBone : MonoBehaviour {

    AnimatorFlagControler flagController;

    [SerializeField]
    float onWaitTimeMax;
    float onWaitTime;

    [SerializeField]
    float offWaitTimeMax;
    float offWaitTime;

	// Use this for initialization
    void Start()
    {
        flagController = gameObject.GetComponentInChildren<AnimatorFlagControler>();

        ResetTimer();
	}

    void ResetTimer()
    {
        offWaitTime = offWaitTimeMax;
        onWaitTime = onWaitTimeMax;
    }
	
	// Update is called once per frame
    void Update()
    {
        AnimatorStateInfo animinfo = flagController.animator.GetCurrentAnimatorStateInfo(0);

        // normalizedTime reaches 1 once the clip has played through, so each wait starts only
        // after that state's animation ends; in any other state no timer runs.
        if (animinfo.IsName("off") && 1f <= animinfo.normalizedTime)
        {
            offWaitTime -= Time.deltaTime;

            if (offWaitTime < 0f)
            {
                Trigger();
            }
        }
        else if (animinfo.IsName("on") && 1f <= animinfo.normalizedTime)
        {
            onWaitTime -= Time.deltaTime;

            if (onWaitTime < 0f)
            {
                Trigger();
            }
        }
	}

    void Trigger()
    {
        ResetTimer();
        flagController.TriggerEnter(ButtonType.NORMAL);
    }
}
