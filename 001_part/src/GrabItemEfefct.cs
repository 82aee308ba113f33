/*
 * Animates a collected item as a 2D UI effect. It first drifts by moveOffset, then homes in on the
 * matching UI element: life gauge, peanut counter, water gauge or peanut butter. SetPosToUIView
 * places it on the UI from a world position, Start picks the target and an optional trail effect,
 * and Update runs the Init then Follow sequence. The player is credited either in Start or on
 * arrival, depending on timing. The effect destroys itself on arrival or when the player is dead.
 */
using UnityEngine;

/// <summary>
/// ステージ上にあるアイテムを取った際にUIViewControlに向かって動くエフェクト。
/// 着いたらステージコントロールにアイテムの情報を知らせる。
/// </summary>
public class GrabItemEfefct : GfMonoBehaviour {
    public enum ItemGetTiming {
        INSTANTLY,      //即取得。
        AFTER_REACH,    //着弾後に取得。
    }

    private enum Seq {
        Init    ,
        Follow  ,
    }

    #region public property

    public Vector3 moveOffset {
        get { return this._moveOffset; }
        set { this._moveOffset = value; }
    }

    public ItemGetTiming timing {
        get { return _timing; }
        protected set { _timing = value; }
    }

    private Seq seq {
        get { return this._seq; }
        set { this._seq = value; }
    }

    #endregion

    #region private value

    [SerializeField] private float moveSpeed = 100.0f;
    [SerializeField] private ItemGetTiming _timing = ItemGetTiming.AFTER_REACH;

    private float initMoveTime      = 0.0f;

    /// <summary>
    /// 移動速度.
    /// </summary>
    private Vector3 speed = Vector3.zero;
    /// <summary>
    /// ターゲット位置(ゲージなど)
    /// </summary>
    private Vector3 targetPos = new Vector3( 50.0f, -50.0f, 0.0f );
    /// <summary>
    /// 初期位置.
    /// </summary>
    private Vector3 initPos = Vector3.zero;
    private Vector3 _moveOffset;
    private float   moveTime        = 0.0f;

    /// <summary>
    /// 取られたアイテムのタイプ.
    /// </summary>
    [SerializeField] private ItemControl.ITEM_TYPE itemType = ItemControl.ITEM_TYPE.PEANUT;
    /// <summary>
    /// 移動時のエフェクトのリソースがあったら入れておく.
    /// </summary>
    [SerializeField] private Object moveEffectRes;
    private GameObject moveEffect;

    /// <summary>
    /// Guards AddItem so the player receives the item at most once, even if AddItem is reached more
    /// than one way.
    /// </summary>
    bool                    geted   = false;
    private Seq             _seq;
    #endregion


    
    private void Start()
    {
        // A random horizontal part in [-moveSpeed, moveSpeed] plus an upward 0.6 x moveSpeed (60
        // with the default 100) gives the starting velocity. The Follow phase bends this velocity
        // toward the target.
        this.speed.x = Random.Range( -this.moveSpeed, +this.moveSpeed );
        this.speed.y = this.moveSpeed * 0.6f;


        // z位置に注意
        transform.localPosition = new Vector3( transform.localPosition.x,
            transform.localPosition.y, 0.0f );

        // Layer 9 is set on this object and its direct children only; deeper descendants keep
        // their layer.
        gameObject.layer = 9;
        for ( int index = 0; index < gameObject.transform.childCount; index++ ) {
            gameObject.transform.GetChild( index ).gameObject.layer = 9;
        }


        // Any other item type keeps the default target (50, -50, 0).
        if ( itemType == ItemControl.ITEM_TYPE.HEART_S || itemType == ItemControl.ITEM_TYPE.HEART_FULL ) {
            this.targetPos = GameControl.GetInstance.UIViewControl.GetLifeGaugePos();                               //ライフゲージの場所
        }else if ( itemType ==  ItemControl.ITEM_TYPE.PEANUT ) {
            this.targetPos = GameControl.GetInstance.UIViewControl.GetPeanutsCounterPos();                          //ピネカウンターの場所
        }else if ( itemType ==  ItemControl.ITEM_TYPE.BOTTLE_M ) {
            this.targetPos = GameControl.GetInstance.UIViewControl.GetWaterGaugePos();                          //水ゲージの場所
        }else if ( itemType ==  ItemControl.ITEM_TYPE.PEANUT_BUTTER ) {
            this.targetPos = GameControl.GetInstance.UIViewControl.GetPeanutButterPos();
        }

        // Homing works in the UI plane, so z is zeroed here for the target and for the current
        // position in UpdateFollowMove.
        this.targetPos.z = 0f;

        //移動時のエフェクト生成
        this.CreateMoveEffect();

        if ( this.timing == ItemGetTiming.INSTANTLY ) {
            this.AddItem();
        }
    }
    private void Update()
    {
        // Checked before the sequence switch, so a dead player ends the effect without granting an
        // AFTER_REACH item.
        if ( GameControl.GetInstance && GameControl.GetInstance.Player && GameControl.GetInstance.Player.isDead() ) {
            GameObject.Destroy( this.gameObject );
            return;
        }

        switch ( this.seq ) {
            case Seq.Init:
                this.UpdateVelocityMove();
                break;

            case Seq.Follow:
                this.UpdateFollowMove();
                break;

            default:
                GameObject.Destroy( this.gameObject );
                break;
        }
    }

