/*
 * Explosion damage sphere whose radius grows from initRadius toward endRadius over the base
 * class's damage time, playing the explosion sound on Start.
 */
using UnityEngine;

public class BombBlast : DamageColliderBase {

    private SphereCollider damageCollider;

    [SerializeField]
    private float initRadius = 1f;

    [SerializeField]
    private float endRadius = 2f;

    void Start()
    {
        damageCollider = collider as SphereCollider;

        damageCollider.radius = initRadius;

        base.Start();

		AddAudioSource();
		SoundControl.PlaySE(SoundControl.SE_ID.explosion, this);
    }

    void Update()
    {
        // At time 0 the factor is already 0.3, and Min holds it at 1 from 70% of damageTime
        // onward.
        float dt = ((time / damageTime) + 0.3f);

        dt = Mathf.Min(dt, 1f);
        damageCollider.radius = Mathf.Lerp(initRadius, endRadius, dt);

        base.Update();
    }

}
