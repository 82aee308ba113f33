/*
 * Plays the area-clear talk after a zone is cleared. The camera returns to default while the
 * player is placed and a message window is built. Input is handed to the window once the camera
 * smoothing ends. When the window closes, the camera zooms back onto the display and ControlRoom
 * goes to DISP_END_WAIT with the stage select UI ended.
 */
using UnityEngine;

public class CRoomAreaClearTalk : ControlRoomEventBase {

    public CRoomAreaClearTalk() {
    }
    protected override void InitializeEvent() {
        SetNextAction(START_TALK_GENERAL);
    }

    private void START_TALK_GENERAL() {
        GameSystem.cameraControl.EndLookTarget();
        GameSystem.cameraControl.ReturnDefaultCamera(controlRoom.displayLookSpeed, controlRoom.lookEndDispAngleSpeed);
        controlRoom.SetPlayerTalkPos();
        CreateMessageWindow();
        messageWindow.OnDisable += messageWindow_OnDisable;
        // The key uses the previous world number padded to two digits; with currentWorld 3 it is
        // "MSG_ZONE_CLEAR_02".
        messageWindow.AddMessage("MSG_ZONE_CLEAR_" + (GameSystem.globalData.currentWorld - 1).ToString("00"));
        SetNextAction(WAIT_EVENT_CAMERA);
    }

    /// <summary>
    /// Input is not given to the window until the camera has finished returning to default.
    /// </summary>
    private void WAIT_EVENT_CAMERA() {
        if ( GameSystem.cameraControl.isEndSmooth ) {
            controlRoom.SetNextController(messageWindow);
            SetNextAction(WAIT_TALK);
        }
    }

    private void WAIT_TALK() {

    }

    /// <summary>
    /// Unsubscribes first so this handler runs once even if the window is disabled again before it
    /// is destroyed.
    /// </summary>
    private void messageWindow_OnDisable(UIBase obj) {
        messageWindow.OnDisable -= messageWindow_OnDisable;
        SetNextAction(EXIT_TALK_EVENT);
    }

    private void EXIT_TALK_EVENT() {
        Object.Destroy(messageWindow.gameObject);
        // Uses the start angle speed, so the camera zooms back onto the display as it does when
        // the display is opened.
        controlRoom.SetDisplayCameraParameter(controlRoom.displayLookSpeed, controlRoom.lookStartDispAngleSpeed);
        SetNextAction(END_TALK_EVENT);
    }

    private void END_TALK_EVENT() {
        if ( GameSystem.cameraControl.isEndSmooth) {
            controlRoom.mainUI.EndTalkEvent();
            controlRoom.SetNexSeq(ControlRoom.Seq.DISP_END_WAIT);
            EndEvent();
        }
    }
}
