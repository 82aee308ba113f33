/*
 * Breaks a glass platform on the player's second landing. The first time the player stands on it
 * with a leg on it and is not starting a jump, it enters squash mode. Once the player has stepped
 * off and stands on it again, it breaks. Dashing or sliding on it breaks it at once. Update polls
 * the player's TerrainObject every frame, and lastOnTop marks the step-off frame.
 */
using UnityEngine;

/// <summary>
/// 透明な床.
/// </summary>
public class GlassFloor : ReactionObjectBase {

    #region private value

    /// <summary>
    /// 経過時間フレーム
    /// </summary>
    const float exitedFrameMax = 30f;
    /// <summary>
    /// プレイヤーが足場から離れたらtrue.
    /// </summary>
    private bool exited = false;
    /// <summary>
    /// フレームカウント
    /// </summary>
    private float exitedFrame = 0;
    /// <summary>
    /// 直前にプレイヤーが足場にいたらtrue.
    /// touchgroundのパフォーマンスが悪そうだから.
    /// </summary>
    private bool lastOnTop = false;

    #endregion

    #region private method

    private void BreakGlass() {
        SetBreak();
    }

    #endregion

    #region monobehaviour method

    private void Start() {
        base.Start();
        // アッパー、スロ攻撃で壊れるように
        throughUppercut = true;
        throughButtStomp = true;
        throughRolling   = true;
    }
    private void Update() {
        exitedFrame -= AnimeBase.TimeDeltaFrame;
        exitedFrame = Mathf.Max( exitedFrame, 0 );

        base.Update();

        PlayerControl player = GameControl.GetInstance.Player;

        // 乗った判定
        if ( player.TerrainObject == this.gameObject ) {

            // ローリング
            if ( player.isDashOrSlide() ) {
                // Returns before OnTopStay, so lastOnTop is not updated on this frame.
                SetBreak();
                return;
            }

            OnTopStay( player.gameObject );
        }
        else {
            // Runs on every frame the player is elsewhere; exited becomes true on the first such
            // frame after one spent on top, and nothing clears it.
            OnTopExitState( player.gameObject );
            lastOnTop = false;
        }
    }
    #endregion

    private void OnTopStay( GameObject gameObject ) {
        //ジャンプじゃなかったら
        CharacterBase character = CharacterBase.GetCharacterBase( gameObject );
        if ( character ) {
            if ( CheckFrontLegOn( character ) || CheckBackLegOn( character ) ) {
                if ( !( character.isJumpBeginning() ) ) {
                    // A player who never leaves cannot break the glass by standing still: the
                    // break needs squashMode already on and exited set.
                    if ( !squashMode )
                        SetSquash();
                    else {
                        if ( exited ) {
                            BreakGlass();
                        }
                    }
                }
            }
        }
        lastOnTop = true;
    }

    /// <summary>
    /// 足場から離れた瞬間.
    /// </summary>
    private void OnTopExitState( GameObject gameObject ) {
        // 直前に着地しているか
        if ( lastOnTop ) {
            exited = true;
        }
    }
}
