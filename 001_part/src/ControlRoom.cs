/*
 * Runs the headquarters scene. Start reads the save and the HQ mode to pick an entry path: intro
 * talk, death return, title return, free movement or a direct open of the stage-select display.
 * Update then steps the mainSeq state machine. BaseUpdate runs after it and keeps the camera
 * target and the player freeze in step with it, and it advances the current ControlRoomEventBase.
 * Events reach back through SetNexSeq, SetNextController and CallEvent. The stage-select UI
 * reports its close through uiEndEvent, which can start the all-phantom or all-hostage event.
 */
using UnityEngine;

public class ControlRoom : UIManagerBase {
    public StageSelectController mainUI;
    public UIDisplay mainDisplay;
    [SerializeField]
    public GameObject uiRoot;
    [SerializeField]
    public GameObject graphicGroup;

    private CharacterBase mainCharacter;
    private MessageWindow messageWindow;
    private ControlRoomEventBase controlRoomEvent;
    /// <summary>
    /// True while the player has been sent a freeze command that has not yet been undone; this way
    /// each freeze and unfreeze is sent once per change.
    /// </summary>
    private bool freezPlayer = false;
    /// <summary>
    /// Last value passed to OnApplicationPause; while it is true, FREE_MOVE opens the pause menu.
    /// </summary>
    private bool applicationPauseStatus;

    public enum Seq {
        FADE_IN,
        LOOK_DISP,
        LOOK_DISP_WAIT,
        DISP_END_WAIT,
        LOOK_DISP_END_START,
        LOOK_DISP_END_WAIT,
        LOOK_DISP_END,
        FREE_MOVE,
        GAME_TO_TITLE,
        GAME_TO_TITLE_FADEOUT,
        END,
        MAX
    }
    private Seq _mainSeq = Seq.FREE_MOVE;

    [SerializeField]
    public float lookStartDispAngleSpeed = 10;
    [SerializeField]
    public float lookEndDispAngleSpeed = 60;
    [SerializeField]
    public float displayLookSpeed = 0.5f;
    [SerializeField]
    public Vector3 messageWindowPos = new Vector3(0, 0, 0);
    [SerializeField]
    private Vector3 playerTalkPos = new Vector3(-6.5f, 0f, 0);

    /// <summary>
    /// Seconds of start-up during which Update only freezes the player and skips the sequence and
    /// the events.
    /// </summary>
    private float waitInitialize = 1.0f;

    private Seq mainSeq {
        get { return _mainSeq; }
        set { _mainSeq = value; }
    }
    public bool isFreeMove {
        get { return (mainSeq == Seq.FREE_MOVE); }
    }

