/*
 * Maps zones and stages to scene names, message keys and save-slot indexes. A stage is a cell of
 * the zone-by-stage table sceneData, and an empty name marks a cell with no stage. The flat stage
 * index used by the save data counts only non-empty cells in zone-then-stage order, so here index
 * 0 is (0,0), 1 is (1,0) and 2 is (1,1). GetStageIDByStageIndex and GetStageIndex convert between
 * the two forms.
 */
using UnityEngine;

public class LevelManager
{
    /// <summary>
    /// Used as integer constants through casts, and members may share a value (several equal 1).
    /// ALL_ZONE_NUM works out to 2 and ALL_STAGE_NUM to 3, the count of non-empty cells in
    /// sceneData.
    /// </summary>
    public enum WorldSpec
    {
        TUTORIAL_ZONE_NUM = 1,
        TUTORIAL_STAGE_NUM = 1,

        NORMAL_ZONE_NUM = 1,
        NORMAL_STAGE_NUM_MAX = 2,

        ALL_ZONE_NUM = TUTORIAL_ZONE_NUM + NORMAL_ZONE_NUM,

        TUTORIAL_ZONE_INDEX = 0,
        NORMAL_ZONE_INDEX = TUTORIAL_ZONE_INDEX + TUTORIAL_ZONE_NUM,

        TUTORIAL_STAGE_INDEX = 0,
        NORMAL_STAGE_INDEX = TUTORIAL_STAGE_INDEX + TUTORIAL_STAGE_NUM,

        STAGE_ARRAY_LENGTH = NORMAL_STAGE_NUM_MAX,

        NORMAL_STAGE_NUM = 2,
        ALL_STAGE_NUM = TUTORIAL_STAGE_NUM + NORMAL_STAGE_NUM
    }

    private struct SceneName
    {
        public string name;
        public bool isBoss;

        public SceneName( string name, bool isBoss )
        {
            this.name = name;
            this.isBoss = isBoss;
        }
    }

    /// <summary>
    /// Rows are zones and columns are stage slots; the loops below walk NORMAL_STAGE_NUM (2)
    /// columns, which must match the column count.
    /// </summary>
    private static SceneName[,] sceneData = new SceneName[,]
    {
       { new SceneName("Z0_S1_Tutorial", false), new SceneName(string.Empty,false) },
       { new SceneName("Z1_S1_Slum", false), new SceneName("Z2_S1_Mountain1", false) }
   };

    // コントロールルーム/タイトルはシーン遷移時特別な扱いをする
    private static string controlRoomName = "ControlRoom";
    private static string titleName = "Title";
    private static string startSceneName = "Demo01";



    public static string GetSceneName(int zoneIndex, int stageIndex)
    {
        if (!IsEnableStage(zoneIndex, stageIndex))
        {
            return string.Empty;
        }

        return sceneData[zoneIndex, stageIndex].name;
    }
    /// <summary>
    /// Counts non-empty cells in zone-then-stage order: stageIndex 2 passes (0,0) as 0 and (1,0) as
    /// 1, then returns the name at (1,1). A negative or too large index gives an empty string.
    /// </summary>
    public static string GetSceneName(int stageIndex)
    {
        int count = 0;
        for (int zoneID = 0; zoneID < (int)WorldSpec.ALL_ZONE_NUM; zoneID++)
        {
            for (int stageID = 0; stageID < (int)WorldSpec.NORMAL_STAGE_NUM; stageID++)
            {
                if (sceneData[zoneID, stageID].name == string.Empty) continue;

                if (count == stageIndex)
                {
                    return sceneData[zoneID, stageID].name;
                }
                count += 1;
            }
        }
        return string.Empty;
    }

    public static string GetControlSceneName()
    {
        return controlRoomName;
    }

    public static string GetStartSceneName()
    {
        return startSceneName;
    }


    public static string GetTitleSceneName()
    {
        return titleName;
    }

    /// <summary>
    /// Only zone IDs 0 and 1 pass; the key uses two digits, so zone 1 looks up ZONE_NAME_01.
    /// </summary>
    public static string GetZoneName(int zoneID)
    {
        if (zoneID >= 2 || zoneID < 0)
        {
            return string.Empty;
        }

        MessageData messageData = GameSystem.globalData.messageData;
        return messageData.GetMessage("ZONE_NAME_" + zoneID.ToString("00"));
    }
    public static string GetStageName(int zoneID, int stageID)
    {
        if (!IsEnableStage(zoneID, stageID))
        {
            return string.Empty;
        }

        MessageData messageData = GameSystem.globalData.messageData;
        return messageData.GetMessage("STAGE_NAME_" + zoneID.ToString("00") + "_" + stageID.ToString("00"));
    }

    public static string GetStageIDName(int zoneID, int stageID)
    {
        if (!IsEnableStage(zoneID, stageID))
        {
            return string.Empty;
        }

        MessageData messageData = GameSystem.globalData.messageData;
        return messageData.GetMessage("STAGE_ID_" + zoneID.ToString("00") + "_" + stageID.ToString("00"));
    }

