/*
 * A fire-spitting trooper. The first Awake with no existing copy spawns one fire object into a
 * static, which Update destroys on a later frame, and Start finds the Attack_01 child used as the
 * muzzle. ActionAttack steps INIT, WAIT, END, JUMP_KNOCKBACK_INIT: in END it spawns a fire
 * projectile every eighth animation frame until AttackLoopCount loop animations have played. Being
 * wet at INIT or in END cuts the attack short.
 */
using UnityEngine;

public class T01_FireTrooper : T_TrooperBase
{
	private static GameObject awakeObject;

	private static int awakeFrame;

	public GameObject emitterAttack;

	private void Awake()
	{
		base.Awake();

		//いろんな敵のAwake()で読み込むとタイミングによってはくっついてたりするので
		//静的にここで読み込むようにした（ここでしか使わないので）
		if (!awakeObject)
		{
			S08_Fire.Initialize();

			// The copy is made only to bring the fire prefab in, at this trooper's pose;
			// awakeFrame records the frame so Update can remove it afterwards.
			awakeObject = Instantiate(S08_Fire.fireObject, transform.position, transform.rotation) as GameObject;

			awakeFrame = Time.frameCount;
		}
	}

	// Use this for initialization
	void Start()
	{
		base.Start();

		SetAudioSouceDistance(10f, 40f);

		InitializeSkulltroopBase(
			CHARACTER_ID.T01_FIRETROOPER,
			0.045588233f,
			"helmet_model",
			"Attack_01"
		);

		Transform[] children = GetChildrenTransform();
		foreach (Transform child in children)
		{
			if (child.name == "Attack_01")
			{
				emitterAttack = child.gameObject;
			}
		}
	}

	private int lastShootFrame;

	private void enemyShoot()
	{
		Vector3 position = new Vector3(
			emitterAttack.transform.position.x,
			emitterAttack.transform.position.y,
			emitterAttack.transform.position.z
		);

		GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S08_Fire"), position, transform.rotation) as GameObject;
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);

		S08_Fire sc = obj.GetComponent<S08_Fire>();
		sc.Direction = isOppositeBodyDirection();
		sc.FlameLife = 0.5f;
		sc.SetDisappearBullet(this);
	}

	protected override void ActionAttack()
	{
		switch (actionStep)
		{
			case ACTION_STEP.INIT:
				// Wet at the start means no attack at all: IDLE is forced and the step only waits
				// for the animation end before forcing IDLE again.
				if (wetLevel > 0)
				{
					SetForceCommand(Command.ORDER.IDLE);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				else
				{
					ClearPadBuffer();

					AttackLoopCount = AttackNum;
					actionStep = ACTION_STEP.WAIT;
				}
				break;
			case ACTION_STEP.WAIT:
				if (isAnimeEnd())
				{
					SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				if (wetLevel > 0)
				{
					SetAnimeByTable(Command.TABLE.ATTACK_EX_END);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					break;
				}
				else
				{
					//連発ごとの射撃
					int current_frame;

					current_frame = (int)frame;

					// Shoots when the integer frame is a multiple of 8 (0, 8, 16…); lastShootFrame
					// stops a second shot while frame stays on the same value across several
					// updates.
					if (lastShootFrame != current_frame && (current_frame & 7) == 0)
					{
						enemyShoot();
						lastShootFrame = current_frame;
					}
				}

				if (isAnimeEnd())
				{
					if (--AttackLoopCount > 0)
					{
						//ループ側の格好
						SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);
					}
					else
					{
						SetAnimeByTable(Command.TABLE.ATTACK_EX_END);
						actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
					}
				}
				break;
			case ACTION_STEP.JUMP_KNOCKBACK_INIT:
				if (isAnimeEnd())
				{
					SetForceCommand(Command.ORDER.IDLE);
				}
				break;
		}
	}

	private void Update()
	{
		base.Update();

		// The copy survives its creation frame and is destroyed on the first Update of a later
		// frame; nulling the static lets a later Awake create it again.
		if (awakeObject && awakeFrame < Time.frameCount)
		{
			Destroy(awakeObject);
			awakeObject = null;
		}
	}
}
