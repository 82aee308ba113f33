/*
 * A button press starts a gas jet from the Idle animation state; while the animator is in its loop
 * state, a frame countdown is fed to it and the damage area is enabled, and otherwise the area is
 * disabled.
 */
using UnityEngine;

public class GasPipe : GfMonoBehaviour, ButtonInterface {
	public bool buttonDisable { get; set; }
	
	private Animator animator;
	
	[SerializeField] private GameObject damageArea;
	
	private float jetTime = 0;
	[SerializeField] private float jetLengthFrame = 100;
	
	private void Start() {
		animator = GetComponent<Animator>();
	}
	
	private void Update() {
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("loop")) {
			jetTime -= AnimeBase.TimeDeltaFrame;
			// The clamp stops the countdown at -1 once the jet has run out.
			jetTime = Mathf.Max(jetTime, -1f);
			animator.SetFloat("jetTime", jetTime);
			damageArea.SetActive(true);
		}
		else {
			damageArea.SetActive(false);
		}
	}
	
	public void TriggerEnter (ButtonType option) {
		// Presses outside Idle do nothing, so an active jet's countdown is not reset.
		if(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
			animator.SetTrigger("start");
			jetTime = jetLengthFrame;
			animator.SetFloat("jetTime", jetTime);
		}
	}
	
	public void TriggerStay() {}
	
	public void TriggerExit() {}
	
	public void ConnectCallBack() {}
}
