using UnityEngine;

/// <summary>
/// ギミック拡張情報制御.
/// ギミックの追加情報を制御するスクリプトを
/// 要素に加える場合はここの変数に追加する.
/// </summary>
public class GimmickExtraControler : GfMonoBehaviour {

    #region public property

    /// <summary>
    /// Read-only from code; the value comes from the inspector.
    /// </summary>
    public ExtraTag extraTag {
        get { return _extraTag; }
    }
    #endregion

    #region private value

    /// <summary>
    /// ギミックの様々な状態を管理するラベル.
    /// クラスをアタッチする場合は、
    /// ここにラベルを加える.
    /// </summary>
    public enum ExtraTag {
        /// <summary>
        /// The default for an unset field.
        /// </summary>
        None = 0,
        BigBall,
    };

    [SerializeField] ExtraTag _extraTag;

    /// <summary>
    /// 青いバツを表示するか.
    /// </summary>
    [SerializeField] public bool invalidVasnishArea = false;
    /// <summary>
    /// 青いハートを表示するか.
    /// </summary>
    [SerializeField] public bool forceVasnishArea = false;

    #endregion

    private void Start () {
	}
	
	private void Update () {
	}
}
