using UnityEngine;

/// <summary>
/// Flips a bool parameter of the Animator on the same object each time it is triggered, so the
/// controller's transitions switch between its two states ("off" and "on" for BigBone).
/// </summary>
public class AnimatorFlagControler : MonoBehaviour, ButtonInterface
{
	#region member variable
	[SerializeField] private string flagName = "flag";
	#endregion

	#region properties
	public Animator animator { get; private set; }
	public bool buttonDisable { get; set; }
	#endregion

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	public void ConnectCallBack() {}

	public void TriggerEnter( ButtonType option )
	{
		animator.SetBool( flagName, !animator.GetBool( flagName ) );
	}

	public void TriggerExit() {}
}
