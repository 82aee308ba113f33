/*
 * Loads a Unity asset bundle and passes what it builds to a callback. DLC bundles are read from
 * beside the data folder, and other types from StreamingAssets/Steam. Start launches the Download
 * coroutine: for DLC only when SteamManager is initialized, otherwise only when the file exists.
 * DEMO instantiates the first GameObject in the bundle and passes it to the callback. GRAPHICS
 * instantiates the bundle's main asset. Both of these then destroy the loader. DLC copies every
 * loaded object that has DLCReplace, keeps the copies across scenes, and passes them to the
 * callback; SetDLCActive toggles them later.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class DLCLoader : MonoBehaviour {
	public enum LOAD_TYPE {
		DLC,
		DEMO,
		GRAPHICS,
	}

	public delegate void Callback(GameObject[] obj);
	private Callback callbackFunc;
	private List<GameObject> replaceList;
	private string bundleURL;
	private LOAD_TYPE loadType;

	/// <summary>
	/// Nothing is loaded here; loading starts from Start once Unity runs it on the new object.
	/// </summary>
	public static DLCLoader Load(string urlname, Callback dcb = null, LOAD_TYPE lt = LOAD_TYPE.DLC) {
		GameObject g = new GameObject("DLC");
		DLCLoader dlc = g.AddComponent<DLCLoader>();
		dlc.callbackFunc = dcb;
		dlc.loadType = lt;

		if (lt == LOAD_TYPE.DLC) {
			dlc.bundleURL = "file://"+Application.dataPath+"/../"+urlname+".unity3d";
		} else {
			dlc.bundleURL = Application.streamingAssetsPath+"/Steam/"+urlname+".unity3d";
		}

		return dlc;
	}

	private void Start() {
		if (loadType == LOAD_TYPE.DLC) {
			if (SteamManager.Initialized) StartCoroutine(Download());
		} else {
			if (File.Exists(this.bundleURL))
			{
				Debug.Log("load start : "+this.bundleURL);
				StartCoroutine(Download());
			}
			else
			{
				Debug.Log("not load : "+this.bundleURL);
			}
		}
	}

	private static GameObject SetReplaceObject(GameObject gobj) {
		GameObject ret = null;
		if (gobj && gobj.GetComponent<DLCReplace>()) {
			// Copies are placed at x = -500 and marked to survive scene loads.
			ret = Instantiate(gobj, new Vector3(-500,0), Quaternion.identity) as GameObject;
			DontDestroyOnLoad(ret);
		}
		return ret;
	}

	public void SetDLCActive(bool replace) {
		// replaceList is created only when a DLC download finishes, so this needs that load to
		// have completed.
		foreach (GameObject go in this.replaceList) {
			go.GetComponent<DLCReplace>().Replace = replace;
		}
	}

	private IEnumerator Download() {
		if (loadType != LOAD_TYPE.DLC) {
			//WWWで直接読み込むとNGになるのでByteで読み込み
			byte[] dat = System.IO.File.ReadAllBytes(this.bundleURL);
			AssetBundleCreateRequest req = AssetBundle.CreateFromMemory(dat);
			yield return req;
			AssetBundle bundle = req.assetBundle;
			if (loadType == LOAD_TYPE.DEMO) {
				Object[] loadedObjects = bundle.LoadAll();
				for(int i=0; i<loadedObjects.Length; ++i)
				{
					Debug.Log("loaded:"+i+":"+loadedObjects[i].name+":"+loadedObjects[i].GetType());
					if(loadedObjects[i].GetType() == typeof(GameObject))
					{
						GameObject[] gobj = new GameObject[1];
						gobj[0] = Instantiate(loadedObjects[i]) as GameObject;
						callbackFunc(gobj);
						break;
					}
				}
			} else {
				Instantiate(bundle.mainAsset);
			}
			// Unload(false) releases the bundle but leaves the instantiated objects in place.
			bundle.Unload(false);
			Destroy(this.gameObject);
		} else {
			using( WWW www = new WWW(this.bundleURL) ) {
				yield return www;

				if( www.error != null ) {
					throw new System.Exception( "WWW Download ERROR:"+ www.error );
				}

				AssetBundle bundle = www.assetBundle;
				Object[] loadedObjects = bundle.LoadAll();
				this.replaceList = new List<GameObject>();
				foreach (Object obj in loadedObjects) {
					GameObject ret = SetReplaceObject(obj as GameObject);
					if (ret) replaceList.Add(ret);
				}
				bundle.Unload( false );
				// In DLC mode the loader itself is kept across scenes, because it holds
				// replaceList for SetDLCActive.
				DontDestroyOnLoad(this.gameObject);
				if (callbackFunc != null) callbackFunc(this.replaceList.ToArray());
			}
		}
	}
}
