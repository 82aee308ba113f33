/*
 * Plays one wipe animation by hand. The AnimatorScript under DrawObject/Root is kept at speed 0
 * and advanced only through ForceUpdate. PlayIn and PlayOut restart the "in" or "out" state from
 * its start and play the matching sound unless paused. Update then steps the animation by the
 * frames elapsed, at an assumed 60 fps. Clear poses "out" paused and hides the drawing.
 */
using UnityEngine;

public class FadeObject : GfMonoBehaviour {

	private AnimatorScript animator;
	private GameObject drawRoot;
	[SerializeField] private string InSound = string.Empty;
	[SerializeField] private string OutSound = string.Empty;
	private int frameCount;
	private int lastFrameCount;
	float animatorSpeed;

	// Use this for initialization
	void Awake () {
		
		drawRoot = transform.FindChild("DrawObject").gameObject;
		animator = transform.FindChild("DrawObject/Root").GetComponent<AnimatorScript>();
		animator.speed = 0;

		DontDestroyOnLoad(gameObject);
	}
	
	void Start () {
		Clear();
	}

	public void Clear() {
		PlayOut( true );
		drawRoot.SetActive( false );
	}
	
	public void PlayOut( bool isPause = false ) {
		if( drawRoot ) {
			
			drawRoot.SetActive( true );
			
			if( isPause )
			{	animatorSpeed = 0.0f;	}
			else{	animatorSpeed = 1.0f;
				if (OutSound != string.Empty) SoundControl.PlaySE(OutSound);
			}

			animator.Play( "out",0, 0.0f );
			AnimatorForceUpdate(0.01f);
		}
	}
	
	public void PlayIn( bool isPause = false ) {
		if( drawRoot ) {
			
			drawRoot.SetActive( true );
			
			if( isPause )
			{   animatorSpeed = 0.0f;	}
			else{   animatorSpeed = 1.0f;
				if (InSound != string.Empty) SoundControl.PlaySE(InSound);
			}

			animator.Play( "in",0, 0.0f );
			AnimatorForceUpdate(0.01f);
		}
	}

	private void AnimatorForceUpdate(float deltatime)
	{
		// Speed is raised only for the single forced step, then set back to 0 so the animator
		// never advances on its own.
		animator.speed = animatorSpeed;
		animator.ForceUpdate(deltatime);
		animator.speed = 0;
	}
	
	public bool isEnd {
		get {
			// A paused wipe counts as finished, so a cleared wipe never holds up FadeControl's
			// isfadeend.
			return ( ( ( animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime > 1.0f ) 
			           || ( animatorSpeed <= float.Epsilon ) ) ? true : false );
		}
	}
	
	void Update () {
		lastFrameCount = frameCount;
		frameCount = Time.frameCount;
		if (animatorSpeed > 0.0f)
		{
			// For example, two frames since the last Update give 2 × 0.016666668 ≈ 0.033 seconds.
			AnimatorForceUpdate((float)((frameCount - lastFrameCount) * 0.016666668f));
		}
	}

	void OnEnable () {
		// Resetting both counts on enable makes the first step zero frames instead of covering the
		// time spent disabled.
		lastFrameCount = frameCount = Time.frameCount;
	}
}
