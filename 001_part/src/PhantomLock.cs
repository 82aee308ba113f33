/*
 * Drives a lock display through its child Animator: each call jumps layer 0 to a named state from
 * its start and forces a zero-time update so it applies this frame. SetLockPoint writes a number
 * into a child text mesh.
 */
using UnityEngine;

public class PhantomLock : GfMonoBehaviour
{
    private Animator    animator;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void SetLockPoint(int point)
    {
        transform.FindChild("root/Lock/lock_num").GetComponent<TextMesh>().text = point.ToString();
    }

    public void Open()
    {
        animator.Play("open", 0, 0.0f);
        animator.Update(0.0f);
    }

    public void Idle(bool isOpen)
    {
        if (!isOpen)
        {
            animator.Play("idle", 0, 0.0f);
        }
        else
        {
            animator.Play("open_idle", 0, 0.0f);
        }
        animator.Update(0.0f);
    }

    public void Hide()
    {
        animator.Play("hide", 0, 0.0f);
        animator.Update(0.0f);
    }

    public void Appear()
    {
        animator.Play("hide_open", 0, 0.0f);
        animator.Update(0.0f);
    }

    public bool IsEndAnime()
    {
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        // True only once layer 0 has left the "open" state and its current state has played at
        // least one full cycle (normalizedTime of 1 or more).
        if (state.IsName("open") || state.normalizedTime < 1.0f)
        {
            return false;
        }
        return true;
    }
}
