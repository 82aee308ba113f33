/*
 * Grows a box damage collider's height from startHeight toward endHeight over the base class's
 * damageTime. Unless isFixCenter is set, it moves the box centre up with the height so the bottom
 * stays at local y 0. It also plays an explosion sound once at start.
 */
using UnityEngine;

/// <summary>
/// ガスブラスト
/// </summary>
public class GasBlast : DamageColliderBase
{
	private BoxCollider damageCollider;
    [SerializeField]
	private bool isFixCenter = false;

    [SerializeField] string explosionSE = null;

	[SerializeField] private float startHeight = 1.0f;	///< Yサイズ 始点
	[SerializeField] private float endHeight = 2.0f;		///< Yサイズ 終点
	
    private void Start()
	{
		// Requires a BoxCollider; its height is set to startHeight before base.Start runs.
		damageCollider = collider as BoxCollider;

		Vector3 size = damageCollider.size;
		size.y = startHeight;
		damageCollider.size = size;

		base.Start();


        if ( explosionSE != null ) {
            SoundControl.PlaySE( explosionSE, this, float.MaxValue );
        }
	}

	void Update()
	{
        // The 0.3 offset starts the growth 30% of the way in. For example, halfway through
        // time_rate is 0.8, so with the defaults 1 and 2 the height is 1.8.
        float time_rate = time / damageTime + 0.3f;
        
        // 1.0f を超えたら 1.0f にする
        time_rate = Mathf.Min( time_rate, 1.0f );

		Vector3 size = damageCollider.size;
		size.y = Mathf.Lerp( startHeight, endHeight, time_rate );
		damageCollider.size = size;
		
		if(isFixCenter == false)
		{
			Vector3 center = damageCollider.center;
			center.y = size.y / 2.0f;
			damageCollider.center = center;
		}

		base.Update();
	}
}
