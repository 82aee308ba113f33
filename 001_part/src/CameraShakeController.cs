/*
 * Turns a character's command changes into screen effects. In Start it subscribes to the
 * order-change event of the character's current command, and it unsubscribes in OnDestroy. A
 * change to a damage, down, dead or stun order fires the effect set in the inspector for that
 * order.
 */
using UnityEngine;

public class CameraShakeController : GfMonoBehaviour {

	CharacterBase							charactorBase;
	[SerializeField]
	GameControlEffectManager.EffectID		damageEffect = GameControlEffectManager.EffectID.ShakeFrameStopSmall;
	[SerializeField]
	GameControlEffectManager.EffectID		downEffect = GameControlEffectManager.EffectID.ShakeFrameStopSmall;
	[SerializeField]
	GameControlEffectManager.EffectID		deadEffect = GameControlEffectManager.EffectID.ShakeFrameStopSmall;
	/// <summary>
	/// Stun defaults to NONE, while the other orders default to a small shake with frame stop.
	/// </summary>
	[SerializeField]
	GameControlEffectManager.EffectID		stanEffect = GameControlEffectManager.EffectID.NONE;

	// Use this for initialization
	void Start () {
		this.charactorBase = base.GetComponent<CharacterBase>();
		//コマンド切り替わることを通知するdelegateにイベントを追加
		if( this.charactorBase ) {
			this.charactorBase.CurrentCommand.orderChangeEventHandle += this.CharacterOrderChangeEventHandle;
		}
	}

	//キャラクターのコマンドが切り替わった時のイベントハンドラ
	public void CharacterOrderChangeEventHandle( CharacterBase.Command command, CharacterBase.Command.ORDER nowOder, CharacterBase.Command.ORDER nextOder ){

		// Effects fire only while the character has an action target with a CharacterBase on
		// itself or on its root. Any other next order falls through the switch with no effect.
		if( this.charactorBase.ActionTarget ) {
			CharacterBase characterBase = this.charactorBase.ActionTarget.GetComponent<CharacterBase>();
			if( !characterBase ){
				characterBase = this.charactorBase.ActionTarget.transform.root.GetComponent<CharacterBase>();
			}

			if( characterBase ){
				switch( nextOder ){
				case CharacterBase.Command.ORDER.DAMAGE:
					GameSystem.SetGameControlEffect( this.damageEffect, null );
					break;
				case CharacterBase.Command.ORDER.DOWN:
					GameSystem.SetGameControlEffect( this.downEffect, null );
					break;
				case CharacterBase.Command.ORDER.DEAD:
					GameSystem.SetGameControlEffect( this.deadEffect, null );
					break;
				case CharacterBase.Command.ORDER.STUN:
					GameSystem.SetGameControlEffect( this.stanEffect, null );
					break;
				}
			}
		}
	}
	
	//オブジェクトが殺される時
	void OnDestroy(){
		// This check matters because Start subscribes only when a CharacterBase was found.
		if( this.charactorBase ) {
			//イベントハンドラ削除
			this.charactorBase.CurrentCommand.orderChangeEventHandle -= this.CharacterOrderChangeEventHandle;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
