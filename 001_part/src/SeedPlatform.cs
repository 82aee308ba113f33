/*
 * A seed that grows into a temporary platform when watered. Its state lives in the animator, with
 * callbacks registered in Start for each stage. In idleA it waits for water, and expand turns the
 * collider on. In idleB and responce, PlatformTime counts down, and wilt turns the collider off
 * and resets the time. Update tracks whether the player has just landed, and the update-end
 * callback clears pending water and landing requests after each pass.
 */
using UnityEngine;

public class SeedPlatform : GfMonoBehaviour, EffectGimmickInterface
{
	protected AnimatorScript animatorScript;
	private bool hitWaterRequest = false;
	
	protected GameObject playformObject;
	protected BoxCollider playformCollider;
	
	protected bool onTop = false;
	/// <summary>
	/// Set on the frame the player lands on the platform, then read by idleB to fire the Responce
	/// trigger.
	/// </summary>
	protected bool onTopRequest = false;
	
	[SerializeField]
	private float platformTimeMax = 5.0f;
	
	[SerializeField]
	protected GameObject expandEfect;
	
	// Use this for initialization
	protected void Start()
	{
		AddAudioSource();
		animatorScript = gameObject.GetComponent<AnimatorScript>();
		animatorScript.SetUpdateFunc( "Base.idleA", WaitWater, 0 );
		animatorScript.SetUpdateFunc( "Base.idleB", PlatformTimeWait, 0 );
		animatorScript.SetUpdateFunc( "Base.responce", ResponceUpdate, 0 );
		animatorScript.SetStartFunc( "Base.expand", Expand, 0 );
		animatorScript.SetEndFunc( "Base.expand", ResetPlatformTimeWait, 0 );
		animatorScript.SetStartFunc( "Base.wilt", Wilt , 0 );
		animatorScript.AddUpdateEndFunc( AnimatorScritpLast, 0 );
		
		SetUpPlatform();
		
		ResetPlatformTimeWait();
	}
	
	protected virtual void SetUpPlatform()
	{
		// Walks a fixed child path. The platform collider stays disabled until expand.
		playformObject = transform.FindChild( "normal" ).FindChild("SeedRoot").FindChild("Body").FindChild("FlowerOutSide").gameObject;
		playformCollider = playformObject.GetComponent<BoxCollider>();
		playformCollider.enabled = false;
	}
	
	// Update is called once per frame
	protected void Update()
	{
		UpdateOnTopFlag();
	}
	
	protected void WaitWater()
	{
		if( hitWaterRequest ){
			animatorScript.SetTrigger( "HitWater" );
			hitWaterRequest = false;
		}
	}
	
	protected virtual void Expand()
	{
		if( playformCollider ){
			SoundControl.PlaySE( "Seed_Start", this, float.MaxValue );
			playformCollider.enabled = true;

			if( expandEfect ){
				GameObject effect = Instantiate( expandEfect ) as GameObject;
				effect.transform.position = transform.position;
			}

		}
	}
	
	protected virtual void Wilt()
	{
		if( playformCollider ){
			playformCollider.enabled = false;
		}
		ResetPlatformTimeWait();
		SoundControl.PlaySE( "Seed_End", this, float.MaxValue );
	}
	
	/// <summary>
	/// Forces the wilt state by zeroing PlatformTime and playing wilt, unless the seed is already
	/// wilting or back in idleA.
	/// </summary>
	public void BackToSeed()
	{
		AnimatorStateInfo info = animatorScript.GetCurrentAnimatorStateInfo(0);
		
		if( !info.IsName("wilt") && !info.IsName("idleA") ){
			float platformTimer = animatorScript.GetFloat( "PlatformTime" );
			platformTimer = 0.0f;
			animatorScript.SetFloat( "PlatformTime", platformTimer );
			animatorScript.Play( "wilt", 0 );
		}
	}
	
	protected virtual void PlatformTimeWait()
	{
		UpdatePlatformTime();
		
		if( onTopRequest ){
			animatorScript.SetTrigger( "Responce" );
		}
	}
	
	protected void ResponceUpdate()
	{
		UpdatePlatformTime();
	}
	
	protected void UpdatePlatformTime()
	{
		// The countdown is kept in the animator's PlatformTime float and lowered by the frame time
		// while idleB or responce is active.
		float platformTimer = animatorScript.GetFloat( "PlatformTime" );
		platformTimer -= Time.deltaTime;
		animatorScript.SetFloat( "PlatformTime", platformTimer );
	}
	
	protected void ResetPlatformTimeWait()
	{
		animatorScript.SetFloat( "PlatformTime", platformTimeMax );
	}
	
	protected virtual void AnimatorScritpLast( AnimatorScript animator )
	{
		hitWaterRequest = false;
		onTopRequest = false;
	}
	
	public void HitWater( GameObject hitObject )
	{
		hitWaterRequest = true;
		float platformTimer = animatorScript.GetFloat( "PlatformTime" );
		// Watering a platform with more than 0.1 seconds left refills it. With platformTimeMax 5,
		// a timer at 1.2 goes back to 5, while one at 0.05 is left as it is.
		if( platformTimer > 0.1f ){
			platformTimer = platformTimeMax;
			animatorScript.SetFloat( "PlatformTime", platformTimer );
		}
	}
	
	public void HitSpark( GameObject hitObject )
	{
	}
	
	private void UpdateOnTopFlag()
	{
		PlayerControl player = GameControl.GetInstance.Player;
		
		// The player counts as on top only while standing on the platform object and not in the
		// air. The request is set on the change from off to on.
		if( player.TerrainObject == playformObject && !player.isInTheAir() ){
			if( !onTop ){
				onTopRequest = true;
			}
			onTop = true;
		}else{
			onTop = false;
		}
	}
}
