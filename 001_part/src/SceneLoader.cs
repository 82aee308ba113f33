/*
 * Performs a scene change as a per-frame state machine on one persistent loader object, which is
 * found in the scene or created from a prefab on first use. Load only starts a sequence when the
 * loader is idle. Update then waits for saving to finish, can load or re-enable the DLC entry
 * named DLC1Pack, starts the async level load, and destroys the loader when it is done. A loading
 * icon appears once the sequence has lasted loadIconStartTime seconds.
 */
using UnityEngine;

/// <summary>
/// シーンローダー
/// </summary>
public class SceneLoader  : GfMonoBehaviour {

	private enum Seq
	{
		wait,				///<空き使っていないときはこれ
		init,				///<初期化
		loadDLC,			///<DLCの読込を開始する
		loadWaitDLC,		///<ダウンロード完了を待つ
		loadScene,			///<シーン切替を開始する
		loading,			///<非同期切替完了まで待つ
	}
	
	private static SceneLoader thisInstance;
	private Seq seq = Seq.wait;
	private AsyncOperation async = null;

	private string loadintLevelName = string.Empty;
	private bool loadDLC = false;
	private int loadDLCIndex = 0;
	private DLCLoader dlcLoader;
	string loadDlcName = string.Empty;
	
	/// <summary> ローディング時に表示するアイコンが出るまでの時間. </summary>
	[SerializeField]
	float loadIconStartTime = 1.0f;
	float loadIconTime = 0.0f;
	bool setLoadIcon = false;
	GameObject loadIcon = null;

	/// <summary>
	/// 開始処理
	/// </summary>
	void Start ()
	{
		loadIcon = transform.FindChild("load").gameObject;
		loadIcon.SetActive(false);
	}
	
	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{
		if (seq != Seq.wait && !setLoadIcon)
		{
			// loadIconTime starts at loadIconStartTime in Load. With 1.0, the icon shows on the
			// first frame at least one second after the sequence began.
			loadIconTime -= Time.deltaTime;
			if (loadIconTime <= 0.0f)
			{
				loadIcon.SetActive(true);
				setLoadIcon = true;
			}
		}

		switch(seq)
		{
		case Seq.wait:
			break;
		case Seq.init:
			// Waits here, checking each frame, until no save work is pending, so the level never
			// changes mid-save.
			if(!GameSystem.isSaveBusy)
			{
				if (loadDLC)
				{
					seq = Seq.loadDLC;
					GameStatus.SetDLCNames();
				}
				else
				{
					seq = Seq.loadScene;
				}
			}
			break;
		case Seq.loadDLC:
			GameStatus.DLCData[] dlcDataArray = GameStatus.GetDLCData;
			if (dlcDataArray != null && loadDLCIndex < dlcDataArray.Length)
			{
				// Only the entry with this exact name is handled; every other entry is skipped by
				// moving to the next index.
				if ("DLC1Pack" == dlcDataArray[loadDLCIndex].name)
				{
					loadDlcName = dlcDataArray[loadDLCIndex].name;
					Debug.Log(GameSystem.globalData.dlcList.ContainsKey(loadDlcName));
					if (!GameSystem.globalData.dlcList.ContainsKey(loadDlcName))
					{
						dlcLoader = DLCLoader.Load(dlcDataArray[loadDLCIndex].name, LoadDLC, DLCLoader.LOAD_TYPE.DLC);
						// Stays in loadWaitDLC until the DLCLoader calls LoadDLC, which moves the
						// index on and returns to loadDLC.
						seq = Seq.loadWaitDLC;
						Debug.Log("[start Load]" + loadDlcName);
					}
					else
					{
						// A DLC already in the list is only set to its saved enabled state instead
						// of being loaded again.
						bool flag = GameSystem.systemSaveData.IsEnableDLC(loadDlcName);
						// DLC already in the list is set to its saved enabled state instead of being reloaded.
						GameSystem.globalData.dlcList[loadDlcName].SetDLCActive(flag);
						Debug.Log("[Loaded DLC]" + loadDlcName);
						loadDLCIndex++;
					}
				}
				else 
				{
					loadDLCIndex++;
				}
			}
			else
			{
				seq = Seq.loadScene;
			}
			break;
		case Seq.loadWaitDLC:
			break;
		case Seq.loadScene:
			async = Application.LoadLevelAsync(loadintLevelName);
			seq = Seq.loading;
			break;
		case Seq.loading:
			if(async.isDone)
			{
				seq = Seq.wait;
				async = null;
				// Unity treats a destroyed object as null, so the next Load finds or creates a new
				// loader.
				Destroy(this.gameObject);
			}
			break;
		}
	}

	/// <summary>
	/// このクラスのインスタンスプロパティ（Singleton）
	/// </summary>
	static SceneLoader instance
	{
		get
		{
			if (thisInstance == null)
			{
				thisInstance = FindObjectOfType(typeof(SceneLoader)) as SceneLoader;
			}
			
			if (thisInstance == null)
			{
				Setup();
			}
			return thisInstance;
		}
	}

	/// <summary>
	/// このクラスのセットアップ
	/// </summary>
	static void Setup ()
	{
		GameObject sceneLoaderObj = Instantiate(Resources.Load("Prefabs/GUI/LoadUI")) as GameObject;
		thisInstance = sceneLoaderObj.GetComponent<SceneLoader>();
		DontDestroyOnLoad( sceneLoaderObj );
	}
	
	/// <summary>
	/// シーン変更（ローディング）処理をキックする
	/// </summary>
	public static void Load(string levelName, bool loadDLC = false)
	{
		SceneLoader instance = SceneLoader.instance;
		// A Load call while a sequence is running is ignored.
		if(instance.seq == Seq.wait)
		{
			instance.seq = Seq.init;
			instance.loadintLevelName = levelName;
			// GameStatusのLoadが終わっている場合とフラグがオンの場合は、DLCを読み込む
			if (GameStatus.IsCreateGameStatus())
			{
				// loadDLC is changed only when GameStatus reports it has been created; otherwise
				// the field keeps its current value.
				instance.loadDLC = loadDLC;
			}
			instance.loadDLCIndex = 0;

			if (SoundControl.GetInstance) {
				SoundControl.GetInstance.ResetSoundConnectionIntro();
			}

			instance.loadIconTime = instance.loadIconStartTime;
		}
	}

	/// <summary>
	/// DLCのロード完了時に呼ばれる
	/// </summary>
	/// <param name="dlcList">ロードしたDLCのList</param>
	void LoadDLC(GameObject[] dlcList)
	{
		bool flag = GameSystem.systemSaveData.IsEnableDLC(loadDlcName);
		dlcLoader.SetDLCActive(flag);
		GameSystem.globalData.dlcList[loadDlcName] = dlcLoader;
		Debug.Log(GameSystem.globalData.dlcList.ContainsKey(loadDlcName));
		// Moving to the next index and returning to loadDLC lets Update continue with the
		// remaining DLC entries.
		loadDLCIndex++;
		seq = Seq.loadDLC;
	}
}
