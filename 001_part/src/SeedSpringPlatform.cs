/*
 * A SeedPlatform whose idleB turns a pending elastic request, set by a SeedSpring, into the
 * Elastic trigger with an optional sound and effect. It replaces the base idleB handler, so
 * landing does not fire Responce, and the elastic state keeps PlatformTime counting down. The
 * request is cleared after each update pass.
 */
using UnityEngine;

public class SeedSpringPlatform : SeedPlatform
{
	[SerializeField]
	private GameObject elasticEffect;
	
	private bool _elasticRequest = false;
	
	public bool elasticRequest
	{
		get { return _elasticRequest; }
		set { _elasticRequest = value; }
	}
	[SerializeField]
	private string elasticSeName = string.Empty;
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();
		animatorScript.SetUpdateFunc( "Base.elastic", UpdatePlatformTime, 0 );
	}
	
	protected override void PlatformTimeWait()
	{
		if (elasticRequest)
		{
			Animator animator = GetComponent<Animator>();
			animator.SetTrigger( "Elastic" );

			if(elasticSeName != string.Empty) {
				SoundControl.PlaySE(elasticSeName);
			}

			elasticRequest = false;

			if(elasticEffect){
				GameObject effect = Instantiate( elasticEffect ) as GameObject;
				effect.transform.position = transform.position;
			}
		}
		
		UpdatePlatformTime();
	}
	
	protected override void AnimatorScritpLast( AnimatorScript animator )
	{
		base.AnimatorScritpLast( animator );
		elasticRequest = false;
	}
}
