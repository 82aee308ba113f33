/*
 * Shows stage results, saves records and uploads the score. Awake reads the current world and
 * stage and keeps the stage's previous save record for comparisons. It then fills in phantom
 * points, time, hostage icons (counting rescued ones), new-record icons and the score. It maps
 * each State to a handler and starts the leaderboard upload coroutine. Each LayerUpdate runs the
 * handler for nowState, and handlers advance with ++ or direct assignment, so enum order matters.
 * The flow plays the open sound, waits for the root animation, shows new-record animations, then
 * shows the skip icon and grants achievements. A key press saves the data, and the layer ends once
 * the upload flag is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResultController : UIControl {
	private Animator rootAnimator;

	enum State
	{
		SET_OPEN = 0,
		WAIT_ANIME,
		START_PHANTOM_POINT_NEW_RECORD,
		WAIT_PHANTOM_POINT_NEW_RECORD,
		START_HOSTAGE_NEW_RECORD,
		WAIT_HOSTAGE_NEW_RECORD,
		SET_ICON,
		END_INPUT_WAIT,
		WAIT_LEADERBOARD_UPDATE,
	};

	public int zoneID;
	public int stageID;

	private int phantomPoint;
	private int hostageCount;
	private int score;
	private double clearTime;

	private Animator phantomPointNewRecord;
	private Animator hostageNewRecord;
	[SerializeField]
	Vector3 skipIconPos = new Vector3(790f, -450f, -100f);

	/// <summary>
	/// Set true when the upload coroutine finishes or is skipped; WaitLeaderBoardUpdate holds the
	/// screen until then.
	/// </summary>
	private bool uploadScore = false;

	Dictionary<State, System.Action> mainFunc;
	/// <summary>
	/// Starts at SET_OPEN, the enum's zero value.
	/// </summary>
	State _nowState;

	State nowState {
		get {
			return this._nowState;
		}
		set {
			this._nowState = value;
		}
	}

	/// <summary>
	/// Read by the new-record checks and the score comparison in UpdateSavedata.
	/// </summary>
	private SaveData.Stage oldSaveData;

	protected new void Awake()
	{
		base.Awake();

		this.mainFunc = new Dictionary<State, System.Action>();

		this.rootAnimator = this.GetComponent<Animator>();
		zoneID = GameSystem.globalData.currentWorld;
		stageID = GameSystem.globalData.currentStage;
		oldSaveData = GameSystem.saveData.stageSaveData[this.zoneID, this.stageID];

		// Order matters: SetupScore uses phantomPoint and hostageCount, so it must follow
		// SetPhantomPoint and SetupHostageIcon.
		this.SetPhantomPoint();
		this.SetTime(GameSystem.gameData.gameTime);
		this.SetupHostageIcon();
		this.SetupNewRecordIcon();
		this.SetupScore();

		mainFunc[State.SET_OPEN] = this.SetOpen;
		mainFunc[State.WAIT_ANIME] = this.WaitAnime;
		mainFunc[State.START_PHANTOM_POINT_NEW_RECORD] = this.StartPhantomPointNewRecord;
		mainFunc[State.WAIT_PHANTOM_POINT_NEW_RECORD] = this.WaitPhantomPointNewRecord;
		mainFunc[State.START_HOSTAGE_NEW_RECORD] = this.StartHostageNewRecord;
		mainFunc[State.WAIT_HOSTAGE_NEW_RECORD] = this.WaitHostageNewRecord;
		mainFunc[State.SET_ICON] = this.SetIconAndchievementOn;
		mainFunc[State.END_INPUT_WAIT] = this.EndInputUpdate;
		mainFunc[State.WAIT_LEADERBOARD_UPDATE] = this.WaitLeaderBoardUpdate;

		this.LayerUpdate += ResultController_LayerUpdate;

		//ハンサムガイチェック
		if (GameSystem.globalData.stageData[this.zoneID, this.stageID].hostageNum <= 0) {
			this.rootAnimator.Play("no_hostage_in", 0, 0f);
		}

		this.AddAudioSourceLoop();
		this.AddAudioSource();

		//ランキング
		StartCoroutine(UploadScore(score, clearTime, phantomPoint, hostageCount));
	}

	/// <summary>
	/// Each request is retried once per frame until it returns true. Time is sent in tenths of a
	/// second, so 12.34 s becomes 123.
	/// </summary>
	protected IEnumerator UploadScore(int score, double time, int phantomPoint, int hostageCount) {
		if (!GameStatus.IsCreateGameStatus()) {
			OnScreenLog.Add("skip upload score");
			this.uploadScore = true;
			yield break;
		}

		var globalData = GameSystem.globalData;
		int stageIndex = LevelManager.GetStageIndex(globalData.currentWorld - 1, globalData.currentStage);
		OnScreenLog.Add("RequestLeaderBoard_ChangeScene start");
		while (!GameStatus.RequestLeaderBoard_ChangeScene(stageIndex)) {
			yield return null;
		}
		OnScreenLog.Add("RequestLeaderBoard_Upload start");
		while (!GameStatus.RequestLeaderBoard_Upload(score, (int)(time*10), phantomPoint, hostageCount)) {
			yield return null;
		}
		OnScreenLog.Add("RequestLeaderBoard_Upload end");
		this.uploadScore = true;
	}

	void SetupScore() {
		var score = this.transform.FindChild("Score/root/score_count").GetComponent<TextMesh>();
		// Uses the phantom points and rescued hostages already counted in Awake.
		this.score = LeaderboardScoreData.CalcScore(this.hostageCount, this.phantomPoint, GameSystem.gameData.gameTime);
		
		score.text = GameSystem.globalData.messageData.GetMessage("RESULT_SCORE");
		score.text += this.score.ToString();
	}

	public override void OnEnableUI()
	{
		SoundControl.PlaySE_Loop("Result_BGM", this);
		SoundControl.PlaySE("Result_Appear");
	}

	void SetupNewRecordIcon()
	{
		// One prefab is instantiated twice, and both copies stay hidden until a matching record is
		// beaten.
		Object prefab = Resources.Load("Prefabs/GUI/Result_new_record");

		var goal1 = this.transform.FindChild("NewRecord/new_phantom_dmy");
		this.phantomPointNewRecord = (Instantiate(prefab) as GameObject).GetComponent<Animator>();
		this.phantomPointNewRecord.transform.parent = goal1;
		this.phantomPointNewRecord.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.phantomPointNewRecord.transform.localScale = new Vector3(1f, 1f, 1f);
		this.phantomPointNewRecord.gameObject.SetActive(false);

		var goal2 = this.transform.FindChild("NewRecord/new_hostage_dmy");
		this.hostageNewRecord = (Instantiate(prefab) as GameObject).GetComponent<Animator>();
		this.hostageNewRecord.transform.parent = goal2;
		this.hostageNewRecord.transform.localPosition = new Vector3(0f, 0f, 0f);
		this.hostageNewRecord.transform.localScale = new Vector3(1f, 1f, 1f);
		this.hostageNewRecord.gameObject.SetActive(false);
	}

	void SetupHostageIcon()
	{
		int hostageNum = GameSystem.globalData.stageData[this.zoneID, this.stageID].hostageNum;
		Transform count = this.transform.FindChild("Hostage/root/hostage_count");

		Object prefab = Resources.Load("Prefabs/GUI/Result_hostage_icon");
		
		for (int i = 0; i < hostageNum; i++) {
			// Slot names use two digits, so i = 0 looks up "hostage_01".
			Transform hostageIcon = count.FindChild("hostage_" + (i+1).ToString("00"));
			GameObject hostage = Instantiate(prefab) as GameObject;
			hostage.transform.parent = hostageIcon;
			hostage.transform.localPosition = new Vector3(0f, 0f, 0f);
			hostage.transform.localScale = new Vector3(1f, 1f, 1f);

			AnimatorScript animator = hostage.GetComponent<AnimatorScript>();

			switch (GameSystem.gameData.hostageSteps[i]) {
			case GameData.HOSTAGE_STEP.ALIVE:
				animator.Play("hostage_count_Default");
				break;

			case GameData.HOSTAGE_STEP.DEAD:
				animator.Play("hostage_count_Failed");
				break;

			// RIDING and SAVED both count as rescued; ALIVE and DEAD do not.
			case GameData.HOSTAGE_STEP.RIDING:
				animator.Play("hostage_count_Success");
				this.hostageCount++;
				break;

			case GameData.HOSTAGE_STEP.SAVED:
				animator.Play("hostage_count_Success");
				this.hostageCount++;
				break;
			}
		}
	}

	void SetOpen() {
		SoundControl.PlaySE("Result_Appear");
		this.nowState++;
	}

	void WaitAnime() {
		// normalizedTime above 1 means the first pass of the current state has finished.
		if (this.rootAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f) {
			this.nowState++;
		}
	}

	void StartPhantomPointNewRecord() {
		// Only a strictly higher value is a new record; a tie goes straight to the hostage check.
		if (this.phantomPoint > this.oldSaveData.phantomPoint) {
			this.phantomPointNewRecord.gameObject.SetActive(true);
			SoundControl.PlaySE("Result_New", this, float.MaxValue);
			this.nowState = State.WAIT_PHANTOM_POINT_NEW_RECORD;
		} else {
			this.nowState = State.START_HOSTAGE_NEW_RECORD;
		}
	}

	void WaitPhantomPointNewRecord() {
		if (this.phantomPointNewRecord.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f) {
			this.nowState++;
		}
	}

	void StartHostageNewRecord() {
		if (this.hostageCount > this.oldSaveData.hostageCount) {
			this.hostageNewRecord.gameObject.SetActive(true);
			SoundControl.PlaySE("Result_New", this, float.MaxValue);
			this.nowState = State.WAIT_HOSTAGE_NEW_RECORD;
		} else {
			this.nowState = State.SET_ICON;
		}
	}

	void WaitHostageNewRecord() {
		if (this.hostageNewRecord.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f) {
			this.nowState = State.SET_ICON;
		}
	}

	void SetIconAndchievementOn() {
		// State advances first (SET_ICON to END_INPUT_WAIT), so the icon and achievements happen
		// once.
		this.nowState++;

		Object prefab = Resources.Load("Prefabs/GUI/Skip_icon");
		
		GameObject skipIcon = Instantiate(prefab) as GameObject;
		skipIcon.transform.FindChild("page_root").GetComponent<Animator>().Play("in");
		skipIcon.transform.parent = this.transform;
		skipIcon.transform.localPosition = this.skipIconPos;
		MainMenu.SetLayer(skipIcon, this.gameObject.layer);

		//Achievement
		if (this.hostageCount >= 10) {
			GameStatus.SetAchievementOnSafe( "People's Hero");
		}
		
		int phantomPointMax = GameSystem.globalData.stageData[this.zoneID, this.stageID].phantomPointMax;
		if (this.phantomPoint >= phantomPointMax) {
			GameStatus.SetAchievementOnSafe("PHANTOM Damaged!");
		}
	}

	void EndInputUpdate() {
		// The state changes right after saving, so the save runs once.
		if (GamePadControl.anyKeyDown) {
			this.UpdateSavedata();
			this.nowState = State.WAIT_LEADERBOARD_UPDATE;
		}
	}

	void WaitLeaderBoardUpdate() {
		if (this.uploadScore) {
			EndControllThisLayer();
		}
	}

	/// <summary>
	/// ステージリザルトデータの保存
	/// </summary>
	void UpdateSavedata()
	{
		GlobalData globalData = GameSystem.globalData;
		GameData gameData = GameSystem.gameData;
		SaveData saveData = GameSystem.saveData;
		if( saveData != null && globalData != null )
		{
			SaveData.Stage saveStage = saveData.stageSaveData[zoneID, stageID];
			//初回 or ハイスコア
			if ( this.clearTime < saveStage.time || saveStage.time < 0) {
				saveStage.time = this.clearTime;
			}
			
			if ( this.hostageCount > saveStage.hostageCount ) {
				saveStage.hostageCount = this.hostageCount;
			}
			
			if (this.phantomPoint > saveStage.phantomPoint) {
				// Stores the gain, for example 12 now against 8 stored gives 4.
				GameSystem.globalData.lastRecordPhantomPoint = this.phantomPoint - saveStage.phantomPoint;
				saveStage.phantomPoint = this.phantomPoint;
			}

			if (this.score > this.oldSaveData.score) {
				saveStage.score = score;
			}

			int stageIndex = LevelManager.GetStageIndex(globalData.currentWorld, globalData.currentStage);
			// Only sets flags for rescued hostages and never clears earlier ones.
			foreach (Hostage hostage in Hostage.hostageList)
			{
				if (GameSystem.gameData.hostageSteps[hostage.HostageID] == GameData.HOSTAGE_STEP.RIDING || GameSystem.gameData.hostageSteps[hostage.HostageID] == GameData.HOSTAGE_STEP.SAVED) {
					saveData.isSavedHostage[stageIndex][hostage.HostageID] = true;
				}
			}
			
			GameSystem.saveData.SetClearData(globalData.currentWorld, globalData.currentStage, saveStage);
		}
	}

	private void ResultController_LayerUpdate(UIBase obj)
	{
		// States without a handler do nothing.
		if (this.mainFunc != null && this.mainFunc.ContainsKey(this.nowState)) {
			this.mainFunc[this.nowState]();
		}
	}

	void SetPhantomPoint()
	{
		int phantomPointMax = GameSystem.globalData.stageData[this.zoneID, this.stageID].phantomPointMax;
		this.phantomPoint = 0;

		// If gameData is missing, the shown phantom point stays 0.
		if (GameSystem.gameData) {
			this.phantomPoint = GameSystem.gameData.phantomPoint;
		}

		Transform pointMax = this.transform.FindChild("Phantom/root/P_score/phantom_max/");
		pointMax.GetComponent<TextMesh>().text = phantomPointMax.ToString();
		Transform pointRest = this.transform.FindChild("Phantom/root/P_score/phantom_score/");
		pointRest.GetComponent<TextMesh>().text = phantomPoint.ToString();
	}

	void SetTime(double time)
	{
		// The clamp affects only the displayed text; clearTime below takes gameTime unclamped.
		if (time < 0.0) {
			time = 0.0;
		}

		var timeText = this.transform.FindChild("time/root/time_pos/time_count").gameObject.GetComponent<TextMesh>();
		timeText.text = StageSelectController.GetTimeString(time);

		this.clearTime = GameSystem.gameData.gameTime;
	}
}
