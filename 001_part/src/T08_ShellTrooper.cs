/*
 * A shell trooper guarded on every side but the top, with a dash. CharacteristicAction sends its
 * own DASH order, number 24, to dashAttack, which plays a dash sound, waits for the start
 * animation, then drives forward for one second before the end animation and a return to idle. Its
 * ActionAttack does not attack but forces the stun order and table the glider trooper defines.
 * Stun removes the guard and ends the dash until STUN_END restores the guard.
 */
using UnityEngine;

public class T08_ShellTrooper : T_TrooperBase
{
	/// <summary>
	/// ShellTrooper固有の行動パターン
	/// </summary>
	public enum SHELLTROOPER_ORDER : byte
	{
		DASH = 24		// 走る敵でしたらコレ
	}

	/// <summary>
	/// ShellTrooper固有のテーブル名
	/// </summary>
	public enum SHELLTROOPER_TABLE : byte
	{
		DASH_START = 46,	// 走る敵でしたらコレ
		DASH_LOOP,		// 走る敵でしたらコレ
		DASH_END,		// 走る敵でしたらコレ
	}

	/// <summary>
	/// ShellTrooper固有のステップ
	/// </summary>
	private enum SHELLTROOPER_ACTION_STEP : byte
	{
		DASH_INIT,
		DASH_START,
		DASH_LOOP,
		DASH_WAIT,
		DASH_END,
	}

	private float dashAttackTimer;

	// Use this for initialization
	void Start()
	{
		base.Start();

		InitializeSkulltroopBase(
			CHARACTER_ID.T08_SHELLTROOPER,
			0.035714287f,
			"helmet_model",
			"Attack_01"
		);

		isIntervalAttack = true;
		guardType |= CharacterBase.GUARD_TYPE.ALL_BUT_TOP;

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

	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		switch (tbl)
		{
		// Clearing isDashEnemy here means a dash cut short by stun does not leave the flag set.
		case Command.TABLE.STUN_START:
			isDashEnemy = false;
			guardType &= ~CharacterBase.GUARD_TYPE.ALL_BUT_TOP;
			break;
		case Command.TABLE.STUN_END:
			guardType |= CharacterBase.GUARD_TYPE.ALL_BUT_TOP;
			break;
		case Command.TABLE.DOWN_BEGIN:
			breakEnemy();
			break;
		case Command.TABLE.DEAD:
			breakEnemy();
			break;
		}

		base.SetAnimeParameter(tbl);
	}

	#region ACTION METHOD

	/// <summary>
	/// 攻撃（ダッシュ状態）
	/// </summary>
	private void dashAttack()
	{
		// ActionStep is read by number as a SHELLTROOPER_ACTION_STEP (DASH_INIT 0 up to DASH_END
		// 4), so each ACTION_STEP value assigned below selects the case with the same number on
		// the next call.
		switch ((SHELLTROOPER_ACTION_STEP)ActionStep)
		{
			case SHELLTROOPER_ACTION_STEP.DASH_INIT:
				dashAttackTimer = 1.0f;

				//SE
				SoundControl.PlaySE("Trooper_Dash", this);

				ActionStep = ACTION_STEP.WAIT;
				break;

			case SHELLTROOPER_ACTION_STEP.DASH_START:
				if (isAnimeEnd())
				{
					ResetRunSpeed();
					isDashEnemy = true;

					SetAnimeByTable((Command.TABLE)SHELLTROOPER_TABLE.DASH_LOOP);

					ActionStep = ACTION_STEP.END;
				}
				break;

			case SHELLTROOPER_ACTION_STEP.DASH_LOOP:
				if (0.0f < dashAttackTimer)
				{
					dashAttackTimer -= Time.deltaTime;

					// Sets the lever along the facing so UpdateRun(5.0f) pushes forward each
					// update; with the 1.0 s timer the dash lasts about one second.
					LeverX = (bodyDirection == BODY_DIR.OPPOSITE) ? -1.0f : +1.0f;
					UpdateRun(5.0f);
				}
				else
				{
					isDashEnemy = false;

					SetAnimeByTable((Command.TABLE)SHELLTROOPER_TABLE.DASH_END);

					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;

			case SHELLTROOPER_ACTION_STEP.DASH_WAIT:
				if (isAnimeEnd())
				{
					SetForceCommand(Command.ORDER.IDLE);
					
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}
	#endregion

	#region ABSTRACT METHOD
	/// <summary>
	/// 攻撃
	/// </summary>
	protected override void ActionAttack()
	{
		// アゴーグ浴びたらGliderに
		SetForceCommandTable((CharacterBase.Command.ORDER)T07_GliderTrooper.GLIDERTROOPER_ORDER.STUN, (CharacterBase.Command.TABLE)T07_GliderTrooper.GLIDERTROOPER_TABLE.STUN);
	}

	/// <summary>
	/// キャラクター固有の行動
	/// </summary>
	/// <param name="com">抽象化コマンド<see cref="Command.ORDER"/></param>
	protected override void CharacteristicAction(CharacterBase.Command.ORDER com)
	{
		switch ((SHELLTROOPER_ORDER)com)
		{
		case SHELLTROOPER_ORDER.DASH:
			dashAttack();
			break;
		}

		base.CharacteristicAction(com);
	}
	#endregion
}
