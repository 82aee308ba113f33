/*
 * Moves a gate along y between its starting height and six units above it. Each Trigger call adds
 * openSpeed times the frame time into upRequestLength, and the next FixedUpdate applies the whole
 * amount at once, clamps it, and restarts a half-second delay. Without requests the delay runs
 * down and the gate then sinks at gateFallSpeed per second. A trigger contact from any body with a
 * Rigidbody clears canFall and holds the gate still for that step. Update turns the gear and chain
 * objects by angles proportional to the opened height.
 */
using UnityEngine;

/// <summary>
/// 水の力による水門の開閉
/// </summary>
public class WaterGate : ButtonBase {

	/// <summary>ゲート状態</summary>
	enum Status {
		open,
		close,
		halfway
	}

	// ゲート上昇状態
	private Status status{
		get{
			float highStatus = defaultHeight + openHeightMax;
			float lowStatus		= defaultHeight;
			Vector3 pos 			= rigidbody.position;
			//最上部
			if (highStatus - pos.y < 0.1f) {
				return Status.open;
			}
			//最下部
			if (  pos.y -  lowStatus < 0.1f ) {
				return Status.close;
			}
			//中間
			return Status.halfway;
		}
	}

	//歯車
	private GameObject gearObject1;
	//歯車アニメーション
	private GameObject gearObject2;

	//チェーンアニメーション
	private GameObject chainObject;
	//開始時の高さ
	private float defaultHeight;
	//ゲート上昇可能最大幅
	private float openHeightMax = 6f;

	//ゲートが開く上昇するスピード
	[SerializeField] private float openSpeed = 0.5f;
	//ゲートが閉じるスピード
	[SerializeField] private float gateFallSpeed = 0.1f;
	private float upRequestLength = 0;
	private bool upRequest = false;
	private bool canFall = true;
	private Status lastStatus = Status.close;

	private float fallStartWait = 0f;
	private float fallStartWaitMax = 0.5f;
	/// <summary>
	/// ゲートの開いている高さ(0-maxまで)
	/// </summary>
	public float gateHeight {
		get {
			return this.rigidbody.position.y - defaultHeight;
		}
	}
	
	protected void Start () {
		//SEソース追加
		AddAudioSource();
		base.Start();
		//歯車オブジェクトと歯車アニメーションオブジェクトを見つける
		Transform gear1 = transform.parent.FindChild("gear/gear1");
		if( gear1 ){
			this.gearObject1 = gear1.gameObject;
		}
		Transform gear2 = transform.parent.FindChild("gear/gear2");
		if( gear2 ){
			this.gearObject2 = gear2.gameObject;
		}
		Transform chain = transform.parent.FindChild("chain/chain1");
		if( chain ){
			this.chainObject = chain.gameObject;
		}
		this.defaultHeight = rigidbody.position.y;
	}
	
	protected override void Update () {
		base.Update();
		//歯車アニメーションを回転させる
		if( gearObject1 ){
			Vector3 angle = gearObject1.transform.eulerAngles;
			// Angles are set from the height rather than added, so the gears follow the gate both
			// ways; a height of 3 gives 900, 2400 and 60 degrees.
			angle.z = gateHeight * 300f;
			gearObject1.transform.eulerAngles = angle;
		}
		if( gearObject2 ){
			Vector3 angle = gearObject2.transform.eulerAngles;
			angle.z = gateHeight * 800f;
			gearObject2.transform.eulerAngles = angle;
		}
		if( chainObject ){
			Vector3 angle = chainObject.transform.eulerAngles;
			angle.z = gateHeight * 20f;
			chainObject.transform.eulerAngles = angle;
		}
	}
	/// <summary>
	/// 当たったら上昇
	/// </summary>
	protected override void Trigger(ButtonType option) {
		upRequestLength += openSpeed * Time.deltaTime;
		upRequest = true;
	}

	void FixedUpdate(){
		if( upRequest ){
			//位置移動
			Vector3 pos = rigidbody.position;
			pos.y += upRequestLength;
			float highPos = defaultHeight + openHeightMax;
			pos.y = Mathf.Clamp( pos.y , defaultHeight , highPos );
			rigidbody.MovePosition( pos );
			//フラグ降ろす
			upRequest = false;
			upRequestLength = 0f;
			fallStartWait = fallStartWaitMax;
			// lastStatus is updated at the end of each physics step, so the sound plays once when
			// the gate reaches the top or the bottom from a middle position.
			if( lastStatus == Status.halfway && status == Status.open ){
				SoundControl.PlaySE("WaterGate",this, float.MaxValue);
			}
		}else{
			fallStartWait -= Time.deltaTime;
			//ゲート落下処理
			if( canFall && fallStartWait <= 0f ){
				fallStartWait = 0f;
				//位置移動
				Vector3 pos = rigidbody.position;
				pos.y -= gateFallSpeed * Time.deltaTime;
				float highPos = defaultHeight + openHeightMax;
				pos.y = Mathf.Clamp( pos.y , defaultHeight , highPos );
				rigidbody.MovePosition( pos );
				//下部へ行き切ったら効果音
				if( lastStatus == Status.halfway && status == Status.close ){
					SoundControl.PlaySE("WaterGate",this, float.MaxValue);
				}
			}
			// canFall is restored after each step without a request, so a held gate starts sinking
			// again once contacts stop.
			canFall = true;
		}
		lastStatus = status;
	}
	
	void OnTriggerEnter(Collider other){
		HitTrigger( other );
	}
	void OnTriggerStay(Collider other){
		HitTrigger( other );
	}

	void HitTrigger(Collider other){
		//Rigidbodyがあれば水門を閉めない(水が当たることを考慮)
		if( other.rigidbody ){
			other.rigidbody.WakeUp();
			canFall = false;
		}
	}
}
