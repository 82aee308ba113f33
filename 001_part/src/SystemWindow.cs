/*
 * A message window with an optional yes/no prompt. Setup stores the result callback and the flags.
 * The prompt opens, and input control passes to the selector, when the player presses OK at the
 * end of the message or when the inline yes/no command is reached. From there the selector's
 * callbacks move the highlight and count down the optional auto-close timer. On a decision they
 * play the select and close animations, return control, and call the callback with true for Yes
 * (index 0) or false for No.
 */
using System;
using UnityEngine;

/// <summary>
/// システムウィンドウ
/// </summary>
public class SystemWindow : MessageWindowBase
{
	//===============================================
	//
	//
	//		定数　・　enum
	//
	//
	//===============================================

	//選択肢用コマンド
	private const string SystemMessageYesNoCall = "[System:YesNo]";


	//===============================================
	//
	//
	//		メンバ
	//
	//
	//===============================================
	
	private AnimatorScript cursorAnimator;

	private SelectorUI selector;
	private TextMesh autoCloseTimeText;		//自動クローズ用タイム
	
	private AnimatorScript selectWindowAnimator;
	
	private AnimatorScript yesCursor;
	private AnimatorScript noCursor;
	private Transform yesCursorRoot;
	private Transform noCursorRoot;

	private Action<bool> decideFucn;			//決定関数
	private bool isUseYesNo;					//YesNo使用するかフラグ
	private bool isUseAutoClose;				//自動クローズを使用するかフラグ

	private bool isForceCancel = false;			//強制でキャンセル扱いにするかフラグ
	private float autoCloseTime;				//自動クローズ用タイム
	private int autoCloseTimeMax = 10;			//自動クローズ用タイム


	new protected void  Awake()
	{
		//ベースクラス呼び出し
		base.Awake();

		//ルートアニメーション
		this.selectWindowAnimator = transform.FindChild("root/SelectList/sel_root").GetComponent<AnimatorScript>();
			
		this.cursorAnimator = transform.FindChild("root/Cursor/root").GetComponent<AnimatorScript>();


		this.yesCursor = transform.FindChild("root/SelectList/sel_root/selWin/sel1").GetComponent<AnimatorScript>();
		this.noCursor = transform.FindChild("root/SelectList/sel_root/selWin/sel2").GetComponent<AnimatorScript>();

		this.yesCursorRoot = transform.FindChild("root/SelectList/sel_root/selWin/sel1/cursorPos");
		this.noCursorRoot = transform.FindChild("root/SelectList/sel_root/selWin/sel2/cursorPos");

		//セレクター設定
		selector = transform.FindChild("root/SelectList/sel_root/selWin").GetComponent<SelectorUI>();

		//キー入力
		selector.KeyUpdate	+= this.selector_KeyUpdate;
		//フォーカス変化
		selector.ForcusChangeFunc	+=	this.selector_ForcusChangeFunc;
		//ターゲット決定
		selector.DecideFunc += this.selector_DecideFunc;
		selector.DecidedFunc += this.selector_DecidedFunc;
		selector.LayerUpdate  += selector_LayerUpdate;

		//テキスト
		autoCloseTimeText = transform.FindChild("root/Text/AutoCloseTime/TextBox/text").GetComponent<TextMesh>();
		autoCloseTimeText.text = String.Empty;
	}

	protected override void SetAnimator()
	{
		this.rootAnimator = transform.FindChild("root").GetComponent<AnimatorScript>();
		this.pageIconAnimator = transform.FindChild("root/Page_icon/page_root").GetComponent<AnimatorScript>();
	}

	protected override void SetTextMesh()
	{
		// textLineNum and textMesh come from the base class. Boxes are numbered from 1, so the
		// first line uses "root/Text/1/TextBox/text".
		for(int i = 0 ; i < textLineNum ; i++)
		{
			//テキストボックスのパス
			string textBoxPath = "root/Text/" + (i + 1).ToString() + "/TextBox/text";

			//TextMeshコンポーネント保存
			textMesh[i] = transform.FindChild(textBoxPath).GetComponent<TextMesh>();

			//テキストを空に
			textMesh[i].text = String.Empty;
		}
	}

