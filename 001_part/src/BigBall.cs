/*
 * Drives a large rolling ball: a looping rolling sound while it turns in contact, a landing sound
 * on a hard bounce, and hit effects and knock-back when the player touches it while attacking.
 * OnCollisionStay rewrites its velocity and spin for each player action and for springs.
 * FixedUpdate reads the contact flag that those callbacks set.
 */
using UnityEngine;

public class BigBall : CollideObjectBase {
    /// <summary>
    /// Set by OnCollisionStay and cleared at the end of each FixedUpdate, so it reports contact
    /// from the previous physics step.
    /// </summary>
    private bool isOnColistion = false;

    private Vector3 lastVelocity = Vector3.zero;

    // どれくらい固めるか1.0が基準で何も影響を及ぼさない。
    float bouceScale = 1.5f;

    float hitMarkDelay;
    [SerializeField] float hitMarkDelayMax = 0.1f;

    // Use this for initialization
    void Start(){
        AddAudioSourceLoop();
        base.Start();
    }

    /// <summary>
    /// While touching something, angular speed above 1 around z counts as rolling; anything slower
    /// is treated as jitter and fades the loop out.
    /// </summary>
    void FixedUpdate(){
        // SEを鳴らし始める基準を少し甘くしてコリコリしないように
        if ( Mathf.Abs( rigidbody.angularVelocity.z ) > 1 
        && isOnColistion ){
            if ( !AudioSourceLoop.isPlaying ){
                SoundControl.PlaySE_Loop( "Rolling_HugeBall" , this );
            }
        } else {
            // 振動と判定された場合のSE停止処理
            if ( AudioSourceLoop.isPlaying ){
                // 0.5秒という甘いフェードアウトに設定
                SoundControl.StopSE_Loop( this , 0.5f );
            }
        }

        // Saved for OnCollisionEnter, which needs the velocity from before the bounce.
        lastVelocity = rigidbody.velocity;
        isOnColistion = false;
    }

    protected override void OnCollisionEnter( Collision other ){
        base.OnCollisionEnter( other );

        // A landing sound plays only when the ball was falling faster than 10 and is now rising,
        // and the thing it hit is not a character.
        if ( lastVelocity.y < -10 ){
            if ( rigidbody.velocity.y >= 0.1f ){
                CharacterBase charaBase = CharacterBase.GetCharacterBase( other.gameObject );
                if ( charaBase == null ){
                    SoundControl.PlaySE( "Fall_HugeBall" , this , float.MaxValue );
                }
            }
        }

        int layerMask1 = 10;
        int layerMask2 = 17;

        if ( other.gameObject.layer == layerMask1 || other.gameObject.layer == layerMask2 ){
            PlayerControl player = GameControl.GetInstance.Player;

            if ( player.isDash() || player.isUpperCut() || player.isHeadbutt() || player.isSlide() || player.isRolling() ){
                CreateHitEffect( player.transform.position );
            }
        }
    }

    void CreateHitEffect( Vector3 attackerPos ){
        // The effect sits halfway between attacker and ball, moved 5 units along -z.
        Vector3 effectPos = attackerPos + ( transform.position - attackerPos ) / 2;

        // 手前に生成させる
        effectPos.z -= 5;

        // エフェクト生成
        GameObject effectObj =
            Instantiate( Resources.Load( "Prefabs/Effects/F_A_Hit_S" ) ,  effectPos , Quaternion.identity ) as GameObject;

        SoundControl.PlaySE( "BigBall_Hit" );

        hitMarkDelay = hitMarkDelayMax;
    }

    protected override void OnCollisionStay( Collision other ){
		Vector3 angust = rigidbody.angularVelocity;
        Vector3 velo = rigidbody.velocity;
        isOnColistion = true;

        // プレイヤーが攻撃中は、直線に避けるように
        if ( other.gameObject.layer == 10 || other.gameObject.layer == 17 ){
            PlayerControl player = GameControl.GetInstance.Player;

            // Each attack sets a different push. For a slide with the ball left of the player, the
            // velocity becomes (-20, 30) and the spin grows by 50000.
            if ( player.isDash() ){
                velo.x += player.rigidbody.velocity.x * 1.2f;
                velo.y -= 0.5f;
                angust.z += ( ( transform.position.x < player.transform.position.x )? +50000: -50000 );
            } else if ( player.isUpperCut() || player.isHeadbutt() ){
                velo.x = ( ( transform.position.x < player.transform.position.x )? -10: +10 );
                velo.y = 40.0f;
            } else if ( player.isSlide() ){
                velo.x = ( ( transform.position.x < player.transform.position.x )? -20: +20 );
                velo.y = 30.0f;
                angust.z += ( ( transform.position.x < player.transform.position.x )? +50000: -50000 );
            } else if ( player.isRolling() ){
                // ローリング衝突ダッシュ特殊処理部分
                Vector3 slashDash = transform.position - GameControl.GetInstance.Player.transform.position;
                slashDash.Normalize();
                velo = slashDash * 50.0f;
            }
        }

        // バウンドの仕掛けがあるかどうか
        SpringObjectBase spring = other.gameObject.GetComponent<SpringObjectBase>();
        // A spring replaces any velocity set above with its rebound speed times bouceScale,
        // rotated into the spring's orientation.
        if ( spring ){
            // 固定率を増やした、ばね上面に向かうベクトルを反映させた
            Vector3 customVelo = new Vector3( 0 , spring.TIRE_REBOUND_VELOCITY_Y * bouceScale , 0 );
            velo = other.transform.rotation * customVelo;

            // バウンドを使用したとの警告
            spring.SetElastic();
		}
		
        // Skipped once the ball is kinematic, for instance after a switch has captured it.
        if ( !rigidbody.isKinematic ){
            rigidbody.angularVelocity = angust;
            rigidbody.velocity = velo;
        }
    }

    
    protected override bool isCanOverRideState{
        get {
            return true;
        }
    }
}
