using UnityEngine;

/// <summary>
/// コンティニュー画面.
/// Shows the continues left; once started it takes one away on screen (or shows that none is
/// left), waits, and then reports its end. GameControl spends the continue itself afterwards.
/// </summary>
public class ContinueScreen : GfMonoBehaviour
{
	#region const
	private const float countDownWait = 1.0f;
	private const float endWait = 1.5f;
	#endregion

	#region enum
	private enum ACTION_STEP
	{
		WAIT,
		COUNT_DOWN,
		END_WAIT,
		END,
	}
	#endregion

	#region member variable
	private ACTION_STEP actionStep = ACTION_STEP.WAIT;
	private float waitTimer;
	private Animator animator;
	private TextMesh countTextMesh;
	#endregion

	void Awake()
	{
		animator = GetComponent<Animator>();
		countTextMesh = transform.FindChild( "root/continue_count" ).GetComponent<TextMesh>();
		countTextMesh.text = GameSystem.saveData.continueCount.ToString();
	}

	void Update()
	{
		switch( actionStep )
		{
		case ACTION_STEP.COUNT_DOWN:
			if( GameControl.CheckWaitTime( ref waitTimer ) )
			{
				// With none left the count stays at 0 and the game over is shown instead.
				int count = GameSystem.saveData.continueCount;
				if( 0 < count )
				{
					countTextMesh.text = ( count - 1 ).ToString();
					animator.Play( "count_down" );
				}
				else
				{
					animator.Play( "game_over" );
				}
				waitTimer = endWait;
				actionStep = ACTION_STEP.END_WAIT;
			}
			break;
		case ACTION_STEP.END_WAIT:
			if( GameControl.CheckWaitTime( ref waitTimer ) )
			{
				actionStep = ACTION_STEP.END;
			}
			break;
		}
	}

	public void ActionStart()
	{
		animator.Play( "start" );
		waitTimer = countDownWait;
		actionStep = ACTION_STEP.COUNT_DOWN;
	}

	public bool IsEndAction()
	{
		return ( actionStep == ACTION_STEP.END );
	}
}
