/*
 * Plays the cutscene for rescuing every hostage as a one-step-per-frame state machine driven by
 * ControlRoom.BaseUpdate. It returns the camera to default, swaps the normal stage set for the
 * all-hostage set behind a black fade, and shows the clear message until the window closes. It
 * then records the achievements and the save flag and restores the normal set. Finally it either
 * hands over to the all-phantom cutscene or fades back in and returns ControlRoom to
 * LOOK_DISP_END_WAIT.
 */
using UnityEngine;

public class CRoomAllHostage : ControlRoomEventBase {

    public CRoomAllHostage() {
    }
    protected override void InitializeEvent() {
        SetNextAction(START_ALL_HOSTAGE_DEMO);
    }

    /// <summary>
    /// Runs on the event's first Update; this step moves on without waiting, and the next step
    /// polls the fade.
    /// </summary>
    private void START_ALL_HOSTAGE_DEMO() {
        GameSystem.cameraControl.EndLookTarget();
        GameSystem.cameraControl.ReturnDefaultCamera( controlRoom.displayLookSpeed, controlRoom.lookEndDispAngleSpeed );
        GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
        SetNextAction(WAIT_ALL_HOSTAGE_DEMO_SETUP);
    }

    /// <summary>
    /// Polls once per frame until the current fade has finished, then swaps the stage groups while
    /// the screen is hidden and queues the message before fading in.
    /// </summary>
    private void WAIT_ALL_HOSTAGE_DEMO_SETUP() {
        if (FadeControl.isFadeEnd()) {
            SetNormalStageActive(false);
            SetAllHostageStageActive(true);
            controlRoom.SetPlayerTalkPos();
            CreateMessageWindow();
            messageWindow.OnDisable += messageWindow_OnDisableAllHostagePoint;
            messageWindow.AddMessage("MSG_HOSTAGE_CLEAR");
            FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
            SetNextAction(START_ALL_HOSTAGE_DEMO_TALK);
        }
    }

    private void START_ALL_HOSTAGE_DEMO_TALK() {
        if (FadeControl.isFadeEnd()) {
            controlRoom.SetNextController(messageWindow);
            SetNextAction(WAIT_ALL_HOSTAGE_DEMO_TALK);
        }
    }

    /// <summary>
    /// Left empty: the event idles here until the message window's OnDisable handler sets the next
    /// step, so without that subscription the event would never end.
    /// </summary>
    private void WAIT_ALL_HOSTAGE_DEMO_TALK() {

    }

    /// <summary>
    /// Raised by the message window when the player closes it; only the next step is set here, and
    /// it runs on the following Update.
    /// </summary>
    private void messageWindow_OnDisableAllHostagePoint(UIBase obj) {
        SetNextAction(END_ALL_HOSTAGE_DEMO_TALK);
    }
    private void END_ALL_HOSTAGE_DEMO_TALK() {
        // General needs both milestones.
        GameStatus.SetAchievementOnSafe("People's Legend");
        bool isAchieved;
        // GetAchievement must succeed and report true; a failed lookup counts the same as not yet
        // achieved.
        if (GameStatus.GetAchievement("PHANTOM Vanquished!", out isAchieved) && isAchieved) {
            GameStatus.SetAchievementOnSafe("General");
        }
        FadeControl.FadeOut(FadeControl.COLOR_TYPE.BLACK);
        SetNextAction(END_ALL_HOSTAGE_DEMO);
    }

    /// <summary>
    /// Runs after the black fade-out has completed, so the stage swap and window removal are not
    /// seen.
    /// </summary>
    private void END_ALL_HOSTAGE_DEMO() {
        if (FadeControl.isFadeEnd()) {
            Object.Destroy(messageWindow.gameObject);
            SetNormalStageActive(true);
            SetAllHostageStageActive(false);
            GameSystem.saveData.endAllHostageEvent = true;
            // CallEvent replaces ControlRoom's current event, so this event is dropped mid-way and
            // the all-phantom event takes over from the still-black screen; only the other branch
            // fades in here.
            if (StageSelectController.CheckAllPhantomEvent()) {
                controlRoom.CallEvent(new CRoomAllPhantom(true));
            }
            else {
                FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
                SetNextAction(END_WAIT_ALL_HOSTAGE_DEMO);
            }
        }
    }

    private void END_WAIT_ALL_HOSTAGE_DEMO() {
        if (FadeControl.isFadeEnd()) {
            EndEvent();
            controlRoom.SetNexSeq(ControlRoom.Seq.LOOK_DISP_END_WAIT);
        }
    }
}
