/*
 * Spins the child named gear about z while the wheel is not frozen and its animator is in the Wait
 * state, and calls its own TriggerEnter with NORMAL on each such frame. Water freezes it for
 * freezeTimeMax seconds. isFreeze is passed to the animator every frame.
 */
using UnityEngine;

/// <summary>
/// 回転からくり
/// </summary>
public class FreezeWheel : ButtonBase, EffectGimmickInterface {
	/// <summary>
	/// 歯車状のオブジェクト.
	/// </summary>
	GameObject rotateRoot = null;
    [SerializeField] float angleSpeed = 10f;
	private bool isFreeze = false;
	private float freezeTime = 0.0f;
    [SerializeField] float freezeTimeMax = 2.0f;
	Animator animator;

	private void Start () {
        base.Start();
        Transform tmp = transform.FindChild( "gear" );
        if ( tmp ) {
            rotateRoot = tmp.gameObject;
        }
        this.animator = this.GetComponent<Animator>();
	}
    private void Update() {
        base.Update();

		if (!isFreeze) {
            if ( animator.GetCurrentAnimatorStateInfo( 0 ).IsName( "Wait" ) ) {

                Vector3 tmp = rotateRoot.transform.eulerAngles;
                tmp.z += angleSpeed * AnimeBase.TimeDeltaFrame;
                rotateRoot.transform.eulerAngles = tmp;

                TriggerEnter( ButtonType.NORMAL );
            }
		}
		else {
			freezeTime -= Time.deltaTime;
			
			if(freezeTime < 0.0f)
			{
				isFreeze = false;
			}
		}

		animator.SetBool("isFreeze", isFreeze);
	}

	public void HitWater( UnityEngine.GameObject hitObject )
	{
		// Only an unfrozen wheel restarts the timer, so further hits during a freeze do not extend
		// it; the freeze ends freezeTimeMax seconds after the first hit.
		if(isFreeze == false)
		{
			isFreeze = true;
			freezeTime = freezeTimeMax;
		}
	}

	public void HitSpark( UnityEngine.GameObject hitObject )
	{
	}
}
