/*
 * Button that counts butt-stomp and roll collisions as presses and reports BUTT_STOMP as its break
 * state; its sound plays, unless the name is empty, before the base trigger runs.
 */
using UnityEngine;

/// <summary>
/// バットスタンプで反応するボタン
/// </summary>
public class ButtStompButton : ActionButtonBase
{
	[SerializeField]
	string buttonSe = "Push_Button2";

	// Use this for initialization
	void Start ()
	{
		base.Start ();
	}

    protected override bool CheckBreakStep(CollideObjectBase.COLLISION_STEP step)
    {
        if (step == COLLISION_STEP.BUTT_STOMP || step == COLLISION_STEP.ROLL)
        {
            return (true);
        }
        return (false);
    }

	protected override COLLISION_STEP GetBrakState ()
	{
		return (COLLISION_STEP.BUTT_STOMP);
	}

	protected override void Trigger()
	{
        if (buttonSe != string.Empty)
        {
		    SoundControl.PlaySE(buttonSe, this, float.MaxValue);
        }
		base.Trigger();
	}
}
