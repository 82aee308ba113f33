/*
 * Button on a character that, when enableDeadTrigger is set, fires its serialized option to its
 * targets as the character dies.
 */
using UnityEngine;

/// <summary>
/// 直接接触で反応するボタン
/// </summary>
public class CharacterSwitch : ButtonBase
{
	[SerializeField]
	bool enableDeadTrigger = false;	// キャラを倒したらスイッチを発動する

	[SerializeField]
	ButtonType option;

	// Use this for initialization
	protected void Start ()
	{
		base.Start();

		CharacterBase character = GetComponent<CharacterBase>();
		if (character)
		{
			character.characterDeadEventHandle += CharacterDeadEventHandler;
		}
	}

    /// <summary>
    /// ボタンが有効な場合にのみ通知
    /// </summary>
    public override void TriggerEnter(ButtonType buttonType)
    {
		// Only CHARACTOR_SWITCh is accepted, and it is replaced by the serialized option before
		// relaying.
		if (buttonType == ButtonType.CHARACTOR_SWITCh)
		{
	        base.TriggerEnter(option);
		}
    }

	// キャラの死亡通知
	void CharacterDeadEventHandler(CharacterBase character)
	{
		// The handler unsubscribes first, so one character fires the switch at most once.
		character.characterDeadEventHandle -= CharacterDeadEventHandler;
		if (enableDeadTrigger == true)
		{
			TriggerEnter(ButtonType.CHARACTOR_SWITCh);
		}
	}
}