    /// <summary>
    /// MainMenu is created from its prefab only when no instance exists yet.
    /// </summary>
    private void Awake() {
        mainDisplay = FindObjectOfType<UIDisplay>();
        mainUI = FindObjectOfType<StageSelectController>();
        if( !MainMenu.GetInstance )
            Instantiate( Resources.Load("Prefabs/GUI/MainMenu") );

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player)
        {
             mainCharacter = player.GetComponent<CharacterBase>();
        }
    }

    /// <summary>
    /// Only one branch runs, and the tutorial check comes first, so on a first visit the intro talk
    /// plays whatever the HQ mode is.
    /// </summary>
    private void Start() {

        GameSystem.ResetPause();

        GlobalData globalData = GameSystem.globalData;

        if (GameSystem.saveData.isClearTutorial == false) {
            GameSystem.saveData.isClearTutorial = true;
            SetupFreeMove();
            CallEvent(new CRoomIntroTalk());
        }
        else if (globalData.headquaterMode == GlobalData.HqMode.ReturnDead) {
            SetupFreeMove();
            CallEvent(new CRoomReturnDie());
        }
        else if( globalData.headquaterMode == GlobalData.HqMode.InToTitle) {
            SetupFreeMove();
            // SetupFreeMove set FADE_IN; it is put back to FREE_MOVE here because the title event
            // waits for the event camera itself.
            if (StageSelectController.CheckAllPhantomEvent()) {
                CallEvent(new CRoomAllPhantomFromTitle());
                mainSeq = Seq.FREE_MOVE;
            }
            else {
                // Without the phantom event, the room stays in FADE_IN, and Update resets the
                // camera and wipes in once the event camera exists.
                SetSave();
            }
        }
        else if( globalData.headquaterMode == GlobalData.HqMode.FreeMove ) {
            SetupFreeMove();
            SetSave();
            GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
            FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
        }
        else if ( globalData.headquaterMode == GlobalData.HqMode.ClearMainGame) {
            // The clear and stage-select modes skip free movement and go straight to
            // LOOK_DISP_WAIT, so the display UI opens as soon as the camera and the wipe finish.
            SetClearMainGameMode();
            FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
        }
        else if ( globalData.headquaterMode == GlobalData.HqMode.StageSelectMode) {
            SetStageSelectMode();
            FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
        }

        SoundControl.GetInstance.SetSoundConnectionIntro();
    }

    /// <summary>
    /// Sends a save request only when a save manager exists, and marks the stage select UI as saved
    /// only when the request was sent.
    /// </summary>
    private void SetSave() {
        if (GameSystem.saveManager) {
            GameSystem.saveManager.SaveRequest();
            if (mainUI) {
                mainUI.isSaved = true;
            }
        }
    }

    private void OnDestroy() {
    }

    /// <summary>
    /// Puts the room in FADE_IN and the player at x = -20; this needs an object tagged "Player".
    /// </summary>
    private void SetupFreeMove() {
        mainSeq = Seq.FADE_IN;
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        player.transform.position = new Vector3(-20.0f, 0f, 0);

        StageSelectController sc = FindObjectOfType<StageSelectController>();
        if (sc) {
            sc.SetTitleStart();
        }
    }

    private void SetClearMainGameMode() {
        StageSelectController sc = FindObjectOfType<StageSelectController>();
        if (sc) {
            sc.SetClearMainGame();
        }
        SetStageSelect();
    }

    private void SetStageSelectMode() {
        StageSelectController sc = FindObjectOfType<StageSelectController>();
        if (sc) {
            sc.SetStageSelectMode();
        }
        SetStageSelect();
    }

    private void SetStageSelect() {
        SetDisplayCameraParameter(displayLookSpeed, lookStartDispAngleSpeed);
        GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
        mainSeq = Seq.LOOK_DISP_WAIT;
    }

    /// <summary>
    /// With waitInitialize at 1.0, about 60 frames at 60 fps take the early return below; after
    /// that the value stays clamped at 0 and the full update runs every frame.
    /// </summary>
    private void Update() {

        waitInitialize -= Time.deltaTime;
        if (waitInitialize <= 0.0f) {
            waitInitialize = 0.0f;
        }
        else {
            // Runs once during the start-up wait: it freezes the player and sets the water amount
            // to 0, and this needs mainCharacter to be a PlayerControl.
            if (!freezPlayer) {
                freezPlayer = true;
                mainCharacter.SetFreezeCommand();
                var playerControl = (PlayerControl)mainCharacter;
                playerControl.WaterAmount = 0;
            }
            return;
        }

        switch (mainSeq) {
            case Seq.FADE_IN:
                GameCameraControl gameCameraControl = GameSystem.cameraControl;
                if( gameCameraControl && gameCameraControl.GetEventCamera() ) {
                    gameCameraControl.ResetCameraPos(GameCameraControl.Mode.None);
                    mainSeq = Seq.FREE_MOVE;
                    FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
                }
                break;

            case Seq.LOOK_DISP:
                SetDisplayCameraParameter(displayLookSpeed, lookStartDispAngleSpeed);
                mainSeq = Seq.LOOK_DISP_WAIT;
                break;

            // Subscribes to uiEndEvent each time the display opens; mainUI_uiEndEvent removes the
            // subscription, so it fires once per opening.
            case Seq.LOOK_DISP_WAIT:
                if (GameSystem.cameraControl.isEndSmooth && FadeControl.isFadeEnd()) {
                    mainSeq = Seq.DISP_END_WAIT;
                    mainUI.uiEndEvent += mainUI_uiEndEvent;
                    uiMonopoly.SetNextController(mainUI);
                }
                break;

            // Stays here while the stage select UI or an event has control; the UI close or the
            // event moves the sequence on.
            case Seq.DISP_END_WAIT:
                break;

            case Seq.LOOK_DISP_END_START:
                GameSystem.cameraControl.EndLookTarget();
                GameSystem.cameraControl.ReturnDefaultCamera(displayLookSpeed, lookEndDispAngleSpeed);
                mainSeq = Seq.LOOK_DISP_END_WAIT;
                break;

            case Seq.LOOK_DISP_END_WAIT:
                if (GameSystem.cameraControl.isEndSmooth) {
                    mainSeq = Seq.LOOK_DISP_END;
                }
                break;

            case Seq.LOOK_DISP_END:
                mainSeq = Seq.FREE_MOVE;
                break;

            // The pause menu can open only with no event running and the game not already paused.
            case Seq.FREE_MOVE:
                if (!GameSystem.isGamePause) {
                    if (controlRoomEvent == null) {
                        if (GamePadControl.GetButtonDown(PAD_BUTTON.START) || Input.GetKeyDown(KeyCode.Escape) || applicationPauseStatus) {
                            SetPause();
                        }
                    }
                }
                break;
            case Seq.GAME_TO_TITLE:
                FadeControl.WipeOut(FadeControl.WIPE_TYPE.PEANUT);
                mainSeq = Seq.GAME_TO_TITLE_FADEOUT;
                break;

            // After the wipe-out, game data is reset and the title scene loaded; END has no case,
            // so the room does nothing further.
            case Seq.GAME_TO_TITLE_FADEOUT:
                if (FadeControl.isFadeEnd()) {
                    GameSystem.gameData.InitializeOnGameEnd();
                    GameSystem.ResetData();
                    SceneLoader.Load(LevelManager.GetTitleSceneName());
                    mainSeq = Seq.END;
                }
                break;
        }

        BaseUpdate();
    }

    public void SetPlayerTalkPos() {
        mainCharacter.transform.position = playerTalkPos;
        mainCharacter.SetBodyDirection(CharacterBase.BODY_DIR.NORMAL);
    }

    private void CreateMessageWindow() {
        Object obj = Resources.Load("Prefabs/GUI/MessageWindow");
        messageWindow = ((GameObject)Instantiate(obj, transform.position, Quaternion.identity)).GetComponent<MessageWindow>();
        messageWindow.transform.parent = uiRoot.transform;
        messageWindow.transform.localPosition = messageWindowPos;
    }

    /// <summary>
    /// Leaves the display through LOOK_DISP_END_START. A pending all-phantom request wins over an
    /// all-hostage request. Both flags are then cleared so neither event starts again on the next
    /// close.
    /// </summary>
    private void mainUI_uiEndEvent(UIBase obj) {
        mainUI.uiEndEvent -= mainUI_uiEndEvent;
        EndUIControl();

        StageSelectController stageSelectUI = obj as StageSelectController;
        if (stageSelectUI.allPhantomEventRequest) {
            CallEvent(new CRoomAllPhantom());
        }
        else if (stageSelectUI.allHostageEventRequest) {
            CallEvent(new CRoomAllHostage());
        }

        stageSelectUI.allPhantomEventRequest = false;
        stageSelectUI.allHostageEventRequest = false;
    }

    protected void EndUIControl() {
        mainSeq = Seq.LOOK_DISP_END_START;
    }

    /// <summary>
    /// Plays the zoom sound, aims the camera at the display, and switches the camera to follow the
    /// display's own camera through dummy-camera mode.
    /// </summary>
    public void SetDisplayCameraParameter(float lookSpeed, float angleSmoothTime) {
        SoundControl.PlaySE("Zoom_Map");
        GameSystem.cameraControl.StartLookTarget(mainDisplay.gameObject.transform.position, lookSpeed, angleSmoothTime);
        GameSystem.cameraControl.mode = GameCameraControl.Mode.DUMMY_CAMERA_TARGET;
        GameSystem.cameraControl.dummyCamera = mainDisplay.displayCamera;
    }

    /// <summary>
    /// Runs every frame after the sequence step. The player is frozen whenever the room is not in
    /// FREE_MOVE or an event exists. They are unfrozen only when both are clear. The event is
    /// dropped once it reports no next action.
    /// </summary>
    private void BaseUpdate() {
        if( GameSystem.cameraControl ) {
            GameSystem.cameraControl.targetCharacter = mainCharacter;
        }

        if( GameSystem.gameControlEffectManager ) {
            GameSystem.gameControlEffectManager.UpdateGameCamera(null);
        }

        if (!freezPlayer) {
			if ( ( mainSeq != Seq.FREE_MOVE) || controlRoomEvent != null) {
                freezPlayer = true;
                mainCharacter.SetFreezeCommand();
            }
        }
        if (freezPlayer && mainSeq == Seq.FREE_MOVE && controlRoomEvent == null)
        {
            freezPlayer = false;
            mainCharacter.UnsetFreezeCommand();
        }
        if (controlRoomEvent != null) {
            controlRoomEvent.Update();
            // This checks whichever event is current after Update; if the event just called
            // CallEvent, the new event is kept.
            if (controlRoomEvent.isEnd) {
                controlRoomEvent = null;
            }
        }
    }

    /// <summary>
    /// Opens the display only from FREE_MOVE with no event running; other requests are ignored.
    /// </summary>
    public void SetControllerDispRequest(StageSelectController uiBase) {
        if (controlRoomEvent == null) {
            if (mainSeq == Seq.FREE_MOVE) {
                mainUI = uiBase;
                mainSeq = Seq.LOOK_DISP;
                if (mainUI is StageSelectController) {
                    mainUI.SetControlRoomSelect();
                }
            }
        }
    }

    /// <summary>
    /// Pauses and builds the pause window only if the game is not already paused and no event is
    /// running.
    /// </summary>
    public void SetPause() {
        if( !GameSystem.isGamePause && controlRoomEvent == null ) {
            GameSystem.SetGamePause();
            LoadAndSetupPauseWindow();
        }
    }

    private void LoadAndSetupPauseWindow() {
        Object obj = Resources.Load("Prefabs/GUI/PauseHQUI");
        GameObject resource = Instantiate(obj) as GameObject;
        PauseController pController = resource.GetComponent<PauseController>();
        uiMonopoly.SetNextController(pController);
        pController.resumeEventHandle += pauseUI_resumeEventHandle;
        pController.returnTitleEventHandle += pauseUI_returnTitleEventHandle;
    }

    private void pauseUI_returnTitleEventHandle(PauseController pauseController) {
        SetReturnTitle();
    }

    /// <summary>
    /// Clears the pause and destroys the pause window; the room's sequence is left as it was.
    /// </summary>
    private void pauseUI_resumeEventHandle(PauseController pauseController) {
        GameSystem.ResetPause();
        pauseController.resumeEventHandle -= pauseUI_resumeEventHandle;
        Destroy(pauseController.gameObject);
    }

    internal void SetReturnTitle() {
        mainSeq = Seq.GAME_TO_TITLE;
    }

    internal void SetGeneralEvent() {
        CallEvent(new CRoomAreaClearTalk());
    }

    private void SetAllHostageStageActive(bool isActive) {
        GameObject currentGroup = graphicGroup.transform.FindChild("all_hostage").gameObject;
        currentGroup.SetActive(isActive);
    }

    public void SetNextController(UIBase uiBase) {
        uiMonopoly.SetNextController(uiBase);
    }

    internal void SetNexSeq(Seq seq)
    {
        mainSeq = seq;
    }

    /// <summary>
    /// Replaces any current event; the new event has already run InitializeEvent in its
    /// constructor, so its first step runs on the next BaseUpdate.
    /// </summary>
    public void CallEvent(ControlRoomEventBase crEvent) {
        controlRoomEvent = crEvent;
    }

    void OnApplicationPause(bool pauseStatus) {
        applicationPauseStatus = pauseStatus;
    }
}
