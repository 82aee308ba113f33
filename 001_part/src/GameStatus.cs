/*
 * Keeps a status object that persists across scenes for leaderboard scores, achievements and
 * downloadable content, reached through static members that go through a single instance. Awake
 * stores the instance, allocates one LeaderBoardSceneData per SCENE_DATA slot, marks the object
 * initialized and keeps it across scene loads. Initialized, and so every static getter that reads
 * instance data, depends on those steps. Leaderboard requests move actionStep between READY and
 * WAIT: upload and download are accepted only in READY, and a scene change puts the step back to
 * READY. SetAchievementOnSafe combines the achievement query with the set call.
 */
using UnityEngine;

/// <summary>
/// ゲームステータスです.
/// </summary>
public class GameStatus : MonoBehaviour
{
	
	/// <summary>トップランキング番号です.</summary>
	private const int TOP_RANK_NUMBER = 1;
	/// <summary>ノーデータ.</summary>
	private const int NO_DATA = 0;
	
	/// <summary>このインスタンス.</summary>
	static GameStatus	thisInstance = null;

	/// <summary>
	/// Sized by SCENE_DATA.MAX in Awake, with the slots laid out by SCENE_DATA.
	/// </summary>
	private LeaderBoardSceneData[] leaderBoardSceneData = null;
	private DLCData[] dlcData = null;
	
	/// <summary>
	/// A one-based line number; GetMyRankLine subtracts one.
	/// </summary>
	private int myRankLine;
	private ACTION_STEP actionStep;
	private SUB_STEP subStep;
	private bool initialized;

	private INIT_STEP initStep;

	/// <summary>DLC 情報を取得します.</summary>
	static public DLCData[] GetDLCData
	{
		// Returns null until the instance exists and is initialized, so callers must check for
		// null.
		get{ return ( Initialized ) ? ( thisInstance.dlcData ) : ( null ); }
	}
	/// <summary>初期化されました.</summary>
	static public bool Initialized
	{
		// Unity's object test fails for a missing or destroyed instance before the flag is read.
		get{ return( thisInstance && thisInstance.initialized ); }
	}

	/// <summary>ゲームステータスを印刷.</summary>
	private static void PrintGameStatus( string str )
	{
	}

	/// <summary>シーン情報.</summary>
	public enum SCENE_DATA
	{
		/// <summary>
		/// Worked layout: the around-me rows run from 0 to 11, with END at 12. The top rows run
		/// from TOP_START 13 to TOP_END 25, then UPLOAD is 26, MINE is 27, and MAX is 28, which
		/// sizes the array. MY_LINE and BELOW share the value 6, the row right after the five rows
		/// above.
		/// </summary>
		DOWNLOAD_AROUND_ME_START	= 0,
		DOWNLOAD_AROUND_ME_ABOVE	= (0+5),
		DOWNLOAD_AROUND_MY_LINE		= (0+5+1),
		DOWNLOAD_AROUND_ME_BELOW	= (DOWNLOAD_AROUND_ME_ABOVE+1),
		DOWNLOAD_AROUND_ME_COUNT	= 12,
		DOWNLOAD_AROUND_ME_END		= (DOWNLOAD_AROUND_ME_START+DOWNLOAD_AROUND_ME_COUNT),
		DOWNLOAD_TOP_START			= DOWNLOAD_AROUND_ME_END+1,
		DOWNLOAD_TOP_COUNT			= 12,
		DOWNLOAD_TOP_END			= DOWNLOAD_TOP_START+DOWNLOAD_TOP_COUNT,
		UPLOAD						= DOWNLOAD_TOP_END+1,
		MINE						= UPLOAD+1,
		MAX							= MINE+1
	}
	/// <summary>ステップ.</summary>
	private enum ACTION_STEP
	{
		/// <summary>
		/// READY accepts a new request, and WAIT makes upload and download requests return false.
		/// </summary>
		READY,
		WAIT,
		DOWNLOAD
	}
	/// <summary>サブステップ.</summary>
	private enum SUB_STEP
	{
		MINE,
		AROUND,
		TOP,
		FINISHED
	}
	/// <summary>初期化ステップ.</summary>
	private enum INIT_STEP
	{
		/// <summary>
		/// Update calls the request for the current step only while initialized is false and
		/// actionStep is READY.
		/// </summary>
		ACHIEVE_INIT,
		DLC_INIT,
		DLC_WAIT,
	};
	/// <summary>付加的な値.</summary>
	public enum OPTIONAL_VALUE
	{
		/// <summary>
		/// Indexes LeaderBoardSceneData.optionalValues, and MAX is that array's length.
		/// </summary>
		CLEAR_TIME,
		PHANTOM_POINT,
		HOSTAGE_COUNT,
		MAX
	}

