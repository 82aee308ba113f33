/*
 * A central ScriptableObject reached through the static instance property, which reuses, finds or
 * creates one GameSystem. OnEnable registers it, loads game, global and stage data from Resources,
 * and derives an encryption key and IV. It then prepares three normal save slots plus a system
 * save through a save manager that is created once. Static properties return null or false when
 * the Unity object test on the instance fails. LoadAllSaveData hands four load requests to the
 * manager, whose callbacks fill the slots with loaded or fresh data. The class also tracks game
 * start and pause through Time.timeScale, and passes effects to the registered effect manager
 * after a distance check.
 */
using UnityEngine;
using System.Xml.Serialization;

/// <summary>
/// ゲームのシステム管理をします.
/// </summary>
public class GameSystem : ScriptableObject
{
	#region 定数
	/// <summary>
	/// Name of the system save. System data uses slot index 3 in loads and saves, after normal
	/// slots 0 to 2.
	/// </summary>
	public const string SystemSaveName = "SystemSave";
	#endregion

	#region フィールド
	/// <summary>このクラスのインスタンス.</summary>
	private static GameSystem thisGameControl = null;
	
	/// <summary>ゲームコントロールエフェクトマネージャー.</summary>
	GameControlEffectManager _gameControlEffectManager = null;

	/// <summary>カメラ制御.</summary>	
	GameCameraControl		_cameraControl;
	/// <summary>グローバル情報.</summary>
	GlobalData				_globalData;
	/// <summary>ゲーム情報.</summary>
	GameData				_gameData;
	/// <summary>セーブデータアレイ.</summary>
	public SaveData[]	saveDataArray;
	/// <summary>システムセーブデータ</summary>
	SystemSaveData		_systemSaveData;
	/// <summary>セーブマネージャ.</summary>
	SaveManagerBase		_saveManager;
	/// <summary>ゲームを開始しています.</summary>
	bool					_isGameStart = false;
	/// <summary>ポーズ.</summary>
	bool					_isGamePause = false;
	/// <summary>ポーズ前のタイムスケール.</summary>
	float pauseLastTimeScale;

	/// <summary> Rijndaelのキー</summary>
	public static byte[] rijndaelManagedKey = null;
	/// <summary> Rijndael Iv</summary>
	public static byte[] rijndaelManagedIv = null;
	#endregion
	#region プロパティ
	/// <summary>ゲームコントロールエフェクトマネージャー.</summary>
	public static GameControlEffectManager gameControlEffectManager
	{
		get {
			// Each static accessor goes through instance and falls back to null or false when the
			// Unity object test fails.
			return( ( instance ) ? ( instance._gameControlEffectManager ) : ( null ) );
		}
	}
	
	/// <summary>カメラ コントロール.</summary>
	public static GameCameraControl cameraControl
	{
		get {
			return( ( instance ) ? ( instance._cameraControl ) : ( null ) );
		}
	}

	/// <summary>グローバルなデータ.</summary>
	public static GlobalData globalData
	{
		get {
			return( ( instance ) ? ( instance._globalData ) : ( null ) );
		}
	}

	/// <summary>ゲームデータ.</summary>
	public static GameData gameData
	{
		get {
			return( ( instance ) ? ( instance._gameData ) : ( null ) );
		}
	}
	
	/// <summary>セーブ データ.</summary>
	public static SaveData saveData
	{
		get {
			GameSystem gameSystem = instance;
			// Indexes the save array by currentSaveDataIndex; the slot holds whatever setup,
			// SetCurrentSaveData or a load last stored there.
			return( ( gameSystem ) ? ( gameSystem.saveDataArray[gameSystem.currentSaveDataIndex] ) : ( null ) );
		}
	}
	
	/// <summary>システム セーブ データ.</summary>
	public static SystemSaveData systemSaveData
	{
		get {
			GameSystem gameSystem = instance;
			return( ( gameSystem ) ? ( gameSystem._systemSaveData ) : ( null ) );
		}
		set {
			GameSystem gameSystem = instance;
			if ( gameSystem ) { gameSystem._systemSaveData = value; }
		}
	}
	
