using UnityEngine;

/// <summary>
/// Continue (peanut butter) counter of the HUD. It slides in when shown, brings its number up to
/// the continues in the save data while it is out, and slides out when its time runs out.
/// </summary>
public class ContinueCountController : GfMonoBehaviour
{
	#region const
	private const float dispTimeMax = 1.5f;
	#endregion

	#region member variable
	private Animator animator;
	private TextMesh counterTextMesh;
	private int count;
	private float dispTime;
	#endregion

	void Awake()
	{
		animator = transform.FindChild( "root/continue_gauge" ).GetComponent<Animator>();
		counterTextMesh = transform.FindChild( "root/continue_gauge/continue_count" ).GetComponent<TextMesh>();
	}

	void Update()
	{
		if( 0f < dispTime )
		{
			int target = GameSystem.saveData.continueCount;
			if( count != target )
			{
				SetContinueCount( target );
				animator.Play( "count_up", 0, 0f );
			}

			dispTime -= Time.deltaTime;
			if( dispTime <= 0f )
			{
				animator.Play( "out" );
			}
		}
	}

	/// <summary>
	/// Shows the number at once, without showing the gauge.
	/// </summary>
	public void SetContinueCount( int setCount )
	{
		count = setCount;
		counterTextMesh.text = count.ToString();
	}

	public void AddContinueCountRequest( int addCount )
	{
		GameSystem.saveData.continueCount += addCount;
		DispGauge( dispTimeMax );
	}

	/// <summary>
	/// Keeps the gauge out for at least dispTimeSec; a longer time already running is kept.
	/// </summary>
	public void DispGauge( float dispTimeSec = dispTimeMax )
	{
		if( dispTime <= 0f )
		{
			animator.Play( "in" );
		}
		dispTime = Mathf.Max( dispTime, dispTimeSec );
	}
}
