/*
 * Keeps a list of objects inactive until the mound breaks. Start deactivates every non-null entry,
 * and the BreakCallBack override activates them again.
 */
using UnityEngine;


/// <summary>
/// ゴミの小山
/// </summary>
public class GarbageMound : ReactionObjectBase {
    #region private value

    /// <summary>
    /// 壊れたときに消えるオブジェクトのリスト.
    /// </summary>
    [SerializeField]
    private GameObject[] hideObjectList;

    #endregion

    #region monobehaviour method

    protected new void Start() {
        base.Start();

        // 非表示にするオブジェクトを全て非表示に
        if ( hideObjectList.Length > 0 ) {

            foreach ( GameObject gameObject in hideObjectList ) {
                // Empty slots in the inspector list are skipped in both loops.
                if ( gameObject ) {
                    gameObject.SetActive( false );
                }
            }
        }
    }

    #endregion

    protected override void BreakCallBack() {
        // 壊れたときに表示する
        if ( hideObjectList.Length > 0 ) {

            foreach ( GameObject gameObject in hideObjectList ) {
                if ( gameObject ) {
                    gameObject.SetActive( true );
                }
            }
        }
    }
}