	/// <summary>セーブ マネージャ.</summary>
	public static SaveManagerBase saveManager
	{
		get {
			GameSystem gameSystem = instance;
			return( ( gameSystem ) ? ( gameSystem._saveManager ) : ( null ) );
		}
		private set {
			GameSystem gameSystem = instance;
			if ( gameSystem ) { gameSystem._saveManager = value; }
		}
	}
	
	/// <summary>セーブマネージャはビジー.</summary>
	public static bool isSaveBusy
	{
		get {
			GameSystem gameSystem = instance;
			// False when there is no instance or no save manager, so callers see not busy.
			return( ( gameSystem && gameSystem._saveManager ) ? ( gameSystem._saveManager._isBusy ) : ( false ) );
		}
	}
	
	/// <summary>ゲームが開始されています.</summary>
	public bool isGameStart
	{
		get{ return ( _isGameStart ); }
	}
	
	/// <summary>ポーズ中です.</summary>
	public static bool isGamePause
	{
		get {
			GameSystem gameSystem = instance;
			return( ( gameSystem ) ? ( gameSystem._isGamePause ) : ( false ) );
		}
	}

	/// <summary>現在保存データ インデックス.</summary>
	public int currentSaveDataIndex
	{
		// Starts at 0 and is changed by SetCurrentSaveData and ResetData. It must stay within the
		// three slots of saveDataArray.
		get;
		protected set;
	}
	#endregion

	#region メソッド
	/// <summary> Rijndaelのキーを初期化します.</summary>
	private static void SetupRfc2898DeriveBytes()
	{
		byte[] salt = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");
		// Derives bytes with PBKDF2 over a fixed password and salt, using 1000 iterations.
		System.Security.Cryptography.Rfc2898DeriveBytes deriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes("PASSWORD_PLACEHOLDER", salt, 1000);
		
		// Successive GetBytes calls continue one derived stream, so the first 32 bytes become the
		// key and the next 16 become the IV. Swapping the calls would change both.
		rijndaelManagedKey = deriveBytes.GetBytes(32);
		rijndaelManagedIv = deriveBytes.GetBytes(16);
	}
	
	/// <summary>ゲームを開始します.</summary>
	public static void StartGame()
	{
		GameSystem gameSystem = instance;
		if ( gameSystem == null ) { return; }

		gameSystem._isGameStart = true;
	}
	
	/// <summary>ゲーム終了.</summary>
	public static void EndGame()
	{
		GameSystem gameSystem = instance;
		if ( gameSystem == null ) { return; }

		gameSystem._isGameStart = false;
	}

	/// <summary>アクティブ時のコールバック.</summary>
	public void OnEnable()
	{
		// Only the first enable, when no instance is registered yet, spawns the PlayTimeManager
		// prefab. Renaming it to the asset's name drops Unity's "(Clone)" suffix.
		if ( thisGameControl == null )
		{
			var obj	= Resources.Load( "Prefabs/System/PlayTimeManager" );
			GameObject gameObject = Instantiate( obj ) as GameObject;				
			gameObject.name = obj.name;
		}
		
		// Registered before SetupSaveData, because its saveManager checks go through instance.
		thisGameControl = this;

		// ゲームデータ.
		_gameData = Resources.Load<GameData>( "GameData/GameData" );
		// システム情報ひな形.
		_globalData = Resources.Load<GlobalData>( "GameData/GlobalData" );

		// StageData is loaded separately and attached to the loaded GlobalData asset.
		_globalData.stageData = Resources.Load<StageData>( "GameData/StageData" );

		// Rijndaelマネージのキーを設定します.
		SetupRfc2898DeriveBytes();

		// Three normal slots, indices 0 to 2.
		saveDataArray = new SaveData[3];

		SetupSaveData();
	}

	/// <summary>セーブデータを準備します.</summary>
	private void SetupSaveData()
	{
		// Returns at once when a save manager already exists, so the manager and the default data
		// are made only once.
		if ( saveManager ) { return; }

		// Creates the manager, then default data for each normal slot, named by slot, and for the
		// system save.
		saveManager = CreateSaveManager();
		for ( int i = 0; i < 3; i++ )
		{
			saveDataArray[i] = new SaveData();
			saveDataArray[i].Initialize( SaveDataBase.GetSaveName( i ) );
		}
		_systemSaveData = new SystemSaveData();
		_systemSaveData.Initialize( SystemSaveName );
	}