	/// <summary>リーダーボードのシーンデータ.</summary>
	public class LeaderBoardSceneData
	{

		/// <summary>現在のゲームスコア.</summary>
		public int sceneScore = 0;
		/// <summary>付加的な値.</summary>
		public int[] optionalValues = new int[(int)OPTIONAL_VALUE.MAX];
		/// <summary> 全国ランキング.</summary>
		public int globalRank = 0;
		/// <summary>ユーザー名</summary>
		public string userName = null;

		/// <summary>設定.</summary>
		public void Set( int score, int clear_time, int phantom_point, int hoScene_count )
		{
			// The arguments fill the optionalValues slots in OPTIONAL_VALUE order. The global rank
			// and user name are left as they were.
			sceneScore = score;
			optionalValues[(int)OPTIONAL_VALUE.CLEAR_TIME]		= clear_time;
			optionalValues[(int)OPTIONAL_VALUE.PHANTOM_POINT]	= phantom_point;
			optionalValues[(int)OPTIONAL_VALUE.HOSTAGE_COUNT]	= hoScene_count;
		}
		
		/// <summary>利用可能です.</summary>
		public bool isAvailable()
		{
			// An entry counts only with a nonzero global rank, so a newly created entry with rank
			// 0 is unavailable.
			return( globalRank != NO_DATA );
		}

		/// <summary>Clone.</summary>
		public LeaderBoardSceneData Clone()
		{
			LeaderBoardSceneData data = new LeaderBoardSceneData();
			data.sceneScore = sceneScore;
			// A new array is made, so the clone's values can change without touching the source.
			// The user name reference is shared, and strings are immutable.
			data.optionalValues = new int[(int)OPTIONAL_VALUE.MAX];
			for ( int i = 0; i < (int)OPTIONAL_VALUE.MAX; ++i )
			{
				data.optionalValues[i] = this.optionalValues[i];
			}
			data.globalRank = globalRank;
			data.userName = userName;

			return( data );
		}
	}
	/// <summary>DLCのデータ.</summary>
	public class DLCData
	{
		/// <summary>アプリケーション id.</summary>
		public uint appId = 0;
		public bool isAvailable = false;
		public string name = null;
	}

	/// <summary>ゲームステータスが作成済みか調べます.</summary>
	/// <returns>作成済みなら true.</returns>
	static public bool IsCreateGameStatus()
	{
		// True once an Awake has run; unlike Initialized, it ignores the initialized flag.
		return( thisInstance != null );
	}

	/// <summary>リーダーボードのシーン変更を要求します.</summary>
	/// <returns>要求を受け付けたら true.</returns>
	/// <param name="scene_id">シーンID.</param>
	static public bool RequestLeaderBoard_ChangeScene( int scene_id )
	{
		return ( true );
	}
	
	/// <summary>リーダーボードのシーン変更要求の内部処理.</summary>
	private bool RequestLeaderBoard_ChangeScene_Internal( int scene_id )
	{
		bool ret = false;
		PrintGameStatus( "Change Scene to "+scene_id +":actionstep:" +actionStep );
		{
			ret = true;
			// Resets the step to READY with no check, which also drops a pending WAIT.
			actionStep = ACTION_STEP.READY;
		}
		return( ret );
	}

	/// <summary>リーダーボードアップロードを要求する.</summary>
	/// <returns>要求を受け付けたら true.</returns>
	/// <param name="score">スコア.</param>
	static public bool RequestLeaderBoard_Upload( int score, int clear_time, int phantom_point, int hostage_count )
	{
		return ( true );
	}