	/// <summary>
	/// Call this before use. decideFucn receives the answer, isUseYesNo chooses between the prompt
	/// and a plain close, and isUseAutoClose enables the countdown.
	/// </summary>
	internal void Setup( Action<bool> decideFucn , bool isUseYesNo = false , bool isUseAutoClose = false)
	{
		this.isUseYesNo = isUseYesNo;
		this.isUseAutoClose = isUseAutoClose;
		this.decideFucn = decideFucn;
	}

	/// <summary>
	/// メッセージの送り更新を実行
	/// </summary>
	protected override void UpdateMessage()
	{
		//決定が押されたら
		if(GamePadControl.GetButtonDown(PAD_BUTTON.OK))
		{
			//終端まで言っていたらウィンドウを閉じて、選択肢を出す
			if(isMesageEnd)
			{
				// At the end of the message, OK opens the prompt when yes/no is on and otherwise
				// closes the window.
				if(isUseYesNo)
				{
					StartYesNoWindow();
				}
				else
				{
					SetClose();
				}
			}
			//終端まで言っていないなら、メッセージの先頭に
			else
			{
				//消さずに出す
				SetNextMessage(true);
			}
		}
	}

	void StartYesNoWindow()
	{
		//SE再生
		SoundControl.PlaySE("Message");

		//選択肢オープン
		SetOpenCloseYesNoWindow(true);

		//カーソル抑制使用
		this.uiMonopoly.SetNextController(selector);

		//ステータスを更新
		status = Status.WaitYesNoInpu;
	}

	/// <summary>
	/// 選択肢ウィンドウのアニメーションを呼び出す
	/// </summary>
	/// <param name="isOpen"></param>
	void SetOpenCloseYesNoWindow(bool isOpen , bool setDefaultNo = true)
	{
		//キャンセルフラグをクリア
		isForceCancel = false;

		//オート警戒時間を初期化
		autoCloseTimeText.text = String.Empty;

		//オート閉じるを使うなら初期値へ
		if(isUseAutoClose)
		{
			// The countdown restarts at autoCloseTimeMax, 10 seconds, each time this runs.
			autoCloseTime = autoCloseTimeMax;
		}

		//ページ送りを消す
		SetPageIconVisible(false);

		// Index 1 is No and index 0 is Yes, so No is highlighted by default.
		selector.ForceRefreshCursorPos(setDefaultNo ? 1 : 0);

		//開くか閉じるか
		if(isOpen)
		{
			//選択肢ウィンドウ
			selectWindowAnimator.Play("in");

			cursorAnimator		.Play("in");
		}
		else
		{
			//選択肢ウィンドウ
			selectWindowAnimator.Play("close");
		}
	}

	/// <summary>
	/// レイヤー更新
	/// </summary>
	/// <param name="obj"></param>
	void selector_LayerUpdate (UIBase obj)
	{
		//オート警戒を使うならタイム減らすよ
		if(isUseAutoClose)
		{
			autoCloseTime -= Time.deltaTime;

			// Rounding up keeps the display from reading 0 while time remains: 0.3 seconds left
			// shows 1. Once the time reaches zero or below, the prompt is flagged for a forced
			// cancel.
			int viewTime = Mathf.CeilToInt(autoCloseTime);
			viewTime = Mathf.Clamp(viewTime , 0 , 99);
			autoCloseTimeText.text = viewTime.ToString();

			if(viewTime <= 0)
			{
				isForceCancel = true;
			}
		}
	}


	/// <summary>
	/// 自動クローズカウント
	/// </summary>
	protected override void SetClose()
	{
		//自動クローズカウントを消す
		autoCloseTimeText.text = String.Empty;

		base.SetClose();
	}


