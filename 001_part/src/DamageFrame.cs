/*
 * Fires once when triggered through the button interface. It plays a looping sound, fires the
 * appear animation and spawns an effect as a child at unit scale. It then sets buttonDisable, so
 * later triggers do nothing.
 */
using UnityEngine;

/// <summary>
/// ダメージフレームクラス
/// </summary>
public class DamageFrame : DamageObject, ButtonInterface
{
	[SerializeField]
	UnityEngine.Object	effectObject;

	public bool buttonDisable { get; set; }

	void Awake()
	{
		AddAudioSourceLoop();
	}

	public void TriggerEnter(ButtonType option)
	{
		if (buttonDisable == false)
		{
			SoundControl.PlaySE_Loop( "DamageFrame", this );
			GetComponent<Animator>().SetTrigger( "isAppear" );

			GameObject effectGameObject  = Instantiate( effectObject, transform.position, transform.rotation ) as GameObject;
			effectGameObject.transform.parent = this.transform;
			effectGameObject.transform.localScale = Vector3.one;
			buttonDisable = true;
		}
	}

	public void TriggerStay () { }
	public void TriggerExit () { }
	public void ConnectCallBack () { }
}
