/*
 * Holds the start, update and end handlers for one animator state. Its static helpers add handlers
 * to a per-layer dictionary keyed by state-name hash, creating entries on demand.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 各アニメーションステートごとに実行される、処理の基底クラス
/// </summary>
public class AnimatorScriptBase {
    public delegate void Func();

    public event Func startFunc;
    public event Func updateFunc;
    public event Func endFunc;

    /// <summary>
    /// Each Set helper hashes the name, ensures an entry exists and appends the handler to the
    /// matching event, so handlers for one state accumulate.
    /// </summary>
    public static void SetStartFunc( ref Dictionary<int,AnimatorScriptBase> funcDictionary , string stateName , Func startFunc ){
        int nameHash = CheckAndCreateScriptBase( funcDictionary , stateName );

        // 開始関数登録
        AnimatorScriptBase animatorScriptBase = funcDictionary[nameHash];
        animatorScriptBase.startFunc += startFunc;
    }

    public static void SetUpdateFunc( ref Dictionary<int,AnimatorScriptBase> funcDictionary , string stateName , Func updateFunc ){
        int nameHash = CheckAndCreateScriptBase( funcDictionary , stateName );

        // 更新関数登録
        AnimatorScriptBase animatorScriptBase = funcDictionary[nameHash];
        animatorScriptBase.updateFunc += updateFunc;
    }

    public static void SetEndFunc( ref Dictionary<int,AnimatorScriptBase> funcDictionary , string stateName , Func endFunc ){
        int nameHash = CheckAndCreateScriptBase( funcDictionary , stateName );

        // 終了関数登録
        AnimatorScriptBase animatorScriptBase = funcDictionary[nameHash];
        animatorScriptBase.endFunc += endFunc;
    }

    /// <summary>
    /// Uses Animator.StringToHash, the same hash the Animator reports as nameHash, so lookups in
    /// UpdateAnimatorData match.
    /// </summary>
    private static int CheckAndCreateScriptBase( Dictionary<int,AnimatorScriptBase> funcDictionary , string stateName ){
        int nameHash = Animator.StringToHash( stateName );
        if ( !funcDictionary.ContainsKey( nameHash ) ){
            funcDictionary[nameHash] = new AnimatorScriptBase();
        }

        return nameHash;
    }

    /// <summary>
    /// Each invoker does nothing when no handler has been added.
    /// </summary>
    public virtual void Start(){
        if ( startFunc != null ){
            startFunc();
        }
    }

    public virtual void Update(){
        if ( updateFunc != null ){
            updateFunc();
        }
    }

    public virtual void End(){
        if ( endFunc != null ){
            endFunc();
        }
    }
}
