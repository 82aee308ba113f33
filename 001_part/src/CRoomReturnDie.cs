/*
 * Plays the return after a death. Once the event camera exists it shows the game-over message
 * behind a black fade-in. After the window closes it spawns a continue HUD and counts it up from
 * 00 to 50, one "Count up" animation per step. It then plays the HUD out animation, destroys the
 * HUD and returns the room to free movement once the camera smoothing ends. The animation steps
 * poll layer 0 of the HUD's Animator each frame.
 */
using UnityEngine;

public class CRoomReturnDie : ControlRoomEventBase {
    private GameObject hud;
    private Animator hudAnimator;
    /// <summary>
    /// Number shown on the HUD; it starts at 0 and rises by one per SetNextCount call.
    /// </summary>
    private int count;
    public CRoomReturnDie() {
    }

    protected override void InitializeEvent() {
        SetNextAction(SETUP_CAMERA);
    }

    private void SETUP_CAMERA() {
        GameCameraControl gameCameraControl = GameSystem.cameraControl;
        if (gameCameraControl && gameCameraControl.GetEventCamera()) {
            GameSystem.cameraControl.ResetCameraPos(GameCameraControl.Mode.None);
            controlRoom.SetPlayerTalkPos();
            CreateMessageWindow();
            messageWindow.OnDisable += messageWindow_OnDisable;
            messageWindow.AddMessage("MSG_GAME_OVER");
            FadeControl.FadeIn(FadeControl.COLOR_TYPE.BLACK);
            SetNextAction(START_TALK_GENERAL);
        }
    }

    private void START_TALK_GENERAL() {
        if (FadeControl.isFadeEnd()) {
            controlRoom.SetNextController(messageWindow);
            SetNextAction(WAIT_TALK);
        }
    }

    private void WAIT_TALK() {
    }

    private void messageWindow_OnDisable(UIBase obj) {
        messageWindow.OnDisable -= messageWindow_OnDisable;
        SetNextAction(EXIT_TALK_EVENT);
    }

    /// <summary>
    /// Destroys the window, then creates the HUD and its animator; the HUD steps that follow need
    /// hud and hudAnimator.
    /// </summary>
    private void EXIT_TALK_EVENT() {
        Object.Destroy(messageWindow.gameObject);
        CreateCountUpUI();
        SetNextAction(WAIT_HUD_IN);
        hudAnimator.Play("In");
    }

    private void WAIT_HUD_IN() {
        var animationState = hudAnimator.GetCurrentAnimatorStateInfo(0);
        // normalizedTime above 1.0 means one full pass of the "In" clip has played; checking the
        // state name skips frames where the Animator has not yet switched to "In".
        if( animationState.IsName("In") && ( animationState.normalizedTime > 1.0f ) ) {
            hudAnimator.Play("Count up", 0, 0);
            SoundControl.PlaySE("1UP02");
            SetNextCount();
            SetNextAction(COUNT_UP);
        }
    }

    private void COUNT_UP() {
        var animationState = hudAnimator.GetCurrentAnimatorStateInfo(0);
        if (animationState.IsName("Count up") && (animationState.normalizedTime > 1.0f)) {
            // Each finished pass advances the count by one. The first call in WAIT_HUD_IN shows 00
            // then 01; the last call here, at count 49, shows 49 then 50. That gives 50 steps in
            // total before the out animation.
            if (count < 50) {
                SetNextCount();
                hudAnimator.Play("Count up", 0, 0);
                SoundControl.PlaySE("1UP02");
            }
            else {
                SetNextAction(HUD_OUT);
            }
        }
    }
    private void HUD_OUT() {
        // Both text meshes show the final value, 50, so the two numbers match while the HUD plays
        // out.
        SetEndNumber();
        hudAnimator.Play( "Out", 0, 0 );
        SetNextAction(WAIT_HUD_OUT);
    }
    private void WAIT_HUD_OUT() {
        var animationState = hudAnimator.GetCurrentAnimatorStateInfo(0);
        // Waits until the animator is in the "Wait" state; only then is the HUD destroyed.
        if(animationState.IsName("Wait")) {
            Object.Destroy(hud);
            SetNextAction(END_TALK_EVENT);
        }
    }
    private void END_TALK_EVENT() {
        if (GameSystem.cameraControl.isEndSmooth) {
            controlRoom.SetNexSeq(ControlRoom.Seq.FREE_MOVE);
            EndEvent();
        }
    }

    protected void CreateCountUpUI() {
        Object obj = Resources.Load("Prefabs/GUI/Continue_HQ");
        // Loaded from Resources and placed at a fixed offset from the control room, away from the
        // room's own objects.
        hud = (GameObject)Object.Instantiate(obj, controlRoom.transform.position + new Vector3(-10000.0f, 10000.0f, 0.0f), Quaternion.identity);
        hudAnimator = hud.transform.FindChild("root").GetComponent<Animator>();
    }
    /// <summary>
    /// Writes the current value to the first text and the incremented value to the second, so the
    /// pair shows the step from n to n+1 that the "Count up" animation plays.
    /// </summary>
    private void SetNextCount() {
        TextMesh textMesh = hud.transform.FindChild("root/continue_count").GetComponent<TextMesh>();
        textMesh.text = count.ToString("00");
        count++;
        textMesh = hud.transform.FindChild("root/continue_count2").GetComponent<TextMesh>();
        textMesh.text = count.ToString("00");
    }
    private void SetEndNumber() {
        TextMesh textMesh = hud.transform.FindChild("root/continue_count").GetComponent<TextMesh>();
        textMesh.text = count.ToString("00");
        textMesh = hud.transform.FindChild("root/continue_count2").GetComponent<TextMesh>();
        textMesh.text = count.ToString("00");
    }

}
