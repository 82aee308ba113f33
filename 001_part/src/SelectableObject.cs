/*
 * A menu entry with a visual state: setting state plays the matching inspector-named Animator
 * state, and the selector calls Push and then Decided, LeftDecided or RightDecided as a decision
 * progresses. Locked or select-disabled entries fire none of their decided events. isPushEnd lets
 * the owner wait for the push animation before acting.
 */
using UnityEngine;
using System;

public class SelectableObject : GfMonoBehaviour
{
    /// <summary>
    /// 決定時に呼ばれます
    /// </summary>
    public event Action DecidedFunc;
    /// <summary>
    /// 決定時に呼ばれます
    /// </summary>
    public event Action LeftDecidedFunc;
    /// <summary>
    /// 決定時に呼ばれます
    /// </summary>
    public event Action RightDecidedFunc;

    [SerializeField]
    public bool enableSideDecide = false;

    public enum State
    {
        /// <summary>
        /// NONE is the initial state and plays nothing when applied.
        /// </summary>
        NOT_SEELCT = 0,
        FOCUS,
        PUSH,
        SELECTED,
        LOCK,
        NONE,
    }

    public UITarget target;

    [SerializeField]
    private bool _disableSelect = false;
    public bool disableSelect { get { return _disableSelect; } set { _disableSelect = value; } }

    [SerializeField]
    private bool _isLock = false;
    public bool isLock { get { return _isLock; } 
        // Locking switches the state to LOCK; unlocking leaves the current state unchanged.
        set { 
            if (_isLock != value)
            {
                _isLock = value;
                if (_isLock)
                {
                    state = State.LOCK;
                }
            }
        } 
    }

    /// <summary>
    /// Animator state names for each State; an empty name means that state plays nothing.
    /// </summary>
    [SerializeField] public string    notSelectStateName  = string.Empty;
    [SerializeField] public string    focusStateName      = string.Empty;
    [SerializeField] public string    pushStateName       = string.Empty;
    [SerializeField] public string    selectedStateName   = string.Empty;
    [SerializeField] public string    lockdStateName      = string.Empty;
    private State _state = State.NONE;

    /// <summary>
    /// カーソルを表示するポジション
    /// </summary>
    /// <value>The cursor position.</value>
    public Vector3 cursorPos
    {
        get
        {
            // With a UITarget child the cursor goes to it; otherwise it goes to this entry's
            // position moved 0.1 lower on z.
            if (target)
            {
                return target.gameObject.transform.position;
            }
            else
            {
                Vector3 p = transform.position;
                p.z -= 0.1f;
                return p;
            }
        }
    }

    private SelectorUI _lowLayerUI = null;
    public SelectorUI lowLayerUI { get { return _lowLayerUI; } private set { _lowLayerUI = value; } }

    public State state
    {
        get { return _state;}
        // The animation replays only when the value changes; ApplySelectState replays the same
        // state directly.
        set {
            if (_state != value)
            {
                _state = value;
                ApplySelectState();
            }
        }
    }

    private Animator _animator = null;
    public Animator animator { get { return _animator; } set { _animator = value; } }

    protected void Awake()
    {
        animator = GetComponent<Animator>();
        // Found on this object or its children; null when none exists, meaning the entry opens no
        // lower list.
        lowLayerUI = GetComponentInChildren<SelectorUI>();
        target = GetComponentInChildren<UITarget>();
        // With the initial NONE state this plays nothing.
        ApplySelectState();
    }
    
    protected void Update()
    {
    }
    

    public void ApplySelectState()
    {
        switch (state)
        {
        case State.NOT_SEELCT:
            Play(notSelectStateName);
            break;
        case State.FOCUS:
            Play(focusStateName);
            break;
        case State.PUSH:
            Play(pushStateName);
            break;
        case State.SELECTED:
            Play(selectedStateName);
            break;
        case State.LOCK:
            Play(lockdStateName);
            break;
        }
    }

    public void Play(string stateName)
    {
        // Restarts the named state at time 0 on layer 0; skipped without an Animator or with an
        // empty name.
        if (animator && stateName != string.Empty)
        {
            animator.Play(stateName, 0, 0.0f);
        }
    }

    public void Push()
    {
        state = State.PUSH;
    }

    public void Decided()
    {
        // Locked or disabled entries return without firing, and a missing handler is skipped.
        if (isLock || disableSelect) { return; }
        if (DecidedFunc != null)
        {
            DecidedFunc();
        }
    }

    public void LeftDecided()
    {
        if (isLock || disableSelect) { return; }
        if (LeftDecidedFunc != null)
        {
            LeftDecidedFunc();
        }
    }

    public void RightDecided()
    {
        if (isLock || disableSelect) { return; }
        if (RightDecidedFunc != null)
        {
            RightDecidedFunc();
        }
    }

    public bool isPushEnd()
    {
        // An entry that is not in PUSH counts as finished, so the owner does not wait on it.
        if (state != State.PUSH)
        {
            return true;
        }
        // With no push animation the push ends at once; otherwise it ends when that state is
        // current and has played past one full cycle (normalizedTime above 1).
        if (pushStateName == string.Empty
            || (pushStateName != string.Empty && animator.GetCurrentAnimatorStateInfo(0).IsName(pushStateName) && animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f))
        {
            return true;
        }
        return false;
    }
}