	/// <summary>リーダーボードアップロード要求の内部処理.</summary>
	/// <returns>要求を受け付けたら true.</returns>
	private bool RequestLeaderBoard_Upload_Internal( int score, int clear_time, int phantom_point, int hostage_count )
	{
		bool ret = false;
		// Only one request runs at a time: a call during WAIT returns false and sends nothing.
		if ( actionStep == ACTION_STEP.READY )
		{
			actionStep = ACTION_STEP.WAIT;
			LeaderBoard_Upload( score, clear_time, phantom_point, hostage_count );
			ret = true;
		}
		return( ret );
	}

	/// <summary>リーダーボードのダウンロードを要求します.</summary>
	/// <returns>要求を受け付けたら true.</returns>
	static public bool RequestLeaderBoard_Download()
	{
		return ( true );
	}
	
	/// <summary>リーダーボードのダウンロード要求の内部処理.</summary>
	private bool RequestLeaderBoard_Download_Internal()
	{
		bool ret = false;
		// Starts with the player's own entry (SUB_STEP.MINE) and blocks further requests until the
		// step returns to READY.
		if ( actionStep == ACTION_STEP.READY )
		{
			LeaderBoard_DownloadMyData();
			PrintGameStatus( "request leaderboard" );
			subStep = SUB_STEP.MINE;
			actionStep = ACTION_STEP.WAIT;
			ret = true;
		}
		return( ret );
	}
	

	/// <summary> リーダーボードのダウンロードを開始します.</summary>
	private void RequestLeaderBoard_Download_Internal( SUB_STEP sub_step, int start_id, int end_id)
	{
		// Unlike the parameterless overload, this one does not check for READY. It sets the given
		// sub-step and WAIT after issuing the range request.
		LeaderBoard_Download( start_id, end_id );
		subStep = sub_step;
		actionStep = ACTION_STEP.WAIT;
		PrintGameStatus( "request :substep:"+subStep +":"+start_id +"->"+ end_id );
	}

	/// <summary> リーダーボードのダウンロードしたデータを指定範囲に取り込みます.</summary>
	/// <param name="start_i">開始位置.</param>
	/// <param name="end_i">終了位置.</param>
	private void LeaderBoard_GetDownloadData( int start_i, int end_i )
	{
		int j = 0;
		// Downloaded entries are numbered from zero and copied into consecutive slots: start 13
		// and end 25 fill slots 13 to 24 from entries 0 to 11. end_i is exclusive, and the range
		// must lie inside the array.
		for ( int i = start_i; i < end_i; i++ )
		{
			// Passes the array element by reference, so the callee may fill or replace the object
			// in that slot.
			LeaderBoard_GetDownloadData( ref leaderBoardSceneData[i], j );
			j++;
		}
	}

	/// <summary>準備完了か調べる内部処理.</summary>
	private bool isReadyInternal()
	{
		return( actionStep == ACTION_STEP.READY );
	}

	/// <summary>準備完了か調べます.</summary>
	static public bool isReady()
	{
		// Returns false before initialization instead of throwing on a missing instance.
		return( Initialized && thisInstance.isReadyInternal() );
	}

	/// <summary>ダウンロードが終了したか調べます.</summary>
	static public bool isDownloadFinished()
	{
		return ( true );
	}
	
	/// <summary> リーダーボードのシーンを取得します.</summary>
	/// <value>リーダーボードのシーン.</value>
	static public LeaderBoardSceneData[] GetLeaderBoardSceneData
	{
		get{ return ( Initialized ) ? ( thisInstance.leaderBoardSceneData ) : ( null ); }
	}
	
	/// <summary>自分の順位の行を取得します.</summary>
	static public int GetMyRankLine()
	{
		return ( Initialized ) ? ( thisInstance.myRankLine - 1 ) : ( NO_DATA );
	}

	/// <summary>未達成の場合のみ実績の達成を要求します.</summary>
	/// <returns>要求が終了したら true.</returns>
	/// <param name="str">実績.</param>
	static public bool SetAchievementOnSafe( string str )
	{
		bool	achieved;
		// A failed status query returns false without trying to set anything, and an achievement
		// already set returns true without a second set call.
		if ( !GetAchievement( str, out achieved ) ) { return( false ); }
		if ( achieved == false ) { return( SetAchievementOn( str ) ); }
		
		return ( true );
	}

	/// <summary>実績情報の取得を要求します.</summary>
	/// <returns>要求が終了したら true.</returns>
	static public bool RequestAchievement_GetInfo()
	{
		return (true);
	}

