/*
 * Builds a vertical list of sub-menu entries from prefabs at runtime and drives it with pad input:
 * DOWN and UP move focus, OK decides and CANCEL closes. A separately instantiated cursor follows
 * the focused entry. SetsOpenClose shows or hides the whole list along with its window animation.
 */
using UnityEngine;

public class SbuListController : SelectorUI
{
    [SerializeField]
    private float _Height = 80;
    public float Height { get { return _Height; } }

    [SerializeField]
    private float _Width = 200;
    public float Width { get { return _Width; } }

    /// <summary>
    /// Y offset for the next added entry; it starts at 0 and drops by Height with each AddMenu.
    /// </summary>
    private float nextMenuPosY = 0;

    protected GameObject cursor;
    
    /// <summary>
    /// Assigned only when a "window/root" child exists.
    /// </summary>
    private Animator animator = null;

    protected void Awake()
    {
        base.Awake();
        Transform window = transform.FindChild("window/root");
        if (window)
        {
            animator = window.GetComponent<Animator>();
        }

        ForcusChangeFunc += SubList_ForcusChangeFunc;
        KeyUpdate += SubList_KeyUpdate;
    }

    public void SetupCursor(Object cursorResource)
    {
        // A null resource leaves the list without a cursor; otherwise the cursor is placed on the
        // focused entry at once.
        if (cursorResource)
        {
            cursor = Instantiate(cursorResource) as GameObject;
            UpdateCursorPos();
        }
    }

    public void SetListSize(Vector2 size)
    {
        // Affects only entries added afterwards, since AddMenu computes each position when it is
        // called.
        _Width = size.x;
        _Height = size.y;
    }
    
    protected SubListMenu AddMenu(string label, Object res)
    {
        GameObject go = Instantiate(res) as GameObject;
        SubListMenu subListMenu = go.GetComponent<SubListMenu>();
        go.transform.parent = transform;
        // Centres the entry in a Width by Height cell below the previous ones: with Height 80 the
        // first entry sits at y -40 and the second at -120.
        go.transform.localPosition = new Vector3(Width / 2.0f, nextMenuPosY - Height / 2.0f , 0);
        go.transform.localScale = Vector3.one;
        selectableObjectList.Add(subListMenu);
        subListMenu.SetText(label, 0);

        nextMenuPosY -= Height;
        return subListMenu;
    }
    private void SubList_KeyUpdate(UIBase obj)
    {
        if (GamePadControl.GetButtonDown(PAD_BUTTON.DOWN))
        {
            SetNext();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.UP))
        {
            SetPrev();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.OK))
        {
            Decide();
        }
        else if (GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL))
        {
            SetMenuClose();
        }
    }

    protected virtual void SetMenuClose()
    {
        // Starts the close animations, which also hides meshes and cursor at once, then ends
        // control of this layer.
        SetsOpenClose(false, true);
        uiMonopoly.EndControllThisLayer();
    }

    private void SubList_ForcusChangeFunc(SelectorUI selectorUI, SelectableObject selectableObject)
    {
        UpdateCursorPos();
    }
    
    public virtual void SetsOpenClose(bool isOpen, bool isUseAnimation)
    {
        foreach (var selectableObject in selectableObjectList)
        {
            // Only entries that carry a SubListMenu component are told to open or close.
            SubListMenu subListMenu = selectableObject.GetComponent<SubListMenu>();
            if (subListMenu)
            {
                subListMenu.SetsOpenClose(isOpen, isUseAnimation);
            }
        }
        
        // With animation the window plays open or close; without it, the window snaps to its
        // resting idle or wait state.
        if (isUseAnimation)
        {
            if (isOpen)
            {
                animator.Play("open");
            }
            else
            {
                animator.Play("close");
            }
        }
        else
        {
            if (isOpen)
            {
                animator.Play("idle");
            }
            else
            {
                animator.Play("wait");
            }
        }

        // カーソルを制御
        UpdateCursorPos();

        // 全てのメッシュ表示を制御
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        // Every mesh under this object, entries and window included, is shown or hidden with the
        // list.
        foreach (MeshRenderer mr in meshRenderers)
        {
            mr.enabled = isOpen;
        }

        if (cursor)
        {
            cursor.SetActive(isOpen);
        }
    }

    protected virtual void UpdateCursorPos()
    {
        // Skipped when there is no cursor or no entries, since the focused entry is read by index.
        if (cursor && selectableObjectList.Count > 0)
        {
            cursor.transform.position = this[focusIndex].transform.position;
        }
    }

    protected void SetCursorVisible(bool isVisible)
    {
        if (cursor)
        {
            cursor.SetActive(isVisible);
        }
    }
}
