/*
 * Counts a time value down each frame and shows it on a child text mesh. When it reaches zero, it
 * triggers the ButtonInterface on each listed object and destroys itself five seconds later. At
 * start it moves itself under the 2D UI when the game controller provides one.
 */
using UnityEngine;

/// <summary>
/// イベントタイマー
/// </summary>
public class EventTimer : GfMonoBehaviour
{
	[SerializeField]
	protected float		time;
	[SerializeField]
	public GameObject[]	triggerObject;
	[SerializeField]
	private	ButtonType	buttonType;

	private TextMesh	textMesh;

	// -----------------------
	// コンポーネント初期化
	// -----------------------
	protected void Start()
	{
		textMesh = transform.FindChild("bomb_count/bomb_number/bomb_num_00").GetComponent<TextMesh>();
		textMesh.text = "00";

		SetParent();
	}

	// -----------------------
	// 更新
	// -----------------------
	protected void Update()
	{
		// The previous value lets the trigger fire only on the frame the countdown crosses zero,
		// not on every later frame at zero.
		float	bkTime = time;

		time -= AnimeBase.TimeDeltaFrame;
		time = Mathf.Max( time, 0.0f );

		// The display is time divided by 60, rounded up. For example, time 125 shows 03 and time 0
		// shows 00.
		int milliSecond = (int)Mathf.CeilToInt(time/60);
		textMesh.text = milliSecond.ToString("00");
		
		if( bkTime > 0 && time <= 0 )
		{
			Trigger( buttonType );
			Destroy( gameObject, 5.0f );
		}
	}

	// ------------------------
	// ボタン操作
	// ------------------------
	protected virtual void SetParent()
	{
		if( GameControl.GetInstance && GameControl.GetInstance.UIViewControl )
		{
			UIViewControl UIObject = GameControl.GetInstance.UIViewControl;
			if( UIObject )
			{
				transform.parent = UIObject.UI2D.transform;
				transform.localPosition = Vector3.zero;
			}
		}
	}

	public void Trigger( ButtonType type )
	{
		for( int i = 0; i < triggerObject.Length; i++ )
		{
			if( triggerObject[i] )
			{
				// Only the first ButtonInterface found in each listed object or its children is
				// triggered.
				ButtonInterface buttonInterface = triggerObject[i].GetComponentInChildren(typeof(ButtonInterface)) as ButtonInterface;
				if (buttonInterface != null)
				{
					buttonInterface.TriggerEnter( type );
				}
			}
		}
	}
}
