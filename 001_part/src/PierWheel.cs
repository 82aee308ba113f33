/*
 * A rolling wheel driven by actionStep. During RUN it records its height and velocities every
 * frame. After a side hit its collider becomes a trigger, and while a downward ray still finds
 * ground it is pinned to the recorded motion. Once the ground is gone it ends and is destroyed
 * after falling below -300.
 */
using UnityEngine;

public class PierWheel : MovingObjectBase {
    /// <summary>
    /// 'new' hides a base member of the same name; the ray below uses this radius.
    /// </summary>
    private new const float WHEEL_RADIUS = 17.0f; // 車輪の大きさ
    private float lastPositionY; // 直前の車輪のy座標
    private float lastVelocityX; // 直前の車輪の移動速度
    private float lastAngularVelocityZ; // 直前の車輪の回転速度
    public float START_VELOCITY_X = 60; // 初期速度

	// Use this for initialization
	void Start () {
        rigidbody.velocity = new Vector3(START_VELOCITY_X, 0.0f); // 初速度をセット
	}
	
	// Update is called once per frame
	void Update () {
        switch (actionStep)
        {
            case ACTION_STEP.RUN: // 作動中は毎フレーム現在のy座標, 移動速度, 回転速度を保存しておく
                lastPositionY = transform.position.y;
                lastVelocityX = rigidbody.velocity.x;
                lastAngularVelocityZ = rigidbody.angularVelocity.z;
                break;

            case ACTION_STEP.HIT_INIT: // 車輪の側面がぶつかったときの処理
                this.collider.isTrigger = true; // コライダーを消して貫通できるようにする
                actionStep = ACTION_STEP.HIT_WAIT; // アクションを次の段階へ
                break;

            case ACTION_STEP.HIT_WAIT: // 側面にぶつかって静止している時の処理
                // A ray as long as the radius reaches exactly to the wheel's bottom, so any hit
                // means it is resting on something.
                if (Physics.Raycast(transform.position, -Vector3.up, PierWheel.WHEEL_RADIUS)) // 車輪の底が下の物体に当たった時
                {
                    // 車輪が地面にめり込まないように修正
                    this.transform.position = new Vector3(transform.position.x, lastPositionY);
                    // Vertical speed is cleared and the recorded roll restored each frame, so the
                    // wheel keeps going at its last height and speed.
                    rigidbody.velocity = new Vector3(lastVelocityX, 0.0f);
                    rigidbody.angularVelocity = new Vector3(0.0f, 0.0f, lastAngularVelocityZ);
                }
                else // 車輪の底が下の物体に当たっていないときはだめ
                {
                    actionStep = ACTION_STEP.END; // アクションを終了する
                }
                break;

            case ACTION_STEP.END: // 終了処理
                if (this.transform.position.y < -300) // はるか下まで落ちたら
                {
                    Destroy(this.gameObject); // 消滅させる
                }
                break;
        }
	}
}
