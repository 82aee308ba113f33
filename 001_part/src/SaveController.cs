/*
 * Runs the three-slot save selection screen by wiring callbacks into the SelectorUI on its "root"
 * child, showing each slot's saved data and moving a cursor object onto the focused slot. Deciding
 * a slot selects that save data. A per-frame state machine in the layer update then fades out,
 * waits for the fade and the leaderboard, and loads the first level. START on a saved slot opens a
 * yes/no system window. A yes queues deletion, and the layer update waits until saving is idle
 * before advancing the window and redrawing the slots.
 */
using UnityEngine;

public class SaveController : UIControl
{
    /// <summary>
    /// Game-start steps, advanced once per layer update from Init; End has no case, so the machine
    /// idles there.
    /// </summary>
    private enum GameStartSeq
    {
        WaitSelect          = 0,
        Init                = 1,
        FadeWait            = 2,
        CallMainGame        = 3,
        End                 = 4,
    }
    
    private enum Seq
    {
        Init                = 0,
        WaitSaveMenu        = 1,
    }

    /// <summary>
    /// Slot count; the per-slot arrays, the "root/saveN" child names and the loops over
    /// saveDataArray use indices 0 to SaveNum - 1.
    /// </summary>
    private const int SaveNum = 3;
    private Animator rootAnimator;
    private GameObject cursorObject;
    private AnimatorScript cursorAnimator;
    [SerializeField]
    private Vector3 systemWindowOffset = new Vector3(0.0f, -400.0f, 0.0f);

    private SelectorUI saveSelector;
    private SystemWindow systemWindow;
    private LeaderboardControl  leaderboardControl;
    /// <summary>
    /// Set once a slot is decided and never cleared here, so key handling stays blocked while the
    /// game starts.
    /// </summary>
    private bool selectSave = false;
    /// <summary>
    /// True between a confirmed delete request and the save manager finishing; key input is blocked
    /// meanwhile.
    /// </summary>
    private bool deleteWait = false;

    private Animator[] saveRootAnimator;
    private Animator[] fileRootAnimator;

    /// <summary>
    /// Flips on every OnEnableUI call: Init opens the menu, WaitSaveMenu closes the layer.
    /// </summary>
    private Seq seq = Seq.Init;
    private GameStartSeq gameStartSeq = GameStartSeq.WaitSelect;
    

    void Awake()
    {
        // The game-start sequence calls into this, so the scene needs a LeaderboardControl.
        leaderboardControl = FindObjectOfType<LeaderboardControl>();
        base.Awake();
        // The camera stays off until OnEnableUI opens the menu.
        uiCamera.enabled = false;
        rootAnimator = transform.FindChild("root").GetComponent<Animator>();
        cursorObject = transform.FindChild("cursor").gameObject;
        cursorAnimator = transform.FindChild("cursor/root").GetComponent<AnimatorScript>();
        saveSelector = transform.FindChild("root").GetComponent<SelectorUI>();
        saveSelector.KeyUpdate += save_KeyUpdate;
        saveSelector.LayerUpdate += saveSelector_LayerUpdate;
        saveSelector.DecideFunc += save_DecideFunc;
        saveSelector.DecidedFunc += save_DecidedFunc;
        saveSelector.ForcusChangeFunc += saveSelector_ForcusChangeFunc;
        saveSelector.OnEnable += saveSelector_OnEnable;
        saveSelector.OnDisable += saveSelector_OnDisable;

        // Builds the delete confirmation once: a message, a yes/no prompt, and two more messages
        // split by a break, with DeleteYesNoDecideFunc receiving the answer. The scene needs an
        // OptionController to parent it under.
        var systemWindowResource = Resources.Load("Prefabs/GUI/SystemWindow");
        OptionController optionController = GameObject.FindObjectOfType<OptionController>();
        systemWindow = (Instantiate(systemWindowResource, optionController.transform.position + systemWindowOffset, Quaternion.identity) as GameObject).GetComponent<SystemWindow>();
        systemWindow.transform.parent = optionController.transform;
        systemWindow.AddMessage("SAVE_DELETE_00");
        systemWindow.AddYesNoWindow();
        systemWindow.AddMessage("SAVE_DELETE_01");
        systemWindow.AddBreak();
        systemWindow.AddMessage("SAVE_DELETE_02");
        systemWindow.Setup(DeleteYesNoDecideFunc, false, false);
    }