	/// <summary>カメラ制御を設定します.</summary>
	public void SetCameraControl( GameCameraControl cameraControl )
	{
		_cameraControl = cameraControl;
	}

	/// <summary>ゲームコントロールエフェクトマネージャーを設定します.</summary>
	public void SetGameControlEffectManager( GameControlEffectManager gameControlEffectManager )
	{
		_gameControlEffectManager = gameControlEffectManager;
	}
	/// <summary> 開始.</summary>
	void Start()
	{
	}

	/// <summary>現在の GameSystem インスタンスを取得します.</summary>
	/// <value>現在の GameSystem. 存在しない場合は作成します.</value>
	public static GameSystem instance
	{
		get {
			if( thisGameControl == null ) {
				// Looks for a loaded GameSystem before creating one. CreateInstance runs OnEnable,
				// which registers the new object.
				thisGameControl = FindObjectOfType( typeof( GameSystem ) ) as GameSystem;
			}
			if ( thisGameControl == null ) {
				thisGameControl = GameSystem.CreateInstance<GameSystem>();
			}
			return thisGameControl;
		}
	}

	/// <summary>ゲーム コントロール エフェクトを設定します.</summary>
	/// <param name="id">ID.</param>
	public static bool SetGameControlEffect( GameControlEffectManager.EffectID id, GfMonoBehaviour mb = null )
	{
		// Effects are refused while the camera copies locator parameters.
		if ( cameraControl && cameraControl.mode == GameCameraControl.Mode.COPY_LOCATOR_PARAM ) { return( false ); }

		if ( mb )
		{
			PlayerControl plCntrl = GameControl.GetInstance.Player;
			if ( plCntrl )
			{
				// Effects from objects far from the player are dropped, and only the x axis
				// counts. For example, mb at x 40 and the player at x 10 differ by 30, which is
				// over the limit of 25, so false is returned.
				if ( Mathf.Abs( mb.transform.position.x - plCntrl.transform.position.x ) > 25.0f ) { return( false ); }
			}
		}

		// Without an effect manager, the request returns false.
		return( ( gameControlEffectManager ) ? ( gameControlEffectManager.SetEffect( id ) ) : ( false ) );
	}
	
	/// <summary>現在のセーブデータを設定します.</summary>
	/// <param name="saveDataIndex">セーブデータ配列 インデックス.</param>
	public void SetCurrentSaveData( int saveDataIndex )
	{
		currentSaveDataIndex = saveDataIndex;
		// A slot that is still null is created and initialized under its slot's name before use.
		// An index outside 0 to 2 throws.
		if ( saveDataArray[currentSaveDataIndex] == null )
		{
			saveDataArray[currentSaveDataIndex] = new SaveData();
			saveDataArray[currentSaveDataIndex].Initialize( SaveDataBase.GetSaveName( saveDataIndex ) );
		}
	}
	/// <summary>セーブマネージャーを作成します.</summary>
	/// <returns>インスタンスの SaveManager.</returns>
	private SaveManagerBase CreateSaveManager()
	{
		SaveManagerBase saveManager = null;
		
		// MonoBehaviour なので GameObject に付けます (SaveManagerBase.Awake がシーンをまたいで残します).
		saveManager = new GameObject( "SaveManager" ).AddComponent<WindowsSaveManager>();
		return( saveManager );
	}
	
	/// <summary>ゲームの一時停止.</summary>
	static internal void SetGamePause()
	{
		// Only the first call saves the scale, so a second pause cannot overwrite it with 0.
		if ( instance._isGamePause == false )
		{
			instance._isGamePause = true;
			instance.pauseLastTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;
		}
	}
	
	/// <summary>一時停止のリセット.</summary>
	static internal void ResetPause()
	{
		// Restores the saved scale only when the game is paused.
		if ( instance._isGamePause )
		{
			instance._isGamePause = false;
			Time.timeScale = instance.pauseLastTimeScale;
		}
	}

