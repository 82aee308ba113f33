using UnityEngine;

/// <summary>
/// "Push the button" icon shown over a control room button while the player stands at it.
/// </summary>
public class PushIcon : GfMonoBehaviour
{
	#region member variable
	private Animator animator;
	private bool isOpen;
	#endregion

	void Awake()
	{
		animator = GetComponent<Animator>();
	}

	/// <summary>
	/// Opening an open icon, or closing a closed one, leaves its animation running.
	/// </summary>
	public void Open()
	{
		if( !isOpen )
		{
			isOpen = true;
			animator.Play( "open" );
		}
	}

	public void Close()
	{
		if( isOpen )
		{
			isOpen = false;
			animator.Play( "close" );
		}
	}
}
