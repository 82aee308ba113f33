/*
 * Sets up a non-aiming gun that lobs an S01_Bomb with a fixed velocity built from BombX and BombY.
 * Awake prepares the bomb type, and both Start and each attack's INIT step apply the same cannon
 * angle. ActionAttack fills target and plays a sound in INIT. In WAIT, once the wait has passed,
 * it spawns the bomb and muzzle effect. In JUMP_KNOCKBACK_INIT, it forces IDLE after the animation
 * ends.
 */
using UnityEngine;

public class M10_BombGun : M_GunBase
{
	/// <summary>
	/// 砲弾X距離
	/// </summary>
	public float BombX = 13f;
	
	
	/// <summary>
	/// 砲弾Y角度
	/// </summary>
	public float BombY = 14f;
	void Awake()
	{
		base.Awake ();
		S01_Bomb.Initialize();
	}
	// Use this for initialization
	private void Start ()
	{
		base.Start();
		InitializeGunBase (CharacterBase.CHARACTER_ID.M10_BOMBGUN, "F_A_BombGun_Muzzle", "F_A_Dead_Gun_01");

		this.isAimCanoon = false;
		cannonWaitTimer = 0.01f;
		setCannonAngle (BombX, BombY, 1);
	}

	private Vector3 target;
	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
			ClearPadBuffer ();
			setCannonAngle(BombX, BombY, 1);
			// A bodyDirection of 0 throws toward +X and any other value mirrors it. With the
			// defaults, target becomes (13,14,0) or (-13,14,0).
			target.x = (int)bodyDirection == 0 ? BombX : -BombX;
			target.y = BombY;
			target.z = 0;
					SoundControl.PlaySE("Enemy_Attack_02", (GfMonoBehaviour)this, float.MaxValue);
					ActionStep = ACTION_STEP.WAIT;
					break;
				case ACTION_STEP.WAIT:
					if (CheckJustFrameOrGreater (frame, cannonWaitTimer))
					{
					// 弾生成
					Vector3 emitterpos	= new Vector3(emitterCannon.transform.position.x, emitterCannon.transform.position.y, emitterCannon.transform.position.z);
						
						GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S01_Bomb"), emitterpos, transform.rotation) as GameObject;

					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);
					// target becomes the bomb rigidbody's starting velocity directly, so BombX and
					// BombY act as speeds here.
					obj.rigidbody.velocity = target;
					GameObject obj2 = Instantiate(muzzleEffectObject, emitterpos, emitterCannon.transform.rotation) as GameObject;
					obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj2);
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if (isAnimeEnd ())
				{
					SetForceCommand (Command.ORDER.IDLE, false);
				}
				break;
		}
	}
}
