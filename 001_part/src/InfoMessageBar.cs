/*
 * Builds a horizontal row of GUI objects from a message looked up by ID, and puts a key image or
 * key-name text wherever the message contains "[KeyName]". SetMessage destroys the previous row
 * and creates a fresh "root" child. It then splits the message into text runs and tags and lays
 * them out left to right, moving the shared cursor nextTextBoxPos forward. Finally it shifts every
 * child according to the anchor. CreateKeyNameTextBox and CreateNormalTextBox place children under
 * messageRoot and advance nextTextBoxPos, so they work only inside SetMessage after the root
 * exists. GetKeyImage picks an image prefab from the input binding, and when it returns null the
 * caller falls back to text.
 */
using UnityEngine;

// メッセージ付きでゲーム内のGUIを表示するクラス
// メッセージ(テキスト)を引数にすることで、
// [KeyName] が記述されている箇所(GUI上)にキーの名称が外部テキストから補間されて表示される
public class InfoMessageBar : MonoBehaviour {

		//キー名称タグ
		const string tagName = "[KeyName]";

		/// <summary>
		/// Chooses the shift applied after layout: Center moves the row left by half its total
		/// width, Right by the full width, and Left leaves it starting at x = 0.
		/// </summary>
		enum AnchorPos {
				Center,
				Left,
				Right,
		}

		//スケール
    [SerializeField]
		float localScale = 0.2f;

		//キーが表示されるボタンの前後スペース
    [SerializeField]
		float keyImageSpaceFront, keyImageSpaceBack;

		// ここよりも先にテキストを置けるか
		float nextTextBoxPos;

		// メッセージに挿入したい順にキーの名称を格納
    [SerializeField]
		PAD_BUTTON_INDEX[] keyNameList;

		//メッセージのベース
		GameObject messageRoot;

		//メッセージID
    [SerializeField]
		string messageID = string.Empty;

		//アンカーを切り替えられる
    [SerializeField]
		AnchorPos anchorPos;

