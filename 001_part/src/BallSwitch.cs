/*
 * A switch that captures the first big ball to touch it, pulls the ball in along a shrinking arc
 * to the collider centre, and then fires its button action once. The ball's physics is switched
 * off at capture, and Update moves it every frame through IntoBoxUpdate. When the radius reaches
 * zero, TriggerEnter plays the switch animation and sound.
 */
using UnityEngine;

public class BallSwitch : ButtonBase {
    private bool setTrigger;
    private GameObject bigBallObject;

    Vector3 sv = Vector3.zero , ev = Vector3.zero;
    [SerializeField] float speedScale = 0.7f;
    float length = 6.0f;

    [SerializeField] Object idleEffectObject;
    [SerializeField] Object effectObject;
    [SerializeField] ButtonType buttonType;

    // Use this for initialization
    void Start (){
        base.Start();

        // パーティクルエフェクト発生
        if ( idleEffectObject ){
            Instantiate( idleEffectObject , transform.position , transform.rotation );
        }
    }

    void OnTriggerEnter( Collider other ){
        if ( !other.isTrigger ){
            // 球体しか判定を取らない
            GimmickExtraControler extraControler = other.gameObject.GetComponent<GimmickExtraControler>();
            // Only the first object tagged BigBall is taken, and it is made kinematic and a
            // trigger so only this script positions it. sv is its offset from the collider centre,
            // and ev is the switch's local up axis at the starting radius.
            if ( !bigBallObject 
            && extraControler 
            && extraControler.extraTag == GimmickExtraControler.ExtraTag.BigBall ){
                other.rigidbody.isKinematic = true;
                other.collider.isTrigger = true;
                bigBallObject = other.gameObject;
                sv = bigBallObject.transform.position - collider.bounds.center;
                ev = transform.rotation * new Vector3( 0 , length , 0 );
            }		
        }
    }

    // Update is called once per frame
    void Update (){
        base.Update();

        if ( bigBallObject && !setTrigger ){
            IntoBoxUpdate();

            if ( Mathf.Approximately( length , 0.0f ) ){
                bigBallObject.transform.position = collider.bounds.center;
                TriggerEnter( ButtonType.BALL_SWITCH );
				// エフェクト再生
                if ( effectObject ){
                    Instantiate( effectObject , transform.position , transform.rotation );
                }
                setTrigger = true;
            }
        }
    }

    /// <summary>
    /// Each frame turns sv toward ev by 4·dt·speedScale radians and shrinks the radius by
    /// 50·dt·speedScale. With speedScale 0.7 the radius falls 35 per second, so 6 reaches 0 in
    /// about 0.17 s.
    /// </summary>
    void IntoBoxUpdate(){
        sv = Vector3.RotateTowards( sv , ev , 4 * Time.deltaTime * speedScale , 0 );

        Vector3 speed = sv;
        length -= 50 * Time.deltaTime * speedScale;
        length = Mathf.Max( length , 0.0f );
        speed.Normalize();
        speed *= length;
        bigBallObject.transform.position = collider.bounds.center + speed;
    }

    /// <summary>
    /// Accepts only BALL_SWITCH and passes the inspector-set buttonType on to the base.
    /// </summary>
    public override void TriggerEnter( ButtonType option ){
        if ( option == ButtonType.BALL_SWITCH ){
            base.TriggerEnter( buttonType );

            GetComponent<Animator>().Play( "on" );
            SoundControl.PlaySE( "BallSwitch" );
        }
    }
}
