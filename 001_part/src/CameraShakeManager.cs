/*
 * Plays camera-shake animations and applies them. UpdateGameCamera tilts this transform toward a
 * joint's rotation. Shakes numbered 6 and above also move the root of the player's terrain object
 * by the joint's local position until the animation stops.
 */
using UnityEngine;

public class CameraShakeManager : AnimeBase {
	PlayerControl player;
	
	const float 	DEFAULT_SHAKE_RATE = 0.3f;
	
	
	bool			cameraTrans	= false;
	Transform		shakeTransform;
    Transform		shakeAnimation;
	Vector3			cameraShakeOriginalPosition = new Vector3();
	float 			shakeRate	= DEFAULT_SHAKE_RATE;
	
	void Start ()
	{
		base.Start();
		GameObject player_object = GameObject.FindGameObjectWithTag("Player");
		this.player = player_object.GetComponent<PlayerControl>();
		if( this.AnimeModel ) {
			this.shakeAnimation = AnimeModel.transform.FindChild ("j_cam_shake_01");
			this.shakeAnimation.localRotation = Quaternion.identity;
		}
	}
	
	void Update()
	{
		base.Update();
		if ( this.cameraTrans ) {
			if ( this.animeModel.isPlaying ) {
				this.shakeTransform.localPosition = this.shakeAnimation.localPosition + this.cameraShakeOriginalPosition;
			} else {
				this.shakeTransform.localPosition = this.cameraShakeOriginalPosition;
				this.cameraTrans = false;
			}
		}
	}
    
    //カメラの回転を揺れアニメに合わせる
	public void UpdateGameCamera()
	{
        // Only 30% of the joint's rotation is applied.
        this.transform.localRotation = this.animeModel.isPlaying ?
			Quaternion.Slerp(Quaternion.identity, this.shakeAnimation.localRotation, this.shakeRate): Quaternion.identity;
	}
	
	//カメラアニメのセット
	public bool SetCameraShake( string str="cs_02", bool loop=false )
	{ 
		// A looping request does not restart a shake that is still playing, and it returns false.
		if( loop && !this.isAnimeEnd() ) return false;
		
		this.SetAnime(str, 0f);
		return true;
	}
	
	//カメラアニメのセット
	public void SetCameraShake( ushort id, bool loop=false )
	{ 
		// Ids are zero-padded to two digits, so 6 becomes cs_06.
		if( SetCameraShake( string.Format("cs_{0:00}",id), loop ) && 6 <= id ) {
			// The rest position is captured only when no shake is active, so overlapping shakes
			// restore to it.
			if( !this.cameraTrans ) {
				this.shakeTransform = player.TerrainObject.transform.root;
				this.cameraShakeOriginalPosition = this.shakeTransform.transform.localPosition;
			}
			this.cameraTrans = true;
		}
	}
}
