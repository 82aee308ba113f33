/*
 * Runs one stage scene as a per-frame state machine over ACTION_STEP. Awake registers the
 * singleton, sets the frame rate, preloads the intro cut-in and effects, and calls StartGame,
 * which resets time scale, gravity and the HUD and starts at GAME_INIT. Each Update advances
 * actionStep through the optional intro, play, the death and continue flow, the clear and result
 * flow, and the exits that load another scene. Other objects switch branches by calling
 * DeadRestartGame, Suicide, SetStageClear, SetWorldMap or SetTitle. During play the class also
 * counts pickup combos, awards phantom points once per id, wires the pause menu through events,
 * and runs a short slow-motion time stop.
 */
using UnityEngine;

public class GameControl : GfMonoBehaviour
{
	// グローバルパラメータ
	public const float PEANUT_BURST_VELOCITY = 15.0f;
	public const float PEANUT_VELOCITY_X = 5; 
	public const float PEANUT_VELOCITY_Y = 20; 
	public const float HEART_MOVE_VELOCITY_X = 5; 
	public const float HEART_MOVE_VELOCITY_Y = 20; 
	public const float SUICIDE_POSITION_Y = -300; 
	/// <summary>
	/// StartGame multiplies this into Physics.gravity, so gravity becomes -9.8 * 4 = -39.2 on Y.
	/// </summary>
	public const float GRAVITY_RATE = 4.0f;
	
	private const float INTRO_PLAYER_POSITION_X = -13.7087f;
	private const float INTRO_PLAYER_POSITION_Y = 25.0f;
	/// <summary>
	/// Seconds that INTRO_INIT_WAIT_SETUP waits before the intro camera and wipe start.
	/// </summary>
	private const float INTRO_SLOT_WAIT = 1.0f;

	/// <summary>
	/// Time.timeScale used during a time stop. TimeStopBegin also multiplies pauseTime by it,
	/// because the countdown runs on scaled delta time.
	/// </summary>
	private const float TIME_STOP_SCALE = 0.01f;
	
	/// <summary>
	/// Horizontal step between digits in DisplayNumber, in design pixels. The literals 70 and 105
	/// there are two and three steps.
	/// </summary>
	private const int DIGIT_OFFSET = 35;
	private const byte TARGET_FRAME_RATE = 60;
	private const byte SLOT_SPEED = 50;

	/// <summary>
	/// Set in Awake and exposed through GetInstance, so it always points at the most recently
	/// awakened controller.
	/// </summary>
	private static GameControl thisGameControl;
	private PlayerControl player;
	private CharacterBase mainCharacter;
	private Light directionalLight = null;
	private UIViewControl uiViewControl;
	private ComboCounter uiComboCounter;
	private GameCameraControl gameCameraControl;
	private CutinControl introCutin;
	private CutinControl downCutin;
	private CutinControl clearCutin;
	private ContinueScreen continueScreen;
	/// <summary>
	/// Set by OnApplicationPause and polled in UpdateGame, so backgrounding the app opens the pause
	/// menu on the next GAME frame.
	/// </summary>
	private bool applicationPauseStatus;
	/// <summary>
	/// When true, the RESULT step skips the result UI and goes straight to the peanut fade-out.
	/// </summary>
	private bool cutResultEvent;
	/// <summary>
	/// Countdown shared by several steps through CheckGameWaitTime. The step, or the method that
	/// enters it, sets the value first.
	/// </summary>
	private float waitTimer;
	/// <summary>
	/// Remaining time-stop duration in scaled seconds. Any value above zero means isPausing is
	/// true.
	/// </summary>
	private float pauseTime;
	private float scaleX;
	private float scaleY;
	private float pastTime;
	/// <summary>
	/// Restarted to the player's COMBO_WAIT_TIME on every combo hit. When it runs out during GAME,
	/// the combo is reset.
	/// </summary>
	private float comboTimer;
	/// <summary>
	/// Sum of the cnt values added during the current combo. It is passed to SetForceEnd when a
	/// counter is replaced.
	/// </summary>
	private int comboPeanutCounter;
	/// <summary>
	/// Number of hits in the current combo. Zero means no combo is running.
	/// </summary>
	private int comboCounter;
	public int phatomIdCounter;

	/// <summary>
	/// Declaration order matters: Update uses `ActionStep &lt;= ACTION_STEP.GAME` to decide which
	/// steps need a main character, so every step up to GAME must stay before it.
	/// </summary>
	public enum ACTION_STEP : byte
	{
		INTRO_INIT,
		INTRO_INIT_WAIT_SETUP,
		INTRO_INIT_PLAYER,
		INTRO_MOVE,
		INTRO_FADEIN,
		INTRO_FALL,
		INTRO_SLOTIN,
		INTRO_SLOTOUT,
		
		GAME_INIT,
		GAME_INIT_LATE,
		GAME_INIT_WAIT_SETUP,
		GAME_START_WAIT,
		GAME,
		GAME_TO_WORLD_MAP,
		GAME_TO_WORLD_MAP_FADEOUT,
		GAME_TO_TITLE,
		GAME_TO_TITLE_FADEOUT,
		RESTART_BLINK,
		RESTART_FADEOUT,
		RESTART_1UP_FADEIN,
		
		CONTINUE_SCREEN_CUTIN_START,
		CONTINUE_SCREEN_CUTIN_WAIT,
		CONTINUE_SCREEN_SETUP,
		CONTINUE_SCREEN_SETUP_WAIT,
		CONTINUE_SCREEN_START,
		CONTINUE_SCREEN_END_WAIT,
		CONTINUE_SCREEN_MOVE_NEXT_SCENE,
		
		STAGE_CLEAR_SETUP,
		STAGE_CLEAR,
		STAGE_CLEAR_CUTIN_WAIT,
		
		RESULT,
		RESULT_WAIT,
		RESULT_FADEOUT,
		RESULT_PEANUTS,
		RESULT_PEANUTS_FADEOUT,
		NEXT_STAGE,
		
