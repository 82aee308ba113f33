/*
 * Runs on each scene load and applies a replacement chosen by replaceType and replaceName. For SE
 * it hands this object's AudioSource clip to SoundControl under replaceName. For TEXTURE and
 * PREFAB it scans every GameObject in the scene for that exact name. It then either passes this
 * object's GUITexture texture to the match's AnimeBase, or puts a copy of this object in the
 * match's place. When Replace is false, only SE does anything: SoundControl is asked to drop the
 * changed sound.
 */
using UnityEngine;

/// <summary>
/// DLCを交換するクラス
/// </summary>
public class DLCReplace : MonoBehaviour
{
    /// <summary>
    /// 交換種別
    /// </summary>
    enum REPLACE_TYPE
    {
        TEXTURE = 0,    //テクスチャ
        PREFAB,         //プレハブ
        SE,             //効果音
    }


	//種別
	[SerializeField]
	REPLACE_TYPE replaceType = REPLACE_TYPE.PREFAB;
	//交換対象の名前
	[SerializeField]
	string replaceName = string.Empty;
    //交換フラグ trueで交換する、falseなら交換をやめる
    bool replace = true;
    /// <summary>
    /// trueで交換する、falseなら交換をやめる
    /// </summary>
    public bool Replace
    {
        get { return replace; }
        set { replace = value; }
    }



    /// <summary>
    /// シーンロード時に呼ばれる
    /// </summary>
    void OnLevelWasLoaded()
    {
     
        // Replace starts true; setting it false before the next load switches this component from
        // applying to removing.
        if (replace)
        {
            //交換する
            if (replaceType == REPLACE_TYPE.SE)
            {
                //SE差し替え 
                //名前がなければ何もしない
                if (!string.IsNullOrEmpty(replaceName))
                {
                    //音追加
                    AudioSource tmpAu = GetComponent<AudioSource>();
                    if (tmpAu)
                    {
                        // Nothing is registered when this object has no AudioSource.
                        SoundControl.ChangeSE(replaceName, tmpAu.clip);
                    }
                }
            }
            else
            {
                //シーン上のオブジェクトを取る。
                GameObject[] tmp = FindObjectsOfType<GameObject>();

                //全オブジェクトを走査
                foreach (GameObject go in tmp)
                {
                    //名前で検索
                    if (go.name == replaceName)
                    {
                        // Every object with a matching name is handled, so PREFAB makes one copy
                        // per match.
                        switch (replaceType)
                        {
                            case REPLACE_TYPE.TEXTURE:
                                //移すオブジェクト
                                AnimeBase cb = go.GetComponent<AnimeBase>();

                                if (cb)
                                {
                                    //移される方のオブジェクト
                                    GUITexture guiT = GetComponent<GUITexture>();

                                    //テクスチャ設定
                                    if (guiT)
                                    {
                                        // The GUITexture is read and then left disabled, so it
                                        // doesn't draw on its own.
                                        guiT.enabled = true;
                                        cb.ChangeMainTexture(guiT.texture);
                                        guiT.enabled = false;
                                    }
                                }
                                break;
                            case REPLACE_TYPE.PREFAB:
                                //プレハブの交換
                                GameObject objP = Instantiate(this.gameObject) as GameObject;
                                //複製から自身のコンポーネントを取り除く
                                DestroyImmediate(objP.GetComponent<DLCReplace>());

                                //位置姿勢設定
                                objP.transform.parent = go.transform.parent;
                                // Local values are copied after reparenting, so the copy takes the
                                // removed object's place under the same parent.
                                objP.transform.localPosition = go.transform.localPosition;
                                objP.transform.localRotation = go.transform.localRotation;
                                objP.transform.localScale = go.transform.localScale;

                                //元のオブジェクトを消す
                                Destroy(go);
                                break;
                        }
                    }
                }
            }
        }
        else
        {
            //交換をやめる
            if (replaceType == REPLACE_TYPE.SE)
            {
                //SEのリムーバー 
                SoundControl.removeChangedSE(replaceName);
            }
        }
    }



}