    //デフォルトメッセージ
    [SerializeField]
    bool useFieldText = true;

    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
		// Use this for initialization
    void Start()
    {
      // Builds in Start only when an ID was set in the inspector; with an empty ID the bar stays
      // empty until SetMessage is called.
      if (messageID != string.Empty)
      {
        SetMessage(this.messageID, this.keyNameList);
      }
    }
		
    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
		//クリア
		internal void Clear() {
				// Unity's bool test on an object is false both for null and for an already
				// destroyed object; clearing the field stops a second Clear from destroying it
				// again.
				if(messageRoot) {
					Destroy(messageRoot);
					messageRoot = null;
				}
		}

    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
		//再生成
		internal	void RefreshMessage() {
			// Key images and names are read from the current input settings at build time, so
			// rebuilding with the stored ID and key list reflects whatever bindings are saved now.
			SetMessage(messageID, keyNameList);
		}

    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
		//メッセージの生成
		//msgID		:	メッセージID
		//keyList	:	メッセージに挿入される順にキーの名称を格納
		public void SetMessage(string msgID, PAD_BUTTON_INDEX[] keyList) {
				//メッセージを変数に格納しなおす(再生成時に使用)
				this.messageID = msgID;
				// Storing both here is what lets RefreshMessage rebuild the same message later.
				this.keyNameList = keyList;

				// Must run before the new root is created, or the old row would stay beside the
				// new one.
				Clear();
				// nextTextBoxPos is the layout cursor in the root's local x units; after the loop
				// its value is the total row width, which the anchor step uses.
				nextTextBoxPos = 0;

				messageRoot = new GameObject();
				messageRoot.transform.parent = this.transform;
				// Scale stays at one while children are measured and placed; the configured
				// localScale is applied only after layout.
				messageRoot.transform.localScale = Vector3.one;
				messageRoot.name = "root";

				//何個キー名称が置換されているかを格納(GUI上に配置するときに使用している)
				int nowKeyNameCnt = 0;

				string message = GameSystem.globalData.messageData.GetMessage(msgID);

				Object textBoxRes = null;
				if(useFieldText) {
					textBoxRes = Resources.Load("Prefabs/GUI/InfoMessageBarTextField");
				}
				else
				{
					textBoxRes = Resources.Load("Prefabs/GUI/InfoMessageBarText");
				}

        //タグを[]つきで指定した場合、[[KeyName]]となっているのでその対策
        string msgTmp = message.Replace(tagName, "*" + tagName + "*");
        // Trace: "Press [KeyName] to jump" becomes "Press *[KeyName]* to jump" and splits into
        // "Press ", "[KeyName]", " to jump". "[[KeyName]]" splits into "[", "[KeyName]", "]". Any
        // '*' already in the message also splits the text there and is dropped.
        string[] getTags = msgTmp.Split('*');
        foreach (string tag in getTags)
        {
          string tmpTag = tag;

          //リターンで何もない行のタグは無視
          if(tmpTag.Length == 0) {
            // Empty pieces come from a tag at the very start or end of the message or from two
            // tags side by side.
            continue;
          }

          // The n-th tag uses keyList[n], counted by nowKeyNameCnt, so keyList needs at least as
          // many entries as the message has tags.
          if (tmpTag == tagName)
          {
            CreateKeyNameTextBox(nowKeyNameCnt, textBoxRes, tmpTag, keyList);

            nowKeyNameCnt++;
          }
          else
          {
            CreateNormalTextBox(textBoxRes, tag);
          }
        }

				messageRoot.transform.localPosition = Vector3.zero;

				//スケール調整の反映
				messageRoot.transform.localScale = new Vector3(localScale, localScale, 1);

				//オブジェクトを左、中央、右にするとき、
				//・GUIが配置された全長の半分ずれた位置に移動
				//・GUIが配置された全長の位置に移動
				//・移動無し
				//の3パターンある。anchorPosによって切り替えられる
				foreach (Transform trans in messageRoot.transform)
				{
					// Example: a row 10 units wide moves every child by -5 for Center, spanning -5
					// to 5, or by -10 for Right, so the row ends at 0.
					if (anchorPos == AnchorPos.Center)
					{
						Vector3 localPos = trans.localPosition;
						localPos.x = localPos.x - (nextTextBoxPos / 2);
						trans.localPosition = localPos;
					}
					else if (anchorPos == AnchorPos.Right)
					{
						Vector3 localPos = trans.localPosition;
						localPos.x = localPos.x - (nextTextBoxPos);
						trans.localPosition = localPos;
					}
					else if (anchorPos == AnchorPos.Left)
					{
						//何もしない
					}
				}
		}

    //テキストボックスの作成(キー名称)
    void CreateKeyNameTextBox(int keyNameIndex, Object textBoxRes, string textBoxMessage, PAD_BUTTON_INDEX[] keyList) {

      // The front spacing is added even when the key ends up shown as text.
      nextTextBoxPos += keyImageSpaceFront;

      //KeyCodeを取得
      KeyCode keycode = GameSystem.systemSaveData.inputInfo[(int)keyList[keyNameIndex]].keyCode;

      //キー画像を生成
      GameObject keyImg = GetKeyImage(GameSystem.systemSaveData.inputInfo[(int)keyList[keyNameIndex]],keyList[keyNameIndex]);

      //キー画像が置換できなかった場合、KeyCodeからテキスト表示
      if (keyImg == null)
      {
        // Fallback text: the message table entry for the bound key code replaces the tag string.
        textBoxMessage = GameSystem.globalData.messageData.GetMessage(OptionKeyInput.GetKeyCodeNameMessageID(keycode));
        GameObject textBox = (GameObject)Instantiate(textBoxRes);
        TextBox textBoxComponent = textBox.GetComponent<TextBox>();
        textBoxComponent.text = textBoxMessage;
        textBoxComponent.gameObject.transform.parent = messageRoot.transform;
        textBoxComponent.transform.localPosition = new Vector3(nextTextBoxPos, 0, 0);
        textBoxComponent.gameObject.layer = this.gameObject.layer;
        nextTextBoxPos += textBoxComponent.Width;
      }
      //キー画像を置換した場合、キー画像のサイズを取得
      //取得した画像サイズから、ボタン同士の間隔を決めて配置
      else
      {
        keyImg.gameObject.transform.parent = messageRoot.transform;
        Bounds size = keyImg.GetComponent<SpriteRenderer>().bounds;
        // The sprite is placed at its own centre, so the cursor first moves by half its width.
        // Example: cursor 2, extents.x 0.5 places the image at 2.5, and the cursor ends at 3 plus
        // keyImageSpaceBack.
        nextTextBoxPos += size.extents.x;
        keyImg.transform.localPosition = new Vector3(nextTextBoxPos, 0, 0);
        keyImg.layer = this.gameObject.layer;
        nextTextBoxPos += size.extents.x + (keyImageSpaceBack);
      }
    }