		END,
	}
	private enum SIDE
	{
		LEFT,
		RIGHT,
		MAX,
	}
	public enum MESSAGE_ID
	{
		DUMMY,
		TEXT_001,
	}
	private enum MESSAGE_STEP : byte
	{
		INIT,
		WAIT,
		END,
	}
	/// <summary>
	/// The byte value of each entry indexes peanutsNumTbl, so entries and table rows must stay in
	/// the same order.
	/// </summary>
	public enum PEANUTS_NUM_TYPE : byte
	{
		NONE,
		GIM_S,
		GIM_M,
		GIM_L,
		GIM_LL,
	}
	/// <summary>
	/// Indexed by the PEANUTS_NUM_TYPE byte. For example GIM_L is 3 and gives 5 peanuts. A new enum
	/// entry without a row here throws IndexOutOfRangeException.
	/// </summary>
	public static readonly int[] peanutsNumTbl =
	{
		 0,
		 1,	// GIM_S 
		 3,	// GIM_M 
		 5,	// GIM_L 
		10,	// GIM_LL
	};
	public static int PeanutsCountFromType(PEANUTS_NUM_TYPE type)
	{
		return (peanutsNumTbl[(byte)type]);
	}
	/// <summary>
	/// Indexes phantomPointTbl by byte value. MACHINE_SS comes after BOSS, so the values do not
	/// follow size order.
	/// </summary>
	public enum PHANTOM_POINT_TYPE : byte
	{
		NONE,			// 未定義
		TROOPER_S,		// トルーパー小 
		TROOPER_M,		// トルーパー中 
		TROOPER_L,		// トルーパー大
		MACHINE_S,		// 砲台小
		MACHINE_M,		// 砲台中
		MACHINE_L,		// 砲台大
		BOSS,			// ボス
		MACHINE_SS,		// 砲台特小
		GIM_S,			// 巣小
		GIM_M,			// 巣中
		GIM_L,			// 巣大
		LAST_BOSS,		// ラストボス
	}
	/// <summary>
	/// Rows line up with PHANTOM_POINT_TYPE values. For example MACHINE_SS is 8, which gives 1
	/// point, and LAST_BOSS is 12, which gives 999.
	/// </summary>
	public static readonly int[] phantomPointTbl =
	{
		  0,	// NONE 		
		  1,	// TROOPER_S	
		  3,	// TROOPER_M	
		  5,	// TROOPER_L	
		  5,	// MACHINE_S	
		 10,	// MACHINE_M	
		 25,	// MACHINE_L	
		500,	// BOSS		
		  1,	// MACHINE_SS	
		  1,	// GIM_S		
		  3,	// GIM_M		
		 10,	// GIM_L		
		999,	// LAST_BOSS	
	};
	public static int PhantomPointFromType(PHANTOM_POINT_TYPE type)
	{
		return (phantomPointTbl[(byte)type]);
	}
	public enum SKULL_LEVEL : int
	{
		SMALL = 0,
		MIDDLE = 1,
		LARGE = 2,
	}
	private GameSystem gameSystem { get; set; }

	/// <summary>
	/// Reads the static GameSystem flag, so any object that pauses the game changes this value as
	/// well.
	/// </summary>
	public bool isGamePause
	{
		get { return (GameSystem.isGamePause); }
	}
	public bool isGameClear { get; set; }
	public PlayerControl Player { get { return (player); } }
	public float ScaleX { get { return(scaleX); } }
	public float ScaleY { get { return(scaleY); } }
	private float farClip = 230.0f;
	public static GameControl GetInstance { get { return(thisGameControl); } }
	public float FarClip
	{
		get { return(farClip); }
		set { farClip = value; }
	}
	public enum ALIGN_TYPE : int
	{
		LEFT = 0,
		RIGHT,
		CENTER,
	}
	
	public ACTION_STEP ActionStep { get { return (actionStep); } }

	public Light DirectionalLight
	{
		set
		{
			directionalLight = value;
		}
		get
		{
			return(directionalLight);
		}
	}
	/// <summary>
	/// Receives the pause window and the result UI as its next controller, to route input to them.
	/// </summary>
	private UIMonopoly uiMonopoly = new UIMonopoly();
	public UIViewControl UIViewControl { get { return(uiViewControl); } }	

	/// <summary>
	/// FadeOn runs first. The intro resources are loaded here, so INTRO_FALL can instantiate them
	/// without loading. StartGame runs last, so actionStep is already GAME_INIT before the first
	/// Update.
	/// </summary>
	private void Awake()
	{
		FadeControl.FadeOn();
		thisGameControl = this;

		Application.targetFrameRate = TARGET_FRAME_RATE;

		// Requires an object tagged MainCamera that carries a GameCameraControl.
		GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
		this.gameCameraControl = go.GetComponent<GameCameraControl>();
		
		introCutinRes = Resources.Load("Prefabs/GUI/Cutin_Start");
		introEffectRes = Resources.Load("Prefabs/Effects/F_A_Roar");
		introEffectTrumboRes = Resources.Load("Prefabs/Effects/F_A_Go_Trumbo");
		StartGame();
	}

	/// <summary>
	/// Prepares one play session: game data, the player lookup, pause reset, physics, the light and
	/// the HUD. The first state is GAME_INIT, so the intro is reached only through GAME_INIT_LATE.
	/// </summary>
	private void StartGame()
	{
		gameSystem = GameSystem.instance;
		GameSystem.gameData.InitializeOnGameStart();
		
		// Looks up a root-level object by path. If it is missing, player stays unassigned.
		GameObject o = GameObject.Find("/TrumboPrefab");
		if (o)
		{
			player = o.GetComponent<PlayerControl>();
		}

		GameSystem.ResetPause();
		// Restores normal speed in case a previous scene ended during a time stop.
		Time.timeScale = 1;
		Physics.gravity = new Vector3(0, -9.8f * GRAVITY_RATE, 0);
		actionStep = ACTION_STEP.GAME_INIT;

		// Takes the first Light found on this object or its children.
		this.directionalLight = transform.GetComponentInChildren<Light>();

		// HUD
		if (!uiViewControl)
		{
			Object resource = Resources.Load("Prefabs/GUI/FieldUI");
			if (resource)
			{
				GameObject hudUIControllerObj = Instantiate(resource) as GameObject;
				uiViewControl = hudUIControllerObj.GetComponent<UIViewControl>();
			}
		}
		// Reads the stage's maximum phantom points from stage data indexed by the current world
		// and stage.
		uiViewControl.SetMaxPhantomPointCounter(GameSystem.globalData.stageData[GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage].phantomPointMax);
	}

	private void Start()
	{
		
	}
	
	/// <summary>
	/// Ends the on-screen combo with the hit count and plays the finish sound only for combos of
	/// two or more hits, then zeroes both counters. The uiComboCounter reference is kept until
	/// SetNewCombo replaces it.
	/// </summary>
	public void ResetComboCounter()
	{
		if (uiComboCounter)
			uiComboCounter.EndCombo(comboCounter);
		if (1 < comboCounter)
			SoundControl.PlaySE(SoundControl.SE_ID.comboFinish);
		comboPeanutCounter = 0;
		comboCounter = 0;
	}
	public bool isGamePlaying()
	{
		return((this.actionStep == ACTION_STEP.GAME) && FadeControl.isFadeEnd());
	}
	/// <summary>
	/// Does nothing while the main character is dead or the game is already paused. Otherwise it
	/// pauses sound and opens a new pause window.
	/// </summary>
	public void SetPause()
	{
		if (mainCharacter && mainCharacter.isDead()) return;

		if (!GameSystem.isGamePause)
		{
			GameSystem.SetGamePause();
			
			SoundManager.Pause();
			
			LoadAndSetupPauseWindow();
		}
	}