    /// <summary>
    /// An index with no stage resolves to the tutorial cell, so it reports that cell's flag.
    /// </summary>
    public static bool GetIsBossStage( int stageIndex )
    {
        int zoneID = 0;
        int stageID = 0;
        GetStageIDByStageIndex(stageIndex, ref zoneID, ref stageID);
        return GetIsBossStage(zoneID, stageID);
    }

    public static bool GetIsBossStage(int zoneID, int stageID)
    {
        if (!IsEnableStage(zoneID, stageID))
        {
            return false;
        }
        return sceneData[zoneID, stageID].isBoss;
    }

    public static void MoveNextLevel(string levelName)
    {
        GameSystem.gameData.ClearCheckPointData();
        SceneLoader.Load(levelName);
    }

    /// <summary>
    /// 指定したZone_Stageが選択可能かどうか
    /// </summary>
    public static bool IsEnableStage( int zoneIndex, int stageIndex )
    {
        //範囲外
        if ( zoneIndex >= (int)WorldSpec.ALL_ZONE_NUM || zoneIndex < 0 )
        {
            return false;
        }
        if ( stageIndex >= (int)WorldSpec.NORMAL_STAGE_NUM || stageIndex < 0 )
        {
            return false;
        }

        return sceneData[zoneIndex, stageIndex].name != string.Empty;
    }

    /// <summary>
    /// CurrentStageIndexからzoneIDとstageIDを取得する
    /// </summary>
    /// <param name="stageIndex">現在のStageIndex</param>
    /// <param name="zoneID">取得されるZoneID</param>
    /// <param name="stageID">取得されるStageID</param>
    public static void GetStageIDByStageIndex( int stageIndex, ref int zoneID, ref int stageID)
    {
        int count = 0;
        // The ref parameters are the loop variables themselves, so on a match they already hold
        // the cell when the method returns.
        for (zoneID = 0; zoneID < (int)WorldSpec.ALL_ZONE_NUM; zoneID++)
        {
            for (stageID = 0; stageID < (int)WorldSpec.NORMAL_STAGE_NUM; stageID++)
            {
                if (sceneData[zoneID, stageID].name == string.Empty) continue;

                if (count == stageIndex)
                {
                    return;
                }
                count += 1;
            }
        }
        // An unmatched index would otherwise leave the pair at (2,2), outside the table; it is
        // mapped to the tutorial cell instead.
        zoneID = (int)WorldSpec.TUTORIAL_ZONE_INDEX;
        stageID = (int)WorldSpec.TUTORIAL_STAGE_INDEX;
    }

    /// <summary>
    /// ZoneとStageからIndexを取得する
    /// 変数Indexとは現在のStage数の配列インデックスを表す。
    /// </summary>
    public static int GetStageIndex( int zoneIndex, int stageIndex)
    {
        int count = 0;

        for (int zoneID = 0; zoneID < (int)WorldSpec.ALL_ZONE_NUM; zoneID++)
        {
            for (int stageID = 0; stageID < (int)WorldSpec.NORMAL_STAGE_NUM; stageID++)
            {
                // The match is tested before the empty-cell skip, so an empty cell returns the
                // count before it: (0,1) gives 1, the same slot as (1,0). For (1,1), (0,0) and
                // (1,0) are counted and 2 is returned.
                if (zoneID == zoneIndex && stageID == stageIndex)
                {
                    return count;
                }

                if (sceneData[zoneID, stageID].name == string.Empty) continue;

                count += 1;
            }
        }
        // A pair outside the table is logged and mapped to slot 0, the tutorial's.
        Debug.LogError("IndexOutOfRange ZoneID:" + zoneIndex + " StageID:" + stageIndex);
        return 0;
    }

    public static bool IsZoneLastStage( int stageIndex )
    {
        int zoneID = 0;
        int stageID = 0;
        LevelManager.GetStageIDByStageIndex(stageIndex, ref zoneID, ref stageID);

        // The first non-empty cell found scanning down from the highest column is the zone's last
        // stage. Index 2 resolves to (1,1) and gives true, and index 1 resolves to (1,0) and gives
        // false. Index 0 resolves to (0,0), whose column 1 is empty, so column 0 is reached and
        // gives true.
        for (int i = (int)WorldSpec.NORMAL_STAGE_NUM - 1; i >= 0; i-- )
        {
            if (sceneData[zoneID, i].name != string.Empty )
            {
                if (i == stageID)
                {
                    return true;
                }
                return false;
            }
        }

        return false;
    }

    public static bool IsLastZone( int stageIndex )
    {
        int zoneID = 0;
        int stageID = 0;
        LevelManager.GetStageIDByStageIndex(stageIndex, ref zoneID, ref stageID);

        // Only zone 1, the last row, matches; an index with no stage resolves to zone 0 and gives
        // false.
        return zoneID == (int)WorldSpec.ALL_ZONE_NUM - 1;
    }
}
