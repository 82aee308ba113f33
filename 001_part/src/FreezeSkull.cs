/*
 * Times a water freeze on a skull hazard. HitWater sets isFreeze and restarts a countdown of
 * freezeTimeMax seconds, and Update counts it down and passes isFreeze to the animator. While the
 * animator's base layer is in idle, the skull damages the player and its platform collider is off;
 * in any other state it is a harmless platform.
 */
using UnityEngine;

public class FreezeSkull : GfMonoBehaviour, EffectGimmickInterface {
	[SerializeField] float freezeTimeMax = 5.0f;
    
	private bool isFreeze = false;
	private Collider platformCollider;
	private DamageObject damageObject;
	private float freezeTime = 0.0f;
    private AnimatorScript animator = null;

	private void Start ()
	{
        this.animator = base.gameObject.GetComponent<AnimatorScript>();
		damageObject = base.gameObject.GetComponent<DamageObject>();
		platformCollider = transform.Find("normal/cube").gameObject.collider;

		freezeTime = freezeTimeMax;
	}
	
	private void Update ()
	{
		// freezeTime keeps going negative after it expires; only HitWater refills it.
		freezeTime -= Time.deltaTime;
		
		if(freezeTime < 0.0f)
		{
			isFreeze = false;
		}

        this.animator.SetBool("isFreeze", isFreeze);

		AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
		if(info.IsName("idle"))
		{
			platformCollider.enabled = false;
			damageObject.enablePlayerDamage = true;
		}
		else
		{
			platformCollider.enabled = true;
			damageObject.enablePlayerDamage = false;
		}
	}

	public void HitWater( UnityEngine.GameObject hitObject )
	{
		isFreeze = true;
		freezeTime = freezeTimeMax;
	}

	public void HitSpark( UnityEngine.GameObject hitObject )
	{
	}
}