	/// <summary>
	/// Each of the four handlers removes only its own subscription. Only ResumeEvent clears the
	/// game pause and destroys the window. Retry, retire and title hand control to the state
	/// machine, which then leaves the scene.
	/// </summary>
	private void LoadAndSetupPauseWindow()
	{
		Object resource = Resources.Load("Prefabs/GUI/PauseUI");
		GameObject pauseUIControllerObj = Instantiate(resource) as GameObject;
		PauseController pauseUIController = pauseUIControllerObj.GetComponent<PauseController>();

		// ポーズ画面で受けるイベント
		uiMonopoly.SetNextController(pauseUIController);
		// ポーズ画面を閉じる
		pauseUIController.resumeEventHandle += ResumeEvent;
		// リトライ
		pauseUIController.retryEventHandle += RetryEvent;
		// 辞める
		pauseUIController.retireEventHandle += RetireEvent;
		// タイトルに戻る
		pauseUIController.returnTitleEventHandle += ReturnTitle;
	}
	
	void ResumeEvent(PauseController pauseController)
	{
		Debug.Log("ResumeEvent");
		GameSystem.ResetPause();
		pauseController.resumeEventHandle -= ResumeEvent;
		Destroy(pauseController.gameObject);

		SoundManager.UnPause();
	}
	
	/// <summary>
	/// Enters the continue setup through Suicide. That step goes on at once while the game is still
	/// paused, because it also checks isGamePause.
	/// </summary>
	void RetryEvent(PauseController pauseController)
	{
		Suicide();
		pauseController.retryEventHandle -= RetryEvent;
		
		SoundManager.UnPause();
	}
	
	void RetireEvent(PauseController pauseController)
	{
		SetWorldMap(GlobalData.HqMode.StageSelectMode);
		pauseController.retireEventHandle -= RetireEvent;
		
		SoundManager.UnPause();
	}
	
	void ReturnTitle(PauseController pauseController)
	{
		SetTitle();
		pauseController.returnTitleEventHandle -= ReturnTitle;
		
		SoundManager.UnPause();
	}

	public bool isPausing()
	{
		return (0 < pauseTime);
	}

	/// <summary>
	/// fr counts 60 fps frames. For example, fr = 30 gives 30 * 0.016666668 * 0.01 = 0.005 scaled
	/// seconds, which is 0.5 real seconds at a time scale of 0.01. The call is ignored during an
	/// active stop, outside GAME, for zero frames, or while paused.
	/// </summary>
	public void TimeStopBegin(float fr)
	{
		if (isPausing() || actionStep != ACTION_STEP.GAME || fr == 0 || isGamePause)
			return;

		Time.timeScale = TIME_STOP_SCALE;
		pauseTime = fr * 0.016666668f * TIME_STOP_SCALE;
		// Makes the next Update skip one countdown tick before the stop begins to count down.
		pauseInitialized = false;
	}
	
	/// <summary>
	/// Works only from GAME. The game shows the down cut-in, then CONTINUE_SCREEN_SETUP uses the
	/// 1.8 second waitTimer before the skull wipe.
	/// </summary>
	public void DeadRestartGame()
	{
		if (actionStep == ACTION_STEP.GAME)
		{
			SoundControl.GetInstance.RetryScene = true;
			actionStep = ACTION_STEP.CONTINUE_SCREEN_CUTIN_START;
			waitTimer = 1.8f;
		}
	}
	
	/// <summary>
	/// Stores the headquarters mode for the next scene. The next Update starts a peanut wipe-out
	/// and, once it ends, loads the control scene.
	/// </summary>
	public void SetWorldMap(GlobalData.HqMode mode)
	{
		GameSystem.globalData.headquaterMode = mode;
		actionStep = ACTION_STEP.GAME_TO_WORLD_MAP;
	}
	public void SetTitle()
	{
		actionStep = ACTION_STEP.GAME_TO_TITLE;
	}

	/// <summary>
	/// An empty effectName keeps the current clearEffectName. cutResult true makes RESULT skip the
	/// result UI.
	/// </summary>
	public void SetStageClear(bool cutResult = false, string effectName="")
	{
		if (effectName!=string.Empty)
		{
			clearEffectName = effectName;
		}
		cutResultEvent = cutResult;
		actionStep = ACTION_STEP.STAGE_CLEAR;
		isGameClear = true;
		waitTimer = 1.8f;
		SoundManager.StopMusic();
		SoundControl.PlaySE("J_Stage_Clear");
	}
	/// <summary>
	/// Counts down only while wt is positive and returns true only on the frame it crosses to zero
	/// or below. For example, with dt = 0.0167, wt = 0.02 gives 0.0033 and false, then -0.013 and
	/// true, then false on later calls. A timer that starts at zero never fires.
	/// </summary>
	public static bool CheckWaitTime(ref float wt)
	{
		if (0 < wt)
		{
			wt -= Time.deltaTime;
			if (wt <= 0)
			{
				return true;
			}
		}
		return false;
	}

	public CharacterBase MainCharacter
	{
		get
		{
			return(mainCharacter);
		}
		set
		{
			this.mainCharacter = value;
		}
	}
	
	/// <summary>
	/// Turns pad input off on the previous main character and on for cb, so only the new one
	/// responds. cb must not be null.
	/// </summary>
	public void SetMainCharacter(CharacterBase cb)
	{
		if (mainCharacter)
			mainCharacter.SetStatusFlagOn(CharacterBase.STATUS_FLAG.IGNORE_PAD);
		cb.SetStatusFlagOff(CharacterBase.STATUS_FLAG.IGNORE_PAD);
		mainCharacter = cb;
	}
	
	public bool isMainCharacter(CharacterBase cb)
	{
		return(mainCharacter == cb);
	}

	/// <summary>
	/// Walks up the parent chain from obj and returns true when it reaches the main character's
	/// object. This means a child of the main character also counts.
	/// </summary>
	public bool isMainCharacter(GameObject obj)
	{
		if (!mainCharacter) return(false);

		GameObject mo = mainCharacter.gameObject;
		GameObject go = obj.gameObject;
		for(;;)
		{
			if (mo == go) return(true);
			Transform t = go.transform.parent;
			if (!t) break;
			go = t.gameObject;
		}
		return(false);
	}

	/// <summary>
	/// Does nothing when this object has no GamePadControl.
	/// </summary>
	public void SetGamePadShake(float time, float pow)
	{
		GamePadControl gpcon = GetComponent<GamePadControl>();
		if (gpcon)
		{
			gpcon.SetVibration(time, pow, 1);
		}
	}

	/// <summary>
	/// Spawns the small skull blast prefab at obj's position.
	/// </summary>
	public void DecreaseSkullMeter(SKULL_LEVEL lv_org, GfMonoBehaviour obj)
	{
		MainMenu.CreateInstance(MainMenu.PREFAB.blastSkullSmall, obj.transform.position, default(Quaternion));
	}
	
