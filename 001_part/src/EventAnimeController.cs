/*
 * Drives the Animation components on this sensor's direct children. Those children are deactivated
 * at Start and switched on while the player is inside the trigger. They are switched off again
 * when the last overlap leaves. On each first entry every clip's time is reset according to
 * initializeFrameType, and with enableRandomPos each child is moved off the local position
 * recorded at Start. Clip times are kept across the SetActive toggles, and children without an
 * Animation are never touched.
 */
#define DEBUG_OFF
using UnityEngine;

/**
 * G Abڒǉ
 * 
 * å傪ʉߕ萔Iuid
 * Ȃ̂Ɨ^@Ϗ \
 * ł̋@\͂̃RŎsi[Ȃ폜i
 **/
public class EventAnimeController : EventPlayerSensor {
	protected enum ANIME_INITIALIZE_TYPE : byte {
		ZERO_FRAME,		// G0Ԃ̏uԂ^₠
		RANDOM_FRAME,	// G1܂Ńhu^^₩
		CONTINUE_FRAME	// ^»Ԃp
	}
	[SerializeField] private ANIME_INITIALIZE_TYPE initializeFrameType = ANIME_INITIALIZE_TYPE.ZERO_FRAME;
	[SerializeField] private float offsetTime;

	// //
	[SerializeField] private bool enableRandomPos = false;
	[SerializeField] private Vector3 maxRandomOffset = new Vector3( 0.0f, 0.0f, 0.0f );
	[SerializeField] private Vector3 minRandomOffset = new Vector3( 0.0f, 0.0f, 0.0f );
	private Vector3[] basePositions;
	
	// Use this for initialization
	void Start () {
		// Sized to all children but filled only for those with an Animation, so the indices match
		// GetChild indices.
		basePositions = new Vector3[ transform.childCount ];
		
		base.Start();
		
		//J nƂɓ^@̂Őǉ //
		SetActiveAnimation( false );
		
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform childTransform = transform.GetChild( i );
			Animation anime = childTransform.gameObject.GetComponent<Animation>();
			if( anime ) {
				basePositions[ i ] = childTransform.localPosition;
				// Each clip is pushed forward by offsetTime once at Start, after its child has
				// been deactivated.
				AddAnimationFrame( ref anime, offsetTime );
			}
		}
	}
	
	// Update is called once per frame
	protected void Update () {
		
		base.Update();
	}
	
	/**
	* Cόj
	*/
	protected override void OnTriggerEnterPlayerFirst( Collider other ) {
		SetActiveAnimation( true );
		ResetAnimation();
		if( enableRandomPos == true ) {
			ResetAnimationPos();
		}
	}
	
	protected override void OnTriggerExitPlayerLast( Collider other ) {
		SetActiveAnimation( false );
	}
	
	private void ResetAnimation() {
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform childTransform = transform.GetChild( i );
			Animation anime = childTransform.gameObject.GetComponent<Animation>();
			if( anime ) {
				ResetAnimationFrame( ref anime );
			}
		}
	}
	
	private void AddAnimationFrame( ref Animation anime, float offset ) {
		// The state of the default clip holds the playback position in seconds.
		anime[ anime.clip.name ].time += offset;
	}
	
	private void ResetAnimationFrame( ref Animation anime ) {
		float max = anime[ anime.clip.name ].length;
		// A random time between 0 and the clip length. It is drawn every time but used only for
		// RANDOM_FRAME.
		float rand = Random.Range( 0.0f, max );
		float resetTime = 0.0f;
		switch ( initializeFrameType ) {
			case ANIME_INITIALIZE_TYPE.ZERO_FRAME:
				// With offsetTime 0.5, the clip restarts half a second in.
				resetTime = 0.0f + offsetTime;
				break;
				
			case ANIME_INITIALIZE_TYPE.RANDOM_FRAME:
				resetTime = rand;
				break;
				
			case ANIME_INITIALIZE_TYPE.CONTINUE_FRAME:
				resetTime = anime[ anime.clip.name ].time;
				Debug.Log( resetTime );
				break;
				
			default:
				resetTime = 0.0f + offsetTime;
				break;
		}
		anime[ anime.clip.name ].time = resetTime;
	}
	
	private void ResetAnimationPos() {
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform childTransform = transform.GetChild( i );
			Animation anime = childTransform.gameObject.GetComponent<Animation>();
			if( anime ) {
				Vector3 randomPos = new Vector3(
					Random.Range( minRandomOffset.x, maxRandomOffset.x ),
					Random.Range( minRandomOffset.y, maxRandomOffset.y ),
					Random.Range( minRandomOffset.z, maxRandomOffset.z ) );
				// Each child is placed within the min/max box around its original local position.
				childTransform.localPosition = basePositions[ i ] + randomPos;
			}
		}
	}
	
	private void SetActiveAnimation( bool isActivve ) {
		for( int i = 0; i < transform.childCount; i++ ) {
			Transform childTransform = transform.GetChild( i );
			Animation anime = childTransform.gameObject.GetComponent<Animation>();
			if( anime ) {
				//アニメーション継続
				float time = anime[ anime.clip.name ].time;
				childTransform.gameObject.SetActive( isActivve );
				anime[ anime.clip.name ].time = time;
			}
		}
	}
}
