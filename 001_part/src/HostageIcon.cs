/*
 * Animates one hostage's icon from the game state. Each frame, Update maps this hostage's step in
 * gameData to a state on animator layer 0, and plays it only when that state is not already
 * running, so clips are not restarted. Layer 1 holds a fade in/out that SetInHostageIcon and
 * SetOutHostageIcon toggle. For the riding step the icon first asks uiViewControl to bring the
 * icons in, and plays its clip only once IsInHostageIcon is true. Reset snaps both layers to their
 * end poses.
 */
using UnityEngine;

public class HostageIcon : GfMonoBehaviour {

	#region member variable
	Animator animator;
	#endregion

	#region Start, Update
	/// <summary>
	/// Set after HostageIconChangeRequest is sent so the request goes out once per wait; cleared
	/// when hostage_get plays or on Reset.
	/// </summary>
	bool waitRequest;
	void Start () {
		animator = GetComponent<Animator>();
	}
	void Update () {
		if (!GameSystem.gameData) return;
		
		SaveData saveData = GameSystem.saveData;
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		int stageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage);
		
		// Guards against a hostageIndex beyond the steps array.
		if(GameSystem.gameData.hostageSteps!=null && GameSystem.gameData.hostageSteps.Length>hostageIndex){
			switch(GameSystem.gameData.hostageSteps[hostageIndex]){
			case GameData.HOSTAGE_STEP.ALIVE:
				// A living hostage already saved in an earlier run shows off2 instead of off.
				if (saveData.isSavedHostage[stageIndex][hostageIndex]) {
					if (!stateInfo.IsName("off2")) animator.Play("off2");
				} else {
					if (!stateInfo.IsName("off")) animator.Play("off");
				}
				break;
			case GameData.HOSTAGE_STEP.DEAD:
				// Checking the idle state too keeps the die clip from restarting once it has moved
				// on.
				if (!stateInfo.IsName("hostage_die") && !stateInfo.IsName("hostage_die_idle"))
					animator.Play("hostage_die");
				break;
			case GameData.HOSTAGE_STEP.RIDING:
				if (!stateInfo.IsName("hostage_get") && !stateInfo.IsName("hostage_get_idle")) {
					if (uiViewControl.IsInHostageIcon) {
						animator.Play("hostage_get");
						waitRequest = false;
					} else if(!waitRequest) {
						uiViewControl.HostageIconChangeRequest();
						waitRequest = true;
					}
				}
				break;
			case GameData.HOSTAGE_STEP.SAVED:
				if (!stateInfo.IsName("off2"))animator.Play("off2");
				break;
			}
		}
	}
	#endregion

	internal void SetInHostageIcon() {
		AnimatorStateInfo subStateInfo = animator.GetCurrentAnimatorStateInfo(1);
		// Fades in only from a hidden or fading-out state, so repeated calls do not restart the
		// fade.
		if (subStateInfo.IsName("outidle") || subStateInfo.IsName("fadeout")) {
			animator.Play("fadein", 1);
		}
	}
	internal void SetOutHostageIcon() {
		AnimatorStateInfo subStateInfo = animator.GetCurrentAnimatorStateInfo(1);
		if (subStateInfo.IsName("fadein") || subStateInfo.IsName("idle")) {
			animator.Play("fadeout", 1);
		}
	}

	#region properties
	public int hostageIndex { get; set; }
	public UIViewControl uiViewControl { get; set; }
	#endregion

	internal void Reset() {
		waitRequest = false;

		SaveData saveData = GameSystem.saveData;
		int stageIndex = LevelManager.GetStageIndex(GameSystem.globalData.currentWorld, GameSystem.globalData.currentStage);

		switch (GameSystem.gameData.hostageSteps[hostageIndex]) {
			case GameData.HOSTAGE_STEP.ALIVE:
				if (saveData.isSavedHostage[stageIndex][hostageIndex]) {
					// Normalized time 1 jumps to the clip's end, so the final pose shows at once.
					animator.Play("off2", 0, 1f);
				} else {
					animator.Play("off", 0, 1f);
				}
				break;
			case GameData.HOSTAGE_STEP.DEAD:
				animator.Play("hostage_die_idle", 0, 1f);
				break;
			case GameData.HOSTAGE_STEP.RIDING:
				animator.Play("hostage_get_idle");
				break;
			case GameData.HOSTAGE_STEP.SAVED:
				animator.Play("off2", 0, 1f);
				break;
		}

		// Leaves layer 1 hidden, the state SetInHostageIcon fades in from.
		animator.Play("outidle", 1);
	}
}