	/// <summary>
	/// Resets game and global data, clears the pause state, selects slot 0 and marks the game as
	/// not started. Time.timeScale is left as it is.
	/// </summary>
	static internal void ResetData() {
		gameData.ResetAll();
		globalData.ResetGame();
		
		instance._isGamePause = false;
		instance.pauseLastTimeScale = 1.0f;
		instance.currentSaveDataIndex = 0;
		
		instance._isGameStart = false;
	}

	public void SaveSystemSaveRequest()
	{
		GameSystem gameSystem = instance;
		if ( !gameSystem || !saveManager ) { return; }
		// Queues the system data under slot index 3, with a callback that logs the result.
		saveManager.SaveRequest( systemSaveData, 3, SaveEndFunc_SystemFile );
	}
	#region システム コールバック
	/// <summary>すべてのセーブデータを読み込みます.</summary>
	public void LoadAllSaveData()
	{
		if ( saveManager )
		{
			// Queues normal slots 0 to 2 and then the system save. Each receive callback stores
			// its data by the request's slot index.
			saveManager.LoadRequest<SaveData>( SaveDataBase.GetSaveName( 0 ) , 0, 
			                                  NormalSaveReceive, LoadEndFunc_NormalSave );
			saveManager.LoadRequest<SaveData>( SaveDataBase.GetSaveName( 1 ) , 1,
			                                  NormalSaveReceive, LoadEndFunc_NormalSave );
			saveManager.LoadRequest<SaveData>( SaveDataBase.GetSaveName( 2 ) , 2,
			                                  NormalSaveReceive, LoadEndFunc_NormalSave );
			saveManager.LoadRequest<SystemSaveData>( SystemSaveName, 3,
			                                        SystemSaveReceive, LoadEndFunc_SystemFile );
		}
	}
	
	#region システム コールバック
	/// <summary>システム保存を受信.</summary>
	public void SystemSaveReceive( SaveDataBase saveData, SaveManagerBase.LoadParameter loadParameter )
	{
		if ( saveData != null )
		{
			// Loaded data replaces the system data. With none, fresh data is made under
			// SystemSaveName.
			instance._systemSaveData = saveData as SystemSaveData;
		}
		else
		{
			instance._systemSaveData = new SystemSaveData();
			instance._systemSaveData.Initialize( SystemSaveName );
		}
	}
	
	/// <summary>システム ファイルへの保存終了処理.</summary>
	protected void SaveEndFunc_SystemFile( SaveManagerBase.SaveParameter saveParameter )
	{
		OnScreenLog.Add( "SaveEndFunc_SystemFile:" + saveParameter.saveIndex + "/" + saveParameter.result );
	}
	
	/// <summary> システム ファイルへの読み込みの終了.</summary>
	protected void LoadEndFunc_SystemFile( SaveManagerBase.LoadParameter loadParameter )
	{
		OnScreenLog.Add( "LoadEndFunc_SystemFile:" + loadParameter.saveIndex + "/" + loadParameter.result );
	}
	#endregion
	
	#region 通常セーブ コールバック
	/// <summary>通常のセーブデータを受信.</summary>
	protected void NormalSaveReceive( SaveDataBase saveData, SaveManagerBase.LoadParameter loadParameter )
	{
		if ( saveData != null )
		{
            // saveIndex picks the slot, so for normal saves it must be 0 to 2.
            instance.saveDataArray[(int)loadParameter.saveIndex] = saveData as SaveData;
		}
		else
		{
			// When nothing was loaded, the slot gets fresh data named for that slot.
			instance.saveDataArray[(int)loadParameter.saveIndex] = new SaveData();
			instance.saveDataArray[(int)loadParameter.saveIndex].Initialize( SaveDataBase.GetSaveName( (int)loadParameter.saveIndex ) );
		}
	}
	
	/// <summary>通常のセーブデータを読み込みの終了.</summary>
	protected void LoadEndFunc_NormalSave( SaveManagerBase.LoadParameter loadParameter )
	{
		OnScreenLog.Add( "LoadEndFunc_NormalSave:" + loadParameter.saveIndex + "/" + loadParameter.result );
	}
	#endregion
	#endregion
	#endregion
}
