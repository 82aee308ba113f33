/*
 * Makes a rigidbody drift like a balloon. Each physics step adds a weak downward pull, damps
 * horizontal speed, sways the body sideways on a cosine and tilts it toward a sine-driven angle,
 * then caps the speed at maxSpeed. The sway and tilt stop for good on the first collision.
 */
using Random = UnityEngine.Random;
using UnityEngine;

public class BalloonForceControl : GfMonoBehaviour {
    private float time = 0.0f , angleTime = 0.0f , targetAngle = 0.0f , angle = 0.0f;
    private float currentVelocity = 0.0f;

    [SerializeField] float defaultAngle =0.0f , sinTimeSpeed = 0.1f , moveSpeed = 0.2f;

    float maxSpeed = 20.0f;

    bool enableXForce = true;

    // Use this for initialization
    void Start () {
        // Random phase, so that balloons do not tilt in step.
        angleTime = Random.Range( 0 , 1000 );
    }
    
    // Update is called once per frame
    void Update () {

    }

    void FixedUpdate(){
        if ( !rigidbody ){
            return;
        }

        Vector3 velo = rigidbody.velocity;
        // maxSpeed·0.2 gives a downward pull of 4 units per second squared.
        velo.y -= maxSpeed * 0.2f * Time.fixedDeltaTime;

        velo.x *= 0.995f;

        if ( enableXForce ){
            velo.x += moveSpeed * Mathf.Cos( time ) * Time.fixedDeltaTime;

            targetAngle = 20.0f * Mathf.Sin( angleTime ) + defaultAngle;
            // Skipped while Time.deltaTime is 0, such as when paused, which leaves the last angle
            // in place.
            if ( !Mathf.Approximately( Time.deltaTime , 0 ) ){
                angle = Mathf.SmoothDampAngle( rigidbody.transform.eulerAngles.z , targetAngle , ref currentVelocity , 0.5f );
            }

            rigidbody.MoveRotation( Quaternion.Euler( 
            rigidbody.transform.eulerAngles.x , 
            rigidbody.transform.eulerAngles.y , 
            angle ) );
            time += sinTimeSpeed * Time.fixedDeltaTime;
            angleTime += sinTimeSpeed * Time.fixedDeltaTime;
        }

        if ( velo.sqrMagnitude > maxSpeed * maxSpeed ){
            velo.Normalize();
            velo *= maxSpeed;
        }

        rigidbody.velocity = velo;
    }

    /// <summary>
    /// 衝突したら横方向の揺れを止める
    /// </summary>
    /// <param name="other"></param>
    protected virtual void OnCollisionEnter( Collision other ) {
        enableXForce = false;
    }
}
