/*
 * Defines the save record and its JSON form. SaveDataBase turns a subclass into a UTF-8 JSON
 * stream with LitJson and reads one back, and Initialize resets it through the subclass's
 * ClearSave. SaveData keeps one Stage slot per flat stage index from LevelManager, plus hostage
 * flags, demo flags and counters, and its zone/stage accessors go through
 * LevelManager.GetStageIndex. ClearSave rebuilds the arrays and then applies the starting unlocks,
 * reading stage settings from GameSystem.globalData.stageData.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;

/// <summary>
/// セーブ時の挙動を指定して呼び出す
/// </summary>
[Serializable]
public abstract class SaveDataBase
{
    public bool isSaved = false;

    abstract public void ClearSave();
    public int version = 1234;
    public string saveName = System.String.Empty;

    protected SaveDataBase()
    {

    }

    /// <summary>
    /// The stream's position is left at its end after the write, so a reader must seek back to the
    /// start first.
    /// </summary>
    public MemoryStream GetBinaryStream()
    {
        MemoryStream returnStream = new MemoryStream();

        string tempString = JsonMapper.ToJson(this);
        byte[] tempBytes = System.Text.Encoding.UTF8.GetBytes(tempString);
        returnStream.Write(tempBytes, 0, tempBytes.Length);

        return returnStream;
    }

    /// <summary>
    /// Reads the whole stream from its start whatever its current position is; any failure in
    /// reading or parsing is logged and gives default, which is null for a class type.
    /// </summary>
    public static SaveDataType DeserializeSaveStream<SaveDataType>(Stream st)
    {
        SaveDataType saveData = default(SaveDataType);
        try
        {
            byte[] data = new byte[st.Length];
            st.Seek(0, SeekOrigin.Begin);
            st.Read(data, 0, (int)st.Length);
            var encoding = System.Text.Encoding.ASCII;
            string jsonString = encoding.GetString(data);
            saveData = JsonMapper.ToObject<SaveDataType>(jsonString);
        }
        catch (System.Exception e)
        {

            Debug.LogError( e );
            return default(SaveDataType);
        }
        return saveData;
    }

    /// <summary>
    /// For example, index 3 gives save3.
    /// </summary>
    public static string GetSaveName(int index)
    {
        return "save" + index.ToString();
    }

    public void Initialize(string saveName)
    {
        this.ClearSave();
        this.saveName = saveName;
    }
}

[Serializable]
public class SaveData : SaveDataBase
{
    public int continueCount = 50;

    /* Save data属性 */
    public int peanutsCount;     //IDやTypeなし数だけカウント
    public int openZoneNum;      //一度開いたらそれ以降は開かないフラグ
    public int selectableZoneNum;//選択可能なゾーンを決める
    public int peanutCounter;    //すでに取ったピーナッツカウンター用

    /// <summary>
    /// Each of these holds three flags, indexed by the Zone1..Zone3 members of the enums below, and
    /// ClearSave resets them.
    /// </summary>
    public bool[] lookEnteringFacilityDemo = new bool[(int)EnteringFacilityDemoIndex.Max];
	public bool[] lookZoneEndDemo = new bool[(int)ZoneEndDemoIndex.Max];
	public enum EnteringFacilityDemoIndex
	{
		Zone1 = 0,
		Zone2,
		Zone3,

		Max
	};
	public enum ZoneEndDemoIndex
	{
		Zone1 = 0,
		Zone2,
		Zone3,

		Max
	};
	//すべてのゾーンにあるファントムポイントがセーブされているか
	public bool endAllPhantomPointEvent;

    public bool[] lookAllHostageDemo = new bool[(int)AllHostaegZoneEndDemoIndex.Max];
	public enum AllHostaegZoneEndDemoIndex
	{
		Zone1 = 0,
		Zone2,
		Zone3,

		Max
	};
	//すべてのゾーンにある人質がセーブされているか
	public bool endAllHostageEvent;
	
	public double playTime;             //プレイ時間

	public bool isClearTutorial;
	public bool lookLastStageAppear;

	/// <summary>
	/// Indexed by flat stage index and then hostage number; ClearSave gives each of the three
	/// stages ten flags, so a stage can track at most ten hostages.
	/// </summary>
	public bool[][] isSavedHostage;

    //全ステージセーブデータ
    public StageSaveData stageSaveData;

    /// <summary>
    /// Field initializers run before this body, so the demo flag arrays already exist when
    /// ClearSave fills them.
    /// </summary>
    public SaveData()
    {
        ClearSave();
    }

    /// <summary>
    /// Zone counters start at NORMAL_ZONE_INDEX (1). ClearStateSave must come last because it
    /// writes into the stage array created here.
    /// </summary>
    public override void ClearSave()
    {
        //全ステージ初期化
        stageSaveData = new StageSaveData();
        stageSaveData.stage = new Stage[(int)LevelManager.WorldSpec.ALL_STAGE_NUM];
        for (int i = 0; i < (int)LevelManager.WorldSpec.ALL_STAGE_NUM; i++)
        {
            stageSaveData.stage[i] = new Stage(); ;
        }

		for (int i = 0; i < (int)EnteringFacilityDemoIndex.Max; ++i) {
			lookEnteringFacilityDemo [i] = false;
		}
		for (int i = 0; i < (int)ZoneEndDemoIndex.Max; ++i) {
			lookZoneEndDemo [i] = false;
		}
		for (int i = 0; i < (int)AllHostaegZoneEndDemoIndex.Max; ++i) {
			lookAllHostageDemo [i] = false;
		}
		lookLastStageAppear = false;

		//人質とり
		isSavedHostage = new bool[(int)LevelManager.WorldSpec.ALL_STAGE_NUM][];
		for (int i = 0; i < (int)LevelManager.WorldSpec.ALL_STAGE_NUM; ++i) {
			isSavedHostage [i] = new bool[10];
		}
		for (int i = 0; i < (int)LevelManager.WorldSpec.ALL_STAGE_NUM; ++i) {
			for (int j = 0; j < 10; ++j) {
				isSavedHostage [i] [j] = false;
			}
		}

		isClearTutorial = false;
        peanutsCount = 0;
        openZoneNum = (int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX;
        selectableZoneNum = (int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX;
        peanutCounter = 0;
        continueCount = 50;

        ClearStateSave();
    }

    /// <summary>
    /// A value type: the StageSaveData indexers return copies, so callers change a local and write
    /// it back, as ClearStateSave does.
    /// </summary>
    [Serializable]
    public struct Stage
    {
        public double time;
        public int phantomPoint;
        public int hostageCount;
        public int score;
        public bool isClear;
        public bool isUnLockPhantomPoint;
        public bool isSelectable;
		public bool isHostageMedalGet;
		public bool isPhantomPointMedalGet;

        public void Clear()
        {
            time = -1;
            phantomPoint = 0;
            hostageCount = 0;
            isClear = false;
            isUnLockPhantomPoint = false;
            isSelectable = false;
            isHostageMedalGet = false;
            isPhantomPointMedalGet = false;
        }
    }

    [Serializable]
    public struct StageSaveData
    {
        public Stage[] stage;
        
        /// <summary>
        /// Maps the pair to a flat slot, so (1,1) becomes stage[2]; a pair outside the table is
        /// logged by GetStageIndex and reaches the tutorial slot 0.
        /// </summary>
        public Stage this[int zoneIndex, int stageIndex]
        {
            get
            {
                return stage[LevelManager.GetStageIndex(zoneIndex, stageIndex)];
            }
            set
            {
                stage[LevelManager.GetStageIndex(zoneIndex, stageIndex)] = value;
            }
        }

        /// <summary>
        /// Uses the flat index directly, which is valid from 0 to 2.
        /// </summary>
        public Stage this[int stageIndex]
        {
            get
            {
                return stage[stageIndex];
            }
            set
            {
                stage[stageIndex] = value;
            }
        }

        public void Clear()
        {
            for (int i = (int)LevelManager.WorldSpec.TUTORIAL_STAGE_INDEX; i < (int)LevelManager.WorldSpec.ALL_STAGE_NUM; i++)
            {
                // Calling Clear on the array element changes it in place; calling it through an
                // indexer would change only a copy.
                stage[i].Clear();
            }
        }
    }
    /// <summary>
    /// Order matters here. All slots are cleared and the tutorial is opened. Each existing normal
    /// stage is then locked, with its phantom point unlocked only when lockPhantomPoint is 0 or
    /// less. Only after that is stage (1,0) opened, overriding the lock the loop gave it.
    /// </summary>
    void ClearStateSave()
    {
        stageSaveData.Clear();

        //チュートリアルは選択可
        Stage stage = stageSaveData[(int)LevelManager.WorldSpec.TUTORIAL_ZONE_INDEX, (int)LevelManager.WorldSpec.TUTORIAL_STAGE_INDEX];
        stage.isSelectable = true;
        stage.isClear = true;
        stage.isUnLockPhantomPoint = true;
        stage.isSelectable = true;
        stageSaveData[(int)LevelManager.WorldSpec.TUTORIAL_ZONE_INDEX, (int)LevelManager.WorldSpec.TUTORIAL_STAGE_INDEX] = stage;

        StageData data = GameSystem.globalData.stageData;
        if (data == null)
        {
            Debug.LogError("save clear failed");
        }
        //通常ステージ初期化
        for (int zoneID = (int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX; zoneID < (int)LevelManager.WorldSpec.ALL_ZONE_NUM; zoneID++)
        {
            for (int stageID = 0; stageID < (int)LevelManager.WorldSpec.NORMAL_STAGE_NUM; stageID++)
            {
                //存在チェック
                if (!LevelManager.IsEnableStage(zoneID,stageID))
                {
                    continue;
                }

                Stage newStage = stageSaveData[zoneID,stageID];
                newStage.isSelectable = false;
                int unlockNumber = data[zoneID, stageID].lockPhantomPoint;
                newStage.isUnLockPhantomPoint = ( unlockNumber > 0 ) ? false : true;
                stageSaveData[zoneID,stageID] = newStage;
            }
        }

        //1Zoneだけ解放
        stage = stageSaveData[(int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX, 0];
        stage.isSelectable = true;
        stage.isClear = false;
        stage.isUnLockPhantomPoint = true;
        stage.isSelectable = true;
        stageSaveData[(int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX, 0] = stage;
    }

    /// <summary>
    /// Raises openZoneNum to at least zoneID + 2, then clamps it to 0..2: zoneID 0 gives 2, and
    /// zoneID 1 gives 3, clamped to 2.
    /// </summary>
    void OpenNextZone(int zoneID)
    {
        if (openZoneNum < zoneID + 2)
        {
            //何かあったときの保険
            openZoneNum = zoneID + 2;
        }
        openZoneNum = Mathf.Clamp(openZoneNum, (int)LevelManager.WorldSpec.TUTORIAL_ZONE_INDEX, (int)LevelManager.WorldSpec.ALL_ZONE_NUM);
    }
    /// <summary>
    /// Replaces the whole Stage for the pair, so the caller must pass a complete record.
    /// </summary>
    public void SetClearData(int zoneID, int stageID, Stage data)
    {
        stageSaveData[zoneID, stageID] = data;
    }

    /// <summary>
    /// ファントムポイントの合計を取得する
    /// </summary>
    internal int GetTotalPhantomPoint()
    {
        int count = 0;
        // Sums all three slots, the tutorial included.
        for (int i = 0; i < (int)LevelManager.WorldSpec.ALL_STAGE_NUM; i++)
        {
            count += stageSaveData[i].phantomPoint;
        }
        return count;
    }

    /// <summary>
    /// Checks the first hostageNum flags of each existing stage in the zone, with hostageNum taken
    /// from the global stage data; a zone with no existing stage gives true.
    /// </summary>
    public bool IsSaveAllHostageInZone( int zoneID )
    {
        for (int i = 0; i < (int)LevelManager.WorldSpec.NORMAL_STAGE_NUM; i++)
        {
			if (!LevelManager.IsEnableStage(zoneID,i))
			{
				continue;
			}
			int hostageNum = GameSystem.globalData.stageData[zoneID, i].hostageNum;
            Debug.Log(hostageNum);
			for (int j = 0; j < hostageNum; ++j)
			{
				int stageIndex = LevelManager.GetStageIndex(zoneID, i);
				if (!isSavedHostage[stageIndex][j])
				{
					return false;
				}
			}
        }
		return true;
    } 
    /// <summary>
    /// Runs the same check as IsSaveAllHostageInZone over every zone, the tutorial zone included.
    /// </summary>
    public bool IsSaveAllHostage()
    {
		for (int zoneID = 0; zoneID < (int)LevelManager.WorldSpec.ALL_ZONE_NUM; zoneID++)
		{
			for (int stageID = 0; stageID < (int)LevelManager.WorldSpec.NORMAL_STAGE_NUM; ++stageID)
			{
				if (!LevelManager.IsEnableStage(zoneID, stageID))
				{
					continue;
				}
				int hostageNum = GameSystem.globalData.stageData[zoneID, stageID].hostageNum;
				for (int j = 0; j < hostageNum; ++j)
				{
					int stageIndex = LevelManager.GetStageIndex(zoneID, stageID);
					if (!isSavedHostage[stageIndex][j])
					{
						return false;
					}
				}
			}
		}
		return true;
    }

	/// <summary>
	/// Marks the tutorial cleared and every existing normal stage selectable, cleared and with its
	/// phantom point unlocked. Counters, times and hostage flags are left as they are.
	/// </summary>
	internal void DEBUG_SetClearData()
	{
        //セーブチュートリアルクリア
		isClearTutorial = true;

		//通常ゾーン
		for (int zoneID = (int)LevelManager.WorldSpec.NORMAL_ZONE_INDEX; zoneID < (int)LevelManager.WorldSpec.ALL_ZONE_NUM; zoneID++)
		{
			for (int stageID = 0; stageID < (int)LevelManager.WorldSpec.NORMAL_STAGE_NUM; stageID++)
			{
				if (LevelManager.IsEnableStage(zoneID, stageID))
				{
					Stage newStage = stageSaveData[zoneID, stageID];
					newStage.isSelectable = true;
					newStage.isClear = true;
					newStage.isUnLockPhantomPoint = true;
					stageSaveData[zoneID, stageID] = newStage;
				}
			}
		}
	}
}
