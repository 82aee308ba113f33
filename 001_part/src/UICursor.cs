/*
 * Plays a cursor's idle and decide animations on its Animator and reports when the decide sequence
 * ends. Update polls layer 0 until the end state completes, then clears the wait flag behind
 * isEndDecideAnime.
 */
using UnityEngine;

public class UICursor : GfMonoBehaviour {
	
	private Animator animator;
	private bool waitDecideAnime;
	
	public bool isEndDecideAnime {
		get {
			return waitDecideAnime == false;
		}
	}
	
	[SerializeField]
	public string idleAnimeName = string.Empty;
	
	[SerializeField]
	public string decideAnimeName = string.Empty;
	
	[SerializeField]
	public string decideAnimeEndName = string.Empty;
	
	protected void Awake() {
		animator = GetComponent<Animator>();
	}
	
	protected void Start() {
		SetIdle();
	}
	
	private void Update() {
		if (waitDecideAnime == true && animator != null) {
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
			
			// An empty end name ends the wait on the next Update without checking any state.
			if ( (state.IsName(decideAnimeEndName) == true && state.normalizedTime >= 1f) || decideAnimeEndName == string.Empty) {
				waitDecideAnime = false;
			}
		}
	}
	
	public void SetDecideAnime() {
		waitDecideAnime = true;
		
		if (decideAnimeName != string.Empty && animator != null) {
			animator.Play(decideAnimeName);
		}
		else {
			// With nothing to play, the decide sequence counts as finished at once.
			waitDecideAnime = false;
		}
	}
	
	public void SetIdle() {
		if (idleAnimeName != string.Empty) {
			animator.Play(idleAnimeName);
		}
	}
	
	public void PlayAnime(string animeName) {
		if (animeName != string.Empty) {
			animator.Play(animeName);
		}
	}
}