	/// <summary>
	/// Yesスロットをセットする
	/// </summary>
	/// <param name="isYes"></param>
	void SetYesNo(bool isYes)
	{
		//アクティブ状態へ
		yesCursor.Play(isYes ? "Active" : "noActive");
		noCursor.Play( !isYes ? "Active" : "noActive");

		// Moves the cursor's parent so the cursor sits on the chosen row's cursorPos marker.
		cursorAnimator.transform.parent.transform.position = isYes ? yesCursorRoot.position : noCursorRoot.position;
	}

	/// <summary>
	/// 外部から選択肢ウィンドウを出す
	/// </summary>
	internal void AddYesNoWindow()
	{
		AddMessageLine(SystemMessageYesNoCall + "#");
	}


	/// <summary>
	/// システムメッセージを完了させる
	/// </summary>
	/// <param name="disablePageIconVisible"></param>
	protected override bool SystemCommandCall(ref bool disablePageIconVisible)
	{
		//アタッチ関数呼び出し
		if(messageList[messageLinePos] == SystemMessageYesNoCall)
		{
			StartYesNoWindow();

			//ページ送りを無効にするなら、いきなりメッセージ開始せずに、選択肢の入力を受けて
			//開始する
			SetPageIconVisible(false);

			//メッセージ出力を完了させる
			messageLinePos++;

			//ページ表示
			disablePageIconVisible = true;

			return true;
		}
		//ベースクラスを呼び出す
		else if(base.SystemCommandCall(ref disablePageIconVisible))
		{
			return true;
		}
		else
		{
			return false;
		}
	}
		
	private void selector_KeyUpdate( UIBase selectorObject)
	{
		//オート警戒をつつかれたらね
		if(isForceCancel)
		{
			// A timed-out prompt is answered as No: the cursor is forced to index 1 and decided,
			// so the callback receives false.
			selector.ForceRefreshCursorPos(1);
			selector.Decide();
		}
		//上
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.UP))
		{
			// In this selector, up moves to the next item and down to the previous one.
			selector.SetNext();
		}
		//下
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.DOWN))
		{
			selector.SetPrev();
		}
		//決定
		else if(GamePadControl.GetButtonDown(PAD_BUTTON.OK))
		{
			selector.Decide();
		}
	}

	void selector_ForcusChangeFunc (SelectorUI selectorUI, SelectableObject selectableObject)
	{
		SetYesNo( selectorUI.focusIndex == 0 );
	}

	/// <summary>
	///ターゲットが決定した 
	/// </summary>
	/// <param name="selectorUI"></param>
	/// <param name="obj"></param>
	void selector_DecideFunc(SelectorUI selectorUI, SelectableObject obj)
	{
		// Decision order: the cursor's select animation plays first. Then selector_StartClose
		// closes the window and cursor together. Only after the cursor's close animation finishes
		// does selector_End run.
		selector.PlayAndWaitAnime(cursorAnimator , "select" , String.Empty , selector_StartClose);
	}

	void selector_DecidedFunc(SelectorUI selectorUI, SelectableObject obj)
	{

	}

	void selector_StartClose()
	{
		selector.PlayAndWaitAnime(selectWindowAnimator , "close" , String.Empty ,  null);

		selector.PlayAndWaitAnime(cursorAnimator , "close" , String.Empty ,  selector_End);
	}

	void selector_End()
	{
		//コントロールを渡して終了
		selector.uiMonopoly.EndControllThisLayer();

		//メッセージの終わりにイベントをアタッチ
		if(decideFucn != null)
		{
			decideFucn( selector.focusIndex == 0 );
		}
	}


	//===============================================
	//
	//
	//		外部用関数
	//
	//
	//===============================================
	

	public void SendNextMessage()
	{
		// Advances with false, unlike the OK path in UpdateMessage, which passes true.
		SetNextMessage(false);
	}

}
