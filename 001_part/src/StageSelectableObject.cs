/*
 * Drives one stage icon on the map. It plays animator states for its status and passes state
 * changes on to an optional phantom lock. It also switches an optional connecting line between
 * off, on and open, and spawns medal prefabs under fixed child anchors. IsEndAnime lets callers
 * wait until the icon, lock and line animations have all reached their ends. Medal prefabs must be
 * assigned before the medal methods run.
 */
using System;
using UnityEngine;

public class StageSelectableObject :SelectableObject
{
	public enum Status
	{
		Disable,
		Next,
		Settled,
		Hide
	}

	/// <summary>
	/// Set by SetOpen, SetClear, SetStatus and SetAppear; IsEndAnime uses it to decide which
	/// animator state counts as finished.
	/// </summary>
	private StageSelectableObject.Status status;

	public UnityEngine.Object hostageMedalRes;

	public UnityEngine.Object phantomPiontMedalRes;

	private UnityEngine.Animator phantomPointMedal;

	private UnityEngine.Animator hostageMedal;

	public PhantomLock lockObject;

	public UnityEngine.GameObject lineObject;

	protected void Awake()
	{
		base.Awake();
		// The search includes this object and its children, so the first Animator found drives all
		// icon states.
		this.animator = base.GetComponentInChildren<UnityEngine.Animator>();
	}

	private void Start()
	{
	}

	protected void Update()
	{
	}

	public void SetOpen()
	{
		this.animator.Play("open", 0, 0f);
		// IsEndAnime for Next waits for the state named next, so it stays false while open plays.
		this.status = StageSelectableObject.Status.Next;
	}

	public void SetClear()
	{
		this.animator.Play("clear", 0, 0f);
		this.status = StageSelectableObject.Status.Settled;
	}

	public void SetStatus(StageSelectableObject.Status nextStatus, bool isOpenPhantomLock)
	{
		this.status = nextStatus;
		switch (this.status)
		{
		case StageSelectableObject.Status.Disable:
			this.animator.Play("shadow", 0, 0f);
			if (this.lockObject)
			{
				this.lockObject.Idle(isOpenPhantomLock);
			}
			break;
		case StageSelectableObject.Status.Next:
			this.animator.Play("next", 0, 0f);
			if (this.lockObject)
			{
				this.lockObject.Idle(isOpenPhantomLock);
			}
			break;
		case StageSelectableObject.Status.Settled:
			// Settled plays cleard, the same name IsEndAnime checks, whereas SetClear plays clear.
			this.animator.Play("cleard", 0, 0f);
			if (this.lockObject)
			{
				this.lockObject.Idle(isOpenPhantomLock);
			}
			break;
		// Hide hides the lock instead of idling it, and IsEndAnime never reports Hide as finished.
		case StageSelectableObject.Status.Hide:
			this.animator.Play("hide", 0, 0f);
			if (this.lockObject)
			{
				this.lockObject.Hide();
			}
			break;
		}
	}

	public bool IsEndAnime()
	{
		if (this.lockObject && !this.lockObject.IsEndAnime())
		{
			return false;
		}
		if (this.lineObject)
		{
			UnityEngine.Animator componentInChildren = this.lineObject.GetComponentInChildren<UnityEngine.Animator>();
			// Any line animation that has not finished one full loop keeps the result false.
			if (componentInChildren.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
			{
				return false;
			}
		}
		UnityEngine.AnimatorStateInfo currentAnimatorStateInfo = this.animator.GetCurrentAnimatorStateInfo(0);
		switch (this.status)
		{
		case StageSelectableObject.Status.Disable:
			return currentAnimatorStateInfo.IsName("shadow") && currentAnimatorStateInfo.normalizedTime >= 1f;
		case StageSelectableObject.Status.Next:
			return currentAnimatorStateInfo.IsName("next") && currentAnimatorStateInfo.normalizedTime >= 1f;
		case StageSelectableObject.Status.Settled:
			return currentAnimatorStateInfo.IsName("cleard") && currentAnimatorStateInfo.normalizedTime >= 1f;
		}
		return false;
	}

	public void SetLockOpen()
	{
		if (this.lockObject)
		{
			this.lockObject.Open();
		}
	}

	public void SetLineHide(bool isHide)
	{
		if (this.lineObject)
		{
			if (isHide)
			{
				this.lineObject.GetComponentInChildren<UnityEngine.Animator>().Play("off_idle");
			}
			else
			{
				this.lineObject.GetComponentInChildren<UnityEngine.Animator>().Play("on_idle");
			}
		}
	}

	public void SetLineOpen()
	{
		if (this.lineObject)
		{
			UnityEngine.Animator componentInChildren = this.lineObject.GetComponentInChildren<UnityEngine.Animator>();
			componentInChildren.Play("open");
			// The zero-time update applies the new state at once, so an IsEndAnime check in the
			// same frame reads open rather than the old finished state.
			componentInChildren.Update(0f);
		}
	}

	public void SetAppear()
	{
		// Status becomes Disable, so after appear plays, IsEndAnime waits for the animator to
		// reach shadow.
		this.status = StageSelectableObject.Status.Disable;
		this.animator.Play("appear");
		if (this.lockObject)
		{
			this.lockObject.Appear();
		}
	}

	public void SetPhantomMedal()
	{
		UnityEngine.Transform transform = base.transform.FindChild("Medal_dmy/medal_P");
		// Spawned at the anchor's world position, then parented to the anchor with unit scale.
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(this.phantomPiontMedalRes, transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		this.phantomPointMedal = gameObject.GetComponentInChildren<UnityEngine.Animator>();
	}

	public void SetHostageMedal()
	{
		UnityEngine.Transform transform = base.transform.FindChild("Medal_dmy/medal_H");
		UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate(this.hostageMedalRes, transform.position, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = UnityEngine.Vector3.one;
		this.hostageMedal = gameObject.GetComponentInChildren<UnityEngine.Animator>();
	}
}
