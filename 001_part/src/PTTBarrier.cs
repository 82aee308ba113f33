/*
 * A door that toggles between open and closed on a normal button trigger. Awake loads and attaches
 * an opening sound, and Start snaps the animator to the end of its current open or closed state.
 * TriggerEnter flips isOpen, and Update copies the new value to the animator. When the door's
 * animation state ends, DoorStateEndFunc forwards the trigger to the button base and unregisters
 * itself.
 */
using UnityEngine;
using System;

public class PTTBarrier : ButtonBase
{

    [SerializeField] private bool loopEnable;
    [SerializeField] private bool isOpen = false;
    /// <summary>
    /// Set after the first toggle unless loopEnable is on; once set, TriggerEnter ignores every
    /// later trigger.
    /// </summary>
    private bool isLockState = false;
    private AudioSourcePro openSound = null;
	private AnimatorScript animator = null;

    public PTTBarrier() : base() { }

    protected void Awake() {
		AddAudioSource();
        base.Awake();
		
		animator = GetComponent<AnimatorScript>();

        // The sound prefab is created as a child so it stays at the door, and its clip is used
        // when the door opens.
        UnityEngine.Object SEResource = Resources.Load(("Prefabs/Sound/Open_Door02"));
        GameObject se = (GameObject)Instantiate(SEResource, transform.position, Quaternion.identity);
        se.transform.parent = transform;
        openSound = se.GetComponent<AudioSourcePro>();
    }

	protected void Start () {
        base.Start();
		animator.SetBool("isOpen", isOpen);
		
		if (isOpen) {
        // Normalized time 1.0 starts at the end of the clip, so the door appears fully open or
        // closed with no animation played.
        animator.Play("open", 0, 1.0f);
		} else {
        animator.Play("close", 0, 1.0f);
		}
	}

    protected void Update()
    {
		
        base.Update();

		// The comparison must come before SetBool, because that is when a change in isOpen is seen
		// and the end callback is registered on layer 0.
		if (animator.GetBool("isOpen") != isOpen) {
			animator.AddStateEndFunc( DoorStateEndFunc ,0);
		}
        
        animator.SetBool("isOpen", isOpen);
		
		}
		
    void DoorStateEndFunc(AnimatorScript animator)
	{
        base.TriggerEnter(ButtonType.NORMAL);       // 他の動作を行わせる.
		animator.RemoveStateEndFunc( DoorStateEndFunc ,0);
	}

	public override void TriggerEnter(ButtonType option)
	{
        // Only NORMAL triggers toggle the door; other button types are ignored.
        if (option == ButtonType.NORMAL && !isLockState) {
            SoundControl.PlaySE("Open_Door01", this, float.MaxValue);
            isOpen = !isOpen;
            if (isOpen) {
                SoundManager.PlayCappedSFX(openSound.audio.clip, "Door_Melody", float.MaxValue, float.MaxValue);
            }
            if (!loopEnable) {                              // 一回のみのギミック.
                isLockState = true;
            }
        }
	}
}