    /// <summary>
    /// moveOffset is added every frame, scaled by TimeDeltaFrame. initMoveTime rises by 4 per
    /// second and stops at 1, so Follow begins after about 0.25 seconds.
    /// </summary>
    private void UpdateVelocityMove() {
        this.transform.localPosition +=
            this.moveOffset * AnimeBase.TimeDeltaFrame;

        this.initMoveTime = Mathf.Min( 1f, this.initMoveTime += Time.deltaTime * 4.0f );
        Vector3.MoveTowards( this.initPos, this.initPos + this.moveOffset,
            this.initMoveTime );

        if ( this.initMoveTime >= 1.0f ) {
            this.seq = Seq.Follow;
        }
    }

    /// <summary>
    /// moveTime rises by 2 per second up to 1, so within about half a second the velocity turns
    /// fully onto the desired one. The desired speed is capped by the remaining distance: at 40
    /// units away it is 40, not 100.
    /// </summary>
    private void UpdateFollowMove() {
        this.moveTime += Time.deltaTime * 2.0f;
        this.moveTime = Mathf.Min( this.moveTime, 1.0f );

        Vector3 pos = this.transform.position;
        pos.z = 0f;
        
        Vector3 target   = this.targetPos - pos;
        float   distance = target.magnitude;

        this.speed =
            Vector3.Slerp( this.speed, target.normalized *
            Mathf.Min( this.moveSpeed, distance ), this.moveTime );
        this.speed.z = 0f;
        this.transform.position +=
            this.speed * AnimeBase.TimeDeltaFrame;

        // Arrival means being closer than moveSpeed, so with the default 100 the effect ends
        // within 100 units of the target.
        if ( distance < this.moveSpeed ) {

            if ( this.timing == ItemGetTiming.AFTER_REACH ) {
                this.AddItem();
            }

            GameObject.Destroy( this.gameObject );
        }
    }

    /// <summary>
    /// プレイヤーにアイテムのゲットを知らせる(別途ステージコントロールに知らされるアイテムが変わってくるので分けないといけない)
    /// </summary>
    public void AddItem()
    {
        if(!this.geted)
        {
            //プレイヤーにアイテムを知らせる
            if ( GameControl.GetInstance && GameControl.GetInstance.Player ) {
                GameControl.GetInstance.Player.AddItem( this.itemType );
            }

            this.geted = true;
        }
    }

    /// <summary>
    /// Converts the world position to the screen through worldCamera, then into the UI view's 2D
    /// camera space, and reparents onto Effect2D. With a null uiView nothing changes.
    /// </summary>
    public void SetPosToUIView(Camera worldCamera, UIViewControl uiView, Vector3 worldPos)
    {
        if(uiView)
        {
            //スクリーンの場所から割り出す
            Vector3 pos = worldCamera.WorldToScreenPoint( worldPos );
            gameObject.transform.parent = uiView.Effect2D.transform;    //uiviewにくっつける
            gameObject.transform.localPosition = uiView.ScreenTo2DCamWorldPoint(pos);   //場所設定
            this.initPos                        = gameObject.transform.localPosition;
        }
    }

    /// <summary>
    /// 移動時のエフェクトを生成
    /// </summary>
    public void CreateMoveEffect() {
        // The trail is parented to this effect, so it moves with it and is destroyed along with
        // it.
        if ( this.moveEffectRes ) {
            this.moveEffect = GameObject.Instantiate( this.moveEffectRes, this.transform.position, Quaternion.identity ) as GameObject;
            this.moveEffect.transform.parent = this.transform;
        }
    }

}
