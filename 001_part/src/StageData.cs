/*
 * ScriptableObject asset holding per-stage values (locked phantom points, hostage count and
 * maximum phantom points). The values are reached by a flat index or by zone and stage IDs, which
 * LevelManager.GetStageIndex turns into that index. GetTotalPhantomPoint adds up phantomPointMax
 * across the array.
 */
using UnityEngine;

public class StageData : ScriptableObject {
	/// <summary>
	/// ステージごとのデータ.
	/// </summary>
	[System.Serializable]
	public class Data {
		public int lockPhantomPoint = 0;
		public int hostageNum = 0;
		public int phantomPointMax = 0;
	}
	
	/// <summary>
	/// ステージ数分のデータ.
	/// </summary>
	[SerializeField]
	Data[]	stageData = new Data[ 3 ];
	
	/// <summary>
	/// インデックスでのアクセス.
	/// </summary>
	public Data this[int stageIndex]{
		get{
			return stageData[ stageIndex ];
		}
	}
	
	/// <summary>
	/// ステージIDでのアクセス.
	/// </summary>
	public Data this[int zoneID, int stageID]{
		get{
			// Neither indexer checks range, so an index outside the array throws
			// IndexOutOfRangeException.
			return stageData[ LevelManager.GetStageIndex( zoneID, stageID ) ];
		}
	}
	
	/// <summary>
	/// 起動時メソッド.
	/// </summary>
	public void OnEnable(){
	}
	
	/// <summary>
	/// PhantomPointと最大Trumboの人数からスタート人数を求める
	/// </summary>
	public static int GetStartCount( int zoneIndex, int stageIndex, GlobalData.GameMode mode, int score, SaveData save, StageData stageData, bool checkClear ){
		return 0;
	}

	/// <summary>
	/// ファントムポイントの合計
	/// </summary>
	public int GetTotalPhantomPoint(){
		int point = 0;
		// Sums in array order. For example, maxima of 3, 5 and 2 give 10.
		foreach( StageData.Data len in stageData ){
			point += len.phantomPointMax;
		}
		return point;
	}
}
