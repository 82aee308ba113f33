/*
 * Drives a Unity camera's position, rotation and field of view each frame by asking one of several
 * CameraModeBase strategies, picked by `mode`, for a base target, offset and FOV. It then blends
 * in an offset from the active EventCamera and smooths each part separately with SmoothDamp or
 * RotateTowards. Temporary modes (look-target, reset-to-default, copy-locator) push their own
 * smooth time and angle speed onto two stacks and pop them when they end, so the values set in
 * Awake stay at the bottom. Result mode moves any event-camera depth into `clearOffset` and eases
 * the offset toward a configured end value. Awake must run before any other member, since it fills
 * the mode table and seeds both stacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameCameraControl : GfMonoBehaviour {
    /// <summary>
    /// Values index `cameraModeSystem`; the array has Max (6) slots and Awake fills only the first
    /// four, so the None and Max slots stay null.
    /// </summary>
    public enum Mode {
        CHARACTER_TARGET = 0,
        DUMMY_CAMERA_TARGET = 1,
        COPY_LOCATOR_PARAM = 2,
        STOP = 3,
        None,
        Max
    };

    private enum SmoothMode {
        Normal,
        lookTargetMode,
        cameraSmoothResetMode,
    };

    /// <summary>
    /// カメラ奥行のデフォルト値
    /// </summary>
    public const float DEFAULT_CAMERA_Z = -45f;

    /// <summary>
    /// カメラ位置のｘ初期開始位置
    /// </summary>
    const float START_CAMERA_POSITION_X = 3f;

    public float resultFovTarget {
        get {
            return _resultFovTarget;
        }
    }

    [SerializeField]
    float minCameraShakeScale = 0.3f;
    [SerializeField]
    float maxCameraShakeScaleLength = 100f;
    /// <summary>
    /// 利用しているカメラシステム
    /// </summary>
	public CameraModeBase cameraSystem {
		// Looks up the strategy for the current mode, so every call through this property follows
		// mode changes at once.
		get { return cameraModeSystem[(uint)mode]; }
	}

    /// <summary>
    /// フラグがオンならリザルトモード
    /// </summary>
    public bool isResultMode
    {
        get
        {
            return _isResultMode;
        }
        private set
        {
            _isResultMode = value;
        }
    }
    private bool _isResultMode = false;

    [SerializeField]
    float _resultFovTarget = 35f;
    public float resultModeSmoothTime {
        get {
            return _resultModeSmoothTime;
        }
    }
    [SerializeField]
    Mode _mode;

    float eventCameraExitSmoothTime = 0.5f;

    /// <summary>
    /// カメラ制御モードシステム。モードの種類分格納されている。
    /// </summary>
    CameraModeBase[] cameraModeSystem = new CameraModeBase[(int)(Mode.Max)];	CharacterBase _targetCharacter;
	Camera _dummyCamera;
    GameObject _paramCopySorce = null;
    float _resultModeSmoothTime = 0.25f;

	public Mode mode {
		get { return _mode; }
		// The old strategy's EndCameraMode receives the incoming strategy, and the new
		// StartCameraMode runs before `_mode` is assigned, so `cameraSystem` still returns the old
		// strategy inside both hooks.
		set {
			if (_mode != value) {
				cameraModeSystem[(uint)_mode].EndCameraMode(this, cameraModeSystem[(uint)value]);
				cameraModeSystem[(uint)value].StartCameraMode(this);
				_mode = value;
			}

			// Runs even when the mode is unchanged, so setting any mode other than
			// DUMMY_CAMERA_TARGET also drops the dummy camera reference.
			if (_mode != Mode.DUMMY_CAMERA_TARGET) {
				dummyCamera = null;
			}
		}
	}

	public CharacterBase targetCharacter {
		get { return _targetCharacter; }
		set {
			_targetCharacter = value;
		}
	}

	public Camera dummyCamera {
		get { return _dummyCamera; }
		set { _dummyCamera = value; }
	}

    public GameObject paramCopySorce {
        get { return _paramCopySorce; }
        private set { _paramCopySorce = value; }
    }

    ///<summary>
    /// カメラ移動の補間時間
    /// </summary>
    Stack<float> smoothTimeStack = new Stack<float>();
    /// <summary>
    /// Top of the stack is the active position smooth time; an empty stack yields 0, which makes
    /// SmoothDamp reach its target almost at once.
    /// </summary>
    float smoothTime
    {
        get
        {
            if (smoothTimeStack == null)
            {
                return 0.0f;
            }
            if (smoothTimeStack.Count <= 0)
            {
                return 0.0f;
            }
            return smoothTimeStack.Peek();
        }
    }

    ///<summary>
    /// カメラの角度補間の速度
    /// </summary>
    Stack<float> angleSmoothSpeedStack = new Stack<float>();
	/// <summary>
	/// Peek on the stack relies on Awake having pushed the serialized base speed, which
	/// PopAngleSmoothSpeed never removes.
	/// </summary>
	float angleSmoothSpeed {
		get { return angleSmoothSpeedStack.Peek(); }
	}

    void PushSmoothTime(float time)
    {
        smoothTimeStack.Push(time);
    }

    void PopSmoothTime()
    {
        smoothTimeStack.Pop();
    }

    public void PushAngleSmoothSpeed(float speed)
    {
		angleSmoothSpeedStack.Push(speed);
    }

    /// <summary>
    /// Keeps at least one entry so `angleSmoothSpeed` always has a value to Peek; popping the last
    /// one only logs an error.
    /// </summary>
    public void PopAngleSmoothSpeed()
    {
        if (angleSmoothSpeedStack.Count > 1)
        {
			angleSmoothSpeedStack.Pop();
        }
        else
        {
            Debug.LogError("Failed PopAngleSmoothSpeed");
        }
	}

    /// <summary>
    /// カメラ挙動補間用係数。モードによって中身変更しがち。
    /// </summary>
    public Vector3 baseTarget = Vector3.zero;
    /// <summary>
    /// Event-camera contribution added on top of baseTarget + baseOffset; it is smoothed toward the
    /// value from CreateEventCameraNextOffset and written back each frame.
    /// </summary>
    public Vector3 eventCameraOffset = Vector3.zero;
    public Vector3 eventCameraSmoothVelocity = Vector3.zero;

    float _cameraShakeScale = 1.0f;
    public float cameraShakeScale
    {
        get
        {
            return _cameraShakeScale;
        }
        set
        {
            _cameraShakeScale = value;
        }
    }

    [SerializeField]
    Vector3 _offset = Vector3.zero;
    /// <summary>
    /// clearOffset is zero until result mode runs, so outside result mode this equals the
    /// serialized `_offset`.
    /// </summary>
    public Vector3 offset {
        get { return _offset + clearOffset; }
    }

    [SerializeField]
    Vector3 clearOffsetMax = Vector3.zero;

    [SerializeField]
    Vector3 defaultOffset = new Vector3(0, 4, 0);

    /// <summary>
    /// Grows only in result mode: StartResultMode seeds its z from the event-camera offset, and
    /// UpdatePositionSmooth then eases it toward defaultOffset - _offset + clearOffsetMax.
    /// </summary>
    Vector3 clearOffset = Vector3.zero;

    [SerializeField]
    float _smoothTime = 0.1f;
    [SerializeField]
    float playerPositionRate = 0.1f;
    /// <summary>
    /// Its x, y and z are added component-wise onto the mode's base quaternion in
    /// GetCameraQuaternionTarget; w is left untouched.
    /// </summary>
    Quaternion _quaternionOffset;
    public Quaternion quaternionOffset
    {
        get { return _quaternionOffset; }
        set
        {
            _quaternionOffset = value;
        }
    }

    EventCamera _eventCamera = null;
    public EventCamera eventCamera {
        get { return _eventCamera; }
        private set { _eventCamera = value; }
    }
    public EventCamera lastEventCamera = null;
    public Vector3 cameraTarget { get; protected set; }
    Quaternion cameraQuaternion { get; set; }

    private float _defaultFovy;
    public float defaultFovy {
        get { return _defaultFovy; }
        protected set { _defaultFovy = value; }
    }
    private float _defaultCharactorTargetFovy;
    public float defaultCharactorTargetFovy {
        get { return _defaultCharactorTargetFovy; }
        private set { _defaultCharactorTargetFovy = value; }
    }

    public GameObject fovParamObject
    {
        get { return _fovParamObject; }
        protected set { _fovParamObject = value; }
    }
    private GameObject _fovParamObject = null;

    Vector3 _lastTarget;
    public Vector3 lastTarget {
        get { return _lastTarget; }
        private set { _lastTarget = value; }
    }
    Quaternion _lastQuaternion;
    public Quaternion lastQuaternion {
        get { return _lastQuaternion; }
        private set { _lastQuaternion = value; }
    }

    /// <summary>
    /// While true, Update applies every parameter with no smoothing; only the copy-locator mode
    /// sets it.
    /// </summary>
    bool cutAllSmooth = false;
    SmoothMode smoothMode = SmoothMode.Normal;
    Quaternion startRotation = new Quaternion();
    Vector3 startPosition = new Vector3();
    /// <summary>
    /// Stores the current pose as the start of a blend; GetCameraQuaternionTarget then turns the
    /// camera in proportion to how far it has travelled. Each call must be paired with
    /// EndLookTarget so the two stacks stay balanced.
    /// </summary>
    public void StartLookTarget(Vector3 lookTarget, float smoothTime, float angleSmoothSpeed)
    {
        smoothMode = SmoothMode.lookTargetMode;

        startRotation = transform.rotation;
        startPosition = transform.position;
        PushSmoothTime(smoothTime);
        PushAngleSmoothSpeed(angleSmoothSpeed);
    }

    public void EndLookTarget()
    {
        PopSmoothTime();        
        PopAngleSmoothSpeed();
        smoothMode = SmoothMode.Normal;
    }
    public void StartCopyLocatorParamMode(GameObject srcObject)
    {
        StartCopyLocatorParamMode(srcObject, Vector3.zero);
    }
    /// <summary>
    /// Does nothing unless the source object has a child named "FOV", which becomes
    /// `fovParamObject`. The mode switch happens before `paramCopySorce` is assigned, so the new
    /// strategy's StartCameraMode cannot see the source yet. The pushed 0.01 s smooth time and 360
    /// deg/s rotation, plus cutAllSmooth, make the camera snap to the locator.
    /// </summary>
    public void StartCopyLocatorParamMode(GameObject srcObject, Vector3 offset)
    {
        if (!srcObject)
        {
            return;
        }

        Transform ftf = srcObject.transform.FindChild("FOV");
        if (!ftf)
        {
            return;
        }
        mode = Mode.COPY_LOCATOR_PARAM;
        paramCopySorce = srcObject;
        paramCopySorceOffset = offset;
        fovParamObject = ftf.gameObject;
        PushSmoothTime(0.01f);
        PushAngleSmoothSpeed(360f);

        ResetCameraPos();
        cutAllSmooth = true;
    }
    /// <summary>
    /// Only pops the stacks when still in COPY_LOCATOR_PARAM, so a second call, or a call after
    /// another mode change, leaves the stacks alone.
    /// </summary>
    public void EndCopyLocatorParamMode(bool isReset = true)
    {
        if (mode == Mode.COPY_LOCATOR_PARAM)
        {
            PopSmoothTime();
            PopAngleSmoothSpeed();
            GameSystem.cameraControl.mode = Mode.CHARACTER_TARGET;
            if (isReset)
            {
                ResetCameraPos();
            }
            cutAllSmooth = false;
        }
    }

    public Vector3 paramCopySorceOffset = Vector3.zero;

    public EventCamera GetEventCamera()
    {
        return eventCamera;
    }

    /// <summary>
    /// Registers with GameSystem first, then builds one strategy per concrete mode, which must all
    /// exist before the `mode` setter or `cameraSystem` is used.
    /// </summary>
    void Awake() {
        GameSystem.instance.SetCameraControl(this);

        for (int i = 0; i < cameraModeSystem.Length; ++i)
        {
            cameraModeSystem[i] = null;
        }
        cameraModeSystem[(int)Mode.CHARACTER_TARGET] = new CharacterTargetMode(this);
        cameraModeSystem[(int)Mode.STOP] = new CameraStopMode(this);
        cameraModeSystem[(int)Mode.COPY_LOCATOR_PARAM] = new CameraCopyLocatorParamMode(this);
        cameraModeSystem[(int)Mode.DUMMY_CAMERA_TARGET] = new CameraDummyCameraTargetMode(this);

        defaultFovy = GetComponent<Camera>().fieldOfView;
        // Converts the FOV to radians and scales it by playerPositionRate; with a 60° FOV and rate
        // 0.1 this gives about 0.105.
        defaultCharactorTargetFovy = (Mathf.PI / 180.0f) * GetComponent<Camera>().fieldOfView * playerPositionRate;

        if (mode != Mode.STOP) 
        {
            // With `_offset` (0,4,0) the camera starts at (3,4,-45); clearOffset is still zero
            // here.
            transform.position = cameraTarget = new Vector3(START_CAMERA_POSITION_X, 0.0f, DEFAULT_CAMERA_Z) + offset;
        }
        else
        {
            cameraTarget = transform.position;
        }
        // Base entries for both stacks; every later Push/Pop pair works above these.
        smoothTimeStack.Push(_smoothTime);
        angleSmoothSpeedStack.Push(_angleSmoothSpeed);
    }

    ///<summary>
    ///GameSystemインスタンスからこのCameraControlインスタンス解除
    ///</summary>
    void OnDestroy() {
        GameSystem.instance.SetCameraControl(null);
    }

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Ignores repeated assignment of the same camera.
    /// </summary>
    public void SetEventCamera(EventCamera ev)
    {
       
        if (eventCamera == ev)
        {
            return;
        }

        // When switching directly from one event camera to another, the new camera is rejected if
        // it lies on the left of a character facing the normal direction, or not on the left of a
        // character facing the other way. With no target character neither branch returns.
        if (ev && eventCamera)
        {

            if (targetCharacter && targetCharacter.isNormalBodyDirection())
            {
                if (targetCharacter && targetCharacter.isLeft(ev.gameObject))
                {
                    return;
                }
            }
            else
            {
                if (targetCharacter && !targetCharacter.isLeft(ev.gameObject))
                {
                    return;
                }
            }
        }

        if (eventCamera != ev)
        {
            lastEventCamera = eventCamera;
            eventCamera = ev;
            // Entering a fixed camera anchors on it; any other change lets the previous fixed
            // camera hand its position back to the mode's target.
            if (eventCamera && eventCamera.isFixed && !cameraSystem.disableEventCamera)
            {
                SetFixCameraStartPos();
            }
            else
            {
                SetEventCameraEndPos(lastEventCamera);
            }
        }
    }

    private void SetEventCameraEndPos(EventCamera fixEventcamera)
    {
        if(fixEventcamera && fixEventcamera.isFixed && !cameraSystem.disableEventCamera)
        {
            SetFixCameraEndPos(fixEventcamera);
        }        
    }

    /// <summary>
    /// Moves the z part of the event-camera offset into clearOffset, so the depth reached stays in
    /// `offset` and the event offset restarts from zero. Example: eventCameraOffset.z = -10 gives
    /// clearOffset (0,0,-10) and eventCameraOffset.z 0.
    /// </summary>
    public void StartResultMode()
    {
        SetEventCameraEndPos(eventCamera);
        isResultMode = true;
        clearOffset = Vector3.zero;
        clearOffset.z += eventCameraOffset.z;
        eventCameraOffset.z = 0.0f;
    }

    /// <summary>
    /// Switches to CHARACTER_TARGET and pushes its own smooth values; ApplyCameraParameter pops
    /// them through EndReturnDefaultCamera once CheckEndSmooth reports the camera has settled.
    /// </summary>
    public void ReturnDefaultCamera(float lookSpeed, float lookEndDispAngleSpeed)
    {
        GameSystem.cameraControl.mode = Mode.CHARACTER_TARGET;
        smoothMode = SmoothMode.cameraSmoothResetMode;

        startRotation = transform.rotation;
        startPosition = transform.position;
        PushSmoothTime(lookSpeed);
        PushAngleSmoothSpeed(lookEndDispAngleSpeed);        
    }

    void EndReturnDefaultCamera()
    {
        PopSmoothTime();
        PopAngleSmoothSpeed();
        smoothMode = SmoothMode.Normal;
    }

    /// <summary>
    /// Takes the fixed camera's position as baseTarget and the current distance to it as
    /// eventCameraOffset, so baseTarget + eventCameraOffset equals the current position and the
    /// camera does not jump. The CreateNextPosition and CreateEventCameraNextOffset results are not
    /// used here.
    /// </summary>
    void SetFixCameraStartPos()
    {
        Vector3 baseOffset = offset;
        Vector3 nextBaseTarget;
        Quaternion baseQuaternion;

        Vector3 nextEventCameraOffset;
        float eventCameraOffsetSmoothTime;
        float smoothTimeScale = 1.0f;
        float fieldOfViewTarget = defaultFovy;
        CreateNextPosition(ref baseOffset, out nextBaseTarget, out baseQuaternion, ref smoothTimeScale, ref fieldOfViewTarget, false);
        CreateEventCameraNextOffset(eventCamera, out nextEventCameraOffset, out eventCameraOffsetSmoothTime);

        baseTarget = eventCamera.transform.position;
        eventCameraOffset = transform.position - eventCamera.transform.position;
    }
    /// <summary>
    /// Sets baseTarget to the mode's next target and picks eventCameraOffset so that baseTarget +
    /// baseOffset + eventCameraOffset equals the current position. It then zeroes every SmoothDamp
    /// velocity, so the blend back starts from rest.
    /// </summary>
    void SetFixCameraEndPos(EventCamera fixEventcamera)
    {
        Vector3 baseOffset = offset;
        Vector3 nextBaseTarget;
        Quaternion baseQuaternion;

        Vector3 nextEventCameraOffset;
        float eventCameraOffsetSmoothTime;
        float smoothTimeScale = 1.0f;
        float fieldOfViewTarget = defaultFovy;
        CreateNextPosition(ref baseOffset, out nextBaseTarget, out baseQuaternion, ref smoothTimeScale, ref fieldOfViewTarget, false);
        CreateEventCameraNextOffset(fixEventcamera, out nextEventCameraOffset, out eventCameraOffsetSmoothTime);

        baseTarget = nextBaseTarget;
        eventCameraOffset = transform.position - (baseTarget + baseOffset);

        smoothVelocity = Vector3.zero;
        eventCameraSmoothVelocity = Vector3.zero;
        clearOffsetSmoothVelocity = Vector3.zero;
        fovSmoothVelocity = 0.0f;
    }
    public float fovSmoothVelocity;
    public Vector3 smoothVelocity;
    public Vector3 clearOffsetSmoothVelocity;
    /// <summary>
    /// STOP leaves the transform untouched; lastTarget and lastQuaternion keep this frame's values
    /// for outside readers.
    /// </summary>
    void Update() {
        if (mode != Mode.STOP)
        {
            ApplyCameraParameter(cutAllSmooth);

            lastTarget = baseTarget;
            lastQuaternion = cameraQuaternion;
        }
    }
    /// <summary>
    /// Repeats ApplyCameraParameter's target calculation without any smoothing, giving the pose the
    /// camera is heading for; CheckEndSmooth uses it to measure the remaining distance.
    /// </summary>
    void CreateBaseTarget(out Vector3 target, out Quaternion baseQuaternion, out float calcFieldOfViewTarget, bool cutSmooth)
    {
        Vector3 baseOffset = offset;
        Vector3 nextBaseTarget;
        Vector3 nextEventCameraOffset;
        float eventCameraOffsetSmoothTime;

        float smoothTimeScale = 1.0f;
        calcFieldOfViewTarget = defaultFovy;
        CreateNextPosition(ref baseOffset, out nextBaseTarget, out baseQuaternion, ref smoothTimeScale, ref calcFieldOfViewTarget, cutSmooth);

        CreateEventCameraNextOffset(eventCamera, out nextEventCameraOffset, out eventCameraOffsetSmoothTime);
        if (eventCamera && eventCamera.isFixed && !cameraSystem.disableEventCamera && !isResultMode)
        {
            nextBaseTarget = eventCamera.transform.position;
            baseOffset = Vector3.zero;
        }

        target = cameraSystem.MargePosition(nextBaseTarget, baseOffset, nextEventCameraOffset);
        baseQuaternion = GetCameraQuaternionTarget(target, baseQuaternion);
    }

    /// <summary>
    /// Order matters: base3_target is merged from the unsmoothed targets and only sets the rotation
    /// aim. The position comes from the smoothed targets, so the camera turns toward where it will
    /// end up while it is still travelling.
    /// </summary>
    private void ApplyCameraParameter(bool cutSmooth)
    {
        Vector3 baseOffset = offset;
        Vector3 nextBaseTarget;

        float eventCameraOffsetSmoothTime;
        Vector3 nextEventCameraOffset;
        float smoothTimeScale = 1.0f;
        float calcFieldOfViewTarget = _defaultFovy;
        Quaternion baseQuaternion;

        CreateNextPosition(ref baseOffset, out nextBaseTarget, out baseQuaternion, ref smoothTimeScale, ref calcFieldOfViewTarget, cutSmooth);
        CreateEventCameraNextOffset(eventCamera, out nextEventCameraOffset, out eventCameraOffsetSmoothTime);

        //マージ
        Vector3 base3_target = cameraSystem.MargePosition(nextBaseTarget, baseOffset, nextEventCameraOffset);

        //補間
        UpdatePositionSmooth(ref nextBaseTarget, cutSmooth, smoothTime * smoothTimeScale);
        UpdateEventCameraOffsetSmooth(ref nextEventCameraOffset, cutSmooth, eventCameraOffsetSmoothTime);

        // A fixed event camera replaces the mode target with its own position and drops the base
        // offset, leaving only the smoothed event offset relative to it; result mode skips this.
        if (eventCamera && eventCamera.isFixed && !cameraSystem.disableEventCamera && !isResultMode)
        {
            nextBaseTarget = eventCamera.transform.position;
            baseOffset = Vector3.zero;
        }

        Vector3 target = cameraSystem.MargePosition(nextBaseTarget, baseOffset, nextEventCameraOffset);

        Quaternion target_q = GetCameraQuaternionTarget(base3_target, baseQuaternion);
        UpdateRotationSmooth(cutSmooth, target_q);
        UpdateFovSmooth(cutSmooth, calcFieldOfViewTarget);

        //座標セット
        transform.position = target;
        baseTarget = nextBaseTarget;
        eventCameraOffset = nextEventCameraOffset;
        // The distance along z between the unshifted base position and the final camera drives the
        // shake scale.
        cameraShakeScale = CalcCameraShakeScale(baseTarget + baseOffset, target);

        if(smoothMode == SmoothMode.cameraSmoothResetMode)
        {
            if (CheckEndSmooth())
            {
                EndReturnDefaultCamera();
            }
        }
    }

    /// <summary>
    /// Smooth time is chosen in order: result mode, then the active event camera's time, else the
    /// 0.5 s exit time.
    /// </summary>
    private void UpdateFovSmooth(bool cutSmooth, float targetFov)
    {
        if (!cutSmooth)
        {
            float smoothTimeTmp = eventCameraExitSmoothTime;
            if (isResultMode)
            {
                smoothTimeTmp = resultModeSmoothTime;
            }
            else if (eventCamera)
            {
                smoothTimeTmp = eventCamera.smoothTime;
            }
            camera.fieldOfView = Mathf.SmoothDamp(camera.fieldOfView, targetFov, ref fovSmoothVelocity, smoothTimeTmp);
        }
        else
        {
            camera.fieldOfView = targetFov;
            fovSmoothVelocity = 0.0f;
        }
    }

    private void UpdateRotationSmooth(bool cutSmooth, Quaternion targetQ)
    {
        if (!cutSmooth)
        {
            // For example, 360 deg/s at 1/60 s allows 6° per frame; a zero step, such as a paused
            // deltaTime or a zero speed, snaps straight to the target.
            if (!Mathf.Approximately(Time.deltaTime * angleSmoothSpeed,0.0f))
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, targetQ, Time.deltaTime * angleSmoothSpeed);
            }
            else
            {
                transform.rotation = targetQ;
            }
        }
        else
        {
            transform.rotation = targetQ;
        }
    }

    /// <summary>
    /// Lets the strategy update its own smoothing first. A near-zero deltaTime skips SmoothDamp and
    /// keeps the raw target.
    /// </summary>
    private void UpdatePositionSmooth(ref Vector3 nextBaseTarget,bool cutSmooth,float smoothTimeTmp)
    {
        cameraSystem.UpdateSmooth(cutSmooth);

        if (!cutSmooth)
        {
            float lastBaseTargetX = nextBaseTarget.x;
            if (!Mathf.Approximately(Time.deltaTime, 0.0f))
            {
                    nextBaseTarget = Vector3.SmoothDamp(baseTarget, nextBaseTarget, ref smoothVelocity, smoothTimeTmp);
            }

            // Modes without X smoothing keep the unsmoothed x, so horizontal tracking is immediate
            // while y and z still ease; result mode always smooths x.
            if (!cameraSystem.enableXSmooth && (!isResultMode))
            {
                nextBaseTarget.x = lastBaseTargetX;
            }

            if (isResultMode)
            {
                // offset = _offset + clearOffset, so clearOffset eases toward defaultOffset -
                // _offset + clearOffsetMax and offset toward defaultOffset + clearOffsetMax.
                // Example: _offset (0,2,0), defaultOffset (0,4,0), clearOffsetMax (0,0,-5) gives a
                // target of (0,2,-5) and a final offset of (0,4,-5).
                Vector3 endClearOffset = defaultOffset - _offset + clearOffsetMax;
                clearOffset = Vector3.SmoothDamp(clearOffset, endClearOffset, ref clearOffsetSmoothVelocity, _resultModeSmoothTime);
            }
        }
        else
        {
            // Clearing the velocity keeps a later smoothed frame from inheriting momentum from
            // before the cut.
            smoothVelocity = Vector3.zero;
        }
    }

    private void UpdateEventCameraOffsetSmooth(ref Vector3 nextEventCameraOffset,bool cutSmooth , float eventCameraOffsetSmoothTime)
    {
        if (!cutSmooth)
        {
            if (!Mathf.Approximately(Time.deltaTime, 0.0f))
            {
                    nextEventCameraOffset = Vector3.SmoothDamp(eventCameraOffset, nextEventCameraOffset, ref eventCameraSmoothVelocity, eventCameraOffsetSmoothTime);
            }

        }
        else
        {
            eventCameraSmoothVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// カメラの次の予定位置を取得
    /// </summary>
    /// <param name="baseOffset">基準となるターゲットからのオフセット</param>
    /// <param name="nextBaseTarget">基礎となるターゲットの位置。イベントカメラ等の影響含まない</param>
    /// <param name="baseQuaternion">基礎となるクォータニオン。ターゲットが変更になったらぐりんと変更されるようなやつ</param>
    /// <param name="cutSmooth">true:補間しない</param>
    public void CreateNextPosition(ref Vector3 baseOffset, out Vector3 nextBaseTarget, out Quaternion baseQuaternion, ref float smoothTimeScale, ref float fieldOfViewTarget, bool cutSmooth) {

        baseQuaternion = Quaternion.identity;
        nextBaseTarget = Vector3.zero;

        cameraSystem.CreateBaseTarget(out nextBaseTarget, out baseQuaternion, ref smoothTimeScale, ref baseOffset, ref fieldOfViewTarget);
    }

    /// <summary>
    /// Checks in order: a strategy that disables event cameras gets zero offset and zero time;
    /// result mode eases to zero over the result time; an active camera supplies its offset;
    /// otherwise the offset eases back to zero over the exit time.
    /// </summary>
    public void CreateEventCameraNextOffset( EventCamera eventCam, out Vector3 nextEventCameraOffset, out float eventCameraOffsetSmoothTime) {

        nextEventCameraOffset = Vector3.zero;

        if(cameraSystem.disableEventCamera) {
            eventCameraOffsetSmoothTime = 0.0f;
            return;
        }

        if (isResultMode)
        {
            nextEventCameraOffset = Vector3.zero;
            eventCameraOffsetSmoothTime = _resultModeSmoothTime;
            return;
        }

        if (eventCam) {
            nextEventCameraOffset = eventCam.GetEventCameraOffset(this);
            eventCameraOffsetSmoothTime = eventCam.smoothTime;
        } else {
            eventCameraOffsetSmoothTime = eventCameraExitSmoothTime;
        }
    }

    /// <summary>
    /// In both blend modes the fraction is 1 - current/start squared distance to the end position;
    /// for example, a start of 100 and a current of 25 give 0.75. Quaternion.Lerp clamps it, so a
    /// camera farther than at the start uses the start rotation. Look-target mode blends toward the
    /// base quaternion without quaternionOffset, while reset mode blends toward the offset result.
    /// </summary>
    Quaternion GetCameraQuaternionTarget(Vector3 smoothEndPosition,Quaternion baseQuaternion)
    {
        Quaternion result = baseQuaternion;

        result.x += quaternionOffset.x;
        result.y += quaternionOffset.y;
        result.z += quaternionOffset.z;

        if (smoothMode == SmoothMode.lookTargetMode)
        {
            Vector3 vecEndTo = transform.position - smoothEndPosition;
            Vector3 vecStartTo = startPosition - smoothEndPosition;

            if (Mathf.Abs(vecStartTo.sqrMagnitude) > float.Epsilon)
            {
                float endVecLength = 1.0f - (vecEndTo.sqrMagnitude / vecStartTo.sqrMagnitude);
                return Quaternion.Lerp(startRotation, baseQuaternion, endVecLength);
            }
            else
            {
                return baseQuaternion;
            }
        }

        if (smoothMode == SmoothMode.cameraSmoothResetMode)
        {
            Vector3 vecEndTo = transform.position - smoothEndPosition;
            Vector3 vecStartTo = startPosition - smoothEndPosition;

            if (Mathf.Abs(vecStartTo.sqrMagnitude) > float.Epsilon)
            {
                float endVecLength = 1.0f - (vecEndTo.sqrMagnitude / vecStartTo.sqrMagnitude);
                return Quaternion.Lerp(startRotation, result, endVecLength);
            }
            else
            {
                return result;
            }
        }

        return result;
    }

    /// <summary>
    /// The depth gap is clamped to 0..maxCameraShakeScaleLength and mapped linearly down to
    /// minCameraShakeScale. With 100 and 0.3: a gap of 45 gives 0.55, 80 gives 0.3 after clamping,
    /// and a negative gap gives 1.
    /// </summary>
    float CalcCameraShakeScale(Vector3 baseTarget,Vector3 target)
    {
        float result;

        float z = baseTarget.z - target.z;
        z = Mathf.Clamp(z, 0.0f, maxCameraShakeScaleLength);
        result = (maxCameraShakeScaleLength - z) / maxCameraShakeScaleLength;
        result = Mathf.Clamp(result, minCameraShakeScale, 1.0f);

        return result;
    }

    [SerializeField]
    float _angleSmoothSpeed;

    /// <summary>
    /// Temporarily switches to resetMode, if given, and applies every parameter unsmoothed. The
    /// restore runs the mode setter again, so both mode hooks fire twice and dummyCamera is cleared
    /// unless the final mode is DUMMY_CAMERA_TARGET.
    /// </summary>
    public void ResetCameraPos(Mode resetMode = Mode.None)
    {
        Mode saveMode = mode;
        if (resetMode != Mode.None)
        {
            mode = resetMode;
        }
        ApplyCameraParameter(true);
        smoothVelocity = Vector3.zero;
        eventCameraSmoothVelocity = Vector3.zero;

        //lastTarget...現在のカメラのベース位置    
        lastTarget = transform.position;
        //lastQuaternion...現在のカメラの角度
        lastQuaternion = transform.rotation;
        mode = saveMode;
    }

    /// <summary>
    /// Settled means the camera is within about 0.32 units of the target (squared distance below
    /// 0.1), its right vector is within 1° of the target's, and the FOV is within 0.5°.
    /// </summary>
    public bool CheckEndSmooth()
    {
        Vector3 next_baseTarget;
        Quaternion baseQuaternion;
        float calcFov;
        CreateBaseTarget(out next_baseTarget, out baseQuaternion, out calcFov, true);

        Quaternion targetCamera_q = GetCameraQuaternionTarget(next_baseTarget, baseQuaternion);
        Vector3 normalVec2 = targetCamera_q * new Vector3(1, 0, 0);
        Vector3 normalVec1 = transform.rotation * new Vector3(1, 0, 0);
        float normalAngle = Vector3.Angle(normalVec2, normalVec1);

        Vector3 myVector = next_baseTarget - transform.position;
        float FovAnglesDef = Mathf.Abs(calcFov - this.camera.fieldOfView);
        if (myVector.sqrMagnitude < 0.1f && normalAngle < 1.0f && FovAnglesDef < 0.5f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requires both this camera's own convergence and the current strategy's report.
    /// </summary>
    public bool isEndSmooth {
        get {
            return (CheckEndSmooth() && cameraSystem.isEndSmooth);
        }
    }
}
