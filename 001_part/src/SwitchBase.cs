/*
 * Switch driven by a player trigger: the first player entering sets switchOn to true and the last
 * one leaving sets it to false. Without enableOnOff, each change calls TriggerEnter or TriggerExit
 * directly. With it, a counter fires enter only on the move from 0 to 1 and exit only on the move
 * from 1 to 0.
 */
using UnityEngine;

public class SwitchBase : EventPlayerSensor {
	/// <summary>
	/// 複数個で一つのものをオンオフできるスイッチなどに使う
	/// </summary>
	[SerializeField]
	bool enableOnOff;

	/// <summary>
	/// スイッチがオンになっているかどうかのカウンタ
	/// </summary>
	int switchOnCounter;
	
	bool switchOn {
		// Reads only the counter, which changes only when enableOnOff is set. In the other mode
		// this getter stays false.
		get { return switchOnCounter > 0; }
		set {
			if ( !enableOnOff ) {
				//値がTrueの時、入場トリガーが有効な場合は処理を行う
				if ( value && enableEnterTrigger ) TriggerEnter(ButtonType.NORMAL);

				//値がFalseの時、退場トリガーが有効な場合は処理を行う
				if ( !value && enableExitTrigger ) TriggerExit();
				return;
			}
			
			// For example, two true sets raise the counter to 2 and the first false lowers it to 1
			// with no exit. The second false reaches 0 and calls TriggerExit if that trigger is
			// enabled.
			if ( value ) {	//値がTrueの時
				//値がTrueになったので、入場ボタンが押されている場合は処理を行う
				if ( switchOnCounter == 0 && enableEnterTrigger) TriggerEnter(ButtonType.NORMAL);

				switchOnCounter++;
			}else{			//値がFalseの時
				switchOnCounter--;

				//カウンタが0になったので、退場ボタンが押されている場合は処理を行う
				if ( switchOnCounter == 0  && enableExitTrigger && enableExitTrigger ) TriggerExit();
			}
		}
	}
	
	//デフォルトではNormalの値を処理する
	[SerializeField]
	bool	enableExitTrigger;
	[SerializeField]
	bool	enableEnterTrigger = true;

	/// <summary>
	/// シーンに置かれた時に呼び出される
	/// </summary>
	protected void Start() {
		base.Start();
	}

	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	protected void Update() {
		base.Update();
	}

	override protected void OnTriggerEnterPlayer(Collider other) {
	}


	override protected void OnTriggerExitPlayer(Collider other) {
	}
	
	override protected void OnTriggerEnterPlayerFirst(Collider other) {
		switchOn = true;
	}
	
	override protected void OnTriggerExitPlayerLast(Collider other) {
		switchOn = false;
	}
}
