/*
 * Starts the all-phantom cutscene when the room is entered from the title: it waits until the
 * camera control and its event camera exist, resets the camera, then joins the base sequence at
 * its setup step.
 */
using UnityEngine;

public class CRoomAllPhantomFromTitle : CRoomAllPhantom {
    public CRoomAllPhantomFromTitle():base(false) {
    }

    protected override void InitializeEvent() {
        SetNextAction(StartDemoFromTitle);
    }

    private void StartDemoFromTitle() {
        GameCameraControl gameCameraControl = GameSystem.cameraControl;
        if (gameCameraControl && gameCameraControl.GetEventCamera()) {
            GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
            SetNextAction(WAIT_ALL_PHANTOMPOINT_DEMO_SETUP);
        }
    }
}