	public void AddPeanut()
	{
		if (uiViewControl)
		uiViewControl.AddPeanutCount(1);
	}
	public void AddPeanutButter()
	{
		if (uiViewControl)
			uiViewControl.AddPeanutButterCount(1);
	}
	/// <summary>
	/// Returns 0 when there is no HUD.
	/// </summary>
	public int GetPeanutCount()
	{
		if (uiViewControl)
			return(uiViewControl.GetPeanutCount());
		return(0);
	}

	/// <summary>
	/// Every positive p counts as a combo hit, even for an id that was already collected. Points,
	/// the popup and the counter update happen only the first time per id in phantomArray, which is
	/// reinitialized in GAME_START_WAIT. id must be within phantomArray.
	/// </summary>
	public void AddPhamtomPoint(int p, Vector3 pos, int id)
	{
		if (0 < p)
		{
			SetNewCombo(p, false);
			if(!GameSystem.gameData.phantomArray[id])
			{
				GameSystem.gameData.phantomArray[id] = true;
				GameSystem.gameData.phantomPoint += p;
				
				Object resource = Resources.Load("Prefabs/GUI/PhantomPoint");
				PhantomPointController pointcon = (Instantiate(resource) as GameObject).GetComponent<PhantomPointController>();
				pointcon.Setup(uiViewControl, pos, p);
				
				uiViewControl.SetPhantomPointCounter(GameSystem.gameData.phantomPoint);
			}
		}
	}
	
	public void DispPeanutGauge()
	{
		GetInstance.uiViewControl.DispPeanutGauge();
	}
	public void DispPeanutButterGauge()
	{
		GetInstance.uiViewControl.DispPeanutButterGauge();
	}
	
	/*
	cnt : 出現するピーナッツの数
	pos : 起点の３次元ポジション
	isCombo : UI側のコンボと同じ状態でやるかどうか　/ 50とある
	*/
	public void CreatePeanut(Vector3 pos, int cnt=1, bool isCombo = false, Camera worldCamera=null)
	{
		SetNewCombo(cnt, isCombo);

		Vector2 velocity = new Vector2(0,PEANUT_BURST_VELOCITY);
		// Multiple peanuts start from a random angle. A single peanut keeps straight up, because
		// the 360 degree step below returns it to the same direction.
		if (1 < cnt)
			velocity = Quaternion.Euler(0, 0, Random.Range(0, 360)) * velocity;
		
		for (int i = 0; i < cnt; ++i)
		{
			// Rotates by 360/cnt before each use. For example, cnt = 4 gives four directions 90
			// degrees apart.
			Quaternion q = Quaternion.Euler(0, 0, 360.0f / cnt);
			velocity = q * velocity;
			
			// Created at the origin, then placed by SetPosToUIView from pos. The code uses
			// worldCamera when given and Camera.main otherwise.
			GameObject go = MainMenu.CreateInstance(MainMenu.PREFAB.peanutGet, Vector3.zero, default(Quaternion));
			GrabItemEfefct gie = go.GetComponent<GrabItemEfefct>();
			DispPeanutGauge();
			
			if (worldCamera)
				gie.SetPosToUIView(worldCamera, GetInstance.UIViewControl, pos);
			else gie.SetPosToUIView(Camera.main.camera, GetInstance.UIViewControl, pos);
			
			gie.moveOffset = velocity;
		}
	}
	/// <summary>
	/// With isCombo true, the hit count and sounds are skipped, but the UI count, the peanut total
	/// and the timer are still refreshed. The UI counter is created when the count is 1 before the
	/// increment. After a reset, the first hit makes the count 1 with no UI, and the second hit
	/// creates the counter and makes the count 2.
	/// </summary>
	private void SetNewCombo(int cnt, bool isCombo)
	{
		if (!isCombo)
		{
			if (comboCounter == 1)
			{
				if (uiComboCounter)
				{
					// The counter being replaced is ended with the current peanut total before a
					// new one is created.
					uiComboCounter.SetForceEnd(comboPeanutCounter);
					uiComboCounter = null;
				}
				
				Object resource = Resources.Load("Prefabs/GUI/ComboCounter");
				GameObject go = Instantiate(resource) as GameObject;
				uiComboCounter = go.GetComponent<ComboCounter>();
				uiComboCounter.StartCombo(GetInstance.UIViewControl);
				
			}
			comboCounter++;
			if (comboCounter == 5)
			{
				SoundControl.PlaySE("5Combo");
			}
			// From 10 hits up, combo10 plays every hit. The voice clips play at 10, 20 and every
			// later multiple of 10.
			if (10 <= comboCounter)
			{
				SoundControl.PlaySE(SoundControl.SE_ID.combo10);
				if (comboCounter == 10)
				{
					SoundControl.PlaySE("10Combo");
				}
				else if (comboCounter == 20)
				{
					SoundControl.PlaySE("20Combo");
				}
				else if ((30 <= comboCounter) && ((comboCounter % 10) == 0))
				{
					SoundControl.PlaySE("30Combo");
				}

				// With riders on a multiple of 10, cid = count/10 - 1, capped at 2. For example,
				// 20 gives 1 and 50 gives 2. More than 5 riders shifts the laugh by 3, and the
				// animation name runs combo01 to combo03.
				int hrc = player.GetHostageRideCount();
				if ((0 < hrc) && ((comboCounter % 10) == 0))
				{
					int cid = (comboCounter / 10) - 1;
					if (2 < cid) cid = 2;
					SoundControl.PlaySE(SoundControl.SE_ID.hostage_laugh_00 + ((5 < hrc) ? (cid + 3) : cid));
					player.SetHostageAnimeAll("combo0" + (cid + 1).ToString(), null);
				}
			}
			else if (2 <= comboCounter)
			{
				// For counts 2 to 9, this relies on SE_ID entries following combo02 in order. For
				// example, count 4 plays combo02 + 2.
				SoundControl.PlaySE(SoundControl.SE_ID.combo02 + (comboCounter-2));
			}
		}

		if (uiComboCounter)		uiComboCounter.SetComboCount(comboCounter);

		comboPeanutCounter += cnt;
		// Requires player. Every hit, including isCombo calls, restarts the expiry countdown that
		// UpdateGame checks.
		comboTimer = player.COMBO_WAIT_TIME;
	}
	/*
	pos : 起点の３次元ポジション
	*/
	public void CreateHeartSmall(Vector3 pos, Camera worldCamera=null)
	{
		GameObject go = MainMenu.CreateInstance(MainMenu.PREFAB.heartSmallGet, Vector3.zero, default(Quaternion));
		GrabItemEfefct gie = go.GetComponent<GrabItemEfefct>();
		SoundControl.PlaySE("Item_Get");
		
		if (worldCamera)
			gie.SetPosToUIView(worldCamera, GetInstance.UIViewControl, pos);
		else gie.SetPosToUIView(Camera.main.camera, GetInstance.UIViewControl, pos);
	}
	/*
	pos : 起点の３次元ポジション
	*/
	public void CreateHeartLarge(Vector3 pos, Camera worldCamera=null)
	{
		GameObject go = MainMenu.CreateInstance(MainMenu.PREFAB.heartGet, Vector3.zero, default(Quaternion));
		GrabItemEfefct gie = go.GetComponent<GrabItemEfefct>();
		SoundControl.PlaySE("Item_Get");
		
		if (worldCamera)
			gie.SetPosToUIView(worldCamera, GetInstance.UIViewControl, pos);
		else gie.SetPosToUIView(Camera.main.camera, GetInstance.UIViewControl, pos);
	}

