/*
 * A breakable fire that relights itself after being doused. A water hit in the waiting state plays
 * the squash animation and starts a two-stage timer. When waitFireStart runs out, a warning effect
 * appears and fireWaitFrame counts down. When fireWaitFrame runs out, the FireController's idle
 * effect is restored and the fire, collider and button are re-enabled.
 */
using UnityEngine;

/// <summary>
/// ファイヤースカルクラス
/// </summary>
public class FireSkullB : ReactionObjectBase
{
	private float 			fireWaitFrame;
	[SerializeField]
	private float			fireWaitFrameTimeMax = 60.0f;

	private float			waitFireStart;
	[SerializeField]
	private float			waitFireStartMax = 1.0f;

	[SerializeField]
	private	Object			restartEffectRes;
	private	GameObject		restartEffect;

	private FireController	fireController;

	private	bool	_enableFire;
	public	bool	enableFire
	{ 
		get{ return _enableFire; }
		// Also switches the FireController's damage and this collider, but only when a
		// FireController exists.
		set{ _enableFire = value; if ( fireController ){ fireController.enableFire = value; collider.enabled = value; } }
	}

	private enum Seq
	{
		WaitWater,
		StartFireStartEffect,
		WaitFireStartEffect,
	}
	
	private Seq seq;

	private void Start()
	{
		base.Start();
		fireController = base.GetComponent<FireController>();
	}

	protected void Update()
	{
		base.Update();

		switch( seq )
		{
		case Seq.WaitWater :
			break;
		case Seq.StartFireStartEffect :
			waitFireStart -= Time.deltaTime;
			if( waitFireStart <= 0.0f )
			{
				seq = Seq.WaitFireStartEffect;
				CreateFireStartEffect();
				// The second stage is set to waitFireStartMax. For example, with the defaults 60
				// and 1 the fire relights 59 + 1 = 60 seconds after the hit.
				fireWaitFrame = waitFireStartMax;
			}
			break;
		case Seq.WaitFireStartEffect :
			fireWaitFrame -= Time.deltaTime;
			if( fireWaitFrame <= 0.0f )
			{
				seq = Seq.WaitWater;
				fireController.RestartIdleEffect();
                SoundControl.PlaySE("Fire_Start");
				animation.Play( "fire" );
				enableFire = true;
				if( fireController.controlButton != null )
				{
					fireController.controlButton.buttonDisable = false;
				}
			}
			break;
		default :
			break;
		}
	}

	// ===============
	// 干渉
	// ===============
	public override void HitWater( GameObject hitObject )
	{
		if( seq == Seq.WaitWater ) // 水とガレキが接触した
		{
			animation.Play( "squash" );
			SoundControl.PlaySE( "Fire_Break" );
			base.HitWater( hitObject );
			
			seq = Seq.StartFireStartEffect;
			enableFire = false;
		}
		// Makes the two stages add up to fireWaitFrameTimeMax. It runs on every hit, so water
		// during the first stage restarts that stage.
		waitFireStart = fireWaitFrameTimeMax - waitFireStartMax;
		
		base.HitWater( hitObject );
	}

	// リスタートのお知らせエフェクトを前もって作る
	public void CreateFireStartEffect()
	{
		if( restartEffectRes )
		{
			restartEffect = Instantiate( restartEffectRes, transform.position, Quaternion.identity ) as GameObject;
			restartEffect.transform.parent = transform;
            SoundControl.PlaySE("Before_Ignite");
		}
	}
}
