/*
 * Spins the gear child when water hits. Each HitWater call from an object with a Rigidbody adds
 * addSpeed to angleSpeed, clamped to plus or minus maxSpeed. Every Update rotates the gear by
 * angleSpeed times AnimeBase.TimeDeltaFrame and then moves angleSpeed toward zero by
 * goTowardZeroSpeed. While the wheel still turns, it calls TriggerEnter each frame and keeps a
 * looping sound playing, and it stops the sound once the speed reaches zero.
 */
using UnityEngine;

/// <summary>
/// 水車
/// </summary>
public class WaterWheel : ButtonBase , EffectGimmickInterface{

	/// <summary>回転させるスピードの加算値</summary>
	[SerializeField] private float addSpeed = 0.1f;
	/// <summary>回転させるスピードのリミット値</summary>
	[SerializeField] private float maxSpeed = 1f;
	/// <summary>放置時の停止速度</summary>
	[SerializeField] private float goTowardZeroSpeed = 0.01f;

	// メンバ変数 : ............................................ 
	//回転させる対象本体
	private GameObject rotateRoot;
	//回転角の加速度
	private float angleSpeed;

	// 共通関数 : ............................................ 
	private void Start () {
		//SEソース追加(水車なのでSEが回転し続けるものがよい)
		AddAudioSourceLoop();
		base.Start();
		//歯車を探す
		Transform gear = transform.FindChild("gear");
		if( gear ){
			rotateRoot = gear.gameObject;
		}
	}
	
	//回転と減速の処理
	private void Update () {
		base.Update();
		
		//回転
		Vector3 angle = rotateRoot.transform.eulerAngles;
		// Decay is a fixed amount per frame, so with the defaults a single hit of 0.1 lasts ten
		// frames.
		angle.z += angleSpeed * AnimeBase.TimeDeltaFrame;
		rotateRoot.transform.eulerAngles = angle;
		
		//加速度を減らす
		angleSpeed = Mathf.MoveTowards( angleSpeed , 0f , goTowardZeroSpeed );

		//オブジェクトが回るようになったらSE
		if( Mathf.Approximately( angleSpeed , 0f ) == false ){
			//常に再生し続ける
			TriggerEnter(ButtonType.NORMAL);
			//鳴っていなかったら鳴らす (Hold)
			if( AudioSourceLoop.isPlaying == false ){
				SoundControl.PlaySE_Loop("WaterWheel",this);
			}
		}else{
			//鳴っていたら停止
			if( AudioSourceLoop.isPlaying ){
				SoundControl.StopSE_Loop(this,0.5f);
			}
		}
	}
	
	//水が当たった処理
	public void HitWater(GameObject hitObject){
		if( hitObject.rigidbody ){
			AddRotSpeed( hitObject );
		}
	}

	//電撃が当たった処理(回転しない)
	public void HitSpark( GameObject hitObject ){
	}



	//回転処理
	private void AddRotSpeed( GameObject hitObject ){
		//回転角を設定
		angleSpeed += addSpeed;
		angleSpeed = Mathf.Clamp( angleSpeed ,- maxSpeed , maxSpeed );
	}
}
