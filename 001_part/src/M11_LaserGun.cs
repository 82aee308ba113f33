/*
 * Sets up an aiming laser gun that fires AttackNum beams per volley, one S11_LaserBeam per pass,
 * with the cannon angle step set to 45. ActionAttack counts the shots in AttackLoopCount. INIT
 * resets the cannon rotation and the count only when the count has run out. WAIT fires once the
 * wait passes. JUMP_UPPER_INIT lowers the count after the animation ends.
 */
using UnityEngine;

public class M11_LaserGun : M_GunBase
{
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		InitializeGunBase (CharacterBase.CHARACTER_ID.M11_LASERGUN, "F_A_LaserGun_Muzzle", "F_A_Dead_Gun_01");

		isZChaseEnemy = true;
		aimCanoonOffset = 0f;
		cannonWaitTimer = 0.01f;
		this.cannonAngleStep = 45;
	}

	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				// A count still above zero means a volley is under way, so the cannon rotation and
				// the count are both kept.
				if (AttackLoopCount <= 0)
				{
					// 大砲の向きをもとに戻す
					rotateCannon.transform.localRotation = Quaternion.Euler (0f, 0f, destinationAngle);
					AttackLoopCount = AttackNum;
				}
				ActionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				if (CheckJustFrameOrGreater (frame, cannonWaitTimer))
				{
					// 弾生成
					GameObject emitter	= (GameObject)emitterCannon;
					Vector3 emitterpos	= new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);
					
					GameObject obj = Instantiate(	Resources.Load("Prefabs/Enemy/S11_LaserBeam"), emitterpos, transform.rotation) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);
					S11_LaserBeam shellScript	= obj.GetComponent<S11_LaserBeam>();
					shellScript.Shooter = this;
					// 発射エフェクトを表示
					GameObject effect = Instantiate(muzzleEffectObject, emitterpos, emitter.transform.rotation) as GameObject;
					// effectが移動してあさってな方向に行かないように、大砲の子オブジェクトにしておく
					effect.transform.parent = emitter.transform;
					MainMenu.SetShadowOff(effect);
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				if (isAnimeEnd ())
				{
					SetForceCommand (Command.ORDER.IDLE, false);
					// For example, with AttackNum 3, the first shot drops the count to 2 and sets
					// the interval. After the third shot it reaches 0, and the next INIT starts a
					// new volley.
					if (--AttackLoopCount > 0)
					{
						// 連続フレームは15フレーム刻み
						AttackIntervalFrame = 15.0f;
					}
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}
	}
}
