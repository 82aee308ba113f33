/*
 * Drives a floor that plays a sequence of legacy Animation clips, one step per matching attack
 * from the player. Start adds an Animation component and registers each clip under its index. Each
 * collision during a dash, uppercut, roll or butt stomp is turned into a direction; when that
 * direction matches the current step, the clip plays and the index advances. A downward step also
 * holds the player in a butt-stomp state, parented to the floor, until a countdown in Update
 * releases it.
 */
using UnityEngine;
using System;

public class AnimeReactionFloor : CollideObjectBase {
    [SerializeField] MoveAnimationData[] moveData;
    private Animation animeControler;
    private int nowMoveDataIndex;

    /// <summary>
    /// Set by a downward step. Update counts buttStompContinueFrame down by
    /// AnimeBase.TimeDeltaFrame and, at zero, clears the player's flag and parent.
    /// </summary>
    private bool enableButtStompContinueFlag = false;
    private float buttStompContinueFrame;
    [SerializeField] float buttStompContinueFrameMax = 60.0f;

    [Serializable]
    public class MoveAnimationData {
        public CharacterBase.DIR4 dir;       // アニメーションの方向
        public AnimationClip animation;		// アニメーション
    }

    // Use this for initialization
    void Start () {
        base.Start();

        animeControler = gameObject.AddComponent < Animation >();

        int index = 0;
        // 全アニメーションをAnimationに登録する
		foreach ( MoveAnimationData data in moveData ){
            if ( data != null && data.animation ){
                animeControler.AddClip( data.animation , index.ToString() );
                index++;
            }
        }
    }
    
    // Update is called once per frame
    void Update () {
        base.Update();
        // 貫通オプションによる一定時間の攻撃状態保存
        if ( enableButtStompContinueFlag ){
            buttStompContinueFrame -= AnimeBase.TimeDeltaFrame;
            buttStompContinueFrame = Mathf.Max( buttStompContinueFrame , 0.0f );
            if ( buttStompContinueFrame <= 0.0f ){
                GameObject playerObject = GameObject.FindWithTag( "Player" );
                PlayerControl player = playerObject.GetComponent<PlayerControl>();
                player.SetPlayerStatusFlagOff( PlayerControl.PLAYER_STATUS_FLAG.KEEP_BUTTSTOMP );
                player.gameObject.transform.parent = null;
                enableButtStompContinueFlag = false;
            }
        }
    }

    public override void CollideToCharacter(CharacterBase cb , Collision playerToOther ){
        if ( playerToOther == null ){
            return;
        }

        base.CollideToCharacter( cb , playerToOther );

        // Once every step has played, further hits are ignored.
        if ( moveData.Length <= nowMoveDataIndex ){
            return;
        }
        // 床のめり込みを直すのと状態変更を行うのは別々に実装を行う
        if ( ( collisionStep == COLLISION_STEP.BUTT_STOMP ) 
        || ( collisionStep == COLLISION_STEP.DASH ) 
        || ( collisionStep == COLLISION_STEP.UPPERCUT ) 
        || ( collisionStep == COLLISION_STEP.ROLL ) ){
            foreach( ContactPoint point in playerToOther.contacts ){
                // 法線情報を事前にセットする
                float angleTotal = Mathf.Atan2( -point.normal.y , -point.normal.x );
                if ( angleTotal < 0 ){
                    angleTotal += MathBase.RADIAN360;
                }
                CharacterBase.DIR4 attackDir = (CharacterBase.DIR4)MathBase.RoundRadianStep( angleTotal , 4 );

                // 更新処理確認
                // 法線情報の確認 & 次のステートに更新
                if ( moveData[nowMoveDataIndex] != null
                && moveData[nowMoveDataIndex].dir == attackDir 
                && moveData[nowMoveDataIndex].animation ){
                    if ( ( moveData[nowMoveDataIndex].dir == CharacterBase.DIR4.DOWN ) ){
                        // バットスタンプ貫通オプション状態の呼び出し
                        PlayerControl player = cb as PlayerControl;
                        player.SetPlayerStatusFlagOn( PlayerControl.PLAYER_STATUS_FLAG.KEEP_BUTTSTOMP ); 
                        enableButtStompContinueFlag = true;

                        buttStompContinueFrame = buttStompContinueFrameMax; 

                        // プレイヤーを固定する
                        player.gameObject.transform.parent = gameObject.transform;
                    }
                    // Only the first matching contact advances the sequence.
                    SetNextData();
                    break;
                }
            }
        }
        // 座総評価をすべて終了させるのは別判定の為に挿入
        collisionStep = CollideObjectBase.COLLISION_STEP.INIT;
    }

    /// <summary>
    /// Plays the clip for the current step and moves to the next; the caller's direction check is
    /// what gates each step.
    /// </summary>
    private void SetNextData(){
        // サイズオーバーが無いかの念入りなチェック
        if ( moveData.Length > nowMoveDataIndex ){
            animeControler.Play( nowMoveDataIndex.ToString() );
            nowMoveDataIndex++;
        }
    }
}
