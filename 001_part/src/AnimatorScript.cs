/*
 * Wraps a Unity Animator so each layer can run per-state start, update and end callbacks, and so
 * parameter values survive disabling and reloading. Awake finds the Animator, builds one
 * AnimatorData per layer and replays cached parameters. Every Update then walks the layers: it
 * compares each current state hash with the one seen last time, fires End and Start on a change,
 * runs the state's update callbacks and the end-of-state actions, and finally records each layer's
 * state and time. The Set* parameter methods write to both a name-keyed cache and the Animator,
 * and mirror the cache into two parallel serialized arrays that Awake reads back. State callbacks
 * must be registered after Awake, since Awake recreates the per-layer dictionaries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimatorScript : GfMonoBehaviour {

    // 内部で利用しているパラメータを一時保存するクラス
    [System.Serializable]
    class AnimatorParam {
        public enum Type {
            Trigger,        // トリガー
            Bool,           // フラグ
            Int,            // 整数
            Float,          // 実数
        }

        /// <summary>
        /// Sets the trigger or bool field by type and records type unconditionally, so passing Int
        /// or Float here stores that type with neither number field set.
        /// </summary>
        public AnimatorParam( Type type , bool p ){
			switch ( type ){
			case Type.Trigger:	// トリガー
                this.triggerParam   = p;
				break;
			case Type.Bool:		// フラグ
                this.boolParam = p;
				break;
			}
            this.type = type;
        }

        /// <summary>
        /// Stores the value only when type is Float; otherwise nothing is set and type keeps its
        /// default, Trigger. The int constructor below follows the same rule for Int.
        /// </summary>
        public AnimatorParam( Type type , float value ){
            if ( type == Type.Float ){
                this.floatParam = value;
                this.type = type;
            }
        }

        public AnimatorParam( Type type , int value ){
            if ( type == Type.Int ){
                this.intParam = value;
                this.type = type;
            }
        }

        // トリガー用
        public bool triggerParam {
            get { return _triggerParam; }
            set { _triggerParam = value; }
        }
        // フラグ用
        public bool boolParam {
            get { return _boolParam; }
            set { _boolParam = value; }
        }

        // 整数用
        public int intParam {
            get { return _intParam; }
            set { _intParam = value; }
        }

        // 実数用
        public float floatParam {
            get { return _floatParam; }
            set { _floatParam = value; }
        }

        public Type type {
            get { return _type; }
            set { _type = value; }
        }

        [SerializeField] bool _triggerParam;
        [SerializeField] bool _boolParam;
        [SerializeField] int _intParam;
        [SerializeField] float _floatParam;
        [SerializeField] Type _type;
    }

    // 管理用パラメータ情報
    [Serializable]
    class AnimatorData {
        /// <summary>
        /// Armed on each state change and cleared once stateEndAction has fired, so end actions run
        /// at most once per state entry.
        /// </summary>
        public bool stateEndActionEnable;
		/// <summary>
		/// Hash of the state seen on the previous UpdateAnimatorData pass. It starts at 0, so the
		/// first pass counts as a state change and fires Start for the initial state.
		/// </summary>
		public int lastAnimatorFuncHash;
        /// <summary>
        /// State hash that OnEnable and Awake replay; -1 means none.
        /// </summary>
        public int lastNameHash;
        /// <summary>
        /// Normalized time that OnEnable resumes from; -1 means none.
        /// </summary>
        public float lastNormalizedTime;
        /// <summary>
        /// Keyed by Animator.StringToHash of the state name and rebuilt empty by every Awake.
        /// </summary>
        public Dictionary<int,AnimatorScriptBase> funcDictionary;   // あくまでstateName↔Funcを保存しておくためのもの

        /// <summary>
        /// Fired when the current state reaches normalizedTime 1 while stateEndActionEnable is
        /// armed.
        /// </summary>
        public System.Action<AnimatorScript> stateEndAction;
        /// <summary>
        /// Invoked after every per-layer update pass, whether or not the state changed.
        /// </summary>
        public Action<AnimatorScript> updateEndAction;      // 修正できない気持ち悪さを解決するためのデリゲート

        public int layerIndex;
    }

    /// <summary>
    /// Serialized so the hash and time fields can outlive a reload; Awake keeps them only when the
    /// stored length still equals the layer count.
    /// </summary>
    [SerializeField] 
    [HideInInspector]
    private AnimatorData[] animatorDataArray;
    /// <summary>
    /// Name-keyed record of every parameter set through this class; ReflectParameter and
    /// ResetAllTrigger work from it.
    /// </summary>
    private Dictionary<string,AnimatorParam> animatorParamCash;


    // リセット対象のトリガー名を保存しておく
    [HideInInspector][SerializeField] string[] keyList;


    /// <summary>
    /// Parallel to keyList: entry i holds the value for keyList[i], and SaveAnimatorParam rewrites
    /// both together.
    /// </summary>
    [HideInInspector][SerializeField] AnimatorParam[] animatorParamList;
	

    Animator _animator;

    /// <summary>
    /// Lets OnEnable skip its restore on the first enable, which follows Awake.
    /// </summary>
    bool isFirstSetup = true;

    float _speed = 1f;
    

    public Animator animator {
        get { return _animator; }
    }

    /// <summary>
    /// Writes through to the Animator, so it needs the reference fetched in Awake; ReflectParameter
    /// reapplies it after restoring parameters.
    /// </summary>
    public float speed {
        get { return _speed; }
        set { 
            _speed = value;
            animator.speed = _speed;
        }
    }

    /// <summary>
    /// Restarts the state currently playing on layer at startTime, then runs the forced update so
    /// callbacks see the new time at once.
    /// </summary>
    public void SetNormalizedTime( int layer , float startTime ){
        // ターゲットレイヤーの再生中のモーションの情報を取得
        AnimatorStateInfo animatorState = animator.GetCurrentAnimatorStateInfo( layer );

        // 再生中のモーションを再生し直す
        animator.Play( animatorState.nameHash , layer , startTime );

        // 更新
        ForceUpdateAllLayer( 0f );
    }
    
    /// <summary>
    /// Each Play overload jumps to a state, runs the forced zero-time update so state-change
    /// callbacks fire immediately, and then records the requested hash for that layer.
    /// </summary>
    public void Play( int stateNameHash , int layer = 0 ){
        animator.Play( stateNameHash , layer );

        // 更新
        ForceUpdateAllLayer( 0f );

        // lastNameHashのみが更新がかからないので、空注入
        animatorDataArray[layer].lastNameHash = stateNameHash;
    }
    
    public void Play( string stateName , int layer = 0 ){
        animator.Play( stateName , layer );

        // 更新
        ForceUpdateAllLayer( 0f );

        // lastNameHashのみが更新がかからないので、空注入
        animatorDataArray[layer].lastNameHash = Animator.StringToHash( stateName );
    }
    
    public void Play( int stateNameHash , int layer , float normalizedTime ){
        animator.Play( stateNameHash , layer , normalizedTime );

        // 更新
        ForceUpdateAllLayer( 0f );

        // lastNameHashのみが更新がかからないので、空注入
        animatorDataArray[layer].lastNameHash = stateNameHash;
    }
    
    public void Play( string stateName , int layer , float normalizedTime ){
        animator.Play( stateName , layer , normalizedTime );

        // 更新
        ForceUpdateAllLayer( 0f );

        // lastNameHashのみが更新がかからないので、空注入
        animatorDataArray[layer].lastNameHash = Animator.StringToHash( stateName );
    }

    /// <summary>
    /// Calls ForceUpdate once per Animator layer. Each call advances the Animator by deltatime and
    /// runs Update over every layer, so with deltatime 0 only the callbacks repeat.
    /// </summary>
    private void ForceUpdateAllLayer( float deltatime ){
        for ( int i = 0; i < animator.layerCount; i++ ){
            ForceUpdate( deltatime );
        }
    }

    /// <summary>
    /// Fetches the Animator from this GameObject and prepares the per-layer data and the parameter
    /// cache that every other method relies on.
    /// </summary>
    public void Awake(){
        // Animatationオブジェクトの取得
        _animator = gameObject.GetComponent<Animator>();

        animator.speed = speed;

        // 管理用横断配列作成
        bool initedFlag = true;     // 完全初期化なのかデータが残っていたのか

        // Reuses serialized data only when it exists and matches the current layer count. For
        // example, three stored entries against a two-layer Animator are discarded and rebuilt.
        if ( animatorDataArray == null || animatorDataArray.Length != animator.layerCount ){
            animatorDataArray = new AnimatorData[animator.layerCount];
            initedFlag = false;
        }

        // すべてのレイヤー数分のクラスを用意する
        for ( int i = 0; i < animatorDataArray.Length; i++ ){
            if ( !initedFlag ){
                animatorDataArray[i] = new AnimatorData();
                animatorDataArray[i].stateEndActionEnable = false;
                animatorDataArray[i].lastAnimatorFuncHash = 0;
                animatorDataArray[i].lastNameHash = -1;     // -1が無し
                animatorDataArray[i].lastNormalizedTime = -1;
                animatorDataArray[i].layerIndex = i;
            }
            // Delegates and dictionaries are reset even on reused data, so no callback carries
            // over from before Awake.
            animatorDataArray[i].stateEndAction = null;
            animatorDataArray[i].updateEndAction = null;
            // 管理用関数格納用領域を確保
            animatorDataArray[i].funcDictionary = new Dictionary<int, AnimatorScriptBase>();
        }

        // セーブデータ復元
        animatorParamCash = new Dictionary<string, AnimatorParam>();

        // Rebuilds the cache from the parallel arrays. Arrays written by SaveAnimatorParam come
        // from dictionary keys, so their names are unique and Add meets no duplicates.
        if ( keyList != null ){
            // すべてのキーを、クラスに保存する
            for ( int i = 0; i < keyList.Length; i++ ){
                animatorParamCash.Add( keyList[i] , animatorParamList[i] );
            }
        }

        // Pushes the restored values into the Animator before any state is replayed.
        ReflectParameter();

        // 挿入ごとだ場合の回避
        if ( initedFlag ){
            // With surviving data, each layer that had a state is sent back to it at normalized
            // time 1. The hashes are saved first because the forced update below runs Update,
            // which overwrites lastNameHash.
            int[] savedHashes = new int[animatorDataArray.Length];
            for ( int i = 0; i < animatorDataArray.Length; i++ ){
                savedHashes[i] = animatorDataArray[i].lastNameHash;
                if ( savedHashes[i] != -1 ){
                    animator.Play( savedHashes[i] , i , 1f );
                }
            }
            ForceUpdateAllLayer( 0f );
            for ( int i = 0; i < animatorDataArray.Length; i++ ){
                if ( savedHashes[i] != -1 ){
                    // Puts the saved hash back and leaves layers without one (-1) at whatever the
                    // update recorded.
                    animatorDataArray[i].lastNameHash = savedHashes[i];
                }
            }
            return;
        }
    }

    /// <summary>
    /// Adds a handler to the named state on the given layer. The state entry is created on first
    /// use, and repeated calls stack handlers rather than replace them.
    /// </summary>
    public void SetStartFunc( string stateName , AnimatorScriptBase.Func startFunc , int layerIndex = 0 ){
        AnimatorScriptBase.SetStartFunc( ref animatorDataArray[layerIndex].funcDictionary , stateName , startFunc );
    }

    public void SetUpdateFunc( string stateName , AnimatorScriptBase.Func updateFunc , int layerIndex = 0 ){
        AnimatorScriptBase.SetUpdateFunc( ref animatorDataArray[layerIndex].funcDictionary , stateName , updateFunc );
    }

    public void SetEndFunc( string stateName , AnimatorScriptBase.Func endFunc , int layerIndex = 0 ){
        AnimatorScriptBase.SetEndFunc( ref animatorDataArray[layerIndex].funcDictionary , stateName , endFunc );
    }


    /// <summary>
    /// Start以後後に使用される、強制アップデート
    /// ※SlowMotion実装のために使用していたのですが、
    /// ※ヒットストップ系統以外では使わないでください。
    /// </summary>
    /// <param name="deltatime"></param>
    public void ForceUpdate( float deltatime ){
        // Does nothing until Awake has found an Animator. Callbacks for the current state run
        // synchronously inside this call.
        if ( animator ){
            animator.Update( deltatime );
            Update();
        }
    }


    /// <summary>
    /// Each layer's pass forces a zero-time Animator update before reading its state; afterwards
    /// each layer's state and time are recorded for OnEnable.
    /// </summary>
    void Update() {
        // StateUpdateのハンドリング用Func
        for ( int i = 0; i < animator.layerCount; i++ ){
            UpdateAnimatorData( ref animatorDataArray[i] );
        }

        SaveCurrentParameter();
    }

    public void AddUpdateEndFunc( Action<AnimatorScript> updateEndAction , int layerIndex = 0 ){
        animatorDataArray[layerIndex].updateEndAction += updateEndAction;
    }

    /// <summary>
    /// Combined with +=, so adding the same delegate twice runs it twice per state end, and each
    /// RemoveStateEndFunc call removes one copy.
    /// </summary>
    public void AddStateEndFunc( Action<AnimatorScript> stateEndAction , int layerIndex = 0 ){
        animatorDataArray[layerIndex].stateEndAction += stateEndAction;
    }

    public void RemoveStateEndFunc( Action<AnimatorScript> stateEndAction , int layerIndex = 0 ){
        animatorDataArray[layerIndex].stateEndAction -= stateEndAction;
    }

    /// <summary>
    /// Runs one layer's state bookkeeping. The previous state's End runs before the new state's
    /// Start, and Start runs before Update in the same pass. lastAnimatorFuncHash is written only
    /// at the end, so the next pass compares against this one.
    /// </summary>
    private void UpdateAnimatorData( ref AnimatorData animatorData ){

        // 無理矢理のアップデート
        animator.Update( 0 );
        
        // 現在のステートの名前ハッシュ値取得
        AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo( animatorData.layerIndex );
        int nameHash = currentAnimatorStateInfo.nameHash;

        // 現在のステートの開始関数があれば取得しておく
        AnimatorScriptBase nowNameStateFunc = null;
        if ( animatorData.funcDictionary.ContainsKey( nameHash ) ){
            nowNameStateFunc = animatorData.funcDictionary[ nameHash ];
        }

        // 違ったら開始をリバースすると同時に、ステートの終了化も行う
        if ( animatorData.lastAnimatorFuncHash != nameHash ){
            animatorData.lastNameHash = nameHash;
            ResetAllTrigger();

            // 前のステート終了
            AnimatorScriptBase lastNameStateFunc = null;
            if ( animatorData.funcDictionary.ContainsKey( animatorData.lastAnimatorFuncHash ) ){
                lastNameStateFunc = animatorData.funcDictionary[ animatorData.lastAnimatorFuncHash ];
            }

            // 現在のステート開始
            if ( lastNameStateFunc != null ){
                lastNameStateFunc.End();
            }

            if ( nowNameStateFunc != null ){
                nowNameStateFunc.Start();
            }

            // ステート終了判定用アクションを有効化
            animatorData.stateEndActionEnable = true;
        } 

        // ステートアップデート処理があれば実行
        if ( nowNameStateFunc != null ){
            nowNameStateFunc.Update();
        }

        // 更新完了時の動作
        if ( animatorData.updateEndAction != null ){
            animatorData.updateEndAction( this );
        }

        // 終了時のアクションを判定
        if ( animator.GetCurrentAnimatorStateInfo( animatorData.layerIndex ).normalizedTime >= 1.0f && animatorData.stateEndActionEnable ){
            if ( animatorData.stateEndAction != null ){
                animatorData.stateEndAction( this );
                animatorData.stateEndActionEnable = false;
            }
        }

        // ステート変更判定用 最終ステート番号保存
        animatorData.lastAnimatorFuncHash = nameHash;
    }

    /// <summary>
    /// アクティブになった時に状態の保存するように
    /// </summary>
    void OnEnable(){
        // After the first enable, reapplies cached parameters and replays each layer at its last
        // recorded state and time. Layers whose hash or time is still -1 are skipped.
        if ( !isFirstSetup ){
            // 現在のパラメータ状態保存
            if ( animator ){
                ReflectParameter();
                for ( int i = 0; i < animator.layerCount; i++ ){
                    AnimatorData animatorData = animatorDataArray[i];
                    if ( animatorData.lastNameHash != -1 && animatorData.lastNormalizedTime != -1 ){
                        animator.Play( animatorData.lastNameHash , animatorData.layerIndex , animatorData.lastNormalizedTime );
                    }
                }
            }
        } else {
            isFirstSetup = false;
        }
    }

    /// <summary>
    /// ステートを保存する
    /// </summary>
    private void SaveCurrentParameter(){
        // Runs at the end of every Update, so the stored values describe the last evaluated frame.
        for ( int i = 0; i < animator.layerCount; i++ ){
            animatorDataArray[i].lastNameHash = animator.GetCurrentAnimatorStateInfo( animatorDataArray[i].layerIndex ).nameHash;
            animatorDataArray[i].lastNormalizedTime = animator.GetCurrentAnimatorStateInfo( animatorDataArray[i].layerIndex ).normalizedTime;
        }
    }

    /// <summary>
    /// ロード時に画面復帰させる
    /// </summary>
    private void ReflectParameter(){
        // Each cached parameter is written to the Animator according to its stored type. A trigger
        // flagged false is explicitly reset, so a restored Animator does not keep a stale trigger.
        foreach( string key in animatorParamCash.Keys ){
            // クラスを抜き出す
            AnimatorParam param = animatorParamCash[key];
            switch( param.type ){
                case AnimatorParam.Type.Int:
                    animator.SetInteger( key , param.intParam );
                break;
                case AnimatorParam.Type.Bool:
                    animator.SetBool( key , param.boolParam );
                break;
                case AnimatorParam.Type.Float:
                    animator.SetFloat( key , param.floatParam );
                break;
                case AnimatorParam.Type.Trigger:
                    if ( param.triggerParam ){
                        animator.SetTrigger( key );
                    } else {
                        animator.ResetTrigger( key );
                    }
                break;
            }
        }

        animator.speed = speed;
    }

    /// <summary>
    /// Clears only the cached flags and does not rebuild the serialized arrays. The cache and
    /// animatorParamList hold the same AnimatorParam objects, so the cleared flags show there too.
    /// </summary>
    private void ResetAllTrigger(){
        foreach( string key in animatorParamCash.Keys ){
            // クラスを抜き出す
            AnimatorParam param = animatorParamCash[key];
            if ( param.type == AnimatorParam.Type.Trigger ){
                param.triggerParam = false;
            }
        }
    }

    /// <summary>
    /// アニメーターのステートをリセットする関数
    /// SlowMotionには使用されない関数
    /// </summary>
    /// <param name="name"></param>
    public void ResetTrigger( string name ){
        // Like every setter, this replaces the cache entry and rebuilds the serialized arrays
        // before changing the Animator. Before Awake the cache is null and the call does nothing.
        if ( animatorParamCash != null ){
            animatorParamCash[name] = new AnimatorParam( AnimatorParam.Type.Trigger , false );
            SaveAnimatorParam();
            animator.ResetTrigger( name );
        }
    }

    /// <summary>
    /// アニメーターのステートをSetする関数
    /// SlowMotionには適用されない
    /// </summary>
    /// <param name="name"></param>
    public void SetTrigger( string name ){
        // 他に同じ名前のトリガーが有効になっているものが無いかのチェック
        foreach( string key in animatorParamCash.Keys ){
            // クラスを抜き出す
            AnimatorParam param = animatorParamCash[key];
            // Any other trigger still flagged true in the cache is reported, but the new trigger
            // is set anyway. Flags clear through ResetTrigger or on the next state change.
            if ( param.type == AnimatorParam.Type.Trigger 
            && name != key
            && param.triggerParam ){
                Debug.LogError( "複数のトリガーを同時にセットすることは出来ません" );
            }
        }

        if ( animatorParamCash != null ){
            animatorParamCash[name] = new AnimatorParam( AnimatorParam.Type.Trigger , true );
            SaveAnimatorParam();
            animator.SetTrigger( name );
        }
    }

    /// <summary>
    /// The getters read the Animator directly, not the cache.
    /// </summary>
    public bool GetBool( string name ){
        return animator.GetBool( name );
    }

    public void SetBool( string name , bool value ){
        if ( animatorParamCash != null ){
            animatorParamCash[name] = new AnimatorParam( AnimatorParam.Type.Bool , value );
            SaveAnimatorParam();
            animator.SetBool( name , value );
        }
    }

    public float GetFloat( string name ){
        return animator.GetFloat( name );
    }

    public void SetFloat( string name , float value ){
        if ( animatorParamCash != null ){
            animatorParamCash[name] = new AnimatorParam( AnimatorParam.Type.Float , value );
            SaveAnimatorParam();
            animator.SetFloat( name , value );
        }
    }

    public int GetInteger( string name ){
        return animator.GetInteger( name );
    }

    public void SetInteger( string name , int value ){
        if ( animatorParamCash != null ){
            animatorParamCash[name] = new AnimatorParam( AnimatorParam.Type.Int , value );
            SaveAnimatorParam();
            animator.SetInteger( name , value );
        }
    }   

    public AnimatorStateInfo GetCurrentAnimatorStateInfo( int layerIndex ){		
        return animator.GetCurrentAnimatorStateInfo( layerIndex );
    }

    /// <summary>
    /// Dictionary Keys and Values enumerate in matching order, so index i in both arrays describes
    /// the same parameter.
    /// </summary>
    private void SaveAnimatorParam(){
        // キーリスト作成(クラスでの保存)
        keyList = new string[animatorParamCash.Count];
        animatorParamList = new AnimatorParam[animatorParamCash.Count];

		animatorParamCash.Keys.CopyTo( keyList , 0 );
		animatorParamCash.Values.CopyTo( animatorParamList , 0 );
    }
}
