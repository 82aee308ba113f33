using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Menu layer base: applies enable or disable requests a frame later, runs end-of-animation
/// callbacks, and forwards input only while it is the active layer.
/// </summary>
public class UIBase : GfMonoBehaviour {

	/// <summary>
	/// 入力を受け付けられる時に毎フレーム呼ばれる
	/// </summary>
	public event System.Action<UIBase> KeyUpdate;

	/// <summary>
	/// レイヤーの基底だけが実行するUpdate
	/// </summary>
	/// <value>The layer update.</value>
	public event System.Action<UIBase> LayerUpdate;

	/// <summary>
	/// OnEnableが呼ばれた際に
	/// </summary>
	public event System.Action<UIBase> OnEnable;

	/// <summary>
	/// OnDisableが呼ばれた際に
	/// </summary>
	public event System.Action<UIBase> OnDisable;
	
	/// <summary>
	/// オンオフ切り替えのリクエスト
	/// </summary>
	enum EnableRequest {
		Enable,									//オンリクエスト
		Disable,								//オフリクエスト
		None,									//リクエストなし
	}
	
	public delegate void EndCheckFunction();
	
	/// <summary>
	/// このレイヤーの終了が終了する際に呼び出される。
	/// </summary>
	public event System.Action<UIBase> uiEndEvent;
	
	/// <summary>
	/// オンオフの管理
	/// </summary>
	/// <value>Activeがオンの時はTrue</value>
	public virtual bool isEnabled {
		get { return _isEnabled; }
	}
					/// <summary>
					/// Changes only inside Update, so isEnabled lags one frame behind
					/// SetEnableRequest.
					/// </summary>
					bool		_isEnabled;				//描画の開始　終了の管理
					EnableRequest enableRequest = EnableRequest.None;
	
	/// <summary>
	/// UI操作できないように
	/// </summary>
	/// <value><c>true</c> if is input reject; otherwise, <c>false</c>.</value>
	public bool isInputReject{
		get{ return _isInputReject; }
		protected set{ _isInputReject = value; }
	}
		 			bool _isInputReject;

	/// <summary>
	/// アニメーションの終了待ちをしているか
	/// </summary>
	/// <value><c>true</c> if waiting for an animation; otherwise, <c>false</c>.</value>
	public bool isWaitingAnime{
		get{ return animeWaitList.Count != 0; }
	}

	/// <summary>
	/// Animeが終了し処理があったときの挙動
	/// </summary>
	struct AnimeWaitData{
		public Animator				animator;			//対象のアニメーター
		public int					endStateHash;		//アニメーションが終わったと判定する
		public System.Action		endAction;			//終了時に呼ぶ
	}
	/// <summary>
	/// アニメーションの終了待ちのデータ
	/// </summary>
	[SerializeField]
	List<AnimeWaitData>		animeWaitList;

	public UIMonopoly		uiMonopoly;

	/// <summary>
	/// 毎回Inputを受け付けると、アニメーションで２重で反応してしまうのを防止する。
	/// </summary>
	bool					skipKeyInput = false;

	protected void Awake() {
		animeWaitList = new List<AnimeWaitData>();
	}

    /// <summary>
    /// Loops backward because entries are removed during iteration.
    /// </summary>
    protected void Update()
    {
		//アニメーションの終了待ちと終了時点の処理
		if(animeWaitList != null){
			for ( int i = animeWaitList.Count - 1 ; 0 <= i ; i-- ) {

				AnimatorStateInfo info = animeWaitList[i].animator.GetCurrentAnimatorStateInfo(0);		//現在のアニメーション

				// The end callback runs only when the finished state is the expected one; a wait
				// whose animator never reaches that state stays and blocks input.
				if (1 <= info.normalizedTime) {		//終了時点
					if (info.nameHash == animeWaitList[i].endStateHash){
						if ( animeWaitList[i].endAction != null ) {
							animeWaitList[i].endAction();
						}
						animeWaitList.RemoveAt( i );
					}
				}
			}
		}

		switch (enableRequest) {
		case EnableRequest.Enable:
			enableRequest = EnableRequest.None;
			_isEnabled = true;
			OnEnableUI();
			if (OnEnable != null) {
				OnEnable(this);
			}
			//アニメーションのOnEnable時にアニメーションなどを反映するために一フレーム時間を使って処理を終了させるようにする
			skipKeyInput = true;
			break;
		case EnableRequest.Disable:
			enableRequest = EnableRequest.None;
			_isEnabled = false;
			OnDisableUI();
			if (OnDisable != null) {
				OnDisable(this);
			}
			break;
		}
		// Exits so a request made during the OnEnable or OnDisable handlers takes effect next
		// frame before any input.
		if (enableRequest != EnableRequest.None) {
			return;
		}
		// Runs only while a UIMonopoly owns the layer; UIMonopoly assigns it to the active layer
		// and clears it when the layer is disabled.
		if (LayerUpdate != null && uiMonopoly != null) {
			LayerUpdate(this);
		}
		if (
			!isInputReject && 
			uiMonopoly != null && 
			uiMonopoly.ChekcEnableInput() && 
			!isWaitingAnime) {
			if (KeyUpdate != null) {				//入力カラの呼び出し
				if (!skipKeyInput) {
					KeyUpdate(this);
				}else{
					skipKeyInput = false;
				}
			}
		}
    }