    void Start()
    {
        base.Start();

        // Both arrays are indexed by slot number, matching the "root/saveN" children.
        saveRootAnimator = new Animator[SaveNum];
        fileRootAnimator = new Animator[SaveNum];
        for (int i = 0; i < SaveNum; ++i)
        {
            saveRootAnimator[i] = transform.FindChild("root/save" + i).GetComponent<Animator>();
            fileRootAnimator[i] = transform.FindChild("root/save" + i + "/root").GetComponent<Animator>();
        }
    }


    public override void OnEnableUI()
    {
        // Calls alternate: the first opens the menu and hands control to the selector, and the
        // next resets to Init and ends this layer, so a later call opens it again.
        if (seq == Seq.Init)
        {
            seq = Seq.WaitSaveMenu;
            uiCamera.enabled = true;
            SetNextController(saveSelector);
            SetSaveInfo();
            SetInfoMessage();

            PlayAndWaitAnime(rootAnimator, "open");
            cursorAnimator.Play("in");

            // Sets the initial active and inactive slot backgrounds and puts the cursor on the
            // focused slot.
            UpdateSaveBg(saveSelector);
        }
        else
        {
            seq = Seq.Init;
            EndControllThisLayer();
        }
    }

    private void SetInfoMessage()
    {
        // A null or unsaved slot shows only the OK prompt; a saved slot also shows START, which
        // opens the delete confirmation.
        SaveData saveData = GameSystem.instance.saveDataArray[saveSelector.focusIndex];
        if (saveData != null && saveData.isSaved)
        {
            InfoMessage.SetMessage("SAVE_INFO_01", PAD_BUTTON_INDEX.B_OK, PAD_BUTTON_INDEX.B_START);
        }
        else
        {
            InfoMessage.SetMessage("SAVE_INFO_00", PAD_BUTTON_INDEX.B_OK);
        }

    }

    private void SetSaveInfo()
    {
        for (int i = 0; i < SaveNum; ++i)
        {
            SaveData saveData = GameSystem.instance.saveDataArray[i];
            if (saveData != null && saveData.isSaved)
            {
                saveRootAnimator[i].Play("saved");

                // Fills in the slot's phantom point total, formatted play time and continue count.
                Transform saveSet = transform.FindChild("root/save" + i + "/root/set");
                saveSet.FindChild("phantomPoint").GetComponent<TextMesh>().text = saveData.GetTotalPhantomPoint().ToString();
                saveSet.FindChild("time").GetComponent<TextMesh>().text = PlayTimeManager.GetTimeString(saveData.playTime);
                saveSet.FindChild("butter").GetComponent<TextMesh>().text = saveData.continueCount.ToString();
            }
            else
            {
                saveRootAnimator[i].Play("noSaved");
            }
        }
    }
    private bool CheckInputEnable()
    {
        if (isWaitingAnime) { return false; }
        return true;
    }

    private void save_DecideFunc(SelectorUI selectorUI, SelectableObject obj)
    {
        // Both animations use the wait helpers, and SelectorUI's layer update returns early while
        // its isWaitingAnime flag is set, which can hold back DecidedFunc until they finish.
        PlayAndWaitAnime(rootAnimator, "go");
        saveSelector.PlayAndWaitAnime(cursorAnimator, "select");
    }

    private void save_DecidedFunc(SelectorUI selectorUI, SelectableObject obj)
    {
        // Every entry of this selector is expected to be a SaveSelectableObject; the as-cast
        // yields null otherwise.
        SaveSelectableObject sobj = (obj as SaveSelectableObject);
        GameSystem.instance.SetCurrentSaveData(sobj.saveIndex);
        SetGameStart();
    }
    
    private void SetGameStart()
    {
        // Only arms the sequence; the work happens over the following layer updates.
        gameStartSeq = GameStartSeq.Init;
        selectSave = true;
    }
    