	/// <summary>DLC 初期化を要求します.</summary>
	/// <returns>要求が終了したら true.</returns>
	static public bool RequestDCL_Initialize()
	{
		return ( true );
	}

	/// <summary> DLC 情報の取得を要求します.</summary>
	/// <returns>要求が終了したら true.</returns>
	static public bool RequestDLC_GetInfo()
	{
		return (true);
	}

	/// <summary>リーダーボードアップロードの要求.</summary>
	void LeaderBoard_Upload( int score, int clear_time, int phantom_point, int hostage_count )
	{
	}

	/// <summary>自分のリーダーボードデータのダウンロードを要求します.</summary>
	/// <returns>要求が終了したら true.</returns>
	bool LeaderBoard_DownloadMyData()
	{
		return ( true );
	}

	/// <summary> 範囲を指定してリーダーボードのダウンロードを要求します.</summary>
	/// <param name="start_i">開始の順位.</param>
	/// <param name="end_i">終了の順位.</param>
	void LeaderBoard_Download( int start_i, int end_i )
	{
	}

	/// <summary>リーダーボードのデータを取得します.</summary>
	/// <param name="data">データ.</param>
	/// <param name="id">ID.</param>
	void LeaderBoard_GetDownloadData( ref LeaderBoardSceneData data, int id )
	{
	}

	/// <summary>ユーザー名を取得します.</summary>
	/// <returns>ユーザー名.</returns>
	static public string GetUserName()
	{
		return ( string.Empty );
	}

	/// <summary> DLC 数を取得します.</summary>
	/// <returns>DLC 数.</returns>
	static public int GetDLCCount()
	{
		return ( NO_DATA );
	}

	/// <summary>DLC 名前を設定します.</summary>
	static public void SetDLCNames()
	{
	}

	/// <summary>実績の達成状況を取得します.</summary>
	/// <returns>取得できたら true.</returns>
	/// <param name="str">実績.</param>
	/// <param name="achieved">達成済み.</param>
	static public bool GetAchievement( string str, out bool achieved )
	{
		achieved = false;
		return ( true );
	}

	/// <summary> 実績を達成に設定します.</summary>
	/// <returns>処理が終了したら true.</returns>
	/// <param name="str">実績.</param>
	static public bool SetAchievementOn( string str )
	{
		return(true);
	}

	/// <summary> 実績を未達成に設定します.</summary>
	/// <returns>処理が終了したら true.</returns>
	/// <param name="str">実績.</param>
	static public bool SetAchievementOff( string str )
	{
		return(true);
	}

	/// <summary>リーダーボードのシーンを変更します.</summary>
	public bool LeaderBoard_ChangeScene( int scene_id )
	{
		return( true );
	}

	/// <summary>ハードウェアを初期化します.</summary>
	void InitializeHardware()
	{
		// Awake calls this, so initialized is true from Awake onward.
		initialized = true;
	}

	/// <summary>ハードウェアの状態を更新します.</summary>
	void UpdateHardware()
	{
	}

	/// <summary>起動インスタンス.</summary>
	void Awake()
	{
		// The latest Awake replaces any earlier instance in the static field.
		thisInstance = this;
		
		// Allocates and fills every slot up front, so the slots hold objects before any download
		// writes into them.
		leaderBoardSceneData = new LeaderBoardSceneData[(int)SCENE_DATA.MAX];
		for ( int i = 0; i < (int)SCENE_DATA.MAX; i++ )
		{
			leaderBoardSceneData[i] = new LeaderBoardSceneData();
		}

		InitializeHardware();
		// Keeps the object across scene loads, so the static members keep working.
		DontDestroyOnLoad( gameObject );
	}

	/// <summary>更新.</summary>
	void Update()
	{
		UpdateHardware();
		
		// The init steps run only while initialized is false and no leaderboard request is
		// waiting.
		if ( initialized == false && actionStep == ACTION_STEP.READY )
		{
			switch ( initStep )
			{
					case INIT_STEP.ACHIEVE_INIT:
					RequestAchievement_GetInfo();
					break;

					case INIT_STEP.DLC_INIT:
					RequestDCL_Initialize();
					break;

					case INIT_STEP.DLC_WAIT:
					RequestDLC_GetInfo();
					break;
			}
		}
	}
}
