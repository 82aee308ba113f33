/*
 * Spring object whose top, butt-stomp, roll and touch reactions all run OnTop: the base spring
 * reaction, the elastic sound, the "elastic" animation if there is one, and the effect prefab if
 * it is set.
 */
using UnityEngine;

public class Bumper : SpringObjectBase
{
	[SerializeField]
    Object elasticEffectRes;

	[SerializeField]
    string elasticSe = "Bumper";

    protected override void OnTop()
    {
        base.OnTop();

        SoundControl.PlaySE(elasticSe, this, float.MaxValue);

        if (animation)
        {
            animation.Play("elastic");
        }

        if (elasticEffectRes)
        {
            Instantiate(elasticEffectRes, transform.position, Quaternion.identity);
        }
    }

    protected override void ButtStomp()
    {
        OnTop();
    }

    protected override void Roll()
    {
        OnTop();
    }

    protected override void Touch()
    {
        OnTop();
    }
}
