/*
 * Keeps an inactive template of everything placed under this button and shows a live clone of it.
 * Each trigger destroys the clone and instantiates a fresh one, putting the objects back in their
 * starting state.
 */
using UnityEngine;

public class ObjectReseter : ButtonBase {
    GameObject duplicateBaseObject;
	GameObject duplicateObject;

	// Use this for initialization
	void Start () {
        base.Start();

		duplicateBaseObject = CollectRootObject ();
		duplicateBaseObject.SetActive (false);
		duplicateObject = Duplicate ();
	}

	GameObject CollectRootObject(){
        //新しいRoot作成
        GameObject root = new GameObject("root");
        root.transform.position = this.transform.position;

        //ここにある全オブジェクトを新Root以下にインポート
        while (transform.childCount != 0)
        {
            this.transform.GetChild(0).gameObject.transform.parent = root.transform;
        }
        root.transform.parent = this.transform;

        return root;
    }

	GameObject CreateRoot(){
		GameObject root = new GameObject ("root");
		root.transform.parent = this.transform;
		root.transform.localPosition = Vector3.zero;
		return root;
	}

	GameObject Duplicate(){
		GameObject obj = Instantiate (duplicateBaseObject) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.SetActive (true);
		return obj;
	}

    protected override void Trigger( ButtonType option )
    {
		Destroy (duplicateObject);
		duplicateObject = Duplicate ();
    }

}
