/*
 * Shows the selected stage name between two arrow widgets and animates each change. Start finds
 * the text and root animator and instantiates the arrow prefab under the left and right roots,
 * keeping their animators as [0] = left and [1] = right. SetStageName stores the index and starts
 * an "out" animation. Update waits for that to finish, then swaps the text and plays the matching
 * "in", so the name changes while hidden. PushL and PushR play a press animation that Update
 * returns to Active once finished.
 */
using UnityEngine;

public class LeaderBoardStageMenu : GfMonoBehaviour
{
	private TextMesh	stageName;
	public	AnimatorScript	rootAnimator;
	public	Animator[]		arrowAnimator;
	
	//選択しているステージインデックス。ソートされた順で入る
	int		selectStageIndex;

	//入力をした感知->実際入力をした
	bool	waitPushEnd;

	void Start()
	{
		this.stageName = transform.FindChild("Root/Stage/text").GetComponent<TextMesh>();
		this.stageName.text = string.Empty;
		this.rootAnimator = transform.FindChild("Root").GetComponent<AnimatorScript>();
		
		this.arrowAnimator = new	Animator[2];
		
		Object arrowRes = Resources.Load("Prefabs/GUI/LeaderBorad/LeaderBoardArrow");
		
		Transform leftArrowParent = transform.FindChild("Root/ArrowRoot_l");
		GameObject leftArrowObj = GameObject.Instantiate(arrowRes,leftArrowParent.transform.position,Quaternion.identity) as GameObject;
		leftArrowObj.transform.parent = leftArrowParent;
		leftArrowObj.transform.localRotation = Quaternion.identity;
		this.arrowAnimator[0] = leftArrowObj.transform.FindChild("Root").GetComponent<Animator>();
		
		Transform rightArrowParent = transform.FindChild("Root/ArrowRoot_r");
		GameObject rightArrowObj = GameObject.Instantiate(arrowRes,rightArrowParent.transform.position,Quaternion.identity) as GameObject;
		rightArrowObj.transform.parent = rightArrowParent;
		rightArrowObj.transform.localRotation = Quaternion.identity;
		this.arrowAnimator[1] = rightArrowObj.transform.FindChild("Root").GetComponent<Animator>();

		UpdateStageName();
	}
	
	//矢印方向に選択を動かす
	public	void	SetStageName(int index,bool isLeft) {
		
		// The stored index is one-based: index 0 is shown as "1." and passed as 1 to
		// GetStageIDByStageIndex.
		this.selectStageIndex = index+1;
		
		if(isLeft) {
			rootAnimator.Play("Change L out",0);
		}
		else {
			rootAnimator.Play("Change R out",0);
		}
	}

	void Update()
	{
		if(this.waitPushEnd) {
			for(int i=0;i<2;i++) {
				AnimatorStateInfo	anime = this.arrowAnimator[i].GetCurrentAnimatorStateInfo(0);
				// When either arrow's Push state has run past its end, both arrows restart Active
				// from time 0.
				if(anime.IsName("Push") && anime.normalizedTime > 1.0f) {
					this.waitPushEnd = true;
					this.arrowAnimator[0].Play("Active",0,0);
					this.arrowAnimator[1].Play("Active",0,0);
					break;
				}
			}
		}
		
		AnimatorStateInfo menuAnime = rootAnimator.GetCurrentAnimatorStateInfo(0);
		// normalizedTime >= 1 means the out clip has completed, so the text never changes while
		// visible.
		if(menuAnime.IsName("Change L out") && menuAnime.normalizedTime >= 1.0f) {
			UpdateStageName();
			rootAnimator.Play("Change L in",0);
		}
		if(menuAnime.IsName("Change R out") && menuAnime.normalizedTime >= 1.0f) {
			UpdateStageName();
			rootAnimator.Play("Change R in",0);
		}
	}

	void UpdateStageName() {
		
		int stage = 0,wave = 0;
		LevelManager.GetStageIDByStageIndex(this.selectStageIndex,ref stage,ref wave);

		// Example: index 1 resolving to stage 3, wave 2 shows "1. " plus the message
		// "STAGE_NAME_03_02".
		this.stageName.text = this.selectStageIndex.ToString() + ". "+ GameSystem.globalData.messageData.GetMessage( "STAGE_NAME_" + stage.ToString("00") + "_" + wave.ToString("00") );
	}
	
	public	void	SetIn() {
		this.rootAnimator.Play( "In" , 0 );
			
		this.arrowAnimator[0].Play( "In" );
		this.arrowAnimator[1].Play( "In" );
	}
	public	void	SetOut() {
		this.rootAnimator.Play( "Out" , 0 );
			
		this.arrowAnimator[0].Play( "Wait" );
		this.arrowAnimator[1].Play( "Wait" );
	}
	public	void	PushL() {
		this.arrowAnimator[0].Play( "Push" , 0 , 0 );
		this.waitPushEnd = true;
	}
	public	void	PushR() {
		this.arrowAnimator[1].Play( "Push" , 0 , 0 );
		this.waitPushEnd = true;
	}
}