    private void saveSelector_LayerUpdate(UIBase obj)
    {
        switch (gameStartSeq)
        {
        case GameStartSeq.Init:
            // Example order: frame 1 starts the black fade and asks the leaderboard to end. Later
            // frames wait in FadeWait until both settle. The next frame loads scene index 0, and
            // the machine then stops at End.
            FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
            leaderboardControl.SetEndRequest();
            gameStartSeq = GameStartSeq.FadeWait;
            break;
        case GameStartSeq.FadeWait:
            if (FadeControl.isFadeEnd()  && !leaderboardControl.isBusy)
            {
                gameStartSeq = GameStartSeq.CallMainGame;
            }
            break;
        case GameStartSeq.CallMainGame:
            // Flags the intro to play before the first level's scene loads.
            GameSystem.globalData.introPlay = true;
            SceneLoader.Load(LevelManager.GetSceneName(0));
            GameSystem.StartGame();
            gameStartSeq = GameStartSeq.End;
            break;
        }

        // Completes a delete started by DeleteYesNoDecideFunc: once saving is idle, the window
        // advances to its next message and takes control, and the slots are redrawn.
        if (deleteWait && !GameSystem.isSaveBusy)
        {
            systemWindow.SendNextMessage();
            saveSelector.SetNextController(systemWindow);
            deleteWait = false;
            SetSaveInfo();
        }
    }

    private void save_KeyUpdate(UIBase uiBase)
    {
        // Input is ignored while the game is starting, a delete is pending or a window animation
        // runs.
        if (selectSave || deleteWait || isWaitingAnime)
        {
            return;
        }

        // Slots are stacked vertically, so DOWN moves to the next slot.
        if (GamePadControl.GetButtonDown(PAD_BUTTON.DOWN))
        {
            saveSelector.SetNext();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.UP))
        {
            saveSelector.SetPrev();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.OK))
        {
            saveSelector.Decide();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL))
        {
            // Plays the close animations, then ends the selector's layer in SetCloseWindow.
            SetCloseWindowRequest();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.START))
        {
            var sd = GameSystem.instance.saveDataArray[saveSelector.focusIndex];
            // Like SetInfoMessage, a null slot entry counts as an empty slot.
            if (sd != null && sd.isSaved)
            {
                uiBase.SetNextController(systemWindow);
            }
        }
    }

    private void saveSelector_OnEnable(UIBase obj)
    {
        SetInfoMessage();
    }

    private void saveSelector_OnDisable(UIBase obj)
    {
        InfoMessage.ClearMessage();
    }

    private void saveSelector_ForcusChangeFunc(SelectorUI selectorUI, SelectableObject selectableObject)
    {
        UpdateSaveBg(selectorUI);
        SetInfoMessage();
    }

    #region カーソルの管理
    private void UpdateSaveBg(SelectorUI selectorUI)
    {
        for (int i = 0; i < SaveNum; i++)
        {
            AnimatorStateInfo currentState = fileRootAnimator[i].GetCurrentAnimatorStateInfo(0);
            if (selectorUI.focusIndex == i)
            {
                // The focused slot restarts "active_in" on every call.
                fileRootAnimator[i].Play("active_in");    
            }
            else
            {
                // Unfocused slots start "no_active_in" only if they are not already in it or in
                // "no_active", so repeated focus changes do not replay it.
                if (!currentState.IsName("no_active_in") && !currentState.IsName("no_active"))
                {
                    fileRootAnimator[i].Play("no_active_in");
                }
            }
        }
        
        // The cursor is reparented to the focused slot and offset by -1 on local z.
        cursorObject.transform.parent = saveSelector[saveSelector.focusIndex].transform;
        cursorObject.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
    }


    private void SetCloseWindowRequest()
    {
        saveSelector.PlayAndWaitAnime(rootAnimator, "close", string.Empty, SetCloseWindow);
        cursorAnimator.Play("close");
    }

    private void SetCloseWindow()
    {
        saveSelector.EndControllThisLayer();
    }
    #endregion

    #region セーブデータ削除
    private void DeleteYesNoDecideFunc(bool isYes)
    {
        // No just closes the window. Yes marks a pending delete for the focused slot, which the
        // layer update finishes once the save manager is idle.
        if (!isYes)
        {
            systemWindow.Close();
        }
        else
        {
            deleteWait = true;
            GameSystem.saveManager.DeleteRequest(SaveDataBase.GetSaveName(saveSelector.focusIndex), saveSelector.focusIndex);
        }
    }
    #endregion
}
