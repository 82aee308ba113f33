/*
 * Destroys the root object of any non-trigger collider that enters or stays in this trigger. A
 * GimmickExtraControler on the collider's object can exempt it (invalidVasnishArea) or force
 * destruction even for trigger colliders (forceVasnishArea). Characters whose isTrumbo returns
 * true are never destroyed.
 */
using UnityEngine;

/// <summary>
/// 範囲内にあるオブジェクトを破棄する
/// 例外的処理で、特定オブジェクトのみ破棄する場所用
/// 基本TriggerZoneCollider使用してね。使用方法は他のスクリプト見て
/// 使用オブジェクト役割はZoneCollider参照してね
/// 
/// 
///	gimmickExtraControlに行数指定あり
/// </summary>
public class VanishArea : GfMonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

	void OnTriggerEnter(Collider other)
	{
        DeleteObject(other);
	}
	
    
    void OnTriggerStay(Collider other)
    {
        DeleteObject(other);
    }
    
    private void DeleteObject(Collider other)
    {
        // The controller is looked up on the collider's own object, not on the root that gets
        // destroyed.
        GimmickExtraControler controler = other.gameObject.GetComponent<GimmickExtraControler>();
        bool force = false;

        if (controler)
        {
            if (controler.invalidVasnishArea)
                return;
            else
                force = controler.forceVasnishArea;
        }

        // Destroying the root removes the whole hierarchy, not only the touching child.
        GameObject delObject = other.transform.root.gameObject;
        if (other.isTrigger && !force)
        {
            return;
        }        

        CharacterBase character = CharacterBase.GetCharacterBase(delObject);
        if (character && character.isTrumbo())
        {
            return;
        }

        Destroy(delObject);
	}
}
