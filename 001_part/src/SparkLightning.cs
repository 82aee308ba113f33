/*
 * Antenna variant that, once set off, drops a burst of downward spark bullets instead of firing at
 * once. WaitWater only triggers "Spark" and resets the charge. Entering the spark state resets the
 * shot counters, and each update in it Shoot builds up time and fires one bullet whenever
 * shootIntervalMax has passed, up to shootNumMax. HitWater is empty, so only spark hits set it
 * off.
 */
using UnityEngine;

public class SparkLightning : SparkAntenna {
    private int shootNum = 0;
    [SerializeField]
    private int shootNumMax = 5;
    [SerializeField]
    private float shootIntervalMax = 0;
    private float shootInterval = 0;
	// Use this for initialization
	protected new void Start () {
        base.Start();

        animatorScript.SetStartFunc("Base.spark", ShootInit);
        animatorScript.SetUpdateFunc("Base.spark", Shoot);
	}

    private void ShootInit()
    {
        shootNum = 0;
        shootInterval = 0.0f;
    }

    private void Shoot()
    {
        if(shootNum >= shootNumMax)
            return;

        // With the default shootIntervalMax of 0, the check passes on every update, so 5 bullets
        // fire on 5 consecutive updates; with 0.2 at 60 fps, one fires about every 12 frames.
        shootInterval += Time.deltaTime;
        
        if (shootInterval >= shootIntervalMax)
        {
            // The interval resets to zero instead of subtracting, so any time past the interval is
            // dropped.
            shootInterval = 0.0f;
            CreateBullet();
            ++shootNum;
        }
    }

    public override void HitWater(GameObject hitObject)
    {
    }

    protected  override void WaitWater()
    {
        if (effectHitRequest)
        {
            animatorScript.SetTrigger("Spark");
            SetChargeTime(chargeTimeMax);
        }
    }

    protected override void CreateBullet()
    {
        //親の位置取得
        Vector3 pos = transform.position;
        // Bullets spawn 1 unit below the pivot and travel straight down at bulletSpeed.
        pos.y -= 1;

        //弾生成
        Object bulletRes =  Resources.Load("Prefabs/Enemy/S13_Spark");

        //発射方向
        Vector3 dirVec = new Vector3(0, -bulletSpeed, 0);

        GameObject tmp = (GameObject)Instantiate(bulletRes, pos, transform.rotation);
        tmp.transform.parent = MainMenu.GetInstance.GetEffectTransform;
        MainMenu.SetShadowOff(tmp);
        S13_Spark bullet = tmp.GetComponent<S13_Spark>();
        bullet.Direction = true;
        bullet.SparkType = S13_Spark.SPARK_TYPE.USE_INIT_VELOCITY;
        bullet.initializeVelocity = dirVec;
    }
}
