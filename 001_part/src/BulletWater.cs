/*
 * Runs one water bullet fired by the first-person boss through its flight, hit and end-wait steps.
 * Start keeps one flying child and one hit child, chosen by the FirstBullet and SplashBullet
 * flags, and hides the others. OnTriggerEnter passes contacts to SetCollide, whose step change
 * UpdateBullet acts on each frame. The flags are read only in Start, so they must be set before
 * Start runs.
 */
using UnityEngine;

/// <summary>
/// 主観ボスの水弾管理クラス
/// </summary>
public class BulletWater : S_BulletBase {

	// 寿命
	private float lifeTime;
	
	// 最初の弾か
	private bool firstBullet;
    /// <summary>
    /// Write-only flag. It selects "loop_2" instead of "loop" as the flying model.
    /// </summary>
    public bool FirstBullet
    {
        set { firstBullet = value; }
    }

	// 跳ねる弾か
	private bool splashBullet;
    /// <summary>
    /// Write-only flag. It selects "hit" instead of "hit_2" as the break model, and adds the hit
    /// sound and rotation reset.
    /// </summary>
    public bool SplashBullet
    {
        set { splashBullet = value; }
    }
	
	/**
	 * 開始処理
	 */
	private void Start() {
		// 必要なオブジェクトを取り出す
		for(int i = 0 ; i < transform.childCount ; ++i) {
			GameObject tmpObject = transform.GetChild(i).gameObject;
			// Each flying child is either kept as normalModel and declineTransform or is switched
			// off, so only one flying model stays visible.
			if (tmpObject.name == "loop") {							// 通常への命名
				if(!firstBullet) {										// 必要な種類か
					normalModel = tmpObject;							// モデルを取り出し
					declineTransform = tmpObject.transform;				// Transformを参照
				}
				else {
					tmpObject.SetActive(false);							// 不要なので無効
				}
			}
            else if (tmpObject.name == "loop_2") {					    // 最初への命名
				if(firstBullet) {										// 必要な種類か
					normalModel = tmpObject;							// モデルを取り出し
					declineTransform = tmpObject.transform;				// Transformを参照
				}
				else {
					tmpObject.SetActive(false);							// 不要なので無効
				}
			}
            else if (tmpObject.name == "hit") {						// 飛び散る弾への命名
				if(splashBullet) {										// 必要な種類か
					breakModel = tmpObject;								// 取得
				}
				// Both hit children start hidden, whether or not they are kept, and the HIT step
				// shows the kept one.
				tmpObject.SetActive(false);								// 表示は無効
			}
            else if (tmpObject.name == "hit_2") {						// 飛んで行かない弾への命名
				if(!splashBullet) {										// 必要な種類か
					breakModel = tmpObject;								// 取得
				}
				tmpObject.SetActive(false);								// 表示は無効
			}
		}
		
		// 寿命を初期化
		lifeTime			= 10.0f;
		
		// 向きを調整
		SetRotation();
	}
	
	/**
	 * 衝突等
	 */
	private void OnTriggerEnter( Collider other ) {
		SetCollide(other.gameObject);
	}
	
	/**
	 * 更新
	 */
	protected override void UpdateBullet() {
		switch(actionStep) {
		case ACTION_STEP.FLYING:

			// 向きを調整
			SetRotation();

			// 弾を消すまでの時間をカウント
			if(GameControl.CheckWaitTime(ref lifeTime)) {
				Destroy(gameObject);
			}
			break;
		case ACTION_STEP.HIT:
			// ダメージを与える処理
			if(hitObject) {
				// Every non-null gimmick in the list receives HitWater before the damaged
				// character does.
				for(int i = 0 ; i < effectGimmickInterfaceList.Count ; ++i) {
					if(effectGimmickInterfaceList[i] != null) {
						effectGimmickInterfaceList[i].HitWater(this.gameObject);
					}
				}

				if(damageCharacter) {
					damageCharacter.HitWater(this.gameObject);
				}
			}

			// 飛び散る時の音と回転設定
			if(splashBullet) {
				SoundControl.PlaySE( SoundControl.SE_ID.waterHit, this );
				transform.rotation = Quaternion.identity;
			}

			// モデルの表示
			if(normalModel) {
				normalModel.SetActive(false);
				breakModel.SetActive(true);
				Destroy(rigidbody);

				actionStep = ACTION_STEP.END_WAIT;
			}
			else {
				actionStep = ACTION_STEP.END;
			}
			break;
		case S_BulletBase.ACTION_STEP.END_WAIT:
			// パーティクルが消えるまで表示
			if(breakModel.particleSystem.isPlaying == false) {
				Destroy(gameObject);
			}
			break;
		}
	}
}
