/*
 * A ring the player passes through. The first contact plays the reaction animation. A centre hit
 * then spawns the success effect, peanuts and a sound, while any other hit spawns the failure
 * effect and sound.
 */
using UnityEngine;

public class Ring : ReactionObjectBase
{
	[SerializeField]
	private int peanutCount = 1;
	
	private Animator animator;
	private bool setCollide = false;
	
	private Object effectSuccess = null;
	private Object effectFailure = null;
	
	// Use this for initialization
	protected void Start()
	{
		base.Start();
		animator = GetComponent<Animator>();
		effectSuccess = Resources.Load( "Prefabs/Effects/F_B_Ring_Success" );
		effectFailure = Resources.Load( "Prefabs/Effects/F_B_Ring_Failure" );
	}
	
	// Update is called once per frame
	void Update()
	{
		base.Update();
		
		if( setCollide ){
			AnimatorStateInfo info = animator.GetCurrentAnimatorStateInfo(0);
			
			// When the reaction state has played to its end, the ring is hidden with
			// SetActive(false) rather than destroyed.
			if( info.IsName("reaction") && info.normalizedTime >= 1.0f ){
				this.gameObject.SetActive( false );
			}
		}
	}
	
	public void CollideRing( bool isCenter )
	{
		// setCollide makes only the first collision count.
		if( !setCollide ){
			animator.Play("reaction", 0, 0.0f);
			setCollide = true;
			
			if( isCenter ){
				Instantiate(effectSuccess, transform.position, transform.rotation);
				GameControl.GetInstance.CreatePeanut(transform.position, peanutCount, false, null);
				SoundControl.PlaySE( "Ring_Success" );
			}
			else{
				Instantiate(effectFailure, transform.position, transform.rotation);
				SoundControl.PlaySE( "Ring_Failure" );
			}
		}
	}
}
