/*
 * Reacts to water or spark hits by firing enemy spark bullets in up to four directions and then
 * recharging. A hit only counts while enableSpark is true: it turns enableSpark off, which also
 * turns off the SparkController on the same object, and raises effectHitRequest. While the
 * animator is in idleA, WaitWater consumes the request: it triggers "Spark", resets ChargeTime to
 * chargeTimeMax and spawns bullets. In idleB, Charge counts ChargeTime down, and when the charge
 * state ends, ChargeEnd turns enableSpark back on, which restarts the controller's idle effect.
 * The update-end callback clears the request, so a request lasts for only one animator update.
 */
using UnityEngine;

public class SparkAntenna : ReactionObjectBase {
    protected AnimatorScript animatorScript;
    /// <summary>
    /// Raised by SetEffectHitRequest, read by WaitWater and cleared by AnimatorScritpLast.
    /// </summary>
    protected bool effectHitRequest = false;
    
    private bool _enableSpark = true;
    /// <summary>
    /// The setter passes the value to the SparkController only when the two differ, so the idle
    /// effect restarts once per off-to-on change and not on every set to true; with no controller,
    /// only the local flag changes.
    /// </summary>
    public bool enableSpark {
        get { return _enableSpark; }
        set
        {
            _enableSpark = value;
            if (sparkController && sparkController.enableSpark != value)
            {
                sparkController.enableSpark = value;
                if (sparkController.enableSpark)
                    sparkController.RestartIdleEffect();
            }

        }    
    }
    private SparkController sparkController = null;

    //エフェクトリソース
    protected Object bulletMuzzleEffect;
    
    //Editor上で制御
    [SerializeField]
    protected bool[] enableBulletDir = new bool[4];
    [SerializeField]
    protected float bulletSpeed = 10.0f;
    [SerializeField]
    protected float chargeTimeMax = 3.0f;

    protected void Start()
    {
        base.Start();

        sparkController = GetComponent<SparkController>();
        animatorScript = gameObject.GetComponent<AnimatorScript>();
        // Each animator state gets its own callback: idleA waits for a hit, idleB counts the
        // charge down, and the end of charge re-arms the spark.
        animatorScript.SetUpdateFunc("Base.idleA", WaitWater);
        animatorScript.SetUpdateFunc("Base.idleB", Charge);
        animatorScript.SetEndFunc("Base.charge", ChargeEnd);
        animatorScript.AddUpdateEndFunc(AnimatorScritpLast);

        bulletMuzzleEffect = (Object)Resources.Load("Prefabs/Effects/F_B_Spark_Antenna_muzzle");
    }

    protected virtual void WaitWater()
    {
        if (effectHitRequest)
        {
            SoundControl.PlaySE("Spark_Short",this);
            animatorScript.SetTrigger("Spark");
            // Restarting the countdown at chargeTimeMax starts a full recharge for every shot.
            SetChargeTime(chargeTimeMax);
            CreateBullet();
        }
    }

    private void Charge()
    {
        // ChargeTime is not clamped and keeps going below zero. For example, with chargeTimeMax 3
        // at 60 fps it falls by about 0.0167 per frame and reaches zero after about 180 frames.
        float animeChargeTime = animatorScript.GetFloat("ChargeTime");
        animeChargeTime -= Time.deltaTime;
        SetChargeTime(animeChargeTime);
    }

    protected void SetChargeTime(float time)
    {
        animatorScript.SetFloat("ChargeTime", time);
    }

    private void ChargeEnd()
    {
        SoundControl.PlaySE("Spark_Start",this);
        enableSpark = true;
    }
    
    public override void HitWater(GameObject hitObject)
    {
        SetEffectHitRequest();
    }

    public override void HitSpark(GameObject hitObject)
    {
        SetEffectHitRequest();
        // A spark hit also runs the controller's water reaction (stop the idle effect, show the
        // water-hit effect); a plain water hit does not.
        sparkController.HitWater(hitObject);  
    }

    private void SetEffectHitRequest()
    {
        // Hits that arrive while the spark is off are ignored, so hits taken during charging never
        // queue a second shot.
        if (enableSpark)
        {
            enableSpark = false;
            effectHitRequest = true;
        }
    }

    private void AnimatorScritpLast(AnimatorScript animator)
    {
        effectHitRequest = false;
    }

    protected virtual void CreateBullet()
    {
        //親の位置取得
        Vector3 pos = transform.position;
        // Each bullet spawns 3 units from a centre 2 units above the pivot, offset along its own
        // firing direction.
        Vector3 vec = new Vector3(3.0f, 0, 0);
        Vector3 muzzlePos = transform.rotation * new Vector3(0,2,0);
        pos.y += 2.0f;

        //弾生成
        Object bulletRes = Resources.Load("Prefabs/Enemy/S13_Spark");

        //発射方向
        Vector3 dirVec = new Vector3(bulletSpeed, 0, 0);
        
        // Both vectors are rotated before the skip check, so each index keeps its fixed direction
        // even when earlier entries are disabled.
        for(int i = 0; i < 4;++i)
        {
            //右に90度回転
            dirVec = Quaternion.Euler(0, 0, 90) * dirVec;
            vec = Quaternion.Euler(0, 0, 90) * vec;

            if (i >= enableBulletDir.Length || !enableBulletDir[i])
                continue;
            Instantiate(bulletMuzzleEffect, transform.position + muzzlePos, Quaternion.Euler(0, 0, 90 * i));
            GameObject tmp = (GameObject)Instantiate(bulletRes, pos + vec, transform.rotation);
            tmp.transform.parent = MainMenu.GetInstance.GetEffectTransform;
            MainMenu.SetShadowOff(tmp);
            S13_Spark bullet = tmp.GetComponent<S13_Spark>();
            bullet.Direction = true;//敵のスパーク
            bullet.SparkType = S13_Spark.SPARK_TYPE.USE_INIT_VELOCITY;
            // The bullet starts with dirVec, whose length is bulletSpeed.
            bullet.initializeVelocity = dirVec;
        }
    }
}
