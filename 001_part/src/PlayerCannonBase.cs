/*
 * A cannon that holds the player on contact and fires them along its barrel. Each Update swings
 * the barrel toward targetAngle, or back to 0, and counts down the cooldown. TriggerEnter only
 * records a shot request. ShotCanon releases the player only once the barrel matches targetAngle.
 * Afterwards shotInterval blocks re-entry until it reaches zero.
 */
using UnityEngine;

public class PlayerCannonBase : ButtonBase
{
	/// <summary>
	/// Sets how the player's body faces on launch: from the sign of the velocity, fixed either way,
	/// or left unchanged.
	/// </summary>
	private enum BodyDirType{
		Auto,
		Normal,
		Opposite,
		NoSet,
	}
	
	[SerializeField]
	private bool ignorGravity = false;
	
	[SerializeField]
	protected bool enableZmove = false;
	
	private string lastPlayAnimeName = string.Empty;
	
	[SerializeField]
	private BodyDirType _bodyDirType = BodyDirType.Auto;
	private BodyDirType bodyDirType{
		get{
			return _bodyDirType;
		}
		set{
			_bodyDirType = value;
		}
	}
	
	[SerializeField]
	protected float initVelocity=100.0f;

	protected GameObject targetPosObject = null;

	protected bool holdPlayer = false;
	protected bool shotRequest = false;

	protected float shotInterval = 0.0f;


	/// <summary>
	/// Cooldown set after each shot, counted down by AnimeBase.TimeDeltaFrame in UpdateInterval.
	/// </summary>
	private const float shotIntervalMax = 50.0f;
	
	
	
	
	private bool setEventCamera = false;
	
	public GameObject TargetPosObject{
		get{
			return targetPosObject;
		}
	}
	
	
	#region Rotate
	protected float targetAngle = 0.0f;
	[SerializeField]
	protected float angleSmoothTime = 0.1f;
	[SerializeField]
	private bool angleAnime = true;
	protected bool readyAnimeEnable = false;
	protected float currentVelocity = 0.0f;
	#endregion
	
	
	protected void Start()
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		base.Update();