	public void CreateBottle(Vector3 pos, Camera worldCamera=null)
	{
		GameObject go = MainMenu.CreateInstance(MainMenu.PREFAB.bottleGet, Vector3.zero, default(Quaternion));
		GrabItemEfefct gie = go.GetComponent<GrabItemEfefct>();
		SoundControl.PlaySE("Water_Charge");

		if (worldCamera)
			gie.SetPosToUIView(worldCamera, GetInstance.UIViewControl, pos);
		else gie.SetPosToUIView(Camera.main.camera, GetInstance.UIViewControl, pos);
	}

	/// <summary>
	/// Same pattern without a sound. It shows the peanut butter gauge after placing the effect.
	/// </summary>
	public void CreatePeanutButter(Vector3 pos, Camera worldCamera = null)
	{
		GameObject go = MainMenu.CreateInstance(MainMenu.PREFAB.peanutButterGet, Vector3.zero, default(Quaternion));
		GrabItemEfefct gie = go.GetComponent<GrabItemEfefct>();

		if (worldCamera)
			gie.SetPosToUIView(worldCamera, GetInstance.UIViewControl, pos);
		else gie.SetPosToUIView(Camera.main.camera, GetInstance.UIViewControl, pos);
		DispPeanutButterGauge();
	}
	private bool CheckGameWaitTime()
	{
		return(CheckWaitTime(ref waitTimer));
	}
	
