/*
 * Sets up a sentry gun that fires one homing S03_Missile per attack, with aiming turned off and a
 * 16 frame wait. ActionAttack tilts the cannon in INIT according to which side the player is on.
 * Once the wait has passed, it fires the missile with homing starting after 0.5 and a camera
 * shake, then forces IDLE after the animation ends.
 */
using UnityEngine;

public class M12_RockGun : M_GunBase
{
	void Awake()
	{
		base.Awake ();
		S03_Missile.Initialize();
	}
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		InitializeGunBase (CharacterBase.CHARACTER_ID.M12_ROCKGUN, "F_A_RockGun_Muzzle", "F_A_Dead_Gun_02");

		isZChaseEnemy = isSentryTypeEnemy = true;
		isAimCanoon = false;
		cannonWaitTimer = 16f;	// 16フレーム
	}

	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				// If the player is left of the gun, the angle is 30, otherwise -30. Player is read
				// directly, so it must exist when an attack starts.
				float z = GameControl.GetInstance.Player.transform.position.x < transform.position.x ? 30f : -30f;
				this.setCannonAngle (z, 0, 1);
				ActionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				if (CheckJustFrameOrGreater (frame, cannonWaitTimer))
				{
					// 弾生成
					GameObject emitter	= (GameObject)emitterCannon;
					Vector3 emitterpos	= new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);
					
					GameObject obj = Instantiate(	Resources.Load("Prefabs/Enemy/S03_Missile"), emitterpos, transform.rotation) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);
					S03_Missile shellScript	= obj.GetComponent<S03_Missile>();
					// The missile stores this gun as its shooter, and homing starts after 0.5.
					shellScript.HomingStartTime = 0.5f;
					shellScript.Shooter = this;
					GameObject obj2 = Instantiate(muzzleEffectObject, emitterpos, emitter.transform.rotation) as GameObject;
					obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj2);
					GameSystem.SetGameControlEffect (GameControlEffectManager.EffectID.CameraShakeSL, this);
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				if (isAnimeEnd ())
				{
					SetForceCommand (Command.ORDER.IDLE, false);
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}
}
