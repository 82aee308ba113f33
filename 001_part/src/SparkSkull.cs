/*
 * When broken, scatters eight enemy spark bullets evenly around itself, all from its own position
 * at bulletSpeed. Awake runs S13_Spark.Initialize before any break can spawn bullets.
 */
using UnityEngine;

public class SparkSkull : ReactionObjectBase {
    [SerializeField]
    private float bulletSpeed = 10.0f;
    
    void Awake()
    {
        base.Awake();
        S13_Spark.Initialize();
    }

    protected override void BreakCallBack()
    {
        //親の位置取得
        Vector3 pos = transform.position;

        //弾生成
        Object bulletRes = Resources.Load("Prefabs/Enemy/S13_Spark");

        //発射方向
        Vector3 dirVec = new Vector3(bulletSpeed, 0, 0);

        // Each pass turns the velocity 45 degrees before spawning, so bullets fly at 45, 90, up to
        // 360 degrees, the last one straight along +x.
        for (int i = 0; i < 8; ++i)
        {
            //角度調整
            dirVec = Quaternion.Euler(0, 0, 45) * dirVec;
            
            GameObject tmp = (GameObject)Instantiate(bulletRes, pos, transform.rotation);
            tmp.transform.parent = MainMenu.GetInstance.GetEffectTransform;
            //弾
            MainMenu.SetShadowOff(tmp);
            S13_Spark bullet = tmp.GetComponent<S13_Spark>();
            bullet.Direction = true;
            bullet.SparkType = S13_Spark.SPARK_TYPE.USE_INIT_VELOCITY;
            bullet.initializeVelocity = dirVec;
            
        }
    }
}
