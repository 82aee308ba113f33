/*
 * Base class for shooting troopers. X is locked while alive and released on being knocked down.
 * Each attack fires AttackNum S04_Bullet shots: one when the start clip ends, then one per loop
 * clip. Each bullet spawns at the Attack_01 child, is parented under the effect transform, and
 * gets the facing and the fire type chosen at initialization.
 */
using UnityEngine;

public class T_GunnerBase : T_TrooperBase {
	GameObject  weapon;
	S04_Bullet.FIRE_TYPE	bulletType;

	void Awake() {
		base.Awake();
		S04_Bullet.Initialize ();
	}

	/// <summary>
	/// When omitted, the type is the zero value of FIRE_TYPE.
	/// </summary>
	protected void InitializeGunnerBase(CHARACTER_ID id, S04_Bullet.FIRE_TYPE type = default(S04_Bullet.FIRE_TYPE)) {
		InitializeSkulltroopBase (id, 0.0375f);
		bulletType = type;
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
		
		Transform[] trfarray = GetChildrenTransform();
		foreach (Transform trf in trfarray) {
			// weapon tranceform
			if(trf.name == "Attack_01") {
				weapon = trf.gameObject;
			}
		}
	}

	// Set Animation Parameters
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		switch(tbl) {
		case Command.TABLE.DOWN_BEGIN:
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
			break;
		}
		base.SetAnimeParameter (tbl);
	}

	private	void	enemyShoot() {
		Vector3 bullet_pos = new Vector3(weapon.transform.position.x, weapon.transform.position.y, weapon.transform.position.z);
		GameObject bullet = Instantiate(Resources.Load("Prefabs/Enemy/S04_Bullet"), bullet_pos, transform.rotation) as GameObject;
		bullet.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(bullet);
		S04_Bullet bullet_script = bullet.GetComponent<S04_Bullet>();
		bullet_script.Direction = isOppositeBodyDirection();
		bullet_script.FireType = bulletType;
}

	// Attack str : start animation
	protected override void ActionAttack() {
		// attack state
		switch(actionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			
			// attack number
			AttackLoopCount = AttackNum;

			// to ACTION_STEP.WAIT
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd()) {
				// Loop Animation
				SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
				enemyShoot();
				actionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			if (isAnimeEnd()) {
				// The pre-decrement counts the shot already fired in WAIT. With AttackNum 3, the
				// first shot fires in WAIT, then one at count 2 and one at count 1, and the attack
				// ends at 0, for three shots. An AttackNum of 0 or 1 still fires once.
				if(0 < --AttackLoopCount) {
					SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
					enemyShoot();
				}
				else {
					SetAnimeByTable(Command.TABLE.ATTACK_EX_END);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			}
			break;
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			if (isAnimeEnd()) {
				SetForceCommand(Command.ORDER.IDLE, false);
			}
			break;
		}
	}
}
