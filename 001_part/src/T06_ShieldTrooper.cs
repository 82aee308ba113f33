/*
 * A shield trooper guarded from the front. Start sets up the trooper base, adds the FRONT flag to
 * guardType and finds the normal and broken models. SetAnimeParameter drops that guard while
 * stunned, swaps models on down or death and plays a random groan on RUN, while CommonAction adds
 * a heavy-move effect for the RUN order.
 */
using UnityEngine;

public class T06_ShieldTrooper : T_TrooperBase
{
	#region INITIALIZER METHOD

	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeSkulltroopBase(
			CHARACTER_ID.T06_SHIELDTROOPER,
			0.01875f,
			"helmet_model",
			"Attack_01"
		);

		guardType |= ShieldTrooperGuardType;

		Transform[] children = GetChildrenTransform();
		foreach (Transform child in children)
		{
			if (child.name == "normal")
			{
				normalModel = child.gameObject;
				normalModel.SetActive(true);
			}
			else if (child.name == "break00")
			{
				breakModel = child.gameObject;
				breakModel.SetActive(false);
			}
		}
	}
	#endregion

	private CharacterBase.GUARD_TYPE ShieldTrooperGuardType = CharacterBase.GUARD_TYPE.FRONT;

	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl)
	{
		switch (tbl)
		{
		case CharacterBase.Command.TABLE.STUN_START:
			// Clears only the FRONT bit, so other guard flags stay; STUN_END sets it again.
			guardType &= ~ShieldTrooperGuardType;
			break;
		case CharacterBase.Command.TABLE.STUN_END:
			guardType |= ShieldTrooperGuardType;
			break;
		case CharacterBase.Command.TABLE.DOWN_BEGIN:
			breakEnemy();
			break;
		case CharacterBase.Command.TABLE.DEAD:
			breakEnemy();
			break;
		case CharacterBase.Command.TABLE.RUN:
			playRunSound();
			break;
		default:
			break;
		}

		base.SetAnimeParameter(tbl);
	}

	private void playRunSound()
	{

		// Results 0 and 1 pick the first two groans; any other value picks the third.
		switch (getRandomInt(3))
		{
			case 0:
				SoundControl.PlaySE("Trooper_Groan01", this);
				break;
			case 1:
				SoundControl.PlaySE("Trooper_Groan02", this);
				break;
			default:
				SoundControl.PlaySE("Trooper_Groan03", this);
				break;
		}

	}

	protected override void CommonAction(Command.ORDER com)
	{
		switch (com)
		{
		case Command.ORDER.RUN:
			setMoveEffect("F_A_Enemy_Hevymove", 10f, 50f);
			break;
		default:
			break;
		}

		base.CommonAction(com);

	}

}
