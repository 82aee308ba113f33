/*
 * Acts as a conveyor belt. A heavy, gravity-free rigidbody is given a velocity along its local x
 * axis every physics step and then snapped back to its starting local position, so it stays in
 * place while carrying that velocity. Button input can toggle running, reverse the direction or
 * grant one step of movement. Update keeps the speed and isStop flag of the parent's
 * AnimatorScript in step.
 */
using UnityEngine;

public class BeltConveyor : GfMonoBehaviour , ButtonInterface {
    Vector3 initPos;
    public bool isReverse;
    public bool enableReverseSwitch;
    public bool enableOnOffSwitch;
    public bool enableTriggerMove;

    [SerializeField] bool isStop;

    bool moveTrigger;

    AnimatorScript animator;
    float defaultSpeed = 10;
    [SerializeField] float speedScale = 1;

    public bool buttonDisable { get; set; }			// ButtonInterface

    // Use this for initialization
    void Start () {
        Rigidbody ridigBody = rigidbody;
        if ( !ridigBody ){
            ridigBody = gameObject.AddComponent<Rigidbody>();
        }

        // 重くして、物理法則から逸脱している動作を回避する
        ridigBody.mass = 1000;
        // Only X movement is left free, matching the direction SetMoveSpeed writes.
        ridigBody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        ridigBody.useGravity = false;
 
        initPos = transform.localPosition;

        gameObject.layer = 16;

        // アニメーションのための初期化とコントロールのためのゲットコンポーネント
        animator = transform.parent.gameObject.GetComponent<AnimatorScript>();
	}

    public void ConnectCallBack(){

    }

    void OnTriggerEnter( Collider other ) {
        
    }

    void OnTriggerStay( Collider other ) {
        
    }

    void OnTriggerExit( Collider other ) {
        
    }

    // Update is called once per frame
    void Update () {
        if ( animator ){
            animator.speed = speedScale;
            animator.SetBool( "isStop" , isStop );
        }
    }

    /// <summary>
    /// In trigger mode the belt moves only on the physics step after a TriggerEnter, since
    /// moveTrigger is cleared on every step.
    /// </summary>
    void FixedUpdate() {
        // 動作を停止orユーザー動作なしの場合は、定速動作させる
        if ( !enableTriggerMove ){
            if ( !isStop ){
                SetMoveSpeed();
            } else {
                gameObject.rigidbody.velocity = new Vector3( 0 , 0 , 0 );
            }
        } else {
            if ( moveTrigger ){
                SetMoveSpeed();
            } else {
                gameObject.rigidbody.velocity = new Vector3( 0 , 0 , 0 );
            }
            moveTrigger = false;
        }

        gameObject.transform.localPosition = initPos;
    }

    void SetMoveSpeed(){
        // TimeDeltaFrame is applied twice, so speed scales with its square. With speedScale 1 and
        // TimeDeltaFrame 1 the speed is 10.
        Vector3 velo = new Vector3( speedScale * defaultSpeed * AnimeBase.TimeDeltaFrame , 0 , 0 );
        velo = Quaternion.Euler( transform.eulerAngles ) * velo;

        // 統一された速度計算
        velo *= AnimeBase.TimeDeltaFrame;

        if ( !isReverse ){
            gameObject.rigidbody.velocity = velo;
        } else {
            gameObject.rigidbody.velocity = -velo;
        }
    }

    /// <summary>
    /// Each enabled option toggles independently, so one press can both stop and reverse the belt.
    /// </summary>
    public void TriggerEnter( ButtonType option ) {
        if ( enableOnOffSwitch ){
            isStop = !isStop;
        }
        if ( enableTriggerMove ){
            moveTrigger = true;
        }
        if ( enableReverseSwitch ){
            isReverse = !isReverse;
        }
    }

    public void TriggerStay() {
        
    }

    public void TriggerExit() {
        
    }
}
