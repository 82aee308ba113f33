using UnityEngine;

/// <summary>
/// コンボカウンター.
/// Shown in the HUD from the second hit of a combo. When the combo ends it keeps the final count
/// on screen a moment and then removes itself; a forced end removes it at once.
/// </summary>
public class ComboCounter : GfMonoBehaviour
{
	#region const
	private const float endDispTime = 1.5f;
	#endregion

	#region member variable
	private Animator animator;
	private TextMesh countTextMesh;
	private bool isEnd;
	#endregion

	void Awake()
	{
		animator = GetComponent<Animator>();
		countTextMesh = transform.FindChild( "root/combo_count" ).GetComponent<TextMesh>();
	}

	/// <summary>
	/// Moves the counter into the HUD's 2D layer, keeping its prefab position there.
	/// </summary>
	public void StartCombo( UIViewControl uiView )
	{
		Vector3 pos = transform.localPosition;
		transform.parent = uiView.UI2D.transform;
		transform.localPosition = pos;
		animator.Play( "in" );
	}

	/// <summary>
	/// Ignored once the counter is ending, so the final count stays.
	/// </summary>
	public void SetComboCount( int count )
	{
		if( !isEnd )
		{
			countTextMesh.text = count.ToString();
		}
	}

	public void EndCombo( int count )
	{
		End( count, endDispTime );
	}

	public void SetForceEnd( int count )
	{
		End( count, 0f );
	}

	/// <summary>
	/// Only the first end counts; a later one neither changes the count nor the removal time.
	/// </summary>
	private void End( int count, float dispTime )
	{
		if( isEnd ) return;

		isEnd = true;
		countTextMesh.text = count.ToString();
		animator.Play( "out" );
		Destroy( gameObject, dispTime );
	}
}
