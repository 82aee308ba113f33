/*
 * A standalone spring. After the base spring behaviour, OnTop plays the trampoline sound and, when
 * present, the elastic animation and the effect at its own position.
 */
using UnityEngine;

public class SeedSpringLFix : SpringObjectBase
{
	[SerializeField]
	private GameObject elasticEffect;
	
	private Animator animator;
	
	// Use this for initialization
	void Start()
	{
		base.Start();
		
		animator = GetComponent<Animator>();
	}

	protected override void OnTop() {
		base.OnTop ();
		
		SoundControl.PlaySE( "Trumpolin", this, float.MaxValue );
		if( animator ){
			animator.Play( "elastic" );
		}
		if( elasticEffect ){
			GameObject effect = Instantiate( elasticEffect ) as GameObject;
			effect.transform.position = transform.position;
		}
	}
}