	//	: align のデフォルトは 0、左詰め
	public void DisplayNumber(int val, MainMenu.TEX kind, int x, int y, ALIGN_TYPE align = ALIGN_TYPE.LEFT )
	{
		float inScaleX;
		float inScaleY;

		Texture tex;

		// 中央詰め時は、ここでスケーリングしちゃだめだよな・・・
		if(align == ALIGN_TYPE.CENTER){
			inScaleX =  1.0f;
			inScaleY =  1.0f;		
		}
		else{
			inScaleX =  scaleX;
			inScaleY =  scaleY;		
		}
		
		//	DIGIT_OFFSET : 35;
		float tScaleX = scaleX;
		float tScaleY = scaleY;

		// 四桁
		if (1000 <= val)
		{
			// 中央詰め時
			if(align == ALIGN_TYPE.CENTER){			
				tScaleX *= 2.0f;
				tScaleY *= 2.0f;	
			}

			// 用意できてないので、最大で表示しちゃう
			if (10000 <= val){
				val =  9999;
			}

			int numD =  val / 1000;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, numD);
			GUI.DrawTexture(new Rect(x * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
			val -= numD * 1000;
			numD =  val / 100;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, numD);
			GUI.DrawTexture(new Rect((x + DIGIT_OFFSET) * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
			val -= numD * 100;
			numD =  val / 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, numD);
			GUI.DrawTexture(new Rect((x + 70) * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);	
			val -= numD * 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, val);
			GUI.DrawTexture(new Rect((x + 105) * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);	
		}
		// 3桁
		else if (100 <= val)
		{
			// 中央詰め時
			if(align == ALIGN_TYPE.CENTER){			
				tScaleX *= 2.0f;
				tScaleY *= 2.0f;	
			}

			int num = val / 100;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, num);
			GUI.DrawTexture(new Rect(x * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
			val -= num * 100;
			num = val / 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, num);
			GUI.DrawTexture(new Rect((x + DIGIT_OFFSET) * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
			val -= num * 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, val);
			GUI.DrawTexture(new Rect((x + 70) * inScaleX, y*inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);	
		}
		// 2桁
		else if (10 <= val)
		{
			// お金のところ専用...
			// 中央詰め時
			if(align == ALIGN_TYPE.CENTER){			
				tScaleX *= 1.5f;
				tScaleY *= 1.5f;	
			}

			// RIGHT shifts two-digit numbers one step, and the one-digit branch shifts them two
			// steps, so the last digit lands at x+70 like a three-digit number.
			int tmpNum = (int)((align == ALIGN_TYPE.RIGHT)?DIGIT_OFFSET:0);
			int num = val / 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, num);
			GUI.DrawTexture(new Rect((x + tmpNum) * inScaleX, y * inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
			val -= num * 10;
			tex = MainMenu.GetInstance.GetNumberTexture(kind, val);
			GUI.DrawTexture(new Rect((x + DIGIT_OFFSET + tmpNum) * inScaleX, y * inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
		}
		// 1桁
		else
		{
			tex = MainMenu.GetInstance.GetNumberTexture(kind, val);
			// 右詰めの場合
			if(align == ALIGN_TYPE.RIGHT){
				x += 70;
			}

			GUI.DrawTexture(new Rect(x * inScaleX, y * inScaleY, tex.width * tScaleX, tex.height * tScaleY), tex);
		}
		return;
	}
	
	/// <summary>
	/// Positions are in a 1920x1200 design space and scaled to the screen. y is a quarter of the
	/// free height, so a 200 px texture sits at (1200-200)/4 = 250.
	/// </summary>
	private void DisplayTextureUpper(int id, int x)
	{
		Texture tex = MainMenu.GetInstance.TexArray[id];
		int y = (1200 - tex.height) / 4;
		GUI.DrawTexture(new Rect(x * ScaleX, y * ScaleY, tex.width * ScaleX, tex.height * ScaleY), tex);
	}

	/// <summary>
	/// Centers horizontally. For example, a 400 px wide texture gives x = 760.
	/// </summary>
	private void DisplayTextureUpper(int id)
	{
		Texture tex = MainMenu.GetInstance.TexArray[id];
		int x = (1920 - tex.width) / 2;
		DisplayTextureUpper(id, x);
	}

	private void DisplayTextureCenter(MainMenu.TEX id)
	{
		Texture tex = MainMenu.GetInstance.TexArray[(int)id];
		GUI.DrawTexture(new Rect((1920 - tex.width) / 2 * ScaleX, (1200 - tex.height) / 2 * ScaleY, tex.width * ScaleX, tex.height * ScaleY), tex);
	}
	
	/// <summary>
	/// True while Hp exceeds a quarter of HpMax. For example, HpMax 100 needs Hp above 25.
	/// </summary>
	private bool isHpGreen(CharacterBase cb)
	{
		return(cb.HpMax/4 < cb.Hp);
	}

	/// <summary>
	/// Does nothing without an effect manager. It runs from LateUpdate during GAME and from
	/// RESTART_BLINK.
	/// </summary>
	private void UpdateGameCamera()
	{
		if (GameSystem.gameControlEffectManager)
		{
			GameSystem.gameControlEffectManager.UpdateGameCamera(gameCameraControl);
		}
	}

	/// <summary>
	/// Game time and the combo expiry advance only while unpaused, so combos can end only during
	/// GAME. The START button, Escape, or a backgrounded app opens the pause menu.
	/// </summary>
	private void UpdateGame()
	{
		if (!isGamePause)
		{
			GameSystem.gameData.gameTime += Time.deltaTime;
			
			if (GamePadControl.GetButtonDown(PAD_BUTTON.START) || Input.GetKeyDown(KeyCode.Escape) ||
			    applicationPauseStatus)
				SetPause();
			
			if (CheckWaitTime(ref comboTimer))
				ResetComboCounter();
		}
	}
	
	public void RestartGame(FadeControl.WIPE_TYPE wipeType)
	{
		FadeControl.WipeOut(wipeType);
		actionStep = ACTION_STEP.RESTART_FADEOUT;
	}
	
	/// <summary>
	/// Skips the down cut-in and enters CONTINUE_SCREEN_SETUP directly, with the same 1.8 second
	/// wait.
	/// </summary>
	public void Suicide()
	{
		SoundControl.GetInstance.RetryScene = true;
		actionStep = ACTION_STEP.CONTINUE_SCREEN_SETUP;
		waitTimer = 1.8f;
	}
	public void ResetCameraPos()
	{
		GameCameraControl gcc = GameSystem.cameraControl;
		if (gcc && mainCharacter)
		{
			gcc.targetCharacter = mainCharacter;
			gcc.ResetCameraPos(GameCameraControl.Mode.CHARACTER_TARGET);
		}
	}

	/// <summary>
	/// Each frame runs at most one step and then, while unpaused, the time-stop countdown. Most
	/// steps change actionStep, so a chain of steps takes one frame per step.
	/// </summary>
	void Update()
	{
		CharacterBase mc = mainCharacter;
		// Steps up to GAME dereference mc, so they wait until a main character is set. This early
		// return also holds the time-stop countdown.
		if (!mc && ActionStep <= ACTION_STEP.GAME) return;

		switch (actionStep)
		{
			case ACTION_STEP.INTRO_INIT:
				mc.Restart();
				mc.SetFreezeCommand();
				mc.SetBodyDirection(CharacterBase.BODY_DIR.NORMAL);
				mc.rigidbody.velocity = Vector3.zero;
				mc.ResetRunSpeed();
				mc.SetStatusFlagOn(CharacterBase.STATUS_FLAG.NOT_FALL);
				SoundControl.PlaySE("J_Go_Trumbo");
				
				actionStep = ACTION_STEP.INTRO_INIT_WAIT_SETUP;
				waitTimer = INTRO_SLOT_WAIT;
				break;

			case ACTION_STEP.INTRO_INIT_WAIT_SETUP:
				if (CheckGameWaitTime())
				{
					actionStep = ACTION_STEP.INTRO_INIT_PLAYER;
				}
				break;

			// In the intro, the stage-start animation and the camera locator start frozen at speed
			// 0, and INTRO_FALL releases them on landing. fadeLock set here is cleared one frame
			// later in INTRO_MOVE.
			case ACTION_STEP.INTRO_INIT_PLAYER:
				ResetCameraPos();
				GameSystem.cameraControl.mode = GameCameraControl.Mode.STOP;
				if (GameSystem.globalData.introPlay)
				{
					mc.SetAnimeByTable((CharacterBase.Command.TABLE)PlayerControl.PLAYER_TABLE.STAGE_START);
					mc.SetAnimeSpeed(0);
					Object res = Resources.Load("Prefabs/Field/Event/camera_stage_clear");
					introCameraLocator = Instantiate(res) as GameObject;
					GameSystem.cameraControl.StartCopyLocatorParamMode(introCameraLocator, mc.transform.position);
					introCameraLocator.GetComponent<Animator>().speed = 0;
				}
				FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
				FadeControl.GetInstance.fadeLock = true;
				
				actionStep = ACTION_STEP.INTRO_MOVE;
				break;

			case ACTION_STEP.INTRO_MOVE:
				mc.SetStatusFlagOff(CharacterBase.STATUS_FLAG.NOT_FALL);
				mc.ZeroVelocity = false;
				FadeControl.GetInstance.fadeLock = false;
				actionStep = ACTION_STEP.INTRO_FADEIN;
				break;
				
			// Without the intro, control and the follow camera are restored here and the fall and
			// cut-in are skipped.
			case ACTION_STEP.INTRO_FADEIN:
				if (FadeControl.isFadeEnd())
				{
					if (GameSystem.globalData.introPlay)
					{
						actionStep = ACTION_STEP.INTRO_FALL;
					}
					else
					{
						GameSystem.cameraControl.mode = GameCameraControl.Mode.CHARACTER_TARGET;
						mc.UnsetFreezeCommand();
						actionStep = ACTION_STEP.GAME_START_WAIT;
					}
				}
				break;

			// Polls every frame until the character lands, then resumes both animations and spawns
			// the cut-in and the two effects at its position.
			case ACTION_STEP.INTRO_FALL:
				if (mc.isOnGround() && !mc.isJumping())
				{
					introCameraLocator.GetComponent<Animator>().speed = 1;
					mc.SetAnimeSpeed(1);
					SoundControl.PlaySE("Stage_Start");
					actionStep = ACTION_STEP.INTRO_SLOTIN;
					introCutin = (Instantiate(introCutinRes) as GameObject).GetComponent<CutinControl>();
					Instantiate(introEffectRes, mc.transform.position, Quaternion.identity);
					Instantiate(introEffectTrumboRes, mc.transform.position, Quaternion.identity);
				}
				break;

			case ACTION_STEP.INTRO_SLOTIN:
				if (introCutin.isEnd)
				{
					GameSystem.cameraControl.EndCopyLocatorParamMode(false);
					Destroy(introCutin.gameObject);
					Destroy(introCameraLocator);
					actionStep = ACTION_STEP.INTRO_SLOTOUT;
				}
				break;
			
			// Clearing introPlay makes later restarts go straight from GAME_INIT_LATE to
			// GAME_START_WAIT.
			case ACTION_STEP.INTRO_SLOTOUT:
				GameSystem.globalData.introPlay = false;
				mc.UnsetFreezeCommand();
				uiViewControl.StartHud(0);
				actionStep = ACTION_STEP.GAME_START_WAIT;
				break;
				
			case ACTION_STEP.GAME_INIT:
				mc.Restart();
				mc.SetStatusFlagOn(CharacterBase.STATUS_FLAG.NOT_FALL);
				
				actionStep = ACTION_STEP.GAME_INIT_WAIT_SETUP;
				// About one frame at 60 fps before GAME_INIT_LATE starts checking for ground.
				waitTimer = 1.0f / 60.0f;
				break;

			case ACTION_STEP.GAME_INIT_WAIT_SETUP:
				if (CheckGameWaitTime())
				{
					actionStep = ACTION_STEP.GAME_INIT_LATE;
				}
				break;

			// Waits for the GROUND flag, then applies checkpoint data and resets the camera. It
			// then either runs the intro or wipes in and starts the HUD after a 1.0 delay.
			case ACTION_STEP.GAME_INIT_LATE:
				if (mc.CheckStatusFlag(CharacterBase.STATUS_FLAG.GROUND))
				{
					GameSystem.gameData.SetupPlayerByCheckPointData(mc);
					ResetCameraPos();
					
					if (GameSystem.globalData.introPlay)
					{
						actionStep = ACTION_STEP.INTRO_INIT;
					}
					else
					{
						FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
						
						uiViewControl.StartHud(1.0f);
						actionStep = ACTION_STEP.GAME_START_WAIT;
					}
				}
				break;

			// Seeds the HUD from save and game data and reinitializes phantomArray on each start
			// or restart.
			case ACTION_STEP.GAME_START_WAIT:
				mc.SetStatusFlagOff(CharacterBase.STATUS_FLAG.NOT_FALL);
				mc.ZeroVelocity = false;
				uiViewControl.SetPeanutCount(GameSystem.saveData.peanutCounter);
				uiViewControl.SetContinueCount(GameSystem.saveData.continueCount);
				uiViewControl.SetPhantomPointCounter(GameSystem.gameData.phantomPoint);
				uiViewControl.ResetHud();
				GameSystem.gameData.InitializePhantomArray();
				actionStep = ACTION_STEP.GAME;
				break;
				
			case ACTION_STEP.GAME:
				UpdateGame();
				break;
				
			// Both exits wipe out first and load the next scene only after the fade ends. The
			// title exit also resets GameSystem data.
			case ACTION_STEP.GAME_TO_WORLD_MAP:
				FadeControl.WipeOut(FadeControl.WIPE_TYPE.PEANUT);
				actionStep = ACTION_STEP.GAME_TO_WORLD_MAP_FADEOUT;
				break;

			case ACTION_STEP.GAME_TO_WORLD_MAP_FADEOUT:
				if (FadeControl.isFadeEnd())
				{
					GameSystem.gameData.InitializeOnGameEnd();
					SceneLoader.Load(LevelManager.GetControlSceneName());
					actionStep = ACTION_STEP.END;
				}
				break;
				
			case ACTION_STEP.GAME_TO_TITLE:
				FadeControl.WipeOut(FadeControl.WIPE_TYPE.PEANUT);
				actionStep = ACTION_STEP.GAME_TO_TITLE_FADEOUT;
				break;
				
			case ACTION_STEP.GAME_TO_TITLE_FADEOUT:
				if (FadeControl.isFadeEnd())
				{
					GameSystem.gameData.InitializeOnGameEnd();
					GameSystem.ResetData();
					SceneLoader.Load(LevelManager.GetTitleSceneName());
					actionStep = ACTION_STEP.END;
				}
				break;
			// The step changes before the cut-in is created, so this branch runs only once.
			case ACTION_STEP.CONTINUE_SCREEN_CUTIN_START:
				actionStep = ACTION_STEP.CONTINUE_SCREEN_CUTIN_WAIT;
				Object cutin = Resources.Load("Prefabs/GUI/Cutin_Down");
				downCutin = (Instantiate(cutin) as GameObject).GetComponent<CutinControl>();
				break;
			case ACTION_STEP.CONTINUE_SCREEN_CUTIN_WAIT:
				if (downCutin.isEnd)
				{
					actionStep = ACTION_STEP.CONTINUE_SCREEN_SETUP;
				}
				break;
			// Continues when waitTimer fires, or at once while paused, which is how the pause
			// menu's retry gets through. The 0.59999996 second timer then runs after the skull
			// wipe ends.
			case ACTION_STEP.CONTINUE_SCREEN_SETUP:
				if (CheckGameWaitTime() || isGamePause)
				{
					waitTimer = 0.59999996f;
					FadeControl.WipeOut(FadeControl.WIPE_TYPE.SKULL);
					actionStep = ACTION_STEP.CONTINUE_SCREEN_SETUP_WAIT;
				}
				break;
			
			case ACTION_STEP.CONTINUE_SCREEN_SETUP_WAIT:
				if (FadeControl.isFadeEnd())
				{
					if (CheckGameWaitTime() || isGamePause)
					{
						if (isGamePause) GameSystem.ResetPause();

						SoundManager.Stop();
						// While the tutorial is not cleared in world 0, the continue screen is
						// skipped and the stage reloads directly.
						if(!GameSystem.saveData.isClearTutorial && GameSystem.globalData.currentWorld == 0 )
						{
							actionStep = ACTION_STEP.RESTART_FADEOUT;
						}
						else
						{
							if (downCutin)
							{
								Destroy(downCutin.gameObject);
							}
							
							FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
							Object resource = Resources.Load("Prefabs/GUI/ContinueScreen");
							continueScreen = (Instantiate(resource) as GameObject).GetComponent<ContinueScreen>();
							actionStep = ACTION_STEP.CONTINUE_SCREEN_START;
						}
					}
				}
				break;
				
			case ACTION_STEP.CONTINUE_SCREEN_START:
				if (FadeControl.isFadeEnd())
				{
					continueScreen.ActionStart();
					actionStep = ACTION_STEP.CONTINUE_SCREEN_END_WAIT;
				}
				break;
				
			case ACTION_STEP.CONTINUE_SCREEN_END_WAIT:
				if (continueScreen.IsEndAction())
				{
					actionStep = ACTION_STEP.CONTINUE_SCREEN_MOVE_NEXT_SCENE;
				}
				break;
				
			// A count of zero or less refills the count to 50 and returns to the map in ReturnDead
			// mode. Otherwise one continue is used and the stage restarts. For example, a count of
			// 1 becomes 0 and restarts, and the next death goes to the map.
			case ACTION_STEP.CONTINUE_SCREEN_MOVE_NEXT_SCENE:
				if (GameSystem.saveData.continueCount <=0)
				{
					GameSystem.saveData.continueCount = 50;
					SetWorldMap(GlobalData.HqMode.ReturnDead);
				}
				else
				{
					GameSystem.saveData.continueCount--;
					FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
					actionStep = ACTION_STEP.RESTART_FADEOUT;
				}
				break;
				
			// Keeps camera effects updating until waitTimer fires, then starts a skull wipe-out
			// restart.
			case ACTION_STEP.RESTART_BLINK:
				UpdateGameCamera();
				if (CheckGameWaitTime())
				{
					RestartGame(FadeControl.WIPE_TYPE.SKULL);
				}
				break;
				
			// After the fade, it clears the event camera, stores restart state for the main
			// character, and reloads the current scene by name.
			case ACTION_STEP.RESTART_FADEOUT:
				if (FadeControl.isFadeEnd())
				{
					if (GameSystem.cameraControl)
					{
						GameSystem.cameraControl.SetEventCamera(null);
					}
					GameSystem.gameData.InitializeOnRestart(mainCharacter);
					SceneLoader.Load(Application.loadedLevelName);
					actionStep = ACTION_STEP.END;
				}
				break;
				
			// Switches the camera to result mode, ends any combo, and spawns the clear effect at
			// the character.
			case ACTION_STEP.STAGE_CLEAR:
				actionStep = ACTION_STEP.STAGE_CLEAR_SETUP;
				GameSystem.cameraControl.StartResultMode();
				ResetComboCounter();
				clearEffectRes = Resources.Load(clearEffectName);
				Instantiate(clearEffectRes, mc.transform.position, Quaternion.identity);
				break;
			case ACTION_STEP.STAGE_CLEAR_SETUP:
				if (GameSystem.cameraControl.isEndSmooth)
				{
					Object resource = Resources.Load("Prefabs/GUI/Cutin_Clear");
					clearCutin = (Instantiate(resource) as GameObject).GetComponent<CutinControl>();
					
					player.HostageIsSaved();
					
					actionStep = ACTION_STEP.STAGE_CLEAR_CUTIN_WAIT;
				}
				break;
			case ACTION_STEP.STAGE_CLEAR_CUTIN_WAIT:
				if (clearCutin.isEnd)
				{
					actionStep = ACTION_STEP.RESULT;
				}
				break;
			// The result UI appears only when the result is not cut and the tutorial is cleared.
			// Its end event moves on to RESULT_PEANUTS. Otherwise, finishing world 0 before the
			// tutorial is cleared sends the player to world 1, stage 0, in free-move mode.
			case ACTION_STEP.RESULT:
				if(!cutResultEvent && GameSystem.saveData.isClearTutorial)
				{
					actionStep = ACTION_STEP.RESULT_WAIT;
					Object resource = Resources.Load("Prefabs/GUI/ResultUI");
					GameObject resultObj = Instantiate(resource) as GameObject;
					resultObj.name = resource.name;
					UIControl resultUIcontrol = resultObj.GetComponent<UIControl>();
					
					resultUIcontrol.uiEndEvent += resultControl_endEventHandle;
					
					uiMonopoly.SetNextController(resultUIcontrol);

					SaveData saveData = GameSystem.saveData;
					SetStageClearDemo(saveData);
					GameSystem.globalData.headquaterMode = GlobalData.HqMode.ClearMainGame;
				}
				else
				{
					if(!GameSystem.saveData.isClearTutorial && GameSystem.globalData.currentWorld == 0)
					{
						GameSystem.globalData.currentWorld = 1;
						GameSystem.globalData.currentStage = 0;
						GameSystem.globalData.headquaterMode = GlobalData.HqMode.FreeMove;
					}
					else
					{
						GameSystem.globalData.headquaterMode = GlobalData.HqMode.StageSelectMode;
					}
					actionStep = ACTION_STEP.RESULT_PEANUTS;
				}
				break;
				
			// Idle until resultControl_endEventHandle sets RESULT_PEANUTS.
			case ACTION_STEP.RESULT_WAIT:
				break;
			
			case ACTION_STEP.RESULT_PEANUTS:
				FadeControl.WipeOut(FadeControl.WIPE_TYPE.PEANUT);
				GameSystem.gameData.InitializeOnGameEnd();
				actionStep = ACTION_STEP.RESULT_PEANUTS_FADEOUT;
				break;
				
			case ACTION_STEP.RESULT_PEANUTS_FADEOUT:
				if (FadeControl.isFadeEnd())
				{
					// World 1, stage 1 loads a fixed scene by name instead of the control scene.
					// Both paths destroy this controller.
					if(GameSystem.globalData.currentWorld == 1 && GameSystem.globalData.currentStage == 1)
					{
						SceneLoader.Load("Demo201503Exit");
					}
					else
					{
						SceneLoader.Load(LevelManager.GetControlSceneName());
					}
					Destroy(this.gameObject);
					actionStep = ACTION_STEP.END;
				}
				break;
		}

		// Restores normal speed on the frame pauseTime crosses zero. The countdown is held while
		// the game is paused.
		if (!isGamePause)
		{
			if (!pauseInitialized)
			{	// インターバルが１回無駄になっちゃう事があるので初回だけ特別遅らせる
				pauseInitialized = true;
			}
			else if (CheckWaitTime(ref pauseTime))
			{
				Time.timeScale = 1;
			}
		}
	}
	private bool SetStageClearDemo(SaveData save)
	{

		return (false);
	}
	
	void resultControl_endEventHandle (UIBase uiBase)
	{
		actionStep = ACTION_STEP.RESULT_PEANUTS;
	}
	private void SetDemoRequest(string demoName)
	{
		requestDemoName = demoName;
	}

	/// <summary>
	/// Runs during GAME only, after other objects' Update, so the camera sees final positions for
	/// the frame.
	/// </summary>
	private void LateUpdate()
	{
		if (actionStep == ACTION_STEP.GAME)
		{
			UpdateGameCamera();
		}
	}
	/// <summary>
	/// Refreshes scaleX and scaleY on every GUI pass for the drawing helpers. The switch draws
	/// nothing for any step.
	/// </summary>
	private void OnGUI()
	{
		MainMenu.GetScreenScale(ref scaleX, ref scaleY);	// global
		switch (ActionStep)
		{
		case ACTION_STEP.INTRO_SLOTIN:
		case ACTION_STEP.INTRO_SLOTOUT:
			break;
		case ACTION_STEP.GAME_INIT:	
		case ACTION_STEP.GAME_START_WAIT:	
			break;
		case ACTION_STEP.END:
			break;
		}
	}
	private void OnApplicationPause(bool pauseStatus)
	{
		applicationPauseStatus = pauseStatus;
	}
	
	/// <summary>
	/// Awake sets this to GAME_INIT through StartGame before the first Update.
	/// </summary>
	private ACTION_STEP actionStep;
	
	/// <summary>
	/// False for one Update after TimeStopBegin, so that tick does not count down pauseTime.
	/// </summary>
	private bool pauseInitialized;
	private GameObject introCameraLocator;
	
	private Object introCutinRes;
	private Object introEffectRes;
	private Object introEffectTrumboRes;
	private Object clearEffectRes;

	private string requestDemoName = string.Empty;

	/// <summary>
	/// Default clear effect path. SetStageClear replaces it when given a non-empty name.
	/// </summary>
	private string clearEffectName = "Prefabs/Effects/F_B_Paper_Storm_02";
}
