/*
 * Holds the progress of one play through a stage as a ScriptableObject: phantom points, the state
 * of ten hostages, passed checkpoints and the scene objects kept across loads. Passing a new
 * checkpoint in SetCheckPoint snapshots hostage states, phantom usage, phantom points and inactive
 * copies of the saved objects; InitializeOnRestart puts those snapshots back, or clears everything
 * if no checkpoint was passed. ResetAll, called on enable, on game start and on clear, empties
 * every collection and marks the scene as fresh, so the next InitializePhantomArray sizes the
 * phantom bits from GameControl's phantom id count.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameData : ScriptableObject 
{
	public enum HOSTAGE_STEP
	{
		ALIVE = 0,
		RIDING,
		DEAD,
		SAVED,
	}

	// ** 定数等
	public const int defaultContinueCount = 50;

	// ** 公開フィールド
	public int phantomPoint;			// 残存ファンタムポイント

	// ** クラス変数
	private int phantomPointCheckPoint;				// チェックポイント通過時の残存ファンタムポイント
	public double gameTime;							// ゲーム時間
	/// <summary>
	/// Indexed by hostage ID, so IDs must lie in 0 to 9.
	/// </summary>
	public HOSTAGE_STEP[] hostageSteps = new HOSTAGE_STEP[10];
	public HOSTAGE_STEP[] hostageStepsCheckPoint = new HOSTAGE_STEP[10];
	public int checkPointCount
	{
		get
		{
			if (checkPoints != null)
			{
				return checkPoints.Count;
			}
			return 0;
		}
	}

	/// <summary>
	/// Counts the hostages marked SAVED among all ten slots.
	/// </summary>
	public int hostageCounter
	{
		get
		{
			int cnt = 0;
			for (int i = 0; i < 10; ++i)
			{
				if (hostageSteps[i] == HOSTAGE_STEP.SAVED)
				{
					cnt += 1;
				}
			}
			return cnt;
		}
	}

	/// <summary>
	/// Kept in the order checkpoints were passed, so the last entry is the one the player respawns
	/// at.
	/// </summary>
	[SerializeField] List<int> passedCheckPoints = new List<int>();		// 通過したチェックポイントを記録
	Dictionary<string, SceneSaveObject> saveObjectDictionary;			// セーブ対象オブジェクトのコンポーネント
	Dictionary<string, SceneSaveObject> checkPointObjectDictionary;		// セーブ対象オブジェクトのコンポーネント（チェックポイント時の情報）
	List<EventCheckPoint> checkPoints;					// リスポン時にスポーンを消すためのリスト
	bool sceneVirgin;									// 処女状態（一度もデータをセットしていない）
	CharacterBase.BODY_DIR bodyDirection;
	public BitArray phantomArray;						// ファンタム可能に関するbitArray
	BitArray phantomArrayCheckPoint;					// ファンタム可能に関するbitArray（チェックポイント保存用）
	bool initializeOnGameStart = false;

	public void ResetAll ()
	{
		initializeOnGameStart = false;
		ClearPassedCheckPoint ();
		hostageSteps = new HOSTAGE_STEP[10];
		// phantomPoint is set to 0 and that value is also stored in gameTime.
		gameTime = phantomPoint = 0;
		bodyDirection = CharacterBase.BODY_DIR.NORMAL;

		Hostage.ResetAll (this);

		checkPoints = new List<EventCheckPoint> ();
		ClearSaveObject();
		ClearCheckPointSaveObject ();
		phantomPointCheckPoint = 0;
		if (phantomArray != null) {
			phantomArray.SetAll (false);
		}
		if (phantomArrayCheckPoint != null) {
			phantomArrayCheckPoint.SetAll (false);
		}
		// Makes the next InitializePhantomArray allocate a new bit array.
		sceneVirgin = true;
	}

	public void InitializePhantomArray()
	{
		if (sceneVirgin)
		{
			// Needs GameControl to exist; the array gets one bit per phantom id it has counted.
			int maxPhantomId = GameControl.GetInstance.phatomIdCounter;
			phantomArray = new BitArray (maxPhantomId);
			phantomArrayCheckPoint = null;
			sceneVirgin = false;
		}
	}

	// シーンを跨ぐ直前に呼ばれる
	public bool InitializeOnGameStart()
	{
		// Runs ResetAll only once until something calls ResetAll again, which clears the flag;
		// returns whether the reset happened.
		if (initializeOnGameStart == false) {
			ResetAll ();
			initializeOnGameStart = true;
			return true;
		}
		return false;
	}

	// クリア時
	public void InitializeOnGameEnd()
	{
		ResetAll ();
		Hostage.hostageList.Clear ();
	}

	public void OnEnable() {
		ResetAll();
	}

	// リスタート時の初期化
	public void InitializeOnRestart(CharacterBase cb)
	{
		// Restores in this order: drops this scene's registered checkpoints and hostages, rebuilds
		// the saved objects from the checkpoint copies, then reverts hostage states.
		ResetCheckPointDataInRestart(GameControl.GetInstance);
		SaveCheckpointObject ();
		RevertHostageStep ();
		if (phantomArrayCheckPoint != null) {
			// A clone, so phantoms used after the restart do not alter the checkpoint snapshot
			// kept for the next restart.
			phantomArray = (BitArray)phantomArrayCheckPoint.Clone ();
		} else {
			// No checkpoint snapshot, so the phantom array is rebuilt from scratch on the next
			// InitializePhantomArray.
			sceneVirgin = true;
		}
		phantomPoint = phantomPointCheckPoint;
	}

	// 人質ステップを戻す
	void RevertHostageStep()
	{
		// With no checkpoint passed, every hostage goes back to ALIVE.
		if (passedCheckPoints.Count > 0)
		{
			for (int i = 0; i < 10; ++i)
			{
				hostageSteps[i] = hostageStepsCheckPoint[i];
			}
		}
		else
		{
			for (int i = 0; i < 10; ++i)
			{
				hostageSteps[i] = HOSTAGE_STEP.ALIVE;
			}
		}
	}

	// チェックポイントリストに登録
	public void AddCheckPoint(EventCheckPoint cp)
	{
		checkPoints.Add(cp);
	}

	// チェックポイントに登録されているかどうか
	public bool IsPassedCheckPoint(int id)
	{
		foreach(int pid in passedCheckPoints)
		{
			if(pid == id)
			{
				return true;
			}
		}
		return false;
	}

	// リスポン時、自分以外のデータ初期化
	void ResetCheckPointDataInRestart(GameControl gc)
	{
		checkPoints.Clear();
		Hostage.hostageList.Clear();
	}

	// チェックポイント通過時の勾玉等をセットアップ
	public void SetupPlayerByCheckPointData(CharacterBase cb)
	{
		// Does nothing if no checkpoint was passed or the last one has not registered itself via
		// AddCheckPoint in this scene.
		if (passedCheckPoints.Count > 0)
		{
			int lastCheckPointId = passedCheckPoints[passedCheckPoints.Count - 1];
			EventCheckPoint cp = GetCheckPointByID(lastCheckPointId);
			if (cp)
			{
				cb.transform.position = cp.transform.position;
				cb.transform.rotation = Quaternion.identity;
				cb.SetBodyDirection(bodyDirection);
				cp.DestroyPeanuts();
				PlayerControl pc = cb as PlayerControl;
				if (pc)
				{
					for (int i = 0; i < Hostage.hostageList.Count; ++i)
					{
						Hostage h = Hostage.hostageList[i];
						// Hostages that were riding at checkpoint time are put back on the player.
						if (hostageSteps[h.HostageID] == HOSTAGE_STEP.RIDING)
						{
	                        pc.HostageGetOn(h, true);
						}
					}
				}
			}
		}
	}

	// IDからチェックポイントを取得
	EventCheckPoint GetCheckPointByID(int id)
	{
		foreach(EventCheckPoint cp in checkPoints)
		{
			if(cp.Id == id)
			{
				return cp;
			}
		}
		return null;
	}

	// チェックポイントをセットする
	public void SetCheckPoint(GameControl gc, EventCheckPoint cp)
	{
		// A checkpoint already passed is ignored: no sound and no new snapshot.
		if (passedCheckPoints.Contains (cp.Id) == false)
		{
			passedCheckPoints.Add (cp.Id);

			SoundControl.PlaySE (SoundControl.SE_ID.pinpon);

			// プレイヤーの向いている方向
			bodyDirection = gc.MainCharacter.BodyDirection;

			// 人質処理系
			if (hostageStepsCheckPoint.Length == 0) {
				hostageStepsCheckPoint = new HOSTAGE_STEP[ 10 ];
			}
			for (int i = 0; i < 10; ++i) {
				hostageStepsCheckPoint [i] = hostageSteps [i];
			}

			// ファンタムを使ったかどうかの記録
			phantomArrayCheckPoint = (BitArray)phantomArray.Clone ();
			phantomPointCheckPoint = phantomPoint;

			// スポーンオブジェクトの情報
			RevertSaveObject ();
		}
	}
	
	void ClearPassedCheckPoint()
	{
		ClearCheckPointData ();
	}

	public void ClearCheckPointData()
	{
		passedCheckPoints.Clear();
	}

	/// <summary>
	/// The first object saved under a name is kept across scene loads; any later one with the same
	/// name is destroyed at once; the dictionary must exist, which ResetAll ensures.
	/// </summary>
	public void SetSaveObject(string name, SceneSaveObject saveObject)
	{
		// 他に同じ名前のやつがなければ問題ない
		// ドントデストロイに入れて生きのこしたら、シーンロード時のDeleteSceneSaveObject()で消されるので大丈夫
		if (!saveObjectDictionary.ContainsKey (name)) {
			saveObjectDictionary [name] = saveObject;
			GameObject.DontDestroyOnLoad (saveObject.gameObject);
		} else {
			// 他に同じ名前のやつがいるなら
			// 入れないで実体は消す
			GameObject.DestroyImmediate(saveObject.gameObject);
		}
	}

	/// <summary>
	/// 現在の実体をチェックポイント実体の方に保存し、すでにあるキャッシュ実体は消す
	/// </summary>
	void RevertSaveObject()
	{
		ClearCheckPointSaveObject ();
		// Each copy is made inactive so it stays hidden, and keeps the source's name because
		// Instantiate appends "(Clone)".
		foreach (string name in saveObjectDictionary.Keys) {
			GameObject o =  GameObject.Instantiate (saveObjectDictionary [name].gameObject) as GameObject;	// コピーを作る
			o.name = saveObjectDictionary[name].gameObject.name;											// 名前も『(Clone)』を含めないでコピー
			checkPointObjectDictionary [name] = o.GetComponent<SceneSaveObject>();
			checkPointObjectDictionary [name].gameObject.SetActive (false);
			GameObject.DontDestroyOnLoad (checkPointObjectDictionary[name].gameObject);						// 何度もドントデストロイを消すのは気持ち悪いのでここで掛ける
		}
	}

	// クリア、リスタート時
	void ClearSaveObject()
	{
		if(saveObjectDictionary != null)
		{
			foreach(string name in saveObjectDictionary.Keys)
			{
				GameObject.DestroyImmediate(saveObjectDictionary[name].gameObject);
			}
		}
		saveObjectDictionary = new Dictionary<string, SceneSaveObject>();
	}
	
	void ClearCheckPointSaveObject()
	{
		if(checkPointObjectDictionary != null)
		{
			foreach(string name in checkPointObjectDictionary.Keys)
			{
				GameObject.DestroyImmediate(checkPointObjectDictionary[name].gameObject);
			}
		}
		checkPointObjectDictionary = new Dictionary<string, SceneSaveObject>();
	}

	/// <summary>
	/// リスタート時の処理として、
	/// </summary>
	void SaveCheckpointObject()
	{
		// Makes active copies rather than moving the snapshots, so the checkpoint copies stay
		// intact for a later restart.
		if (passedCheckPoints.Count > 0) {
			ClearSaveObject ();
			foreach (string name in checkPointObjectDictionary.Keys) {
				GameObject o =  GameObject.Instantiate (checkPointObjectDictionary[name].gameObject) as GameObject;	// コピーを作る
				o.name = checkPointObjectDictionary[name].gameObject.name;											// 名前も『(Clone)』を含めないでコピー
				saveObjectDictionary [name] = o.GetComponent<SceneSaveObject>();
				saveObjectDictionary [name].isAddSavedata = true;													// セーブデータに乗らない実体を、乗る実体と間違え設定
				saveObjectDictionary [name].gameObject.SetActive (true);
				GameObject.DontDestroyOnLoad (saveObjectDictionary[name].gameObject);
			}
		} else {
			ClearSaveObject ();
		}
	}

}
