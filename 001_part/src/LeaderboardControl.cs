/*
 * Runs a leaderboard screen with two columns of 12 score rows and a stage selector that cycles
 * between two entries. Awake allocates the per-stage data, builds the rows, stage menu and loading
 * icons, hooks UIControl's key and layer callbacks and starts UpdateScore. UpdateScore downloads
 * one stage at a time through LoadScore, preferring the selected stage, until SetEndRequest is
 * called. The layer callback shows loading icons while the selected stage is unloaded; after a
 * selection change it fills the rows through SetScore and opens the list once the data is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardControl : UIControl
{
	/// <summary>
	/// Rows per column; SetScore reads entries 0 to 11 for the own list and 13 to 24 for the best
	/// list.
	/// </summary>
	const	int		ListNum	= 12;

	/// <summary>
	/// Stays true from creation until UpdateScore leaves its loop after SetEndRequest.
	/// </summary>
	bool	_isBusy = true;
	public bool isBusy
	{
		get
		{
			return _isBusy;
		}
		private set
		{
			_isBusy = value;
		}
	}

	private	GameObject				cursor;
	private	AnimatorScript			rootAnimator;
	private	LeaderBoardStageMenu	stageMenu;
	
	private	SpriteRenderer[]		loadIcon;
	
	//スクロールウィンドウ
	private	List<LeaderboardScoreData>	youScoreList;//自分のスコア
	private	List<LeaderboardScoreData>	bestScoreList;//ベストスコア
	
	//スコアのデータ
	//Indexの0~11までは自分のスコア、13~24はベストスコアが入る。
	//またIndex[27]には自分のスコアが入る。
	private	GameStatus.LeaderBoardSceneData[][]	leaderBoardSceneData;
	
	//有効状態
	private	bool	isEnableWindow;
	
	private	bool	waitLoad;

	//選択しているスコアID
	int	selectStageIndex;

	private	bool	endAllRequest;

	//ロード終了
	bool[]	isLoadEndScore = new bool[2];

	public void SetEndRequest() {
		this.endAllRequest = true;
	}
	new void Awake()
	{
		base.Awake();	// UIControlを利用するために呼ぶ必要有り
		
		// Two stages with 28 entries each; SetScore reads index 27 as the player's own entry.
		this.leaderBoardSceneData = new GameStatus.LeaderBoardSceneData[2][];
		for(int i=0;i<2;i++) {
			this.leaderBoardSceneData[i] = new GameStatus.LeaderBoardSceneData[28];
			for(int j=0;j<28;j++) {
				this.leaderBoardSceneData[i][j] = new GameStatus.LeaderBoardSceneData();
			}
		}
		
		for(int i=0;i<this.isLoadEndScore.Length;i++) {
			this.isLoadEndScore[i] = false;
		}
		
		this.youScoreList = new List<LeaderboardScoreData>();
		this.bestScoreList = new List<LeaderboardScoreData>();

		Object scoreDataListRes = Resources.Load("Prefabs/GUI/LeaderBorad/ScoreDataList");

		//リストの作成
		for(int i=0; i<ListNum; i++) {
			// Each window needs children named ListRoot00 to ListRoot11; a missing one makes the
			// .gameObject access fail.
			GameObject youRoot = transform.Find("Root/YouWindowList/ListRoot"+i.ToString("00")).gameObject;
			GameObject youScoreDataObj = GameObject.Instantiate(scoreDataListRes,youRoot.transform.position,Quaternion.identity) as GameObject;
			LeaderboardScoreData youScoreData = youScoreDataObj.GetComponent<LeaderboardScoreData>();
			youScoreData.SetRoot(youRoot.transform);
			youScoreList.Add(youScoreData);
		}
		for(int i=0; i<ListNum; i++) {
			GameObject bestRoot = transform.Find("Root/BestWindowList/ListRoot"+i.ToString("00")).gameObject;
			GameObject bestScoreDataObj = GameObject.Instantiate(scoreDataListRes,bestRoot.transform.position,Quaternion.identity) as GameObject;
			LeaderboardScoreData bestScoreData = bestScoreDataObj.GetComponent<LeaderboardScoreData>();
			bestScoreData.SetRoot(bestRoot.transform);
			bestScoreList.Add(bestScoreData);
		}
		
		this.rootAnimator = transform.Find("Root").GetComponent<AnimatorScript>();

		//ステージメニューモジュールの登録
		Object stageMenuRes = Resources.Load("Prefabs/GUI/LeaderBorad/StageMenu");
		Transform	stageMenuRoot = transform.FindChild("Root/StageMenuRoot");
		GameObject stageMenu = GameObject.Instantiate(stageMenuRes,stageMenuRoot.transform.position,Quaternion.identity) as GameObject;
		stageMenu.transform.parent = stageMenuRoot;
		
		this.stageMenu = stageMenu.GetComponent<LeaderBoardStageMenu>();
		
		//スコア読み込み中アイコン
		Object loadIconRes = Resources.Load("Prefabs/GUI/LeaderBorad/LoadIcon");
		this.loadIcon = new	SpriteRenderer[2];
		
		// Loading icons sit at row 4 of each column and start hidden.
		GameObject youLoadIconObj = GameObject.Instantiate(loadIconRes,youScoreList[4].transform.position,Quaternion.identity) as GameObject;
		this.loadIcon[0] = youLoadIconObj.transform.FindChild("root/ring").GetComponent<SpriteRenderer>();
		
		GameObject bestLoadIconObj = GameObject.Instantiate(loadIconRes,bestScoreList[4].transform.position,Quaternion.identity) as GameObject;
		this.loadIcon[1] = bestLoadIconObj.transform.FindChild("root/ring").GetComponent<SpriteRenderer>();
		for(int i=0;i<2;i++) {
			this.loadIcon[i].enabled = false;
		}
		
		KeyUpdate += LeaderboardControl_KeyUpdate;
		LayerUpdate += LeaderboardControl_LayerUpdate;

		// Started in Awake, so downloading begins before the menu is opened.
		StartCoroutine(UpdateScore());
	}

	protected	IEnumerator UpdateScore() {
		while(this.endAllRequest == false) {
			// The selected stage loads first. Otherwise the first unloaded index below Length-1
			// loads, which with two stages is only index 0. An end request made mid-download takes
			// effect after that LoadScore finishes.
			if(this.isLoadEndScore[selectStageIndex] == false) {
				yield return StartCoroutine( LoadScore(selectStageIndex) );	
			}	
			else
			{
				for(int i=0;i<this.isLoadEndScore.Length-1;i++) {
					if(this.isLoadEndScore[i] == false) {
						yield return StartCoroutine(LoadScore(i));
						break;
					}
				}
			}

			yield return null;
		}

		isBusy = false;
	}

	protected IEnumerator LoadScore(int stageIndex)
	{
		// Each GameStatus step is retried every frame until it returns true, and an extra frame
		// separates the steps.
		while(GameStatus.RequestLeaderBoard_ChangeScene(stageIndex) == false)
		{
			yield return null;
		}
		yield return null;
		while (GameStatus.RequestLeaderBoard_Download() == false)
		{
			yield return null;
		}
		yield return null;
		while (GameStatus.isDownloadFinished() == false)
		{
			yield return null;
		}
		yield return null;

		GameStatus.LeaderBoardSceneData[] dataList = GameStatus.GetLeaderBoardSceneData;

		for (int i = 0; i < 28; i++)
		{
			//データのクローンが圧倒的に面倒なので強引にやる
			this.leaderBoardSceneData[stageIndex][i] = dataList[i] != null ? dataList[i].Clone() : null;
		}

		// The flag is set only after all 28 entries are stored, so the layer callback never fills
		// rows from part of the data.
		this.isLoadEndScore[stageIndex] = true;
		yield return null;
	}

	//ステージ選択ができる状態かチェック
	private bool uiMonopoly_InputEnableCheck()
	{
		return true;
	}

	void  LeaderboardControl_LayerUpdate (UIBase obj)
	{
		for(int i=0;i<2;i++) {
			// Icons show only while the window is enabled and the selected stage has not loaded.
			this.loadIcon[i].enabled = this.isLoadEndScore[ this.selectStageIndex ] == false && this.isEnableWindow;
		}
		// waitLoad is set by a selection change or by OpenMenuWait; the rows are filled once per
		// request and the flag is then cleared.
		if(this.waitLoad && this.isLoadEndScore[ this.selectStageIndex ] ) {
			this.SetScore(this.selectStageIndex);
			this.ListOpenClose(true);
			for(int i=0;i<2;i++) {
				this.loadIcon[i].enabled = false;
			}
			this.waitLoad = false;
		}
	}

	//キーの入力
	void	LeaderboardControl_KeyUpdate(UIBase obj)
	{
		//左右ボタンが押された時
		if(GamePadControl.GetButtonDown(PAD_BUTTON.LEFT,true))
		{
			// Wraps around: with two stages, left from 0 goes to 1 and right from 1 goes to 0.
			selectStageIndex--;
			if(selectStageIndex < 0) {
				selectStageIndex = 1;
			}
			stageMenu.PushL();
			stageMenu.SetStageName(selectStageIndex,true);
			
			// The list closes at once and reopens from the layer callback when the new stage's
			// data is present.
			ListOpenClose(false);
			waitLoad = true;
		}
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.RIGHT,true))
		{
			selectStageIndex++;
			if(selectStageIndex >= 2) {
				selectStageIndex = 0;
			}
			
			stageMenu.PushR();
			stageMenu.SetStageName(selectStageIndex,false);
			ListOpenClose(false);
			waitLoad = true;
		}
		//Cancel
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL,true))
		{
			CloseMenu();
		}
	}
	
	// Use this for initialization
	new void Start()
	{
		base.Start();	// UIControlを利用するために呼ぶ必要有り
	}
	
	//メニューが有効になった時
	public	override void OnEnableUI() {

		this.stageMenu.SetStageName(this.selectStageIndex,false);

		//uiMonopolyは、オリジナルのデリゲートで、
		//メニューが有効になっている間はキーボード入力ができないようにしている。
		uiMonopoly.InputEnableCheck += uiMonopoly_InputEnableCheck;

		OpenMenu();
	}
	public	override void OnDisableUI() {
		uiMonopoly.InputEnableCheck -= uiMonopoly_InputEnableCheck;
	}

	void	PushEnd()
	{
		UpdateArrowState();
	}

	//テキストボックスと矢印の有効無効を決める
	//矢印の場合は有効になったことを知らせる処理まで書いた
	void	UpdateArrowState()
	{
		stageMenu.arrowAnimator[0].Play( "Active" );
		stageMenu.arrowAnimator[1].Play( "Active" );
	}

	//メニューを開いてから
	void	OpenMenu()
	{
		stageMenu.SetIn();
		
		// OpenMenuWait runs after the root's "In" animation, passed as the callback.
		PlayAndWaitAnime(rootAnimator,"In","",OpenMenuWait);
	}
	
	void	ListOpenClose(bool isOpen)
	{
		if(isOpen) {
			for(int i=0;i<youScoreList.Count;i++) {
				// Rows enter staggered by i × 2/60, so row 3 gets 0.1 and row 11 about 0.367.
				youScoreList[i].SetIn(i*0.016666668f*2);
			}
			for(int i=0;i<bestScoreList.Count;i++) {
				bestScoreList[i].SetIn(i*0.016666668f*2);
			}
		}
		else
		{
			foreach(var scoreData in youScoreList) {
				scoreData.SetOut();
			}
			foreach(var scoreData in bestScoreList) {
				scoreData.SetOut();
			}
		}
	}
	
	//データをリクエスト中かどうか
	bool	isWaitDataList{
		get{
			for(int i=0;i<youScoreList.Count;i++) {
				if(youScoreList[i].haveRequest) {
					return true;
				}
			}
			for(int i=0;i<bestScoreList.Count;i++) {
				if(bestScoreList[i].haveRequest) {
					return true;
				}
			}
			return false;
		}
	}
	
	//メニューを開いてから
	void	OpenMenuWait()
	{
		rootAnimator.Play( "Idle" , 0 );
		
		UpdateArrowState();
		// Requests the first list fill; isEnableWindow lets the loading icons appear.
		waitLoad = true;
		isEnableWindow = true;
	}
	
	//メニューを閉じる
	void	CloseMenu()
	{
		// Cleared first so the layer callback stops showing the icons during closing.
		isEnableWindow = false;
		stageMenu.SetOut();
		ListOpenClose(false);
		for(int i=0;i<2;i++) {
			this.loadIcon[i].enabled = false;
		}
		PlayAndWaitAnime( rootAnimator , "Out" , "" , CloseWait );
	}
	
	//閉じ終わって
	void	CloseWait()
	{
		rootAnimator.Play( "Wait" , 0 );		
		
		EndControllThisLayer();
	}
	
	void	SetScore( int stageIndex )
	{
		GameStatus.LeaderBoardSceneData[] tmpLeaderData = this.leaderBoardSceneData[stageIndex];

		// Entry 27 is the player; a row is flagged isMe when its userName matches.
		GameStatus.LeaderBoardSceneData userData = tmpLeaderData[27];
		for(int i=0;i<ListNum;i++) {
			GameStatus.LeaderBoardSceneData tmpLeaderData2 = tmpLeaderData[13+i];
			if(tmpLeaderData2 != null && tmpLeaderData2.isAvailable()) {
				bool isMe = false;
				if(userData != null && userData.isAvailable()) {
					isMe = userData.userName == tmpLeaderData2.userName;
				}
				// The last value is optionalValues[0] / 10.0, so a stored 123 is passed as 12.3.
				this.bestScoreList[i].SetScore(
					tmpLeaderData2.sceneScore,
					tmpLeaderData2.globalRank,
					tmpLeaderData2.userName,
					tmpLeaderData2.optionalValues[2],
					tmpLeaderData2.optionalValues[1],
					tmpLeaderData2.optionalValues[0] / 10.0,isMe);
			}
			else
			{
				this.bestScoreList[i].SetClear();
			}
		}
		for(int i=0;i<ListNum;i++) {
			// The own-score rows come from entries 0 to 11, filled in the same way as the best
			// rows.
			if(tmpLeaderData[i] != null && tmpLeaderData[i].isAvailable()){
				GameStatus.LeaderBoardSceneData tmpLeaderData2 = tmpLeaderData[0+i];
				bool isMe = false;
				if(userData != null && userData.isAvailable()) {
					isMe = userData.userName == tmpLeaderData2.userName;
				}
				this.youScoreList[i].SetScore(
					tmpLeaderData2.sceneScore,
					tmpLeaderData2.globalRank,
					tmpLeaderData2.userName,
					tmpLeaderData2.optionalValues[2],
					tmpLeaderData2.optionalValues[1],
					tmpLeaderData2.optionalValues[0] / 10.0,isMe);
			}
			else
			{
				this.youScoreList[i].SetClear();
			}
		}

		return;
	}
	public	struct Data
	{
		public	int				rank;
		public	string			name;
		public	int				hostage;
		public	int				phantomPoint;
		public	double			time;
	}
}
