/*
 * Fires the base antenna's four-way burst on the diagonals: both the velocity and the spawn offset
 * are turned 45 degrees first, and bullets spawn 4 units out from a centre 2.5 units up.
 */
using UnityEngine;

public class SparkAntennaCross : SparkAntenna {

	protected override void CreateBullet()
	{
		//親の位置取得
		Vector3 pos = transform.position;
		Vector3 vec = new Vector3(4.0f, 0, 0);
        Vector3 muzzlePos = transform.rotation * new Vector3(0, 2, 0);
        pos.y += 2.5f;

		//弾生成
		Object bulletRes =  Resources.Load("Prefabs/Enemy/S13_Spark");

		//斜めの発射方向
		Vector3 dirVec = new Vector3(bulletSpeed, 0, 0);

		//角度調整
		dirVec = Quaternion.Euler(0, 0, 45) * dirVec;
		// The loop adds another 90 degrees before use, so index 0 fires at 135 degrees (up-left),
		// 1 at 225, 2 at 315 and 3 at 45.
		vec = Quaternion.Euler(0, 0, 45) * vec;

		for (int i = 0; i < 4; ++i)
		{
			//右に90度回転
			dirVec = Quaternion.Euler(0, 0, 90) * dirVec;
			vec = Quaternion.Euler(0, 0, 90) * vec;

            if(i >= enableBulletDir.Length || !enableBulletDir[i])
                continue;

			GameObject tmp = (GameObject)Instantiate(bulletRes, pos + vec, transform.rotation);
            // The muzzle effect's rotation follows the same 45-degree offset as the diagonals.
            Instantiate(bulletMuzzleEffect, transform.position + muzzlePos, Quaternion.Euler(0, 0, 90 *  i + 45));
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
