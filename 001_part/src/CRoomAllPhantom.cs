/*
 * Plays the cutscene for defeating every phantom, in the same single-step-per-frame form that
 * ControlRoom.BaseUpdate drives. It resets the camera, shows the all-phantom stage set and the
 * clear message behind a black fade, and waits for the message window to close. It then grants
 * achievements, restores the normal set, sets the save flag and fades back in. Last, it returns
 * ControlRoom to LOOK_DISP_END_WAIT.
 */
using UnityEngine;

public class CRoomAllPhantom : ControlRoomEventBase {

    private bool cutCameraSetting;
    public CRoomAllPhantom( bool cutCameraSetting = false) {
        this.cutCameraSetting = cutCameraSetting;
    }
    protected override void InitializeEvent() {
        if (cutCameraSetting) {
            SetNextAction(WAIT_ALL_PHANTOMPOINT_DEMO_SETUP);
        }
        else {
            SetNextAction(StartAllPhantomPoint);
        }
    }

    /// <summary>
    /// Starting step: returns the camera from any display look to the default view before the setup
    /// step waits on the fade.
    /// </summary>
    private void StartAllPhantomPoint() {
        GameSystem.cameraControl.EndLookTarget();
        GameSystem.cameraControl.ReturnDefaultCamera(controlRoom.displayLookSpeed, controlRoom.lookEndDispAngleSpeed);
        GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
        SetNextAction(WAIT_ALL_PHANTOMPOINT_DEMO_SETUP);
    }

    /// <summary>
    /// Protected so a subclass can join the sequence here after doing its own camera setup; it does
    /// nothing until the current fade has ended.
    /// </summary>
    protected void WAIT_ALL_PHANTOMPOINT_DEMO_SETUP() {
        if (FadeControl.isFadeEnd()) {
            SetNormalStageActive(false);
            SetAllPhantomStageActive(true);
            controlRoom.SetPlayerTalkPos();
            CreateMessageWindow();
            messageWindow.OnDisable += messageWindow_OnDisableAllPhantomPoint;
            messageWindow.AddMessage("MSG_PHANTOM_CLEAR");
            FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
            SetNextAction(START_ALL_PHANTOMPOINT_DEMO_TALK);
        }
    }

    private void START_ALL_PHANTOMPOINT_DEMO_TALK() {
        if (FadeControl.isFadeEnd()) {
            controlRoom.SetNextController(messageWindow);
            SetNextAction(WAIT_ALL_PHANTOMPOINT_DEMO_TALK);
        }
    }

    private void WAIT_ALL_PHANTOMPOINT_DEMO_TALK() {

    }

    /// <summary>
    /// Fired when the message window closes; the following Update runs the achievement step.
    /// </summary>
    private void messageWindow_OnDisableAllPhantomPoint(UIBase obj) {
        SetNextAction(END_ALL_PHANTOMPOINT_DEMO_TALK);
    }
    /// <summary>
    /// Mirrors the hostage event: each event grants its own achievement and then grants "General"
    /// if the other one is already held, so whichever finishes second grants it.
    /// </summary>
    private void END_ALL_PHANTOMPOINT_DEMO_TALK() {
        GameStatus.SetAchievementOnSafe("PHANTOM Vanquished!");
        bool isAchieved;
        if (GameStatus.GetAchievement("People's Legend", out isAchieved) && isAchieved) {
            GameStatus.SetAchievementOnSafe("General");
        }
        FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
        SetNextAction(END_ALL_PHANTOMPOINT_DEMO);
    }

    /// <summary>
    /// Waits for the fade-out to black before destroying the window and swapping the stage groups
    /// back.
    /// </summary>
    private void END_ALL_PHANTOMPOINT_DEMO() {
        if (FadeControl.isFadeEnd()) {
            Object.Destroy(messageWindow.gameObject);
            SetNormalStageActive(true);
            SetAllPhantomStageActive(false);
            GameSystem.saveData.endAllPhantomPointEvent = true;
            FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
            SetNextAction(END_WAIT_ALL_PHANTOMPOINT_DEMO);
        }
    }

    /// <summary>
    /// Sets the room sequence before ending, so ControlRoom waits for the camera smoothing and then
    /// returns to free movement.
    /// </summary>
    private void END_WAIT_ALL_PHANTOMPOINT_DEMO() {
        if (FadeControl.isFadeEnd()) {
            controlRoom.SetNexSeq(ControlRoom.Seq.LOOK_DISP_END_WAIT);
            EndEvent();
        }
    }
}
