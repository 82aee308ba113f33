/*
 * Drops an icicle after it is triggered. TriggerEnter plays the shake animation and a muzzle
 * effect; once shakeTime runs out, Update releases the rigidbody to gravity and attaches a
 * falling-bullet effect. Unless enableFallaterBreak is set, a collision with a layer-8 object
 * removes its DamageObject, sets all states to NORMAL and makes it kinematic. Breaking destroys
 * the attached effect, and water does nothing.
 */
using UnityEngine;

/// <summary>
/// つらら(プレイヤーが下にいても落ちてくる).
/// </summary>
public class Icicle : ReactionObjectBase {
    #region private value

    [SerializeField]
    private bool enableFallaterBreak;

    [SerializeField]
    float shakeTime = 1.0f;

    bool isShake = false;

    private bool    setMuzzleEffect     = false;    //!< オブジェクト本体にくっつけたエフェクトを消す用.
    private bool    createBulletEffect  = false;    //!< ブレットのエフェクト生成フラグ.
    GameObject      bulletEffect        = null;
    #endregion

    protected void Awake() {
        base.Awake();
        // Assigned after base.Awake, so this is the value the icicle starts with.
        this.shakeEffectType = ShakeEffectType.NONE;
    }

    protected void Start() {
        base.Start();
    }

    protected void Update() {

        // shakeTime stops at 0 and is never refilled. Once createBulletEffect is set the release
        // block is skipped, so the body is released only once.
        if ( this.isShake && !this.setBreak ) {
            this.shakeTime -= Time.deltaTime;
            this.shakeTime = Mathf.Max( this.shakeTime, 0.0f );

            // 揺れが終わったら落ちる
            if ( this.shakeTime <= 0.0f && !this.createBulletEffect ) {
                rigidbody.isKinematic = false;
                rigidbody.WakeUp();

                base.animation.Stop();

                CreateBulletEffect();
            }
        }

        base.Update();
    }

    protected void CreateBulletEffect() {
        if ( !this.createBulletEffect ) {
            Object bullet_effect =
                Resources.Load( "Prefabs/Effects/F_B_Falling_Fire_Bullet" );
            this.bulletEffect = GameObject.Instantiate( bullet_effect, this.transform.position,
                Quaternion.identity ) as GameObject;
            this.bulletEffect.transform.parent = this.transform;
            // Also set here, so a TriggerEnter after the fall spawns no muzzle effect.
            this.setMuzzleEffect = true;
            this.createBulletEffect = true;
        }
    }

    protected override void OnCollisionEnter(Collision other)  {
        base.OnCollisionEnter( other );

        if ( this.enableFallaterBreak == false ) {
            //壊れないギミックに当たったら基本的に壊れない状態にしておく
            if ( other.gameObject.layer == 8 ) {

                // With enableFallaterBreak false, a layer-8 hit leaves the icicle static, without
                // damage, and in its NORMAL state.
                DamageObject damage = GetComponent<DamageObject>();
                if ( damage ) {
                    Destroy( damage );
                }

                this.SetStateAll( BreakState.NORMAL );
                this.rigidbody.isKinematic = true;
            }
        }

    }
    /// <summary>
    /// 本体についたエフェクトを削除 壊れたときの処理.
    /// </summary>
    protected override void BreakCallBack()
	{
        // Only the parented bullet effect is removed; the muzzle effect from TriggerEnter is not
        // parented and is left alone.
        if ( this.bulletEffect ) {
            Destroy( this.bulletEffect );
            this.bulletEffect = null;
        }
	}

	#region ButtonBase method

    public override void TriggerEnter( ButtonType option )
    {
        base.animation.Play("shake");
        isShake = true;
        
        if(!setMuzzleEffect)
        {
            Object bulletEffectObject = Resources.Load("Prefabs/Effects/F_B_Falling_Fire_Muzzle");
            Instantiate(bulletEffectObject, transform.position, Quaternion.identity);
            setMuzzleEffect = true;
        }
    }

	#endregion

    public override void HitWater( GameObject hitObject )
    {
		// Icicleに水=2jump 
		// 通常ギミックに
		// 水=ギミック壊れる
		// という処理は書いてないので上書きして何もしない
    }

}
