/*
 * Sets up an aiming sentry gun that fires one S02_Shell per attack; Awake prepares the shell type
 * before Start configures the gun base. ActionAttack moves from INIT to WAIT. Once the wait
 * reaches cannonWaitTimer, it plays a sound, spawns an AIMING shell facing the body's direction
 * with this gun as the shooter, and adds a muzzle effect and a camera shake. After the animation
 * ends, it forces IDLE.
 */
using UnityEngine;

public class M09_SentryGun : M_GunBase
{
    void Awake()
    {
		base.Awake ();
		S02_Shell.Initialize();
	}
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		InitializeGunBase (CharacterBase.CHARACTER_ID.M09_SENTRYGUN, "F_A_SentryGun_Muzzle", "F_A_Dead_Gun_01");

		isZChaseEnemy = true;
		aimCanoonOffset = 1f;
		cannonWaitTimer = 0.01f;
	}

	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				ActionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				if (CheckJustFrameOrGreater (frame, cannonWaitTimer))
				{
					// 弾生成
					GameObject emitter	= (GameObject)emitterCannon;
					Vector3 emitterpos	= new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);
			
						SoundControl.PlaySE("Enemy_Attack_01", (GfMonoBehaviour)this, float.MaxValue);
					
					GameObject obj = Instantiate(	Resources.Load("Prefabs/Enemy/S02_Shell"), emitterpos, transform.rotation) as GameObject;

					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);
					S02_Shell shellScript	= obj.GetComponent<S02_Shell>();
					shellScript.Direction	= isOppositeBodyDirection();
					shellScript.FireType	= S02_Shell.FIRE_TYPE.AIMING;
					shellScript.Shooter = this;
					GameObject obj2 = Instantiate(muzzleEffectObject, emitterpos, emitter.transform.rotation) as GameObject;
					obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj2);
					// カメラエフェクト再生
					GameSystem.SetGameControlEffect (GameControlEffectManager.EffectID.CameraShakeSL, this);
						// The next step only waits for the firing animation to end.
						ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				if (isAnimeEnd ())
				{
					SetForceCommand (Command.ORDER.IDLE, false);
					// This switch has no case for JUMP_KNOCKBACK_INIT, so later calls leave the
					// step unchanged.
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}
}