	/// <summary>
	/// アニメーションの再生後終了時に指定した処理を行う。
	/// </summary>
	/// <param name="animator">Animator.</param>
	/// <param name="playStateName">Play state name.</param>
	/// <param name="endAction">End action.</param>
	public void PlayAndWaitAnime( Animator animator, string playStateName, string endStateName = "", System.Action endAction = null ){

		//再生
		animator.Play(playStateName, 0, 0);

		WaitAnime( animator, playStateName, endStateName , endAction );
	}

	/// <summary>
	/// アニメーションの再生後終了時に指定した処理を行う。
	/// </summary>
	/// <param name="animatorScript">AnimatorScript.</param>
	/// <param name="playStateName">Play state name.</param>
	/// <param name="endAction">End action.</param>
	public void PlayAndWaitAnime( AnimatorScript animatorScript, string playStateName, string endStateName = "", System.Action endAction = null ){

		//スクリプト式のアニメーションの再生
		animatorScript.Play( playStateName, 0, 0);

		WaitAnime( animatorScript.animator, playStateName, endStateName , endAction );
	}

	/// <summary>
	/// Animator式のアニメーションが終了時に指定した処理を行う。
	/// AnimatorScriptを使う場合は<seealso cref="WaitAnime(AnimatorScript, string, string, System.Action)"/>
	/// <param name="animatorScript">Animator.</param>
	/// <param name="startStateName">始めに流していたアニメーションの名前</param>
	/// <param name="endStateName">終了したのかを確認するためのstateName</param>
	/// <param name="action">指定した処理</param>
	/// </summary>
	void WaitAnime( AnimatorScript animatorScript, string startStateName, string endStateName, System.Action endAction = null ){
		WaitAnime( animatorScript.animator, startStateName, endStateName, endAction);
	}

	/// <summary>
	/// Animator式のアニメーションが終了時に指定した処理を行う。
	/// AnimatorScriptを使う場合は<seealso cref="WaitAnime(AnimatorScript, string, string, System.Action)"/>
	/// </summary>
	/// <param name="animatorScript">Animator.</param>
	/// <param name="startStateName">始めに流していたアニメーションの名前</param>
	/// <param name="endStateName">終了したのかを確認するためのstateName</param>
	/// <param name="Action">指定した処理</param>
	void WaitAnime(Animator animator, string startStateName, string endStateName, System.Action endAction = null){

		AnimeWaitData	newData = new AnimeWaitData();		//新しいデータの作成
		
		//パラメータの設定
		newData.animator = animator;						//対象となるアニメーション
		newData.endAction = endAction;							//終了時に実行する関数
		
		// Passing an empty end name waits for the played state itself.
		if (endStateName == string.Empty) {
			endStateName = startStateName;
		}
		
		//アニメーション終了時の判定に用いる状態名の保持
		string fullStateName = animator.GetLayerName( 0 ) + "." + endStateName;
		newData.endStateHash =  Animator.StringToHash(fullStateName);
		
		//待ちリストへの追加
		animeWaitList.Add(newData);
	}


	/// <summary>
	/// オンオフ処理
	/// </summary>
	/// <param name="enable">
	/// オンオフ切り替え
	/// </param>
	public bool SetEnableRequest(bool enable) {
		// Fails while a request is still pending; callers lose the second request instead of
		// queueing it.
		if (enableRequest != EnableRequest.None) {
			return false;
		}
		if (enable) {
			//オンをリクエスト
			enableRequest = EnableRequest.Enable;
		}else{
			//オフをリクエスト
			enableRequest = EnableRequest.Disable;
		}
		return true;
	}

	/// <summary>
	/// UIがオンになった際にする挙動
	/// </summary>
	virtual public void OnEnableUI() {
	}

	/// <summary>
	/// UIがオフになった際に実行するメソッド
	/// </summary>
	virtual public void OnDisableUI() {
	}
	
	/// <summary>
	/// このレイヤーの次のレイヤーを登録する。
	/// </summary>
	/// <param name="uiBase">次のレイヤー</param>
	public void SetNextController( UIBase uiBase ) {
		uiMonopoly.SetNextController( uiBase );
	}
	
	/// <summary>
	/// このレイヤーの入力受付を終了し、一つ前のレイヤーに戻します。
	/// 終了時と開始時に行う処理の設定はこのクラスを継承して行ってください
	/// </summary>
	public UIBase EndControllThisLayer(){
		// The end event fires before the layer is popped.
		if (uiEndEvent != null) uiEndEvent(this);
		return uiMonopoly.EndControllThisLayer ();
	}
}
