/*
 * Base class for troopers that lob a bomb. Initialization finds the Attack_01 throw point and a
 * shadow child, and the attack clip setup fixes a launch velocity mirrored by facing. The attack
 * then spawns an S01_Bomb at the throw point once the clip reaches the release frame, and forces
 * idle after the clip ends. Subclasses must call InitializeBombTrooperBase so the throw point is
 * found before any attack.
 */
using UnityEngine;

public class T_BombTrooperBase : T_TrooperBase {
	GameObject  weapon;
	protected GameObject  shadowObject;
	Vector3 target;
	public float BombX = 13.0f;
	public float BombY = 14.0f;

	void Awake() {
		base.Awake();
		S01_Bomb.Initialize ();
	}

	protected void InitializeBombTrooperBase(CHARACTER_ID id) {
		InitializeSkulltroopBase (id, 0.0375f);
		Transform[] trfarray = GetChildrenTransform();
		foreach (Transform trf in trfarray) {
			// weapon tranceform
			if(trf.name == "Attack_01") {
				weapon = trf.gameObject;
			}
			else if(trf.name == "ShadowObject") {
				shadowObject = trf.gameObject;
			}
		}
	}

	// Set Animation Parameters
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		// The base runs first, so the collisionBeginFrame of 35 set below replaces the 16 that
		// T_TrooperBase sets for ATTACK_EX_START.
		base.SetAnimeParameter (tbl);

		switch(tbl) {
		case Command.TABLE.ATTACK_EX_START:
		case Command.TABLE.ATTACK_SHIFT:		// move and attack
			// With the defaults the launch velocity is (13, 14, 0) when facing normally and (-13,
			// 14, 0) otherwise.
			target.x = (bodyDirection == BODY_DIR.NORMAL ? BombX : -BombX);
			target.y = BombY;
			target.z = 0;
			collisionBeginFrame = 35;
			SoundControl.PlaySE("Trooper_Throw", this, float.MaxValue);
			break;
		}
	}

	// Attack str : start animation
	protected override void ActionAttack() {
		switch(ActionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			// to ACTION_STEP.WAIT
			ActionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			// The bomb is released on the first frame at or past collisionBeginFrame, and the step
			// then moves on so only one bomb is thrown.
			if(CheckJustFrameOrGreater(frame, collisionBeginFrame)) {
				Vector3 bomb_pos = new Vector3(weapon.transform.position.x, weapon.transform.position.y, weapon.transform.position.z);
				GameObject bullet = Instantiate(Resources.Load("Prefabs/Enemy/S01_Bomb"), bomb_pos, transform.rotation) as GameObject;
				bullet.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(bullet);
				
				bullet.rigidbody.velocity = target;
				SoundControl.PlaySE("Enemy_Attack_01", this, float.MaxValue);
				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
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
