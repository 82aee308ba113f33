/*
 * Electrified part that damages any character touching it while enableSpark and enableDamage are
 * both true, and that water or a button press switches off. Start turns the spark on, disables the
 * first trigger of the ButtonInterface found on this object, and creates the idle effect (shown)
 * and the water-hit effect (hidden) as children. HitWater re-enables that button, stops or hides
 * the idle effect, shows the water-hit effect and clears enableSpark. RestartIdleEffect undoes
 * this and rebuilds a fresh, hidden water-hit effect; SparkAntenna calls it through its own
 * enableSpark setter.
 */
using UnityEngine;

public class SparkController : GfMonoBehaviour,ButtonInterface,EffectGimmickInterface {
    
    //Gimmick関連
    public bool buttonDisable { get; set; }

    //effect
    [SerializeField]
    private GameObject idleEffectRes;
    [SerializeField]
    private GameObject waterHitEffectRes;
    private GameObject idleEffect= null;
    private GameObject waterHitEffect = null;

    //Object関連
    public bool enableSpark { get; set; }
    [SerializeField]
    private bool _enableDamage = true;
    public bool enableDamage
    {
        get { return _enableDamage; }
        set { _enableDamage = value; }
    }
    /// <summary>
    /// SparkController itself implements ButtonInterface, so the lookup in Start can return this
    /// very component when no other implementer comes first.
    /// </summary>
    protected ButtonInterface controllButton;

    protected void Start()
    {
        enableSpark = true;
        
        // コントローラー分解用
        ButtonInterface controll = gameObject.transform.GetComponent(typeof(ButtonInterface)) as ButtonInterface;
        if (controll != null)
        {
            controllButton = controll;
            controllButton.buttonDisable = true;//ボタン判定1回目は無効化
        }

        // Each effect is created only when its resource is assigned; every later use checks the
        // instance for null.
        if (idleEffectRes)
        {
            idleEffect = Instantiate(idleEffectRes, transform.position, transform.rotation) as GameObject;
            idleEffect.transform.parent = transform;
        }

        if (waterHitEffectRes)
        {
            waterHitEffect = Instantiate(waterHitEffectRes, transform.position, transform.rotation) as GameObject;
            waterHitEffect.transform.parent = transform;
            waterHitEffect.SetActive(false);
        }
    }

    public virtual void HitWater(GameObject hitObject)
    {
        //スイッチ判定無効化解除
        if (controllButton != null)
        {
            controllButton.buttonDisable = false;
        }

        if (idleEffect)
        {
            // Stopping the particle system ends emission and lets particles already emitted
            // finish; the object is deactivated only when no particle system exists.
            ParticleSystem idleParticle = idleEffect.GetComponentInChildren<ParticleSystem>();
            if (idleParticle)
                idleParticle.Stop();
            else
                idleEffect.SetActive(false);
        }

        if(waterHitEffect)
            waterHitEffect.SetActive(true);
        
        // With this flag cleared, CheckCollision deals no more damage.
        enableSpark = false;
    }
    /// <summary>
    /// A spark hit does nothing to the controller itself.
    /// </summary>
    public virtual void HitSpark(GameObject hitObject)
    {
            
    }
    private void CheckCollision(GameObject other, Collider collider)
    {
        // A collider named AttackWarcryCollider never triggers damage.
        if (collider.name == "AttackWarcryCollider")
            return;

        if (enableDamage)
        {
            // Damage is applied on both enter and stay callbacks, so SetDamage is called on every
            // physics step of contact; anything that is not a CharacterBase is ignored.
            CharacterBase character = CharacterBase.GetCharacterBase(other);
            if (character && enableSpark)
                character.SetDamage(gameObject, CharacterBase.DAMAGE.S, Vector3.zero,
                    CharacterBase.BODY_DIR.PRESSED, CharacterBase.ATTACK_TYPE.NORMAL, false, false);
        }
    }
    void OnCollisionEnter(Collision other)
    {
        CheckCollision(other.gameObject, other.collider);
    }
    void OnCollisionStay(Collision other)
    {        
        CheckCollision(other.gameObject, other.collider);
    }
    void OnTriggerEnter(Collider other)
    {
        CheckCollision(other.gameObject, other);
    }
    void OnTriggerStay(Collider other)
    {
        CheckCollision(other.gameObject, other);
    }

    //ボタン制御    
    public void TriggerEnter(ButtonType option)
    {
        // A button press acts like a water hit; passing null is fine because HitWater never reads
        // hitObject.
        HitWater(null);
    }
    public void TriggerStay() 
    {
    }
    public void TriggerExit() 
    {
    }
    public void ConnectCallBack()
    {
    }

    internal void RestartIdleEffect()
    {
        if (idleEffect)
        {
            ParticleSystem idleParticle = idleEffect.GetComponentInChildren<ParticleSystem>();
            if (idleParticle)
                idleParticle.Play();
            else
                idleEffect.SetActive(true);
        }

        // The old water-hit effect is destroyed at once and replaced, so the next hit shows a
        // newly started, hidden instance.
        if(waterHitEffect)
            DestroyImmediate(waterHitEffect);
        
        if (waterHitEffectRes)
        {
            waterHitEffect = Instantiate(waterHitEffectRes, transform.position, transform.rotation) as GameObject;
            waterHitEffect.transform.parent = transform;
            waterHitEffect.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Brings the idle visual in line with enableSpark when the object is re-enabled. On the
        // first enable this runs before Start, while idleEffect is still null, so it does nothing
        // then.
        if (idleEffect)
        {
            ParticleSystem idleParticle = idleEffect.GetComponentInChildren<ParticleSystem>();
            if (idleParticle)
                if(enableSpark)
                    idleParticle.Play();
                else
                    idleParticle.Stop();
            else
                idleEffect.SetActive(enableSpark);
        }
    }
}
