/*
 * Paged message window run as a UI layer. AddMessage and AddBreak queue lines, OnEnableUI starts
 * or resumes paging, and in the Message state each OK press shows the next textLineNum lines or,
 * past the end, closes the window. A break marker ends control of the layer but leaves the window
 * open until it is enabled again. Close plays the close animation before control ends and the
 * state returns to Message.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MessageWindowBase : UIBase {


	// ステータス
	protected enum Status
	{
		Message = 0,
		WaitYesNoInpu = 1, // イエスノー入力待ち
		Close,
		WaitClose,
		Break,
		BreakReturn,
	}

	private const string SystemMessageBreak = "[System:Break]";

	// アニメーター
	protected AnimatorScript 			rootAnimator;
	protected AnimatorScript			pageIconAnimator;

	// テキストの最大行数
	[SerializeField]
	protected int 				textLineNum = 3;
	// テキストの表示番号
	protected int				messageLinePos;
	// テキスト表示用
	protected List<string>			messageList;	

	// テキストメッシュ
	protected TextMesh[] 		textMesh;

	protected  Status		status;

	

	/// <summary>
	/// True once every queued line has been shown; an empty list counts as ended, so OK then closes
	/// at once.
	/// </summary>
	protected bool				isMesageEnd { get { return messageList.Count <= messageLinePos; } }

	protected abstract void	SetAnimator ();

	/// <summary>
	/// テキストメッシュの設定.
	/// </summary>
	protected abstract void SetTextMesh();


	protected void Awake() {

		// Allocated before base.Awake and SetTextMesh because subclasses fill this array there.
		textMesh = new TextMesh[textLineNum];
		//親クラスの Awake を呼ぶ
		base.Awake();

		SetAnimator ();
		SetTextMesh();

		KeyUpdate	+= SystemWindow_KeyUpdate;
		LayerUpdate	+= SystemWindow_LayerUpdate;

		messageList = new List<string>();
		// 非表示で初期化
		SetVisible (false);
	}
	
	void	SystemWindow_LayerUpdate (UIBase obj)
	{
		
		if (status == Status.Close) {
			PlayAndWaitAnime (rootAnimator, "close", string.Empty, CloseSystemWindow);
			// WaitClose keeps later layer updates from restarting the close animation.
			status = Status.WaitClose;
		}

		else if (status == Status.Break) {
			status = Status.BreakReturn;
			SetPageIconVisible (false);
			uiMonopoly.EndControllThisLayer ();			
		}	
	}

	void	SystemWindow_KeyUpdate (UIBase uiLayer)
	{
		if (status == 0) {
			UpdateMessage ();
		}
	}

	protected virtual void UpdateMessage ()
	{
		if (GamePadControl.GetButtonDown (PAD_BUTTON.OK, true))	{
		
			if (isMesageEnd) {
				SetClose ();
			
			} else {
				SetNextMessage (true);
				// サウンド.
				SoundControl.PlaySE ("Message");
			}
		}
	}

	public override void 	OnEnableUI()
	{
		if (status == Status.WaitYesNoInpu) {
		
			if (isMesageEnd) {
				// 表示が終わっている場合は閉じる.
				SetClose ();
			} else { 
				status = Status.Message;
				SetNextMessage (true);
			}
		
		} else if (status == Status.BreakReturn) {
		
			// Resuming after a break leaves the page that held the marker on screen until the next
			// OK press.
			status = Status.Message;
			SetPageIconVisible (true);
		
		}	else if (status == 0) {
		
			// 状態が初期状態からの場合はメッセージ表示
			messageLinePos = 0;
			SetVisible (true);
			SetNextMessage (true);
		}

	}
	// 表示を閉じる
	internal void Close () {
		SetClose ();
	}
		

	public override void 	OnDisableUI()
	{
	}

	// 表示/非表示
	internal  void	SetVisible (bool isVisible){

		// 表示/非表示のアニメーションを実行する.
		if (isVisible) {
			rootAnimator.Play ("open", 0);
		} else {
			rootAnimator.Play ("wait", 0);
		}
		// ページアイコン非表示
		SetPageIconVisible (false);
	}

	// 言語データによるメッセージ登録
	internal void	AddMessage (string message)
	{
		message = GameSystem.globalData.messageData.GetMessage (message);
		string[] lines = message.Split ('\n');
		foreach (var line in lines) {
			AddMessageLine (line);
		}
	}

	protected void AddMessageLine(string msg)
	{
		// Only a '#' after the first character marks a page end, and every '#' is removed from the
		// stored text.
		bool isNextLine = msg.IndexOf("#") > 0;
		string addText = msg.Replace("#", string.Empty);

		messageList.Add (addText);
		
		if(isNextLine) {
			// 次の行へ
			int lineNumSize = messageList.Count % textLineNum;
			
			if(lineNumSize > 0) {
				for (int i=0; i<textLineNum-lineNumSize; i++) {
					messageList.Add (string.Empty);
				}
			}
		}
	}
	// システム.
	internal void	AddBreak () {
		// The trailing '#' pads the marker out to a page end, while the stored line itself equals
		// SystemMessageBreak, which SystemCommandCall matches.
		AddMessageLine (SystemMessageBreak + "#");
	}


	// 次のメッセージを表示.
	protected void	SetNextMessage (bool enablePageIcon) {

		if (isMesageEnd) {
			return;
		}
		bool	disablePageIconVisible = !enablePageIcon;

		for (int j=0; j<textLineNum; j++) {
			textMesh[j].text = string.Empty;
		}

		for(int i=0; i<textLineNum; i++) { 

			// A consumed break line leaves this row empty and keeps the page icon off for the rest
			// of the page.
			if (SystemCommandCall (ref disablePageIconVisible)) continue;
				
			// メッセージ表示
			textMesh[i].text = messageList[messageLinePos];

			// ページアイコン表示.
			SetPageIconVisible (isEnabled && !disablePageIconVisible);

			// 文章表示番号を1行進める
			messageLinePos++;

			// 最後まで表示したらそれ以上はなにもしない
			if (messageLinePos >= messageList.Count) {
				break;
			}
		}
	}


	protected virtual bool		SystemCommandCall (ref bool disablePageIconVisible) {
	
		if (messageList [messageLinePos] == SystemMessageBreak) {
		
			status = Status.Break;

			SetPageIconVisible (false);
			++messageLinePos;
			disablePageIconVisible = true;
			return true;
		}

		return false;
	}

	// ページアイコン表示.
	protected void	SetPageIconVisible (bool isVisible) {

		if (isVisible) {
			pageIconAnimator.Play ("in", 0);
		} else {
			pageIconAnimator.Play ("hide", 0);
		}
	}


	protected virtual void	SetClose () {
		SetPageIconVisible (false);
		status = Status.Close;
	}

	private void	CloseSystemWindow () {
		EndControllThisLayer ();
		status = Status.Message;
	}
}
