/*
 * Plays the introduction talk on the first visit, which ControlRoom.Start triggers once the
 * tutorial flag is set. It places the player, builds the message window and wipes in. It waits for
 * both the camera and the wipe before giving input to the window. When the window closes, the room
 * goes to free movement.
 */
using UnityEngine;

public class CRoomIntroTalk : ControlRoomEventBase {

    public CRoomIntroTalk() {
    }

    protected override void InitializeEvent() {
        SetNextAction(StartIntroTalkGeneral);
    }

    private void StartIntroTalkGeneral() {
        Debug.Log( "log" );
        controlRoom.SetPlayerTalkPos();
        CreateMessageWindow();
        messageWindow.OnDisable += messageWindow_OnDisableIntroTalk;
        messageWindow.AddMessage("MSG_INTRODUCTION");
        GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
        // The setup step below waits for both this wipe and the camera reset before passing
        // control to the message window.
        FadeControl.WipeIn(FadeControl.WIPE_TYPE.PEANUT);
        SetNextAction(WAIT_SETUP_INTRO_TALK_GENERAL);
    }

    private void WAIT_SETUP_INTRO_TALK_GENERAL() {
        if (GameSystem.cameraControl.isEndSmooth && FadeControl.isFadeEnd()) {
            controlRoom.SetNextController(messageWindow);
            SetNextAction(WAIT_TALK);
        }
    }

    private void WAIT_TALK() {

    }

    /// <summary>
    /// The handler removes itself so a later disable of the window cannot queue the final step
    /// again.
    /// </summary>
    private void messageWindow_OnDisableIntroTalk(UIBase obj) {
        messageWindow.OnDisable -= messageWindow_OnDisableIntroTalk;
        SetNextAction(END_INTRO_TALK_GENERAL);
    }
    private void END_INTRO_TALK_GENERAL() {
        Object.Destroy(messageWindow.gameObject);
        // Setting FREE_MOVE before ending lets BaseUpdate unfreeze the player on the same frame
        // that the event is cleared.
        controlRoom.SetNexSeq(ControlRoom.Seq.FREE_MOVE);
        EndEvent();
    }
}
