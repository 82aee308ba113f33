/*
 * Keeps a list of SelectableObject children with one focused index, moves focus with optional
 * wrap-around while skipping disabled entries, and places an optional cursor on the focused entry.
 * Decide or SideDecide only records a request. The layer update, when no animation is awaited,
 * then fires the Decide callback, pushes the entry and switches to RequestExecWait. Once the
 * entry's push animation and the cursor's decide animation end, the Decided callback and the
 * entry's own event run and the request clears. While a request is pending, navigation and new
 * decisions are refused.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectorUI : UIBase
{
    /// <summary>
    /// When false, focus stops at the first and last entries instead of wrapping.
    /// </summary>
    [SerializeField]
    private bool isLoopCursor = true;

    protected List<SelectableObject> selectableObjectList;

    [SerializeField]
    public UICursor cursorObject;
    /// <summary>
    /// The decided callback and entry action captured by SetDecideAction, each consumed once by
    /// ExecDecide.
    /// </summary>
    private Action<SelectorUI, SelectableObject> _DecidedFunc;
    public event Action<SelectorUI, SelectableObject> DecideFunc;
    public event Action<SelectorUI, SelectableObject> LeftDecideFunc;
    public event Action<SelectorUI, SelectableObject> RightDecideFunc;
    public event Action<SelectorUI, SelectableObject> DecidedFunc;
    public event Action<SelectorUI, SelectableObject> LeftDecidedFunc;
    public event Action<SelectorUI, SelectableObject> RightDecidedFunc;
    public event Action<SelectableObject> RejectFunc;
    private Action _SelectableObjectDecidedFunc;

    public event Action<SelectorUI, SelectableObject> ForcusChangeFunc;

    /// <summary>
    /// None means idle; RequestExecWait means a decision is waiting for animations to end.
    /// </summary>
    public enum Request
    {
        Decide          = 0,
        LeftDecide      = 1,
        RighDecide      = 2,
        RequestExecWait = 3,
        None            = 4,
    }

    public enum SideDir
    {
        Left            = 0,
        Right           = 1,
    }

    #region プロパティ
    private Request _request = Request.None;
    public Request request { get { return _request;} set { _request = value; } }

    private int _focusIndex = 0; 
    public int focusIndex { get { return _focusIndex; } 
        private set 
        {
            // Out-of-range values jump to the other end instead of wrapping by modulo: with 3
            // entries, 3 or more becomes 0 and -1 or less becomes 2.
            _focusIndex = value;

            if (selectableObjectList.Count <= _focusIndex)
            {
                _focusIndex = 0;
            }
            if (_focusIndex < 0)
            {
                _focusIndex = selectableObjectList.Count - 1;
            }
        } 
    }

    public SelectableObject this[string menuObjectName]
    {
        get
        {
            // Returns the first entry with that GameObject name, skipping destroyed ones; null
            // when none matches.
            foreach(SelectableObject obj in selectableObjectList)
            {
                if (obj && obj.name == menuObjectName)
                {
                    return obj;
                }
            }
            return null;
        }
    }

    public SelectableObject this[int menuIndex]
    {
        get
        {
            // No wrapping here, so an index outside the list throws.
            return selectableObjectList[menuIndex];
        }
    }
    #endregion

    #region アウタライン

    protected void Awake()
    {
        base.Awake();
        selectableObjectList = new List<SelectableObject>();
        // Only direct children are collected, in hierarchy order; children without a
        // SelectableObject are skipped.
        for (int i = 0; i < transform.childCount; ++i)
        {
            SelectableObject obj = transform.GetChild(i).gameObject.GetComponent<SelectableObject>();
            if (obj)
            {
                selectableObjectList.Add(obj);
            }
        }
        LayerUpdate += SelectorUI_LayerUpdate;
    }

    protected void Update()
    {
        // Recomputed each frame before base.Update runs, so the flag reflects any pending request.
        isInputReject = CheckRejectRequest();
        base.Update();
    }
    #endregion

    #region 内部メソッド

    private void SelectorUI_LayerUpdate(UIBase obj)
    {
        // Requests stay queued while isWaitingAnime is set.
        if (isWaitingAnime) { return; }
        
        switch (request)
        {
        case Request.Decide:
            SetDecideAction(DecideFunc, DecidedFunc, selectableObjectList[focusIndex].Decided);
            break;
        case Request.LeftDecide:
            SetDecideAction(LeftDecideFunc, LeftDecidedFunc, selectableObjectList[focusIndex].LeftDecided);
            break;
        case Request.RighDecide:
            SetDecideAction(RightDecideFunc, RightDecidedFunc, selectableObjectList[focusIndex].RightDecided);
            break;
        case Request.RequestExecWait:
            // The entry's push animation must finish, and the cursor's decide animation too when a
            // cursor exists, before the decision executes.
            if (selectableObjectList[focusIndex].isPushEnd())
            {
                if (cursorObject && !cursorObject.isEndDecideAnime)
                {
                    break;
                }
                ExecDecide(cursorObject);
            }
            break;
        }
    }

    private void SetDecideAction(Action<SelectorUI, SelectableObject> decideFunc, Action<SelectorUI, SelectableObject> decidedFunc, Action selectableObjectAction)
    {
        if (cursorObject)
        {
            cursorObject.SetDecideAnime();
        }

        if (decideFunc != null)
        {
            decideFunc(this, selectableObjectList[focusIndex]);
        }
        
        // Push puts the entry into PUSH, which RequestExecWait later checks through isPushEnd.
        selectableObjectList[focusIndex].Push();

        request = Request.RequestExecWait;
        _DecidedFunc = decidedFunc;
        _SelectableObjectDecidedFunc = selectableObjectAction;
    }

    private void ExecDecide(UICursor cursor)
    {
        if (_DecidedFunc != null)
        {
            // Each callback is cleared after one call, so a later request cannot run it again.
            _DecidedFunc(this, selectableObjectList[focusIndex]);
            _DecidedFunc = null;
        }
        if (_SelectableObjectDecidedFunc != null)
        {
            _SelectableObjectDecidedFunc();
            _SelectableObjectDecidedFunc = null;
        }

        // Clearing the request lets CheckRejectRequest accept navigation and decisions again.
        request = Request.None;
    }
    #endregion

    #region 公開関数

    public void SetNext(int moveCount = 1)
    {
        if (CheckRejectRequest())
        {
            return;
        }
        // The select sound plays only when focus actually moved.
        if (ChangeFocusIndex(true, moveCount))
        {
            SoundControl.PlaySE("UI_Select");
        }
    }

    public void SetPrev(int moveCount = 1)
    {
        if (CheckRejectRequest())
        {
            return;
        }
        if (ChangeFocusIndex(false, moveCount))
        {
            SoundControl.PlaySE("UI_Select");
        }
    }

    public void EnableCursor(bool enable)
    {
        if (cursorObject)
        {
            cursorObject.gameObject.SetActive(enable);
            if (enable)
            {
                // Re-applying the current index refreshes its states, the cursor position and
                // ForcusChangeFunc.
                ForceRefreshCursorPos(focusIndex);
            }
        }
    }

    private bool ChangeFocusIndex(bool isNext, int moveCount = 1)
    {
        int oldFocusIndex = focusIndex;
        int next = oldFocusIndex;
        bool isGetNext = false;
        // Each step searches from the previous step's result, so focusIndex is moved temporarily.
        // Example with 4 entries, focus 0, wrapping and none disabled: moveCount 2 finds 1 and
        // then 2, focus is restored to 0 and then refreshed to 2.
        for (int i = 0; i < moveCount; i++)
        {
            focusIndex = next;
            if (GetNextFocusIndex(isNext, out next))
            {
                isGetNext = true;
            }
            else
            {
                // A blocked step ends the walk at the last entry reached.
                break;
            }
        }

        if (isGetNext)
        {
            // Restored first, so ForceRefreshCursorPos clears the entry that was focused before
            // the move.
            focusIndex = oldFocusIndex;
            ForceRefreshCursorPos(next);
        }
        else
        {
            oldFocusIndex = focusIndex;
        }

        return isGetNext;
    }

    public void ForceRefreshCursorPos(int nextIndex)
    {
        // States are applied explicitly as well, so the animations replay even when a state was
        // already set.
        selectableObjectList[focusIndex].state = SelectableObject.State.NOT_SEELCT;
        selectableObjectList[focusIndex].ApplySelectState();
        selectableObjectList[nextIndex].state = SelectableObject.State.FOCUS;
        selectableObjectList[nextIndex].ApplySelectState();

        // Focus is updated before RefreshCursorPos and the callback so both see the new entry.
        focusIndex = nextIndex;

        RefreshCursorPos();

        if (ForcusChangeFunc != null)
        {
            ForcusChangeFunc(this, selectableObjectList[focusIndex]);
        }
    }

    private bool GetNextFocusIndex(bool isNext, out int nextValue)
    {
        int focus = focusIndex;
        nextValue = focus;
        // Steps one entry at a time through the wrapping focusIndex setter, skipping
        // select-disabled entries, until a selectable one turns up or the search returns to the
        // start. Example with 3 entries, wrapping, focus 2 and entry 0 disabled: next moves from 2
        // to 0, skips it and stops at 1.
        do
        {
            if (isNext)
            {
                // Without wrapping, a list end or a disabled neighbour stops the search, so
                // disabled entries are not skipped in that mode.
                if (!isLoopCursor && isRightEnd)
                {
                    int oldFocusIndex = focus;
                    focusIndex = oldFocusIndex;
                    nextValue = oldFocusIndex;
                    return false;
                }
                focusIndex++;
            }
            else
            {
                if (!isLoopCursor && isLeftEnd)
                {
                    int oldFocusIndex = focus;
                    focusIndex = oldFocusIndex;
                    nextValue = oldFocusIndex;
                    return false;
                }
                focusIndex--;
            }

            if (!selectableObjectList[focusIndex].disableSelect)
            {
                nextValue = focusIndex;
                // The search only probes; focus is put back on every path before returning.
                focusIndex = focus;
                break;
            }
        } while (focus != focusIndex);
        focusIndex = focus;
        // False when no other entry is selectable, for example when all other entries are
        // disabled.
        return focusIndex != nextValue;
    }

    private void RefreshCursorPos()
    {
        if (cursorObject)
        {
            cursorObject.transform.position = selectableObjectList[focusIndex].cursorPos;
        }
    }

    public SelectorUI GetLowLayerUI()
    {
        // The focused entry's nested selector, or null when it has none.
        return selectableObjectList[focusIndex].lowLayerUI;
    }    

    #region フォーカス操作
    public void ClearForcus()
    {
        // Resets focus without moving the cursor or firing ForcusChangeFunc; every entry returns
        // to NOT_SEELCT.
        focusIndex = 0;
        HideForcus();
    }

    public void HideForcus()
    {
        foreach (var so in selectableObjectList)
        {
            so.state = SelectableObject.State.NOT_SEELCT;
        }
    }
    #endregion

    public void Decide()
    {
        if (CheckRejectRequest())
        {
            return;
        }
        // The decide sound plays before the lock check, so a locked or disabled entry still makes
        // it before RejectFunc runs.
        SoundControl.PlaySE(SoundControl.SE_ID.UI_Decide);

        if (selectableObjectList[focusIndex].isLock || selectableObjectList[focusIndex].disableSelect)
        {
            if (RejectFunc != null)
            {
                RejectFunc(selectableObjectList[focusIndex]);
            }
            return;
        }

        // Only queues the decision; SelectorUI_LayerUpdate carries it out.
        request = Request.Decide;
    }

    public void SideDecide(SideDir dir)
    {
        if (CheckRejectRequest())
        {
            return;
        }

        // Side decisions need a live entry that opts in through enableSideDecide; otherwise they
        // are ignored and play no sound.
        if (!selectableObjectList[focusIndex]
            || !selectableObjectList[focusIndex].enableSideDecide)
        {
            return;
        }

        if (selectableObjectList[focusIndex].isLock || selectableObjectList[focusIndex].disableSelect)
        {
            if (RejectFunc != null)
            {
                RejectFunc(selectableObjectList[focusIndex]);
            }
            return;
        }

        if (dir == SideDir.Left)
        {
            request = Request.LeftDecide;
        }
        else
        {
            request = Request.RighDecide;
        }
    }

    protected virtual bool CheckRejectRequest()
    {
        // Overridable; by default, input is refused while disabled or while a decision is still in
        // progress.
        return isEnabled == false || request != Request.None;
    }


	/// <summary>
	/// 出力中の要素番号に対しての左要素
	/// 自分に戻ってきたら 要素一つ
	/// </summary>
	/// <value><c>true</c> if this instance is left end; otherwise, <c>false</c>.</value>
    public bool isLeftEnd
    {
        get 
        {
            // Probes the left neighbour through the wrapping setter, then restores focus. True
            // when that neighbour is disabled or the step wrapped: with 3 entries and focus 0 the
            // probe lands on 2, and 0 <= 2 gives true; a single entry always counts as an end.
            int oldFocusIndex = focusIndex;
            focusIndex--;
            int newFocusIndex = focusIndex;
            focusIndex = oldFocusIndex;
            return selectableObjectList[newFocusIndex].disableSelect || oldFocusIndex <= newFocusIndex;
        }
    }

	/// <summary>
	/// 出力中の要素番号に対しての右要素
	/// 自分に戻ってきたら 要素一つ
	/// </summary>
	/// <value><c>true</c> if this instance is right end; otherwise, <c>false</c>.</value>
    public bool isRightEnd
    {
        get 
        {
            // Works like isLeftEnd in the other direction: with 3 entries and focus 2 the probe
            // wraps to 0, and 2 >= 0 gives true.
            int oldFocusIndex = focusIndex;
            focusIndex++;
            int newFocusIndex = focusIndex;
            focusIndex = oldFocusIndex;
            focusIndex = oldFocusIndex;
            return selectableObjectList[newFocusIndex].disableSelect || oldFocusIndex >= newFocusIndex;
        }
    }
    #endregion
}
