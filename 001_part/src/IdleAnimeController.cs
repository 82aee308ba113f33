/*
 * Plays the legacy Animation clip named idle on layer 100 at start and on every re-enable. It
 * stops the clip for good once the ReactionObjectBase on the same object raises its break event.
 * The handler unsubscribes itself, and isBreak keeps OnEnable from restarting the clip.
 */
using UnityEngine;

/// <summary>
/// idleという名前に設定されているアニメーションを制御します.
/// </summary>
public class IdleAnimeController : GfMonoBehaviour {
    private const int           IDLE_ANIME_LAYER = 100;
    private AnimationState      idleAnime = null;
    private bool                isBreak = false;

    private void Start () {

        if(animation)
        {
            this.idleAnime = animation[ "idle" ];
        }

        if(idleAnime)
        {
            this.idleAnime.layer = IDLE_ANIME_LAYER;
            animation.Play( "idle" );
        }

        var rb = this.GetComponent<ReactionObjectBase>();
        if(rb)
        {
            rb.breakEventHandle += this.BreakEventHandler;
        }
    }

	public void BreakEventHandler( ReactionObjectBase reactionObject ) {
        reactionObject.breakEventHandle -= this.BreakEventHandler;
        // isBreak is set only when an idle clip exists; without one, OnEnable plays nothing
        // anyway.
        if ( idleAnime ) {
            animation.Stop( "idle" );
            this.isBreak = true;
        }
    }


    /// <summary>
    /// アクティブ化の瞬間.
    /// </summary>
    public void OnEnable() {
        if ( !this.isBreak && idleAnime ) {
            this.idleAnime.layer = IDLE_ANIME_LAYER;
            animation.Play( "idle" );
        }
    }
}
