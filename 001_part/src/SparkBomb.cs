/*
 * Explodes when a spark hits it, then waits a set time in animator states before it can go off
 * again. HitSpark raises hitEffectRequest; in idleA, EffectWait fires the "blast" trigger.
 * Entering blast spawns effectRes at the bomb's position and plays a sound, leaving blast sets
 * chargeTime to idleTimeMax, and idleB counts it down. The update-end callback clears the request,
 * so it lasts for one animator update.
 */
using UnityEngine;

public class SparkBomb : ReactionObjectBase {
    [SerializeField]
    private Object effectRes;
    protected AnimatorScript animatorScript;
	/// <summary>
	/// Set by HitSpark and cleared at the end of each animator update.
	/// </summary>
	private bool hitEffectRequest = false;

    [SerializeField]
    private float idleTimeMax = 2.0f;

    protected void Start()
    {
        base.Start();

        animatorScript = gameObject.GetComponent<AnimatorScript>();
        animatorScript.SetUpdateFunc("Base.idleA", EffectWait);
        animatorScript.SetStartFunc("Base.blast", Blast);
        animatorScript.SetEndFunc("Base.blast", SetChargeTime);
        animatorScript.SetUpdateFunc("Base.idleB", ChargeTimeUpdate);
        animatorScript.AddUpdateEndFunc(AnimatorScritpLast);
    }
    private void Update()
    {
        base.Update();
    }
    private void Blast()
    {
        GameObject obj = Instantiate(effectRes) as GameObject;
        SoundControl.PlaySE("SparkBomb",this);
        obj.transform.position = transform.position;
        // Instantiate appends "(Clone)" to the name; copying the resource's name keeps the spawned
        // effect under its plain name.
        obj.name = effectRes.name;
    }
    private void EffectWait()
    {
        if (hitEffectRequest && animatorScript != null)
        {
            animatorScript.SetTrigger("blast");
        }
    }
    private void SetChargeTime()
    {
        if (animatorScript != null)
            animatorScript.SetFloat("chargeTime", idleTimeMax);
    }

    private void ChargeTimeUpdate()
    {
        if (animatorScript != null)
        {
            // chargeTime is not clamped and keeps going below zero; for example, 2.0 at 60 fps
            // reaches zero after about 120 frames.
            float animChargeTime = animatorScript.GetFloat("chargeTime");
            animChargeTime -= Time.deltaTime;
            animatorScript.SetFloat("chargeTime", animChargeTime);
        }
    }

    private void AnimatorScritpLast(AnimatorScript animator)
    {
        hitEffectRequest = false;
    }

    public override void HitSpark(GameObject hitObject)
    {
        base.HitSpark(hitObject);
        // The base spark handling runs before the request is raised.
        hitEffectRequest = true;
    }
}
