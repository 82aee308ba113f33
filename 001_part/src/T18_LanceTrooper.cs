/*
 * Gives the lance trooper a timed charge attack. The attack turns the collider into a trigger,
 * waits for the wind-up clip, then runs in the facing direction until a timer runs out or an
 * obstacle is hit, and finally plays the end clip and forces idle. SetAnimeParameter makes the
 * collider solid again and ends the attack whenever the enemy is put into idle, falling, down,
 * death or stun.
 */
using UnityEngine;

public class T18_LanceTrooper : T_TrooperBase {
	float		dashAttackTimer;
	public	float	AttackMoveDistance = 5.0f;
	public	float	AttackMoveSpeed = 5.0f;

	void Start() {
		base.Start();
		InitializeSkulltroopBase (CHARACTER_ID.T18_LANCETROOPER, 0.035714287f);
		isUpperWeakEnemy = true;
	}

	// Set Animation Parameters
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		switch (tbl) {
		case Command.TABLE.IDLE:
		case Command.TABLE.JUMP_DOWN_LOOP:
		case Command.TABLE.DOWN_BEGIN:
		case Command.TABLE.DEAD:
		case Command.TABLE.STUN_START:
			collider.isTrigger = false;
			AttackEnd ();
			break;
		}
		base.SetAnimeParameter (tbl);
	}

	// Attack str : start animation
	protected override void ActionAttack() {
		switch(ActionStep) {
		case ACTION_STEP.INIT:
			// The timer is in seconds. With the defaults 5.0 / 5.0 the charge lasts 1 second.
			dashAttackTimer = AttackMoveDistance / AttackMoveSpeed;
			collider.isTrigger = true;
			SoundControl.PlaySE(Random.Range(0f, 1f) < 0.5f ? "Trooper_Rush01" : "Trooper_Rush02", this, float.MaxValue);
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd()) {
				AttackStart(null);
				ResetRunSpeed();
				SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
				ActionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			// An obstacle ends the charge at once by zeroing the timer, which sends the next
			// branch straight to the end clip.
			if (CheckObstacle()) {
				dashAttackTimer = 0;
			}
			if (0 < dashAttackTimer) {
				dashAttackTimer -= Time.deltaTime;
				LeverX = (bodyDirection == BODY_DIR.OPPOSITE ? -1.0f : 1.0f);
				UpdateRun(AttackMoveSpeed);
				setMoveEffect("F_A_Enemy_Dash");
			}
			else {
				AttackEnd();
				
				SetAnimeByTable(Command.TABLE.ATTACK_EX_END);
				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if (isAnimeEnd()) {
				SetForceCommand(Command.ORDER.IDLE, false);
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}
	}
}