        UpdateAngle();
        UpdateInterval();
	}
	
	private void UpdateInterval()
	{
		if( shotInterval > 0.0f )
		{
			shotInterval -= AnimeBase.TimeDeltaFrame;
			shotInterval = Mathf.Max( shotInterval, 0.0f );
		}
	}

	/// <summary>
	/// The player is taken only when the cooldown is over, no one is held, the collider is solid,
	/// it belongs to an isTrumbo character, and canEnterCannon() agrees.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject );
		
		if( shotInterval <= 0.0f &&
			holdPlayer == false && 
			other.isTrigger == false &&
			cb &&
			cb.isTrumbo() && 
			((PlayerControl)cb).canEnterCannon() )
		{
			HoldPlayer( ref cb );
		}
	}
	
	protected void HoldPlayer( ref CharacterBase cb )
	{
		this.PlayAnime( "set" );
		((PlayerControl)cb).EnterCannon( this );
		// Turns off the first child's collider while a player is held.
		if( transform.GetChild(0).collider )
		{
			transform.GetChild(0).collider.enabled = false;
		}
		holdPlayer = true;
		EventCamera ec = GetComponent<EventCamera>();
		if( ec )
		{
			GameSystem.cameraControl.SetEventCamera( ec );
			// Records that this cannon set the event camera, so ReleasePlayer clears only the
			// camera it set.
			setEventCamera = true;
		}
	}
	
	
	private void ReleasePlayer( ref PlayerControl player, bool noFreezeZ )
	{
		player.ShotByCannon( noFreezeZ );
		holdPlayer = false;
		if( setEventCamera && GameSystem.cameraControl )
		{
			GameSystem.cameraControl.SetEventCamera( null );
			setEventCamera = false;
		}
	}
	
	
	
	
	
	
	public void ShotCanon()
	{
		// Fires only when the barrel is within 0.01 degree of targetAngle; the angle is then
		// snapped exactly.
		float difAngle = Mathf.Abs( Mathf.DeltaAngle( this.transform.eulerAngles.z, targetAngle ) );
		if( difAngle < 0.01f )
		{
			Vector3 angle = this.transform.eulerAngles;
			angle.z = targetAngle;
			this.transform.eulerAngles = angle;
			PlayerControl player = GameControl.GetInstance.Player;
			if( player )
			{
				ReleasePlayer( ref player, enableZmove );
				// Launch speed is along local +y, turned by z and then by y. For example, z = -90
				// turns (0,v,0) into (v,0,0).
				Vector3 force = new Vector3(0,initVelocity,0);
				force = Quaternion.Euler(0f, 0f, this.transform.eulerAngles.z ) * force;
				force = Quaternion.Euler(0f, this.transform.eulerAngles.y, 0f ) * force;
				
				
				SetVelocity( ref player, force, ignorGravity, targetPosObject );
				holdPlayer = false;
				// Starts the cooldown so the same cannon cannot take the player again at once.
				shotInterval = shotIntervalMax;
				shotRequest = false;
				// Calls the base TriggerEnter, because this class's override only records a
				// request.
				base.TriggerEnter( ButtonType.NORMAL );
				this.PlayAnime( "attack" );
				
				Object effectObject = Resources.Load("Prefabs/Effects/" + "F_B_Cannon");
				GameObject effect = Instantiate(effectObject) as GameObject;
				effect.transform.position =this.transform.position;
				effect.transform.rotation =this.transform.rotation;
			}
		}
	}
	
	private void SetVelocity( ref PlayerControl player, Vector3 velocity, bool ignorGravity, GameObject targetObject )
	{
		switch( bodyDirType )
		{
		case BodyDirType.Auto:
			// A velocity.x of zero falls into the OPPOSITE branch.
			if( velocity.x > 0.0f )
			{
				player.SetBodyDirection( CharacterBase.BODY_DIR.NORMAL );
			}else{
				player.SetBodyDirection( CharacterBase.BODY_DIR.OPPOSITE );
			}
			break;
		case BodyDirType.Normal:
				player.SetBodyDirection( CharacterBase.BODY_DIR.NORMAL );
			break;
		case BodyDirType.Opposite:
				player.SetBodyDirection( CharacterBase.BODY_DIR.OPPOSITE );
			break;
		case BodyDirType.NoSet:
			break;
		}
		// The target position, or zero when there is none, is passed on through RequestVelocity.
		player.RequestVelocity = targetObject == null ? Vector3.zero : targetObject.transform.position;
		player.rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		player.rigidbody.velocity = velocity;
		player.ZeroVelocity = ignorGravity;
	}
	
	
	
	/// <summary>
	/// While a player is held, a button press only sets shotRequest; firing still waits for
	/// ShotCanon.
	/// </summary>
	public override void TriggerEnter ( ButtonType option )
	{
		if( holdPlayer )
		{
			shotRequest = true;
		}
	}
	
		protected void PlayAnime( string name )
		{
			this.gameObject.transform.parent.gameObject.animation.Play(name);
			lastPlayAnimeName = name;
		}


    /// <summary>
    /// Waits for the last animation to finish, then plays "ready" when the barrel is close. The
    /// barrel eases toward targetAngle while holding, cooling down, or when angleAnime is off, and
    /// otherwise eases back to 0.
    /// </summary>
    void UpdateAngle()
    {
        PlayerControl pc = GameControl.GetInstance.Player;
        if (!pc)
            return;

        if (this.transform.parent.gameObject.animation.IsPlaying(lastPlayAnimeName))
            return;
		float difAngle = Mathf.Abs( Mathf.DeltaAngle( this.transform.eulerAngles.z, targetAngle ) );
        if( difAngle < 2 && readyAnimeEnable == true && readyAnimeEnable == true )
        {
            readyAnimeEnable = false;
            if( holdPlayer )
            {
                this.PlayAnime( "ready" );
            }
        }

		
		Vector3 angle = this.transform.eulerAngles;
		
		// シュート済み＆封じられていないならアニメーションさせる
		if( holdPlayer || shotInterval > 0.0f || !angleAnime )
		{
			// Smoothing is skipped when no time has passed in the frame, so the angle stays
			// unchanged.
			if( ! Mathf.Approximately(Time.deltaTime, 0) )
			    angle.z = Mathf.SmoothDampAngle( angle.z,targetAngle, ref currentVelocity,angleSmoothTime);
		}else{
			if( ! Mathf.Approximately(Time.deltaTime, 0) )
			    angle.z = Mathf.SmoothDampAngle( angle.z,0,ref currentVelocity,angleSmoothTime);
		}
		
		this.transform.eulerAngles=angle;
	}
	
	
}
