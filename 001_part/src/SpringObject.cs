/*
 * Spring whose forced squash (OnTopFake) plays elasticSe, the "elastic" animation and an optional
 * effect, on top of the base collision-step reset.
 */
using UnityEngine;

public class SpringObject : SpringObjectBase
{
    [SerializeField]
    private GameObject elasticEffect;
    [SerializeField]
    private bool elasticEffectRotation = false;
    [SerializeField]
    private string elasticSe = "Trumpolin";

    protected override void OnTopFake()
    {
        base.OnTopFake();

        //SE
        SoundControl.PlaySE(elasticSe,this);
        // 収縮アニメーション
        if (animation)
        {
            // The animation only plays when a legacy Animation component is present.
            animation.Play("elastic");
        }

        //エフェクト
        if (elasticEffect)
        {
            // The effect copies the spring's rotation only when elasticEffectRotation is set;
            // otherwise it is world-aligned.
            Instantiate(elasticEffect, transform.position, elasticEffectRotation ? transform.rotation : Quaternion.identity);
        }
    }
}
