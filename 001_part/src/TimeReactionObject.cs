/*
 * Breaks itself a set time after a squash: breakFrame counts down by AnimeBase.TimeDeltaFrame and
 * SetBreak runs once when it reaches zero. A new squash restarts the countdown.
 */
using UnityEngine;

public class TimeReactionObject : ReactionObjectBase {
    private float breakFrame = 0.0f;
    [SerializeField]
    private float breakFrameMax = 60.0f;

    new void Awake()
    {
        base.Awake();
        breakFrame = 0.0f;
    }

	// Use this for initialization
	new void Start () {
        base.Start();
	}
	
	// Update is called once per frame
	void Update () {
        base.Update();

        // The old value makes SetBreak fire only on the step the count crosses to zero.
        float old = breakFrame;

        breakFrame -= AnimeBase.TimeDeltaFrame;
        breakFrame = Mathf.Max(breakFrame, 0.0f);

        if (old > 0 && breakFrame <= 0)
        {
            SetBreak();
        }
	}

    protected override void SquashCallBack()
    {
        breakFrame = breakFrameMax;
    }
}