    //通常テキスト
    void CreateNormalTextBox(Object textBoxRes, string msg)
    {
      GameObject textBox = (GameObject)Instantiate(textBoxRes);
      TextBox textBoxComponent = textBox.GetComponent<TextBox>();
      textBoxComponent.text = msg;
      textBoxComponent.gameObject.transform.parent = messageRoot.transform;
      textBoxComponent.transform.localPosition = new Vector3(nextTextBoxPos, 0, 0);
      textBoxComponent.gameObject.layer = this.gameObject.layer;
			// Normal text is squashed to 0.8 horizontally; key-name fallback text is not.
			textBoxComponent.transform.localScale = new Vector3(0.8f,1,1);
      nextTextBoxPos += textBoxComponent.Width;
    }
    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
    //キー名称を取得してから画像を返すまでの処理
    //引数はInputInfo型参照して取得
    GameObject GetKeyImage(InputInfo info, PAD_BUTTON_INDEX buttonIndex)
    {
      Object res = null; //返り値で返す変数
			
      // A disabled binding gets no image, so the caller shows text instead.
      if (info.enable == false)
      {
        return null;
      }

			//とりあえず決め打ちで
			string directory = "Windows";

			directory = "Windows";
			
			//ボタンの種類をチェック
      if (info.inputType != InputType.Button)
      {
        // For axis-type bindings, only the four direction indices (and their "2" variants) get an
        // image; any other index leaves res null here.
        if (buttonIndex == PAD_BUTTON_INDEX.B_UP || buttonIndex == PAD_BUTTON_INDEX.B_UP2)
        {
          res = Resources.Load("Prefabs/GUI/Button/" + directory + "/" + "UP");
        }
        else if (buttonIndex == PAD_BUTTON_INDEX.B_DOWN || buttonIndex == PAD_BUTTON_INDEX.B_DOWN2)
        {
          res = Resources.Load("Prefabs/GUI/Button/" + directory + "/" + "DOWN");
        }
        else if (buttonIndex == PAD_BUTTON_INDEX.B_LEFT || buttonIndex == PAD_BUTTON_INDEX.B_LEFT2)
        {
          res = Resources.Load("Prefabs/GUI/Button/" + directory + "/" + "LEFT");
        }
        else if (buttonIndex == PAD_BUTTON_INDEX.B_RIGHT || buttonIndex == PAD_BUTTON_INDEX.B_RIGHT2)
        {
          res = Resources.Load("Prefabs/GUI/Button/" + directory + "/" + "RIGHT");
        }
      }
		
			// The controller check happens after the direction choice. For an axis bound on
			// joystickIndex 2, the R2/L2 image below replaces any direction image already picked.
			bool isJoystick = SystemSaveData.IsUseXbox360Controller();
			if(isJoystick) {
				//コントローラーのバージョンのボタン
				if(info.inputType == InputType.Button){
					// Joystick buttons 0 to 7 map in order to R_DOWN, R_RIGHT, R_LEFT, R_UP, L1,
					// R1, SELECT and START, whatever joystick number the key code names.
					if (CheckSaceButtonIndex(info.keyCode, 0))
					{
							res = Resources.Load("Prefabs/GUI/Button/Windows/R_DOWN");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 1))
					{
							res = Resources.Load("Prefabs/GUI/Button/Windows/R_RIGHT");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 2))
					{
							res = Resources.Load("Prefabs/GUI/Button/Windows/R_LEFT");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 3))
					{
							res = Resources.Load("Prefabs/GUI/Button/Windows/R_UP");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 4))
					{
						res = Resources.Load("Prefabs/GUI/Button/Windows/L1");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 5))
					{
						res = Resources.Load("Prefabs/GUI/Button/Windows/R1");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 6))
					{
						res = Resources.Load("Prefabs/GUI/Button/Windows/SELECT");
					}
					else if (CheckSaceButtonIndex(info.keyCode, 7))
					{
						res = Resources.Load("Prefabs/GUI/Button/Windows/START");
					}
				}
				else {
					// Axis 2 negative shows the R2 image and positive shows L2.
					if(info.joystickIndex == 2 && info.inputType == InputType.AxisNegative) {
						res = Resources.Load("Prefabs/GUI/Button/Windows/R2");
					}
					else if(info.joystickIndex == 2 && info.inputType == InputType.AxisPositive) {
						res = Resources.Load("Prefabs/GUI/Button/Windows/L2");
					}
				}
			}

			//画像を取得できればその画像であるオブジェクトを生成して返す
      if (res != null)
      {
        // The new instance has no parent; CreateKeyNameTextBox attaches it to messageRoot.
        GameObject resObj = (GameObject)Instantiate(res);
        return resObj;
      }
			
      //KeyCodeから画像を取得できなかったらnullを返してInfoMessageBarでテキスト表示
      return null;
    }

    //--------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------
    //ボタン番号があっているかチェック
    private bool CheckSaceButtonIndex(KeyCode keyCode, int buttonIndex)
    {
      // Returns true when keyCode is button n on the generic joystick or on joysticks 1 to 4. Any
      // n outside 0 to 7 falls through to false.
      if (buttonIndex == 0)
      {
				return keyCode == KeyCode.JoystickButton0 ||
						keyCode == KeyCode.Joystick1Button0 ||
						keyCode == KeyCode.Joystick2Button0 ||
						keyCode == KeyCode.Joystick3Button0 ||
						keyCode == KeyCode.Joystick4Button0;
      }
      else if (buttonIndex == 1)
      {
				return keyCode == KeyCode.JoystickButton1 ||
						keyCode == KeyCode.Joystick1Button1 ||
						keyCode == KeyCode.Joystick2Button1 ||
						keyCode == KeyCode.Joystick3Button1 ||
						keyCode == KeyCode.Joystick4Button1 ;
						
      }
      else if (buttonIndex == 2)
      {
				return keyCode == KeyCode.JoystickButton2 ||
						keyCode == KeyCode.Joystick1Button2 ||
						keyCode == KeyCode.Joystick2Button2 ||
						keyCode == KeyCode.Joystick3Button2 ||
						keyCode == KeyCode.Joystick4Button2 ;
      }
      else if (buttonIndex == 3)
      {
				return keyCode == KeyCode.JoystickButton3 ||
						keyCode == KeyCode.Joystick1Button3 ||
						keyCode == KeyCode.Joystick2Button3 ||
						keyCode == KeyCode.Joystick3Button3 ||
						keyCode == KeyCode.Joystick4Button3 ;
      }
      else if (buttonIndex == 4)
      {
				return keyCode == KeyCode.JoystickButton4 ||
						keyCode == KeyCode.Joystick1Button4 ||
						keyCode == KeyCode.Joystick2Button4 ||
						keyCode == KeyCode.Joystick3Button4 ||
						keyCode == KeyCode.Joystick4Button4 ;
      }
      else if (buttonIndex == 5)
      {
				return keyCode == KeyCode.JoystickButton5 ||
						keyCode == KeyCode.Joystick1Button5 ||
						keyCode == KeyCode.Joystick2Button5 ||
						keyCode == KeyCode.Joystick3Button5 ||
						keyCode == KeyCode.Joystick4Button5 ;
      }
      else if (buttonIndex == 6)
      {
       	return keyCode == KeyCode.JoystickButton6 ||
						keyCode == KeyCode.Joystick1Button6 ||
						keyCode == KeyCode.Joystick2Button6 ||
						keyCode == KeyCode.Joystick3Button6 ||
						keyCode == KeyCode.Joystick4Button6 ;
      }
      else if (buttonIndex == 7)
      {
       	return keyCode == KeyCode.JoystickButton7 ||
						keyCode == KeyCode.Joystick1Button7 ||
						keyCode == KeyCode.Joystick2Button7 ||
						keyCode == KeyCode.Joystick3Button7 ||
						keyCode == KeyCode.Joystick4Button7 ;
      }
     
      return false;
    }
}
