/*
 * Drives a world-map stage select screen through a state machine of sequences, each a method run
 * once per layer update from the child selector's LayerUpdate event, with subSeq as the shared
 * step counter that SetNextSeq resets to 0. Entry methods such as SetClearMainGame,
 * SetStageSelectMode and SetTitleStart pick the starting sequence; the clear flow then runs
 * StageClear, CountUpPhantomPoint, one of UnLockPhantomPointLock, OpenNextStage or OpenNextZone,
 * and ends in SetupMainInput, MainInput or a full-screen event. Stage states are read from and
 * written back to GameSystem.saveData, and GameSystem.globalData.currentWorld/currentStage mark
 * the stage being processed. Update eases the orthographic camera's size and x position toward
 * per-mode targets each frame. Many steps wait on IsEndCameraSmooth or animation end before
 * advancing.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageSelectController : UIControl
{
	private enum CameraMode
	{
		CAMERA_MODE_NORMAL,
		CAMERA_MODE_FAR,
		CAMERA_MODE_ALL_STAGE_BOSS_ZONE_FAR,
		CAMERA_MODE_ALL_STAGE_BOSS_ZONE_FAR_RETURN,
		CAMERA_MODE_ALL_STAGE_FAR,
		CAMERA_MODE_ALL_STAGE_FAR_RETURN,
	}

	private enum MainSeq
	{
		StageClear,
		OpenNextStage,
		OpenNextZone,
		CountUpPhantomPoint,
		UnLockPhantomPointLock,
		AllPhantomPoint,
		AllHostage,
		SetupMainInput,
		MainInput,
		End,

		LoadNextLevel,
	}

	/// <summary>
	/// Maps each sequence to its step method; MainInput and End have no entry, so LayerUpdate does
	/// nothing in those states and input is handled only by stageSelector_KeyUpdate.
	/// </summary>
	private Dictionary<MainSeq, System.Action> mainFunc = new Dictionary<MainSeq, System.Action>();

	[SerializeField]
	private UIDisplay _display;
	public UIDisplay display { get { return _display; } }

	private StageSelectStageSelectorUI stageSelector;
	private Camera mainCamera;

	// Infomationのデータ
	private TextMesh hostageCountText;
	private TextMesh hostageCountTotalText;
	private TextMesh stageNameText;
	private TextMesh stageNoText;
	private TextMesh stagePhantomPointText;
	private TextMesh stagePhantomPointTotalText;
	private TextMesh stageTotalPhantomPointText;
	private TextMesh stageTotalPhantomPointMaxText;
	private TextMesh timeText;
	private TextMesh scoreText;
	private TextMesh zoneTitleText;

	// カーソル
	private GameObject cursor;
	private Animator cursorAnimator;
	private GameObject lCursor;
	private GameObject rCursor;
	private GameObject cursorRoot;

	// ステージ解放時のエフェクト
	private Object stageOpenEffectRes;
	private Object zoneOpenEffectRes;
	private Animator openEffect;

	/// <summary>
	/// Changed only through SetNextSeq, which also resets subSeq so every sequence starts at its
	/// case 0.
	/// </summary>
	private MainSeq _mainSeq = MainSeq.SetupMainInput;
	private MainSeq mainSeq { get { return _mainSeq; } }
	private Animator stageInfoAnimator;
	private AnimatorScript stagePrevAnimator;
	private Animator phantomPointAnimator;
	private Animator zoneTitleAnimator;
	private Animator infoWindowAnimator;
	private AnimatorScript zonePrevAnimator;
	/// <summary>
	/// Holds the mode before the latest change, so GetNearFarScaleRatio can measure how far the
	/// camera size is between the old and new targets.
	/// </summary>
	private CameraMode lastCameraMode = CameraMode.CAMERA_MODE_FAR;
	[SerializeField]
	private CameraMode _cameraMode;
	private CameraMode cameraMode {
		get {
			return _cameraMode;
		}

		set {
			if( _cameraMode != value )
			{
				// Restarting the SmoothDamp velocity keeps speed left over from the previous
				// target from overshooting the new one; assigning the same mode changes nothing
				// and keeps lastCameraMode as it was.
				cameraSizeSmoothVelocity = 0;
				lastCameraMode = _cameraMode;
				_cameraMode = value;
			}
		}
	}

	// カメラモードに応じてカメラのサイズを変化させる
	private float[] cameraSizeArray = new float[]
	{
		400,
		1300,
		1300,
		400,
		1500,	// これ以上になると見にくいので
		400,
	}; 
	/// <summary>
	/// Both tables are indexed by the enum's integer value, so their entry order must match the
	/// CameraMode declaration order.
	/// </summary>
	private float cameraSize { get { return cameraSizeArray[ (int)cameraMode ]; } }

	// カメラモードに応じてカメラの位置を変化させる
	private float[] cameraTargetSizeArray = new float[]
	{
		0,
		0,
		1250,
		1250,
		270,
		270,
	}; 
	/// <summary>
	/// The x the camera leans toward as the size nears its larger bound; modes with 0 keep the
	/// camera centred on the focused stage.
	/// </summary>
	private float cameraTargetX { get { return cameraTargetSizeArray[ (int)cameraMode ]; } }

	// カメラのサイズの変更による変化量(何秒で対象のサイズになるか)
	private float cameraSizeSmoothVelocity;
	[SerializeField]
	private float cameraSizeSmoothSpeed = 1.0f;

	// カメラのx位置の変更による変化量(何秒で対象のサイズになるか)
	private float cameraPositionX;
	/// <summary>
	/// SmoothDamp velocity for cameraPositionX, the eased x of the focused stage before it is
	/// blended with cameraTargetX.
	/// </summary>
	private float cameraPositionXSmoothVelocity;
	[SerializeField]
	private float cameraPositionXSmoothSpeed = 1.0f;

	public bool isSaved { get; set; }
	public bool isHideInfoWindow;

	private GameObject[] zoneBGList;

	private int totalPointCount;

	/// <summary>
	/// Points still waiting to be added to the on-screen total. The display shows totalPointCount
	/// minus this value, so it reaches the full total when this reaches 0.
	/// </summary>
	private int countUpPhantomPointCount;

	// カウントアップの間隔
	private float countUpPhantomPointCountDelay;
	/// <summary>
	/// The timer starts at 0, so the first count-up tick happens on the first frame of the counting
	/// step.
	/// </summary>
	[SerializeField]
	private float countUpPhantomPointCountDelayMax = 0.025f;

	public bool allPhantomEventRequest { get; set; }

	public bool allHostageEventRequest { get; set; }


	/// <summary>
	/// Toggled by OnEnableUI to tell whether this layer is being enabled for the first time or
	/// because the child selector handed control back.
	/// </summary>
	private bool waitStageSelect;
	
	/// <summary>
	/// Set when OpenNextZone starts a talk event and cleared by EndTalkEvent, which releases step 6
	/// of that sequence.
	/// </summary>
	private bool waitTalkEvent;

	// ゾーンフェーズなどを実行する際には、このコントローラーを非アクティブ状態にしないといけないため、この対応。
	private bool extiForEvent;

	/// <summary>
	/// Step index inside the current sequence method; each case advances it only when its wait
	/// condition holds.
	/// </summary>
	private int subSeq;
	
	/// <summary>
	/// Subscribes to the child selector's events, caches the camera and the two zone background
	/// objects (map_zone_00 and map_zone_01), builds the info windows and cursor, then fills the
	/// sequence table so LayerUpdate can dispatch.
	/// </summary>
	void Awake()
	{
		base.Awake ();

		allPhantomEventRequest = false;
		allHostageEventRequest = false;

		stageSelector = GetComponentInChildren<StageSelectStageSelectorUI>();
		stageSelector.DecidedFunc += stageSelector_DecidedFunc;
		stageSelector.ForcusChangeFunc += stageSelector_ForcusChangeFunc;
		stageSelector.LayerUpdate += stageSelector_LayerUpdate;
		stageSelector.KeyUpdate += stageSelector_KeyUpdate;

		mainCamera = GetComponentInChildren<Camera>();
		// Snaps to the serialized mode's size so the first Update starts eased rather than zooming
		// from the scene's own size.
		mainCamera.orthographicSize=cameraSize;


		zoneBGList = new GameObject [2];
		for(int i = 0; i < 2; i++)
		{
			zoneBGList[i] = transform.FindChild("ZoneBG/map_zone_" + i.ToString("00")).gameObject;
		}

		SetupInfoWindow();
		CreateCursor();

		mainFunc [ MainSeq.StageClear ] = StageClear;
		mainFunc [ MainSeq.OpenNextStage ] = OpenNextStage;
		mainFunc [ MainSeq.OpenNextZone ] = OpenNextZone;
		mainFunc [ MainSeq.CountUpPhantomPoint ] = CountUpPhantomPoint;
		mainFunc [ MainSeq.UnLockPhantomPointLock ] = UnLockPhantomPointLock;
		mainFunc [ MainSeq.SetupMainInput ] = SetupMainInput;
		mainFunc [ MainSeq.LoadNextLevel ] = LoadNextLevel;
		mainFunc [ MainSeq.AllPhantomPoint ] = AllPhantomPoint;
		mainFunc [ MainSeq.AllHostage ] = AllHostage;

		stageOpenEffectRes = Resources.Load ("Prefabs/GUI/Worldmap/Map_eff_stage");
		zoneOpenEffectRes = Resources.Load ("Prefabs/GUI/Worldmap/Map_eff_zone");
	}

	/// <summary>
	/// Instantiates the stage cursor and two arrow markers. Each arrow is reparented under its
	/// Arrow_L or Arrow_R anchor, then its local scale and position are reset so it sits exactly on
	/// the anchor.
	/// </summary>
	void CreateCursor()
	{
		Object res = Resources.Load("Prefabs/GUI/Worldmap/Map_corsor");
		cursor = Instantiate (res) as	GameObject;
		cursor.transform.parent = transform;
		cursorAnimator = cursor.GetComponentInChildren<Animator> ();
		cursor.SetActive (false);

		cursorRoot = transform.FindChild ("cursorRoot").gameObject;

		Object arrow_res = Resources.Load("Prefabs/GUI/Worldmap/Map_LRarrow");

		lCursor = Instantiate (arrow_res) as	GameObject;
		lCursor.SetActive (false);
		lCursor.transform.parent = cursorRoot.transform.FindChild ("Arrow_L");
		lCursor.transform.localScale = Vector3.one;
		lCursor.transform.localPosition = Vector3.zero;

		rCursor = Instantiate (arrow_res) as	GameObject;
		rCursor.SetActive (false);
		rCursor.transform.parent = cursorRoot.transform.FindChild ("Arrow_R");
		rCursor.transform.localScale = Vector3.one;
		rCursor.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Instantiates the previous-stage, stage-info, zone-title and point-counter prefabs under
	/// their anchors in UI/MapUI/root and caches their TextMesh fields and animators. Start and
	/// every window toggle depend on these references being set.
	/// </summary>
	void SetupInfoWindow()
	{
		Transform uiRoot = transform.FindChild ("UI/MapUI/root");

		// 前回選択したステージのデータ
		Object res = Resources.Load("Prefabs/GUI/Worldmap/Map_PrevStage");
		GameObject prevStageInfoWindow = Instantiate (res) as GameObject;
		prevStageInfoWindow.name = res.name;
		// Reading the prefab's position before reparenting and writing it back as localPosition
		// turns the prefab's authored offset into an offset from the anchor, because assigning
		// transform.parent keeps the world position.
		Vector3 pos = prevStageInfoWindow.transform.position;
		prevStageInfoWindow.transform.parent = uiRoot.FindChild("Map_PrevStage"); 
		prevStageInfoWindow.transform.localPosition = pos;
		stagePrevAnimator = prevStageInfoWindow.GetComponentInChildren<AnimatorScript>();
		zonePrevAnimator = prevStageInfoWindow.transform.FindChild("root/prev_zone/prev_zone").GetComponent<AnimatorScript>();

		// Select中のステージの情報
		Object res2 = Resources.Load("Prefabs/GUI/Worldmap/Map_StageInfo");
		GameObject stageInfoWindow = Instantiate (res2) as GameObject;
		stageInfoWindow.name = res2.name;
		Vector3 pos2 = stageInfoWindow.transform.position;
		stageInfoWindow.transform.parent = uiRoot.FindChild("Map_StageInfo"); 
		stageInfoWindow.transform.localPosition = pos2;

		// 人質救出数
		hostageCountText = stageInfoWindow.transform.FindChild("root/StageScore/hostage/data/HostageCount").GetComponent<TextMesh> ();
		// 救出可能な人質の最大数
		hostageCountTotalText = stageInfoWindow.transform.FindChild("root/StageScore/hostage/data/HostageCountTotal").GetComponent<TextMesh> ();
		// 取得フェニックスポイント
		stagePhantomPointText = stageInfoWindow.transform.FindChild("root/StageScore/phantom/data/StagePhantomPoint").GetComponent<TextMesh> ();
		// 今回のステージで獲得できるフェニックスポイント
		stagePhantomPointTotalText = stageInfoWindow.transform.FindChild("root/StageScore/phantom/data/StagePhantomPointTotal").GetComponent<TextMesh> ();
		timeText = stageInfoWindow.transform.FindChild("root/StageScore/time/data/Time").GetComponent<TextMesh> ();
		scoreText = stageInfoWindow.transform.FindChild("root/StageScore/Score/score").GetComponent<TextMesh> ();
		stageNameText = stageInfoWindow.transform.FindChild("root/StageTitle/data/StageName").GetComponent<TextMesh> ();
		stageNoText = stageInfoWindow.transform.FindChild("root/StageTitle/data/StageNo").GetComponent<TextMesh> ();
		stageInfoAnimator = stageInfoWindow.GetComponentInChildren<Animator>();

		Object res3 = Resources.Load("Prefabs/GUI/Worldmap/Map_ZoneTitle");
		GameObject zoneNameWindow = Instantiate (res3) as GameObject;
		zoneNameWindow.name = res3.name;
		Vector3 pos3 = zoneNameWindow.transform.position;
		zoneNameWindow.transform.parent = uiRoot.FindChild("Map_ZoneTitle"); 
		zoneNameWindow.transform.localPosition = pos3;
		
		zoneTitleText = zoneNameWindow.transform.FindChild ("root/ZoneTitle").GetComponent<TextMesh> ();
		zoneTitleAnimator = zoneNameWindow.GetComponentInChildren<Animator> ();

		// 画面下のフェニックスポイント数
		Object phantomPointObject = Resources.Load("Prefabs/GUI/Worldmap/Map_PhantomPoint");
		GameObject phantomPointWindow = Instantiate (phantomPointObject) as GameObject;
		phantomPointWindow.name = phantomPointObject.name;
		Vector3 pos4 = phantomPointWindow.transform.position;
		phantomPointWindow.transform.parent = uiRoot.FindChild ("Map_PhantomPoint");
		phantomPointWindow.transform.localPosition = pos4;

		stageTotalPhantomPointText = phantomPointWindow.transform.FindChild ("root/data/StageTotalPhantomPoint").GetComponent<TextMesh> ();
		stageTotalPhantomPointMaxText = phantomPointWindow.transform.FindChild ("root/data/StageTotalPhantomPointMax").GetComponent<TextMesh> ();
		phantomPointAnimator = phantomPointWindow.GetComponentInChildren<Animator> ();

		infoWindowAnimator = transform.FindChild ("UI/MapUI/root").GetComponent<Animator> ();	
	}

	/// <summary>
	/// Always use this to switch sequences: writing _mainSeq directly would leave subSeq at the old
	/// sequence's step.
	/// </summary>
	private void SetNextSeq( MainSeq nextSeq )
	{
		subSeq = 0;
		_mainSeq = nextSeq;
	}
	
	/// <summary>
	/// Builds the map from save data: each of the first three stages gets Settled if cleared, Next
	/// if selectable, Disable if its zone's first stage is selectable, and Hide otherwise. Only
	/// Settled and Next stay selectable.
	/// </summary>
	protected void Start ()
	{
		base.Start();

		for( int i = 0; i < 3; i++ )
		{
			stageSelector[ i ].gameObject.SetActive( true );
		}

		for( int i = 0; i < 3; i++ )
		{
			StageSelectableObject stage = stageSelector[ i ] as StageSelectableObject;
			SaveData.Stage stageData = GameSystem.saveData.stageSaveData [ i ];

			int zoneID = 0;
			int stageID = 0;

			// Converts the flat stage index into zone and stage IDs; zoneID is then used to test
			// whether stage 0 of that zone is selectable.
			LevelManager.GetStageIDByStageIndex( i, ref zoneID, ref stageID );

			if( stageData.isClear )
			{
				stage.SetStatus( StageSelectableObject.Status.Settled, stageData.isUnLockPhantomPoint );
				stage.disableSelect = false;
			}
			else
			{
				if( stageData.isSelectable )
				{
					// 解放済みのステージ
					stage.SetStatus( StageSelectableObject.Status.Next, stageData.isUnLockPhantomPoint );
					stage.disableSelect = false;
				}
				else
				{
					if( GameSystem.saveData.stageSaveData[ zoneID, 0 ].isSelectable )
					{
						//  解放済みzoneのステージ
						stage.SetStatus( StageSelectableObject.Status.Disable,  stageData.isUnLockPhantomPoint );
					}
					else
					{
						// 未解放zoneのステージ
						stage.SetStatus( StageSelectableObject.Status.Hide,  stageData.isUnLockPhantomPoint );
					}	
					stage.disableSelect = true;
				}
			}
		}

		// A zone's background shows as idle once its first stage is selectable and as locked
		// otherwise.
		for( int i = 0; i < 2; i++ )
		{
			if( GameSystem.saveData.stageSaveData[ i, 0 ].isSelectable )
			{
				zoneBGList[ i ].GetComponent<Animator>().Play( "zone_idle", 0, 0.0f);
			}
			else
			{
				zoneBGList[ i ].GetComponent<Animator>().Play( "zone_lock", 0, 0.0f);
			}
		}

		// The counter starts short by the points recorded last run, which CountUpPhantomPoint
		// later adds back. Example: a total of 50 with 10 recorded shows 40 here.
		totalPointCount = GameSystem.saveData.GetTotalPhantomPoint();
		countUpPhantomPointCount = GameSystem.globalData.lastRecordPhantomPoint;
		SetTotalPhantomPoint (totalPointCount - countUpPhantomPointCount);

		// The cursor starts on the stage named by currentWorld/currentStage, and the camera snaps
		// there before the info text is filled.
		int cursorPos = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage );
		stageSelector.ForceRefreshCursorPos( cursorPos );
		ResetCamera();
		SetStageInfo();

		// 最後にInformationWindowを閉じる
		SetInfoWindowHide(true, true);
	}

	private bool isHideLastStage
	{
		get
		{
			return GameSystem.saveData.stageSaveData[ 1, 0 ].isSelectable;
		}
	}

	/// <summary>
	/// 移動後のポジションでの初期化メソッド
	/// </summary>
	public void SetAfterTutorialMode()
	{
		SetCursorActive( false );
		SetNextSeq(MainSeq.SetupMainInput);
		ResetCamera();
		// 最後にInformationWindowを閉じる
		SetInfoWindowHide(true, true);
	}

	/// <summary>
	/// ステージ選択モードの初期化
	/// </summary>
	public void SetStageSelectMode()
	{
		SetCursorActive( false );
		SetNextSeq(MainSeq.SetupMainInput);
		SetInfoWindowHide( false, true );
		ResetCamera();
	}

	/// <summary>
	/// Entry point after finishing a stage: runs StageClear on the next layer update, with the info
	/// window shown at once and the camera snapped.
	/// </summary>
	public void SetClearMainGame()
	{	
		SetNextSeq(MainSeq.StageClear);
		SetInfoWindowHide(false, true );
		ResetCamera();
	}

	/// <summary>
	/// Returns with the info window animating in; the camera eases to the wide return view once
	/// stage [1,0] is selectable, otherwise to the normal view.
	/// </summary>
	public void SetControlRoomSelect()
	{
		SetInfoWindowHide(false, false );
		SetNextSeq(MainSeq.SetupMainInput);
		if( GameSystem.saveData.stageSaveData[ 1, 0 ].isSelectable )
		{
			cameraMode = CameraMode.CAMERA_MODE_ALL_STAGE_FAR_RETURN;
		}
		else
		{
			cameraMode = CameraMode.CAMERA_MODE_NORMAL;
		}
	}

	/// <summary>
	/// Title entry uses the far view, or the wider all-stage view once stage [1,0] is selectable,
	/// snapped into place with the info window hidden at once.
	/// </summary>
	public void SetTitleStart()
	{
		SetNextSeq(MainSeq.SetupMainInput);

		// ゾーンが全部解放されているかで見る
		if( GameSystem.saveData.stageSaveData[ 1, 0 ].isSelectable )
		{
			cameraMode = CameraMode.CAMERA_MODE_ALL_STAGE_FAR;
		}
		else
		{
			cameraMode = CameraMode.CAMERA_MODE_FAR;
		}
		ResetCamera();

		SetInfoWindowHide(true, true );
	}

	/// <summary>
	/// カメラの位置やズームを初期化
	/// </summary>
	private void ResetCamera()
	{
		// Snaps size and position with no easing. Because the size has just been set to the
		// target, the ratio below is always 0, so stages get scale 0.5 and the camera x lands on
		// the focused stage's parent x.
		mainCamera.orthographicSize = cameraSize;
		cameraSizeSmoothVelocity = 0;

		float cameraSizeSabun = (mainCamera.orthographicSize - cameraSizeArray[ (int)cameraMode ]);
		float cameraSizeLength = cameraSizeArray[ 1 ] - cameraSizeArray[ 0 ];
		float ratio = cameraSizeSabun / cameraSizeLength;

		float scale = Mathf.Lerp( 0.5f, 0.8f, ratio);
		
		for( int i = 0; i < 3; i++ )
		{
			stageSelector[ i ].transform.localScale = new Vector3( scale, scale, 1f );
		}

		Vector3 cameraPos = mainCamera.transform.localPosition;
		cameraPos.x = stageSelector[ stageSelector.focusIndex ].transform.parent.localPosition.x; 
		cameraPositionX = stageSelector[ stageSelector.focusIndex ].transform.parent.localPosition.x;
		cameraPos.x = Mathf.Lerp( cameraPositionX, cameraTargetX, ratio );

		mainCamera.transform.localPosition = cameraPos;
	}


	/// <summary>
	/// The camera is eased every frame, independent of which sequence step is running.
	/// </summary>
	protected void Update()
	{	
		base.Update ();
		UpdateCameraPos();
	}

	/// <summary>
	/// Enabled the first time, this layer passes control to stageSelector and waits. When it is
	/// enabled again after the child ends, it ends its own layer too. A pending event exit (set by
	/// AllPhantomPoint or AllHostage) ends the layer at once.
	/// </summary>
	public override void OnEnableUI ()
	{
		if( extiForEvent )
		{
			extiForEvent = false;
			EndControllThisLayer();
		}
		else if( !waitStageSelect )
		{
			SetNextController( stageSelector );
			waitStageSelect = true;
		}
		else
		{
			waitStageSelect = false;
			EndControllThisLayer();
		}
	}

	/// <summary>
	/// The sequence machine is driven by the child's layer update, not by this component's Update,
	/// so sequences run only while the selector layer is updating.
	/// </summary>
	private void stageSelector_LayerUpdate (UIBase obj)
	{
		if( mainFunc.ContainsKey( mainSeq ) )
		{
			mainFunc[ mainSeq ]();
		}
	}

	/// <summary>
	/// Cameraの座標をアップデート
	/// </summary>
	private void UpdateCameraPos()
	{
		// SmoothDamp is skipped on frames where Time.deltaTime is zero, so size and velocity stay
		// unchanged instead of being stepped with no elapsed time.
		if( !Mathf.Approximately( Time.deltaTime, 0 ) )
		{	
			mainCamera.orthographicSize = Mathf.SmoothDamp( mainCamera.orthographicSize, cameraSize, ref cameraSizeSmoothVelocity,  cameraSizeSmoothSpeed );
		}

		// Stage and cursor scale follow the zoom: ratio 0 (near) gives 0.5 and ratio 1 (far) gives
		// 0.8.
		float ratio = GetNearFarScaleRatio();

		float scale = Mathf.Lerp( 0.5f, 0.8f, ratio);
		for( int i = 0; i < 3; i++ )
		{
			stageSelector[ i ].transform.localScale = new Vector3( scale, scale, 1f );
		}
		cursor.transform.localScale = new Vector3( scale, scale, 1f );

		// The final x blends the eased focus position toward the mode's target x by the same
		// ratio, so panning and zooming finish together.
		Vector3 cameraPos = mainCamera.transform.localPosition;
		cameraPos.x = stageSelector[ stageSelector.focusIndex ].transform.parent.localPosition.x; 

		if( !Mathf.Approximately( Time.deltaTime, 0 ) )
		{	
			// カメラのx位置移動
			cameraPositionX = Mathf.SmoothDamp( cameraPositionX, stageSelector[ stageSelector.focusIndex ].transform.parent.localPosition.x
			                                   , ref cameraPositionXSmoothVelocity, cameraPositionXSmoothSpeed );
		}

		cameraPos.x = Mathf.Lerp( cameraPositionX, cameraTargetX, ratio );
		mainCamera.transform.localPosition = cameraPos;
	}

	/// <summary>
	/// 移動前と移動後のカメラモード比を割り出す
	/// </summary>
	/// <returns>The near far scale ratio.</returns>
	private float GetNearFarScaleRatio()
	{
		// Returns where the current size lies between the previous and current mode sizes, from 0
		// at the smaller to 1 at the larger. Example: going from FAR (1300) to NORMAL (400) with
		// the size at 850 gives (850-400)/900 = 0.5, so scale 0.65 and x halfway to cameraTargetX.
		float min=0;
		float max=0;

		if( cameraSizeArray[ (int)lastCameraMode ] > cameraSizeArray[ (int)cameraMode ] )
		{
			// lastCameraModeのほうがデカイとき	
			min = cameraSizeArray[ (int)cameraMode ];
			max = cameraSizeArray[ (int)lastCameraMode ];
		}
		else
		{
			// cameraModeのほうがデカイとき	
			min = cameraSizeArray[ (int)lastCameraMode ];
			max = cameraSizeArray[ (int)cameraMode ];
		}

		// Clamp01 keeps the ratio in range when SmoothDamp overshoots either bound.
		float sabun = mainCamera.orthographicSize - min;
		// When both modes share a size (FAR and ALL_STAGE_BOSS_ZONE_FAR are both 1300), diff is 0,
		// so the ratio is taken as 0 at the near size and 1 at any larger size.
		float diff = max - min; 
		if( diff <= 0 )
		{
			return ( min > cameraSizeArray[ (int)CameraMode.CAMERA_MODE_NORMAL ] ) ? 1f : 0f;
		}
		return Mathf.Clamp01( sabun / diff );
	}
	
	/// <summary>
	/// カメラの動きが終了したかのチェック
	/// </summary>
	private bool IsEndCameraSmooth
	{
		get
		{
			// Rebuilds the x that UpdateCameraPos is heading for, using the unsmoothed focus x,
			// and reports done only when both x and size are within 0.1 of their targets.
			float ratio = GetNearFarScaleRatio();
			float targetX = Mathf.Lerp( stageSelector[ stageSelector.focusIndex ].transform.parent.localPosition.x, cameraTargetX, ratio );

			float cameraPosXSabun = mainCamera.transform.localPosition.x - targetX;
			float cameraSizeSabun = Mathf.Abs( mainCamera.orthographicSize - cameraSize);;

			// 0.1はカメラ関係の移動のしきい値によってかえる必要がある。
			if( Mathf.Abs( cameraPosXSabun ) < 0.1f && cameraSizeSabun < 0.1f )
			{
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// 入力チェック
	/// 選択、セレクトキー、カーソルキーの方向
	/// </summary>
	private bool CheckInputEnable()
	{
		if( isWaitingAnime )
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// ステージクリア時にステージクリア情報を獲得
	/// </summary>
	private void StageClear()
	{
		// Reads the stage named by currentWorld/currentStage and plays clear, point-medal and
		// hostage-medal awards in turn, each followed by a wait for the stage animation. A stage
		// that is already cleared, or a medal that is already owned or not earned, jumps straight
		// past its wait step.
		int index = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage );
		StageSelectableObject stage = stageSelector[ index ] as StageSelectableObject;
		SaveData.Stage saveStageData = GameSystem.saveData.stageSaveData[ GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ];
		switch( subSeq )
		{
		case 0:
			SetCursorActive( false );
			// The save record is written back into the save array after each change, and isClear
			// is set here so replaying a cleared stage skips this award.
			if( !saveStageData.isClear )
			{
				stage.SetClear();
				if( LevelManager.IsZoneLastStage(index) )
				{
					SoundControl.PlaySE("BossStage_Clear");
				}
				else
				{
					SoundControl.PlaySE("Stage_Clear");
				}

				stage.disableSelect = false;
				saveStageData.isClear = true;
				GameSystem.saveData.stageSaveData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage] = saveStageData;
				subSeq++;			
			}
			else
			{
				subSeq = 2;
			}
			break;
		case 1:
			if( stage.IsEndAnime() )
			{
				subSeq++;	
			}	
			break;
		case 2:
			// A stage whose phantomPointMax is 0 never earns the medal, even though 0 <= 0 would
			// pass the comparison.
			if( !saveStageData.isPhantomPointMedalGet && 
			    GameSystem.globalData.stageData[ index ].phantomPointMax <= GameSystem.saveData.stageSaveData[ index ].phantomPoint &&
			    GameSystem.globalData.stageData[ index ].phantomPointMax != 0 )
			{
				stage.SetPhantomMedal();
				SoundControl.PlaySE("Coin");
				saveStageData.isPhantomPointMedalGet = true;
				GameSystem.saveData.stageSaveData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage] = saveStageData;
				SetZonePhantomClear(GameSystem.globalData.currentWorld);
				subSeq++;	
			}
			else
			{
				subSeq = 4;
			}
			break;
		case 3:
			if( stage.IsEndAnime() )
			{
				subSeq++;	
			}
			break;
		case 4:
			if( !saveStageData.isHostageMedalGet && 
			    GameSystem.globalData.stageData[ index ].hostageNum <= GameSystem.saveData.stageSaveData[ index ].hostageCount &&
			    GameSystem.globalData.stageData[ index ].hostageNum != 0 )
			{
				stage.SetHostageMedal();
				SoundControl.PlaySE("Coin");
				saveStageData.isHostageMedalGet = true;
				GameSystem.saveData.stageSaveData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage] = saveStageData;
				SetZoneHostageClear( GameSystem.globalData.currentWorld );
				subSeq++;	
			}
			else
			{
				subSeq = 6;
			}
			break;
		case 5:
			if( stage.IsEndAnime() )
			{
				subSeq++;	
			}
			break;
		case 6:
			// Resetting subSeq here is redundant with SetNextSeq, which also zeroes it.
			subSeq = 0;
			SetNextSeq(MainSeq.CountUpPhantomPoint);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Skips zone 0. Otherwise it grants the achievement only if every enabled stage among stage
	/// IDs 0 and 1 of the zone has its hostage medal; disabled stages do not block it.
	/// </summary>
	public static void SetZoneHostageClear( int zoneID )
	{
		// ZoneIDが0ならチュートリアルステージ(もしくは控室)なのでチェックしない
		if( zoneID == 0 )
		{
			return;	
		}

		bool check = true;

		for(int i = 0; i < 2; i++ )
		{
			if( LevelManager.IsEnableStage( zoneID, i ) )
			{
				if( !GameSystem.saveData.stageSaveData[ zoneID, i ].isHostageMedalGet )
				{
					check = false;
					break;
				}
			}
		}

		if( check )
		{
			GameStatus.SetAchievementOnSafe("People's Champion");
		}
	}

	/// <summary>
	/// Same check as SetZoneHostageClear, applied to the phantom-point medal.
	/// </summary>
	public static void SetZonePhantomClear( int zoneID )
	{
		// ZoneIDが0ならチュートリアルステージ(もしくは控室)なのでチェックしない
		if( zoneID == 0 )
		{
			return;	
		}

		bool check = true;
		for(int i = 0; i < 2; i++ )
		{
			if( LevelManager.IsEnableStage( zoneID, i ) )
			{
				if( !GameSystem.saveData.stageSaveData[ zoneID, i ].isPhantomPointMedalGet )
				{
					check = false;
					break;
				}
			}
		}
		
		if( check )
		{
			GameStatus.SetAchievementOnSafe("PHANTOM Battered!");	
		}	
	}

	/// <summary>
	/// ステージで獲得したフェニックスポイントをカウントアップ
	/// </summary>
	void CountUpPhantomPoint()
	{
		// Animates the total point counter up by the points recorded last run. It then chooses
		// between unlocking a point-locked stage, opening the next stage or zone, or moving to
		// input or a full-collection event.
		switch( subSeq )
		{
		case 0:
			SetCursorActive( false );
			// カウントアップするべきフェニックスポイントが存在する場合
			if( countUpPhantomPointCount > 0 )
			{
				phantomPointAnimator.Play( "count_up", 0, 0.0f);
				subSeq++;
			}
			else
			{
				// 存在しない場合は演出ナシで次へ
				subSeq=2;
			}
			break;
		case 1:
			SoundControl.PlaySE("Result_Count");

			// カウント。
			if( countUpPhantomPointCount > 0 )
			{
				// Removes 3 points every countUpPhantomPointCountDelayMax seconds, clamped at 0.
				// Example: 10 left shows +3, +3, +3, then +1 to land exactly on the total.
				countUpPhantomPointCountDelay -= Time.deltaTime;
				if( countUpPhantomPointCountDelay < 0 )
				{
					countUpPhantomPointCountDelay = countUpPhantomPointCountDelayMax;
					countUpPhantomPointCount-=3;
					countUpPhantomPointCount=Mathf.Max( countUpPhantomPointCount, 0 );
					SetTotalPhantomPoint( totalPointCount - countUpPhantomPointCount );
				}
			}
			else 
			{
				if( phantomPointAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f  )
				{	
					// 記録したフェニックスポイントを初期化
					GameSystem.globalData.lastRecordPhantomPoint = 0; 
					phantomPointAnimator.Play( "count_end", 0, 0.0f);
					// Animator.Play takes effect on the animator's next update; forcing Update(0)
					// makes the next normalizedTime check read count_end and not the finished
					// count_up.
					phantomPointAnimator.Update(0f);
					subSeq++;
				}
			}
			break;
		case 2:
			if( phantomPointAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f  )
			{	
				// A stage that meets its point lock takes priority over opening the next stage in
				// order.
				if( CheckLockStageOpen() )
				{
					SetNextSeq(MainSeq.UnLockPhantomPointLock);	
				}
				else 
				{
					int zone = 0;
					int stage = 0;
					int nextStageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;
					LevelManager.GetStageIDByStageIndex( nextStageIndex, ref zone, ref stage );	

					// nextStageIndexのステージが解放済みか？
					if( LevelManager.IsEnableStage( zone, stage ) )
					{
						SaveData.Stage saveNextStageData = GameSystem.saveData.stageSaveData[ zone, stage ];

						// The next stage opens here only if it is not yet selectable but is
						// flagged as point-unlocked. If it is in the current zone it opens in
						// place; otherwise the zone-opening sequence runs.
						if( !saveNextStageData.isSelectable && saveNextStageData.isUnLockPhantomPoint )
						{
							if( zone == GameSystem.globalData.currentWorld )
							{
								SetNextSeq( MainSeq.OpenNextStage );
							}
							else
							{
								SetNextSeq( MainSeq.OpenNextZone );
							}
						}
						else
						{
							SetMainInputOrAllEvent();
						}
					}
					else
					{
						SetMainInputOrAllEvent();
					}
				}
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The all-hostage event takes priority over the all-points event; with neither due, control
	/// returns to normal input.
	/// </summary>
	private void SetMainInputOrAllEvent()
	{
		if( CheckAllHostageEvent() )
		{
			SetNextSeq(MainSeq.AllHostage);
		}
		else
		{
			if( CheckAllPhantomEvent() )
			{
				SetNextSeq(MainSeq.AllPhantomPoint);
			}
			else
			{
				SetNextSeq(MainSeq.SetupMainInput);
			}
		}
	}
	
	/// <summary>
	/// currentStage is read from focusIndex on every call, so after case 0 moves the cursor to the
	/// unlocked stage, later cases act on that stage. Cases 3 and 4 also use focusIndex - 1 for the
	/// connecting line, so the unlocked stage must not be index 0.
	/// </summary>
	private void UnLockPhantomPointLock()
	{
		StageSelectableObject currentStage = stageSelector[ stageSelector.focusIndex ] as StageSelectableObject;

		switch( subSeq )
		{
		case 0:
			SetCursorActive( false );

			// Save and view are updated before any animation, so the stage counts as unlocked and
			// selectable even if the sequence is cut short.
			int nextIndex = GetNextLocStageIndex();
			
			StageSelectableObject nextStage = stageSelector[ nextIndex ] as StageSelectableObject;
			nextStage.isLock = false;
			nextStage.disableSelect = false;
			
			SaveData.Stage stageData =  GameSystem.saveData.stageSaveData[ nextIndex ];
			stageData.isUnLockPhantomPoint = true;
			stageData.isSelectable = true;
			GameSystem.saveData.stageSaveData[ nextIndex ] = stageData;

			// ここでInformationWindowを画面外へ持っていく
			SetInfoWindowHide(true);
			// Moving the cursor makes the camera pan; case 1 waits for IsEndCameraSmooth before
			// playing the lock animation.
			stageSelector.ForceRefreshCursorPos( nextIndex );

			subSeq++;
			break;
		case 1:	
			StageSelectableObject stage = stageSelector[ stageSelector.focusIndex ] as StageSelectableObject;
			if( IsEndCameraSmooth && stage.IsEndAnime() )
			{
				currentStage.SetLockOpen();
				SoundControl.PlaySE("Disappear_Lock");
				subSeq++;
			}
			break;
		case 2:
			if( currentStage.IsEndAnime() )
			{
				GameStatus.SetAchievementOnSafe("Lock Smasher");
				currentStage.SetOpen();
				subSeq++;
			}
			break;
		case 3:
			if(  currentStage.IsEndAnime() )
			{
				// 横に残っている線を再生
				StageSelectableObject line = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
				// Played only after the open animation ends, so the line to the previous stage
				// follows the stage reveal.
				line.SetLineOpen();
				subSeq++;
			}
			break;
		case 4:
			StageSelectableObject endLine = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
			if(  endLine.IsEndAnime() )
			{
				// 受け持ち終わり
				SetInfoWindowHide(false);
				SetStageInfo();

				// Advances currentWorld/currentStage past the stage before the unlocked one, which
				// makes the unlocked stage current and marks it selectable.
				SetNextStageOpenParam( stageSelector.focusIndex - 1 );
				SetMainInputOrAllEvent();
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// nextStageIndex is recomputed from currentWorld/currentStage on every call, so those values
	/// must not change until the final case.
	/// </summary>
	private void OpenNextStage()
	{
		int nextStageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;
		
		StageSelectableObject nextStage = stageSelector[ nextStageIndex ] as StageSelectableObject;

		switch( subSeq )
		{
		case 0: 
			SetCursorActive( false );
			nextStage.disableSelect = false;

			// ここでInformationWindowを画面外へ持っていく
			SetInfoWindowHide(true);

			stageSelector.ForceRefreshCursorPos( nextStageIndex );

			subSeq++;
			break;
		case 1:
			if( IsEndCameraSmooth ) 
			{
				GameObject effect = Instantiate( stageOpenEffectRes ) as GameObject;
				// Adding to the instantiated position keeps the prefab's own offset relative to
				// the stage.
				effect.transform.position += nextStage.transform.position;
				openEffect = effect.GetComponentInChildren<Animator>();

				if( LevelManager.IsZoneLastStage(nextStageIndex) )
				{
					SoundControl.PlaySE("Appear_BossStage");
				}
				else
				{
					SoundControl.PlaySE("Open_Stage");	
				}

				nextStage.SetOpen();
				subSeq++;
			}
			break;
		case 2: 
			// Waits for both the open effect and the previous stage's animation before drawing the
			// connecting line.
			StageSelectableObject line = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
			if( openEffect.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f && line.IsEndAnime() )
			{
				// 横に残っている線を再生
				line.SetLineOpen();
				subSeq++;
			}
			break;
		case 3:
			StageSelectableObject finishLine = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
			if(  finishLine.IsEndAnime() )
			{
				// Done last because it advances currentWorld/currentStage to the newly opened
				// stage; the earlier cases rely on the old values to find index + 1.
				SetNextStageOpenParam( GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage );
				Destroy(openEffect.gameObject);

				// ここでInformationWindowを画面内へ戻す
				SetInfoWindowHide(false);
				SetStageInfo();

				SetMainInputOrAllEvent();
			}
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Zooms out, unlocks the next zone's background, reveals its stages, opens its first stage,
	/// draws the connecting line, then runs a talk event while the camera returns. It finishes in
	/// SetupMainInput once the camera settles.
	/// </summary>
	private void OpenNextZone()
	{
		switch( subSeq )
		{
		case 0:
			int callZone = 0;
			int callStage = 0;
			int callStageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;
			LevelManager.GetStageIDByStageIndex( callStageIndex, ref callZone, ref callStage );

			// ここでカーソルを消します
			SetCursorActive( false );

			// callZone is the zone being opened: opening zone 1 uses the wide boss-zone view, and
			// any other zone uses the far view.
			if( callZone == 1 )
			{
				cameraMode = CameraMode.CAMERA_MODE_ALL_STAGE_BOSS_ZONE_FAR;
			}
			else
			{
				cameraMode = CameraMode.CAMERA_MODE_FAR;
			}

			// ここでInformationWindowを画面外へ持っていく
			SetInfoWindowHide(true);	
			subSeq++;
			break;
		case 1:
			StageSelectableObject currentStage = stageSelector[ stageSelector.focusIndex ] as StageSelectableObject;
			if( IsEndCameraSmooth && currentStage.IsEndAnime() ) 
			{
				int zone = 0;
				int stageID = 0;
				int nextStageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;
				LevelManager.GetStageIDByStageIndex( nextStageIndex , ref zone, ref stageID );

				// The effect is placed at the unlocked zone's background, and that background
				// switches to its unlock animation.
				GameObject effect = Instantiate( zoneOpenEffectRes ) as GameObject;
				SoundControl.PlaySE("Open_Zone");
				effect.transform.position += zoneBGList[ zone ].transform.position;
				openEffect = effect.GetComponentInChildren<Animator>();
				zoneBGList[ zone ].GetComponent<Animator>().Play( "zone_unlock", 0, 0.0f);

				int tmpStageIndex = nextStageIndex;
				// Runs at least once, so nextStageIndex is always handled; it stops before the
				// index that LevelManager reports as the zone's last stage, and boss stages inside
				// the range are skipped.
				do
				{
					if( !LevelManager.GetIsBossStage( tmpStageIndex ) )
					{
						// ここでステージを表示する。
						( stageSelector[ tmpStageIndex ] as StageSelectableObject ).SetAppear();
					}
					tmpStageIndex++;
				}while( !LevelManager.IsZoneLastStage( tmpStageIndex ) );

				StageSelectableObject nextStage = stageSelector[ nextStageIndex ] as StageSelectableObject;
				nextStage.SetOpen();
				subSeq++;
			}
			break;
		case 2: 
			if( openEffect.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f )
			{
				int nextStageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;

				StageSelectableObject nextStage = stageSelector[ nextStageIndex ] as StageSelectableObject;
				nextStage.disableSelect = false;
				// Selection is re-enabled and the cursor moved only after the zone effect ends;
				// the effect object is then destroyed.
				stageSelector.ForceRefreshCursorPos( nextStageIndex );

				Destroy(openEffect.gameObject);
				subSeq++;
			}
			break;
		case 3:
			int nextIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage ) + 1;
			StageSelectableObject finishLine = stageSelector[ nextIndex ] as StageSelectableObject;
			if(  finishLine.IsEndAnime() )
			{
				// 横に残っている線を再生
				StageSelectableObject line = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
				line.SetLineOpen();
				subSeq++;
			}
			break;
		case 4:	
			StageSelectableObject endLine = stageSelector[ stageSelector.focusIndex - 1 ] as StageSelectableObject;
			if(  endLine.IsEndAnime() )
			{
				subSeq++;
			}
			break;
		case 5:
			// 先にカメラ修正しちゃって、トーク入れる、
			// トークの処理が早くてもカメラ処理が遅いのなら、そっちのほうが演出的にはいいかと。トーク処理中はPauseできないし。
			if( GameSystem.globalData.currentWorld == 1 )
			{
				// currentWorld is read here before SetNextStageOpenParam advances it below, so
				// this tests the zone that was just cleared.
				cameraMode = CameraMode.CAMERA_MODE_ALL_STAGE_BOSS_ZONE_FAR_RETURN;
			}
			else
			{
				cameraMode = CameraMode.CAMERA_MODE_NORMAL;
			}

			// ControlRoom's event is expected to call EndTalkEvent when the talk ends, which
			// releases case 6.
			ControlRoom controlRoom = FindObjectOfType<ControlRoom>();
			waitTalkEvent = true;
			SetNextStageOpenParam( GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage );
			controlRoom.SetGeneralEvent();

			subSeq++;
			break;
		case 6:
			// 会話終了のチェック
			if( !waitTalkEvent )
			{
				SetInfoWindowHide(false);
				SetStageInfo();
				subSeq++;
			}
			break;
		case 7:
			if( IsEndCameraSmooth )
			{
				SetNextSeq(MainSeq.SetupMainInput);
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// カーソル移動設置を可能にする
	/// </summary>
	private void SetupMainInput()
	{
		switch( subSeq )
		{
		case 0:
			// The save request runs once per controller until isSaved is reset from outside; it is
			// skipped when no save manager exists.
			if( !isSaved )
			{
				if( GameSystem.saveManager )
				{	
					GameSystem.saveManager.SaveRequest();
				}
				isSaved = true;
			}
			subSeq++;
			break;
		case 1:
			// The cursor is placed on the focused stage before being shown, so it does not appear
			// at a stale position.
			cursor.transform.position = stageSelector[ stageSelector.focusIndex ].transform.position;
			SetCursorActive( true );

			// InformationWindowを表示する
			SetInfoWindowHide(false);
			subSeq++;
			break;
		case 2:
			// Entering MainInput here is what lets stageSelector_KeyUpdate accept input.
			cursorAnimator.Play( "in" );
			SetCursorActive( true );
			SetNextSeq(MainSeq.MainInput);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 全フェニックスポイントのイベント開始
	/// </summary>
	private void AllPhantomPoint()
	{
		// Fades to black, then leaves the selector layer with a request flag that outside code
		// reads to play the all-points event.
		switch( subSeq )
		{
		case 0:
			FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
			subSeq++;
			break;
		case 1:
			if( FadeControl.isFadeEnd() )
			{
				// extiForEvent makes the next OnEnableUI end this layer at once instead of handing
				// control back to the selector.
				allPhantomEventRequest = true;
				extiForEvent = true;

				// 子コントローラーを待っている状態を無効化する
				waitStageSelect = false;
				SetChancel( true );
				Debug.Log( "exit" );
				stageSelector.EndControllThisLayer();
				
				SetNextSeq( MainSeq.SetupMainInput );
				// SetNextSeq zeroes subSeq and the increment then sets it to 1, so SetupMainInput
				// resumes at its case 1 and its save step does not run.
				subSeq++;
			}
			break;
		}
	}

	/// <summary>
	/// 全人質のイベント開始
	/// </summary>
	private void AllHostage()
	{
		// Same flow as AllPhantomPoint, but it raises allHostageEventRequest.
		switch( subSeq )
		{
		case 0:
			FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
			subSeq++;
			break;
		case 1:
			if( FadeControl.isFadeEnd() )
			{
				allHostageEventRequest = true;
				extiForEvent = true;

				// 子コントローラーを待っている状態を無効化する
				waitStageSelect = false;
				SetChancel( true );
				stageSelector.EndControllThisLayer();

				SetNextSeq( MainSeq.SetupMainInput );
				subSeq++;
			}
			break;
		}
	}

	/// <summary>
	/// Accepted only during MainInput; the else-if chain handles at most one button per update, in
	/// the order shown.
	/// </summary>
	private void stageSelector_KeyUpdate (UIBase obj)
	{
		// Cancel hides the cursor and info window with animations, ends the selector layer and
		// queues SetupMainInput for the next time this layer runs.
		if( mainSeq == MainSeq.MainInput )
		{
			if( GamePadControl.GetButtonRepeat(PAD_BUTTON.RIGHT) )
			{
			
				stageSelector.SetNext(1);
			}
			else if( GamePadControl.GetButtonRepeat(PAD_BUTTON.LEFT) )
			{
				stageSelector.SetPrev(1);
			}
			else if( GamePadControl.GetButtonRepeat(PAD_BUTTON.R1) )
			{
				SetNextZoneTop();
			}
			else if( GamePadControl.GetButtonRepeat(PAD_BUTTON.L1) )
			{
				SetPrevZoneTop();
			} 
			else if( GamePadControl.GetButtonDown(PAD_BUTTON.OK) )
			{
				stageSelector.Decide();
			} 
			else if( GamePadControl.GetButtonDown(PAD_BUTTON.START) )
			{
				LoadAndSetupPauseWindow();
			}
			else if( GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL) )
			{
				SoundControl.PlaySE("UI_Cancel");
				SetChancel( false );

				stageSelector.EndControllThisLayer();
				SetNextSeq(MainSeq.SetupMainInput);
			}
		}
	}

	/// <summary>
	/// Zooms the camera back to the far or all-stage far view. setEndFrame true snaps the camera,
	/// cursor and info window into place; false lets them animate.
	/// </summary>
	private void SetChancel( bool setEndFrame)
	{
		if( GameSystem.saveData.stageSaveData[ 1, 0 ].isSelectable )
		{
			cameraMode = CameraMode.CAMERA_MODE_ALL_STAGE_FAR;
		}
		else
		{
			cameraMode = CameraMode.CAMERA_MODE_FAR;
		}

		if( setEndFrame )
		{
			ResetCamera();
		}


		if(!setEndFrame)
		{
			cursorAnimator.Play( "out", 0, 0.0f );
		}
		else
		{
			cursorAnimator.Play( "off" , 0, 0.0f  );
		}

		lCursor.SetActive( false );
		rCursor.SetActive( false );

		SetInfoWindowHide( true, setEndFrame );
	}

	private void LoadNextLevel()
	{
		switch( subSeq )
		{
		case 0:
			cursorAnimator.Play( "select", 0, 0.0f );
			subSeq++;
			break;
		case 1:
			// Waits for the cursor's select animation to finish before committing the chosen stage
			// to globalData and starting the wipe.
			AnimatorStateInfo info = cursorAnimator.GetCurrentAnimatorStateInfo(0);
			if( info.normalizedTime > 1.0f )
			{
				int zoneID = 0;
				int stageID = 0;
				LevelManager.GetStageIDByStageIndex( stageSelector.focusIndex, ref zoneID, ref stageID );
				GameSystem.globalData.currentWorld = zoneID;
				GameSystem.globalData.currentStage = stageID;
				FadeControl.WipeOut(FadeControl.WIPE_TYPE.PEANUT);
				subSeq++;
			}
			break;
		case 2:
			if( FadeControl.isFadeEnd() )
			{
				// Resourcesからロードするので，名前は変更可
				string nextSceneName =  LevelManager.GetSceneName(stageSelector.focusIndex); 

				GameSystem.globalData.introPlay = true;
				// store facility demo flag.
				SaveData saveData = GameSystem.saveData;
				// Stage 3 in worlds 1, 2 or 3 plays that world's facility demo scene once,
				// recording it in lookEnteringFacilityDemo; afterwards the stage scene loads
				// directly.
				if( GameSystem.globalData.currentStage == 3 )
				{
					if( !saveData.lookEnteringFacilityDemo[ 0 ] && GameSystem.globalData.currentWorld == 1 )
					{
						saveData.lookEnteringFacilityDemo[ 0 ] = true;
						LevelManager.MoveNextLevel("Demo03");	
					}
					else if( !saveData.lookEnteringFacilityDemo[ 1 ] && GameSystem.globalData.currentWorld == 2 )
					{
						saveData.lookEnteringFacilityDemo[ 1 ] = true;
						LevelManager.MoveNextLevel("demo07");	
					}
					else if( !saveData.lookEnteringFacilityDemo[ 2 ] && GameSystem.globalData.currentWorld == 3 )
					{
						saveData.lookEnteringFacilityDemo[ 2 ] = true;
						LevelManager.MoveNextLevel("demo11");	
					}
					else
					{
						LevelManager.MoveNextLevel(nextSceneName);
					}
				}
				else
				{
					LevelManager.MoveNextLevel(nextSceneName);	
				}
				subSeq++;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// 次に開けるステージ情報にCurrentStageIndexを更新する
	/// </summary>
	/// <param name="stageIndex">Stage index.</param>
	private void SetNextStageOpenParam( int stageIndex )
	{
		// Converts a flat stage index to zone and stage IDs and advances from that stage.
		int oldStageID = 0;
		int oldZoneID = 0;

		LevelManager.GetStageIDByStageIndex( stageIndex, ref oldZoneID, ref oldStageID );
		SetNextStageOpenParam( oldZoneID, oldStageID );
	}

	/// <summary>
	/// 次に開けるステージ情報にCurrentStageIndexを更新する
	/// </summary>
	private void SetNextStageOpenParam( int currentZoneID, int currentStageID )
	{
		// Makes the stage after the given one current in globalData and marks it selectable in the
		// save. Example: a stage at flat index 1 makes index 2 current.
		int stageID = 0;
		int zoneID = 0;

		int nextStageIndex = LevelManager.GetStageIndex( currentZoneID, currentStageID ) + 1;
		
		LevelManager.GetStageIDByStageIndex( nextStageIndex, ref zoneID, ref stageID );
		GameSystem.globalData.currentWorld = zoneID;
		GameSystem.globalData.currentStage = stageID;
		
		SaveData.Stage stageData = GameSystem.saveData.stageSaveData[ zoneID, stageID ];
		stageData.isSelectable = true;
		GameSystem.saveData.stageSaveData[ zoneID, stageID ] = stageData;
	}

	/// <summary>
	/// 画面したでカウントアップしているフェニックスポイントの最大数を更新
	/// もしくは、ステージセレクトで拾ったフェニックスポイントをセットする。
	/// </summary>
	void SetTotalPhantomPoint( int phantomPoint )
	{
		// The maximum shown is the sum over all stage data, independent of the value passed in.
		int totalPointMax = GameSystem.globalData.stageData.GetTotalPhantomPoint();  

		stageTotalPhantomPointText.text = phantomPoint.ToString();
		stageTotalPhantomPointMaxText.text = totalPointMax.ToString();
	}
	
	/// <summary>
	/// 全フェニックスポイントのイベントが再生可能かを返す
	/// </summary>
	/// <returns></returns>
	public static bool CheckAllPhantomEvent()
	{
		// Returns false once the event has been flagged as seen; otherwise it needs each of the
		// first three stages to hold at least its phantomPointMax.
		if( GameSystem.saveData.endAllPhantomPointEvent )
		{
			return false;
		}

		for( int i = 0; i < 3; i++ )
		{
			SaveData.Stage stageData = GameSystem.saveData.stageSaveData[ i ];
			StageData.Data data = GameSystem.globalData.stageData[ i ]; 
			if( stageData.phantomPoint < data.phantomPointMax )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 全人質イベントが再生可能かを返す
	/// </summary>
	/// <returns></returns>
	public static bool CheckAllHostageEvent()
	{
		// Same rule as CheckAllPhantomEvent, using hostage counts against hostageNum.
		if( GameSystem.saveData.endAllHostageEvent )
		{
			return false;		
		}

		for( int i = 0; i < 3; i++ )
		{
			SaveData.Stage stageData = GameSystem.saveData.stageSaveData[ i ];
			StageData.Data data = GameSystem.globalData.stageData[ i ]; 
			if( stageData.hostageCount < data.hostageNum )
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True only when a point-locked stage exists and the saved total meets its lockPhantomPoint.
	/// </summary>
	private bool CheckLockStageOpen()
	{
		int nextStageIndex = GetNextLocStageIndex();
		
		if( nextStageIndex != -1 )
		{
			StageData.Data nextStageData = GameSystem.globalData.stageData[ nextStageIndex ];
			
			if( nextStageData.lockPhantomPoint <= GameSystem.saveData.GetTotalPhantomPoint() )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks only at the first uncleared stage: if it is not point-unlocked, returns its index,
	/// otherwise -1. It also returns -1 when all three stages are cleared.
	/// </summary>
	private int GetNextLocStageIndex()
	{	for( int i =0 ; i < 3; i++ )
		{
			SaveData.Stage stageData = GameSystem.saveData.stageSaveData[ i ];
			if( !stageData.isClear )
			{
				if( !stageData.isUnLockPhantomPoint )
				{
					return i;
				}
				else
				{
					return -1;
				}
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Fills the info window from the focused stage: the title and name come from LevelManager, the
	/// limits from globalData, and the player's results from the save.
	/// </summary>
	public void SetStageInfo()
	{
		int zoneID = 0;
		int stageID = 0;
		int currentIndex = stageSelector.focusIndex;

		LevelManager.GetStageIDByStageIndex( currentIndex, ref zoneID, ref stageID );

		zoneTitleText.text = LevelManager.GetZoneName(zoneID);
		stageNameText.text = LevelManager.GetStageName(zoneID, stageID);
		stageNoText.text = LevelManager.GetStageIDName(zoneID, stageID);
		
		StageData.Data stageData = GameSystem.globalData.stageData[ zoneID, stageID ];
		SaveData.Stage saveStageData = GameSystem.saveData.stageSaveData[ currentIndex ];
		stagePhantomPointText.text = saveStageData.phantomPoint.ToString();
		stagePhantomPointTotalText.text = stageData.phantomPointMax.ToString();
		
		hostageCountText.text = saveStageData.hostageCount.ToString();
		hostageCountTotalText.text = stageData.hostageNum.ToString();
		timeText.text = GetTimeString(saveStageData.time);
		scoreText.text = saveStageData.score.ToString();
		
		// Animator state names carry the two-digit flat index; index 2 plays prev_s02.
		zonePrevAnimator.Play( "prev_s" + currentIndex.ToString("00"), 0 );
		
		// The score panel is re-shown only if it was hidden or sliding out. Zone 0 always hides
		// it, which pairs with the hide_score state set when the window snaps open.
		bool isHideMode = ( stageInfoAnimator.GetCurrentAnimatorStateInfo(0).IsName("hide_score") || stageInfoAnimator.GetCurrentAnimatorStateInfo(0).IsName("out_score") );

		if( zoneID == 0 )
		{
			stageInfoAnimator.Play( "out_score" );
		}
		else
		{
			if( isHideMode )
			{
				stageInfoAnimator.Play( "in_score" );
			}		
		}
	}

	/// <summary>
	/// StageInfomationの表示 or 非表示
	/// </summary>
	/// <param name="setHide">If set to <c>true</c> set hide.</param>
	private void SetInfoWindowHide( bool setHide, bool setEndFrame=false )
	{
		// isHideInfoWindow stops repeated calls from replaying the same transition. setEndFrame
		// picks snap states over animated ones, and zone 0 uses title-only variants of the stage
		// panel animation.
		int zoneID = 0;
		int stageID = 0;
		
		LevelManager.GetStageIDByStageIndex( stageSelector.focusIndex, ref zoneID, ref stageID );

		if( setHide )
		{
			if( !isHideInfoWindow )
			{
				if( !setEndFrame)
				{
					infoWindowAnimator.Play( "mapUI_out", 0, 0.0f );	
					stagePrevAnimator.Play( "out", 0, 0.0f );
					phantomPointAnimator.Play( "out", 0, 0.0f );
					zoneTitleAnimator.Play( "out", 0, 0.0f );

					if( zoneID == 0 )
					{
						stageInfoAnimator.Play( "out_title", 0, 0.0f );	
					}
					else
					{
						stageInfoAnimator.Play( "out", 0, 0.0f );	
					}
				}
				else
				{
					infoWindowAnimator.Play( "mapUI_off", 0, 0.0f );	
					stagePrevAnimator.Play( "off_frame", 0, 0.0f );
					phantomPointAnimator.Play( "off_frame", 0, 0.0f );
					zoneTitleAnimator.Play( "off_frame", 0, 0.0f );
					stageInfoAnimator.Play( "off_frame", 0, 0.0f );	
				}
				isHideInfoWindow = true;
			}
		} 
		else
		{
			if( isHideInfoWindow )
			{
				if( !setEndFrame )
				{
					infoWindowAnimator.Play( "mapUI_in", 0, 0.0f );	
					stagePrevAnimator.Play( "in", 0, 0.0f );
					phantomPointAnimator.Play( "in", 0, 0.0f );
					zoneTitleAnimator.Play( "in", 0, 0.0f );

					if( zoneID == 0 )
					{
						stageInfoAnimator.Play( "in_title", 0, 0.0f );	
					}
					else
					{
						stageInfoAnimator.Play( "in", 0, 0.0f );	
					}
				}
				else
				{
					// The on_frame call is overridden by hide_score in the same frame, so the
					// score panel stays hidden until SetStageInfo plays in_score.
					infoWindowAnimator.Play( "mapUI_on", 0, 0.0f );	
					stageInfoAnimator.Play( "on_frame", 0, 0.0f );	
					stagePrevAnimator.Play( "on_frame", 0, 0.0f );
					phantomPointAnimator.Play( "on_frame", 0, 0.0f );
					zoneTitleAnimator.Play( "on_frame", 0, 0.0f );
					// ここでは、stageInfoAnimatorを出さない
					stageInfoAnimator.Play( "hide_score", 0, 0.0f );	
				}

				isHideInfoWindow = false;
			}
		}
	}

	/// <summary>
	/// Only switches the sequence; LoadNextLevel runs on the next layer update.
	/// </summary>
	private void stageSelector_DecidedFunc (SelectorUI selectorUI, SelectableObject obj)
	{
		// ステージロード開始
		SetNextSeq(MainSeq.LoadNextLevel);
	}

	/// <summary>
	/// Ignored while the info window is hidden. During MainInput it replays the cursor entry and
	/// records the newly focused stage as current.
	/// </summary>
	private void stageSelector_ForcusChangeFunc (SelectorUI selectorUI, SelectableObject selectableObject)
	{
		if( !isHideInfoWindow )
		{
			SetStageInfo();

			if( mainSeq == MainSeq.MainInput )
			{	
				SetCursorActive( true );
				cursorAnimator.Play( "in" , 0, 0.0f );

				// Passing globalData's currentWorld and currentStage by ref writes the focused
				// stage's IDs straight into them; C# allows ref only on fields, so these must stay
				// fields.
				LevelManager.GetStageIDByStageIndex( stageSelector.focusIndex, ref GameSystem.globalData.currentWorld, ref GameSystem.globalData.currentStage );
			}
			cursor.transform.position = selectableObject.transform.position;
		}
	}

	/// <summary>
	/// Formats seconds as a trimmed clock string with one decimal digit. Example: 75 whole seconds
	/// gives "00:01:15", then "0:01:15" after Substring(1), then "01:15" after trimming, then
	/// "01:15.x".
	/// </summary>
	public static string GetTimeString( double timeSce )
	{
		int second = (int)System.Math.Truncate(timeSce);
		double subSec = MathBase.ToRoundDown( timeSce % 1, 1 );

		string timeSpanString = new System.TimeSpan( 0, 0, 0, second ).ToString().Substring( 1 );
		// Strips leading zeros and colons but stops once five characters remain, so "mm:ss" keeps
		// its leading minute digit. Example: 3725 s becomes "1:02:05", which starts with 1 and is
		// not trimmed.
		while( timeSpanString[ 0 ] == '0' || timeSpanString[ 0 ] == ':' )
		{		
			timeSpanString =	timeSpanString.Substring(1);
			if( timeSpanString.Length <= 5 )
			{
				break;
			}
		}
		 // The tenths digit is the value from MathBase.ToRoundDown times 10, truncated to an int.
		 return timeSpanString + "." + ((int)(subSec * 10)).ToString("0");
	}

	public void EndTalkEvent()
	{
		waitTalkEvent = false;
	}

	private void SetCursorActive( bool isActive )
	{
		cursor.SetActive( isActive );
		cursorRoot.SetActive( isActive );

		// Each arrow shows only when the selector is not at that end, so showing the cursor never
		// shows an arrow that leads nowhere.
		SetLRCursorActive( !stageSelector.isLeftEnd, !stageSelector.isRightEnd );
	}

	private void SetLRCursorActive( bool isActiveL, bool isActiveR )
	{
		lCursor.transform.gameObject.SetActive( isActiveL );
		rCursor.transform.gameObject.SetActive( isActiveR );
	}
	
	/// <summary>
	/// 前のゾーンの最初に移動
	/// </summary>
	private void SetPrevZoneTop()
	{	
		// Inside a zone it jumps to that zone's first stage; at a zone's first stage it jumps to
		// the previous zone's first stage; in zone 0 it goes to index 0. The step passed to
		// SetPrev is the distance back from the current focus.
		int zoneID = 0;
		int stageID = 0;
		int nextStageIndex = 0;

		LevelManager.GetStageIDByStageIndex( stageSelector.focusIndex, ref zoneID, ref stageID );

		if( stageID > 0 )
		{
			nextStageIndex = LevelManager.GetStageIndex( zoneID, 0 );
		}
		else if( zoneID - 1 >= 0 )
		{
			nextStageIndex = LevelManager.GetStageIndex( zoneID - 1, 0 );		
		}
		else
		{
			nextStageIndex = 0;
		}
		
		stageSelector.SetPrev( stageSelector.focusIndex - nextStageIndex );
	}

	/// <summary>
	/// 次のゾーンの最初に移動
	/// </summary>
	private void SetNextZoneTop()
	{
		// From zone 0 it steps forward to zone 1's first stage; otherwise it asks SetNext for the
		// distance to index 3.
		int zoneID = 0;
		int stageID = 0;
		LevelManager.GetStageIDByStageIndex( stageSelector.focusIndex, ref zoneID, ref stageID );

		if( zoneID + 1 < 2 )
		{
			int nextStageIndex = LevelManager.GetStageIndex( zoneID + 1, 0 );
			stageSelector.SetNext( nextStageIndex - stageSelector.focusIndex );		
		}
		else
		{
			stageSelector.SetNext( 3 - stageSelector.focusIndex );
		}	
	}

	/// <summary>
	/// Pausing hands the selector's control to the pause UI and pauses the game; the two handlers
	/// below undo this or leave for the title.
	/// </summary>
	private void LoadAndSetupPauseWindow()
	{
		Object res = Resources.Load("Prefabs/GUI/PauseHQUI");
		GameObject obj = Instantiate(res) as GameObject;

		PauseController pauseUI = obj.GetComponent<PauseController>();
		
		stageSelector.SetNextController(pauseUI);
		GameSystem.SetGamePause();
		pauseUI.resumeEventHandle += pauseUI_resumeEventHandle;
		pauseUI.returnTitleEventHandle += pauseUI_returnTitleEventHandle;
	}
	
	/// <summary>
	/// The End sequence has no step method, so the map stops running sequences while ControlRoom
	/// handles the return to the title.
	/// </summary>
	private void pauseUI_returnTitleEventHandle (PauseController pauseController)
	{
		ControlRoom controlRoom = FindObjectOfType<ControlRoom>();
		controlRoom.SetReturnTitle();
		SetNextSeq(MainSeq.End);
	}
	
	/// <summary>
	/// Resume clears the pause and destroys the pause UI object, which returns control to the
	/// selector.
	/// </summary>
	private void pauseUI_resumeEventHandle (PauseController pauseController)
	{
		GameSystem.ResetPause();
		Destroy( pauseController.gameObject );
	}
}
