/*
 * An electric trooper that fires short-lived electricity bolts. Start finds the Attack_01 child as
 * the muzzle. ActionAttack steps INIT, WAIT, END, JUMP_KNOCKBACK_INIT, playing the attack sound
 * each time a loop animation starts, spawning a bolt every eighth animation frame during END and,
 * after AttackLoopCount loops, playing the end animation before returning to idle.
 */
using UnityEngine;

public class T09_ElectricTrooper : T_TrooperBase
{
	public GameObject emitterAttack;
	
	// Use this for initialization
	void Start()
	{
		base.Start();
		
		InitializeSkulltroopBase(
			CHARACTER_ID.T09_ELECTRICTROOPER,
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
		
		GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S12_Electricity"), position, transform.rotation) as GameObject;
		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
		
		S12_Electricity sc = obj.GetComponent<S12_Electricity>();
		sc.Direction = isOppositeBodyDirection();
		sc.BulletLife = 0.5f;
	}
	
	protected override void ActionAttack()
	{
		switch (actionStep)
		{
			case ACTION_STEP.INIT:
				ClearPadBuffer();
					
				AttackLoopCount = AttackNum;
				actionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				if (isAnimeEnd())
				{
					SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);

					SoundControl.PlaySE("Enemy_Attack_12", this);

					actionStep = ACTION_STEP.END;
				}
				break;
			case ACTION_STEP.END:
				//連発ごとの射撃
				int current_frame;
				current_frame = (int)frame;

				// Shoots when the integer frame is a multiple of 8 (0, 8, 16…); lastShootFrame
				// prevents a second bolt while frame stays on the same value.
				if (lastShootFrame != current_frame && (current_frame & 7) == 0)
				{
					enemyShoot();
					lastShootFrame = current_frame;
				}

				if (isAnimeEnd())
				{
					// The count starts at AttackNum, so with 3 the loop animation plays three
					// times in all; with 1 the first loop goes straight to the end animation.
					if (--AttackLoopCount > 0)
					{
						//ループ側の格好
						SetAnimeByTable(Command.TABLE.ATTACK_EX_LOOP);

						SoundControl.PlaySE("Enemy_Attack_12", this);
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
}
