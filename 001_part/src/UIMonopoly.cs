/*
 * Keeps a stack of UIBase layers whose top layer is the one in control. Handovers are deferred:
 * the outgoing layer is asked to disable. Only when its OnDisable event fires during its Update is
 * the next layer pushed or enabled and given this UIMonopoly. InputEnableCheck lets the owner
 * block input for any layer that asks ChekcEnableInput.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMonopoly {

	/// <summary>
	/// 今現在の操作をしている者
	/// </summary>
	Stack<UIBase>	controllerStack;
	/// <summary>
	/// 操作が終わった際に次に操作する者
	/// </summary>
	UIBase			nextUiBase;

	public UIMonopoly() {
		controllerStack = new Stack<UIBase>();
	}
	
	/// <summary>
	/// UIが反応できる環境かを判定する
	/// </summary>
	public event System.Func<bool> InputEnableCheck;

	/// <summary>
	/// UIの制御の引き渡し
	/// </summary>
	/// <param name="uiBase"></param>
	public void SetNextController( UIBase uiBase ) {
		// While a layer is active, the new one waits in nextUiBase and is pushed by
		// oldLayer_OnDisablePush once the old layer has disabled.
		if ( controllerStack.Count > 0 ) {		//すでに何かが操作している最中の場合
			UIBase oldLayer = controllerStack.Peek();
			oldLayer.OnDisable += new System.Action<UIBase> ( oldLayer_OnDisablePush );
			oldLayer.SetEnableRequest(false);
			nextUiBase = uiBase;
		}else{									//操作してない場合は代入して終やり
			// With an empty stack, the layer is pushed and enabled at once.
			controllerStack.Push( uiBase );
			uiBase.SetEnableRequest(true);
			uiBase.uiMonopoly = this;
		}
	}

	/// <summary>
	/// 代入した際に行う
	/// </summary>
	public UIBase EndControllThisLayer() {
		// Pop on an empty stack throws InvalidOperationException. The returned layer is the new
		// top, or null, and its re-enable waits for the popped layer's OnDisable.
		UIBase delUiBase = controllerStack.Pop();
		UIBase nextLayer = null;
		
		if (controllerStack.Count > 0) {		//階層の入れ替え
			nextLayer = controllerStack.Peek();
		}else{								//終わりが無い為、全ての階層を無くす
		}
		
		delUiBase.OnDisable += new System.Action<UIBase> ( oldLayer_OnDisable );
		delUiBase.SetEnableRequest(false);
		
		nextUiBase = nextLayer;

		return nextLayer ;
	}

	/// <summary>
	/// 切り替えの際のレイヤーが終了したことを確認する処理。
	/// 代入する際に行われる。
	/// </summary>
	/// <param name="obj"></param>
	void oldLayer_OnDisable(UIBase obj)	{
		obj.uiMonopoly = null;
		obj.OnDisable -= new System.Action<UIBase> ( oldLayer_OnDisable );
		// Unity's bool conversion treats both null and destroyed objects as false.
		if (nextUiBase) {
			nextUiBase.SetEnableRequest(true);
			nextUiBase.uiMonopoly = this;
			nextUiBase = null;
		}
	}

	/// <summary>
	/// 切り替えの際のレイヤーが終了したことを確認する処理。
	/// 代入ではなく、積み重ねる際に行われる。
	/// </summary>
	/// <param name="obj"></param>
	void oldLayer_OnDisablePush(UIBase obj)	{
		obj.uiMonopoly = null;
		obj.OnDisable -= new System.Action<UIBase> ( oldLayer_OnDisablePush );
		if (nextUiBase) {
			controllerStack.Push( nextUiBase );
			nextUiBase.SetEnableRequest(true);
			nextUiBase.uiMonopoly = this;
			nextUiBase = null;
		}
	}
	
	/// <summary>
	/// 今現在動いているレイヤーを取得する。
	/// </summary>
	/// <returns></returns>
	public UIBase GetCurrentLayer() {
		if (controllerStack.Count > 0) return controllerStack.Peek ();
		return null;
	}

	public void EndMonopoly() {
		// Each pass pops one layer, so the loop ends with an empty stack.
		while (controllerStack.Count > 0) {
			EndControllThisLayer();		//階層の入れ替え
		}
	}

	/// <summary>
	/// UIが反応できる環境かを判定する。
	/// </summary>
	/// <returns></returns>
	public bool ChekcEnableInput() {
		// Without a handler, input is allowed.
		if (InputEnableCheck != null) {
			return InputEnableCheck();
		}
		return true;
	}
}
