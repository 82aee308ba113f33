/*
 * Drops an icicle by itself every fallTimeMax seconds. After a break it waits reCreateInterval
 * seconds, spawns a fresh B_IcicleR prefab under the same parent at its starting position and
 * rotation, and destroys itself. A FORCE trigger breaks it with no replacement, and water bullets
 * are skipped by its collision and trigger handlers.
 */
using UnityEngine;

/// <summary>
/// 一定時間かショットで落ち、壊れた後に再生成されるつらら
/// </summary>
public class IcicleR : Icicle {

    /// <summary>
    /// 落ちるまでの時間.
    /// </summary>
    [SerializeField]
    public float fallTimeMax = 2.0f;
    private float fallTime = 0.0f;
    /// <summary>
    /// 初期位置と回転.
    /// </summary>
    protected Vector3 defaultPos = Vector3.zero;
    protected Quaternion defaultRot = Quaternion.identity;

    private bool recreateWait = false;

    [SerializeField]
    private float   reCreateInterval        = 1.0f; //!< 再生成 までの時間。

    bool notReCreate = false;

    protected void Awake() {
        base.Awake();
        base.autoDestroyScript = false;
    }

    protected void Start ()
	{
        base.Start();

        this.fallTime = this.fallTimeMax;

        this.defaultPos = this.transform.position;
        this.defaultRot = this.transform.rotation;
	}

    protected void Update()
    {
        // A broken or waiting icicle goes to the else branch; with notReCreate set neither branch
        // runs, and it stays broken.
        if ( !this.recreateWait && !this.setBreak ) {
            this.fallTime -= Time.deltaTime;
            if ( this.fallTime <= 0f ) {
                // Refilled after each trigger, so TriggerEnter repeats every fallTimeMax seconds
                // until the icicle breaks.
                this.fallTime = fallTimeMax;
                TriggerEnter( ButtonType.NORMAL );
            }
        }
        else if ( !this.notReCreate ) {
            // reCreateInterval is used up in place; the replacement starts with its prefab's
            // value.
            this.reCreateInterval -= Time.deltaTime;
            if ( this.reCreateInterval < 0f ) {
                this.CreateNewIcicleR();	//新しく生成する
                GameObject.Destroy( this.gameObject );
            }
        }

        base.Update();
    }

    /// <summary>
    /// つらら再生成
    /// </summary>
    protected virtual void CreateNewIcicleR() {

        Object prefab = Resources.Load("Prefabs/Field/Gimmick/B_IcicleR");
        GameObject icicle = (GameObject)GameObject.Instantiate( prefab, this.defaultPos, this.defaultRot );
        icicle.transform.parent = this.transform.parent;
        // Only fallTimeMax is copied to the new instance; the copy records its own default
        // position and rotation in Start.
        icicle.GetComponent<IcicleR>().fallTimeMax = this.fallTimeMax;
    }

	protected override void BreakCallBack()
	{
        base.BreakCallBack();

        if ( !this.notReCreate ) {
            recreateWait = true;
        }
	}

    protected override void OnCollisionEnter( Collision other )
    {
        // 水鉄砲にはじかれる.
        if ( other.gameObject.GetComponent<BulletWater>() ) {
            return;
        }

        base.OnCollisionEnter( other );
    }

    protected override void OnTriggerStay( Collider other )
    {
        if ( other.gameObject.GetComponent<BulletWater>() ) {
            return;
        }

        base.OnTriggerStay( other );
    }

    #region ButtonBase method

    /// <summary>
    /// 非表示で壊れるためのオーバーライド.
    /// </summary>
    /// <param name="option">オプション(BreakState)</param>
    public override void TriggerEnter(ButtonType option)
    {
        // notReCreate is set before SetBreak, and it also blocks regeneration in BreakCallBack and
        // Update.
        if ( option == ButtonType.FORCE ) {
            this.notReCreate = true;
            this.SetBreak();
        } else {
            base.TriggerEnter( option );
        }
    }

	#endregion
}
