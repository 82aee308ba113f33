/*
 * Base for control-room cutscenes, with the event's progress held as one delegate. Each
 * ControlRoom.BaseUpdate calls the current step once. A step either returns without change, for
 * polling such as waiting on a fade, or sets the next step. A null step means the event has ended.
 * Helpers toggle the room's stage groups and build the shared message window.
 */
using UnityEngine;

public abstract class ControlRoomEventBase {
    protected MessageWindow messageWindow;
    protected ControlRoom controlRoom;
    /// <summary>
    /// Current step; null both before InitializeEvent sets it and after EndEvent.
    /// </summary>
    private System.Action nextAction;

    protected abstract void InitializeEvent();
    /// <summary>
    /// InitializeEvent runs from here, before any derived constructor body, so it sees derived
    /// fields at their default values.
    /// </summary>
    public ControlRoomEventBase() {
        controlRoom = GameObject.FindObjectOfType<ControlRoom>();
        InitializeEvent();
    }

    public bool isEnd {
        get {
            return nextAction == null;
        }
    }
    /// <summary>
    /// Runs one step and returns whether that step ended the event.
    /// </summary>
    internal bool Update() {
        if (nextAction != null) {
            nextAction();
        }

        return isEnd;
    }

    protected void SetNextAction(System.Action nextAction) {
        this.nextAction = nextAction;
    }

    public void EndEvent() {
        nextAction = null;
    }

    /// <summary>
    /// Also shows or hides the main display's renderer, so the display hides together with the
    /// normal set.
    /// </summary>
    protected void SetNormalStageActive(bool isActive) {
        GameObject currentGroup = controlRoom.graphicGroup.transform.FindChild("normal").gameObject;
        currentGroup.SetActive(isActive);
        controlRoom.mainDisplay.renderer.enabled = isActive;
    }

    protected void SetAllPhantomStageActive(bool isActive) {
        GameObject currentGroup = controlRoom.graphicGroup.transform.FindChild("all_phantom").gameObject;
        currentGroup.SetActive(isActive);
    }

    protected void SetAllHostageStageActive(bool isActive) {
        GameObject currentGroup = controlRoom.graphicGroup.transform.FindChild("all_hostage").gameObject;
        currentGroup.SetActive(isActive);
    }

    protected void CreateMessageWindow() {
        Object obj = Resources.Load("Prefabs/GUI/MessageWindow");
        messageWindow = ((GameObject)Object.Instantiate(obj, controlRoom.transform.position, Quaternion.identity)).GetComponent<MessageWindow>();
        messageWindow.transform.parent = controlRoom.uiRoot.transform;
        messageWindow.transform.localPosition = controlRoom.messageWindowPos;
    }

}
