/*
 * A depth-bomber trooper that lobs a bomb ball at the player. Awake prepares the bomb-ball type
 * and caches the muzzle effect prefab once in a static; Start marks it as an enemy that chases in
 * Z and finds the weapon child plus the normal and broken models. SetAnimeParameter fixes the aim
 * when an attack animation begins, and ActionAttack later launches the bomb and muzzle effect from
 * the weapon.
 */
using UnityEngine;
using System;

public class T03_DepthBomber : T_TrooperBase
{
	private GameObject weapon;
	private Vector3 target;
	private bool isSameZ;
	private static UnityEngine.Object muzzleEffectObject;

	public float BombX = 13.0f;
	public float BombY = 14.0f;

	private void Awake()
	{
		base.Awake();

		//いろんな敵のAwakeで読み込むとタイミングによってはくっついてたりするので
		//静的にここで読み込むようにした（ここでしか使わないので）
		S06_BombBall.Initialize();

		if (!muzzleEffectObject)
		{
			muzzleEffectObject = Resources.Load("Prefabs/Effects/F_A_DepthBomber_Muzzle");
		}
	}

	// Use this for initialization
	void Start()
	{
		base.Start();

		isZChaseEnemy = true;

		InitializeSkulltroopBase(
			CHARACTER_ID.T03_DEPTHBOMBER,
			0.045f,
			"helmet_model",
			"Attack_01"
		);

		Transform[] children = GetChildrenTransform();
		foreach (Transform child in children)
		{
			if (child.name == "Attack_01")
			{
				weapon = child.gameObject;
			}
			else if (child.name == "normal")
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

	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl)
	{
		base.SetAnimeParameter(tbl);

		switch (tbl)
		{
		case CharacterBase.Command.TABLE.ATTACK_EX_START:
		case CharacterBase.Command.TABLE.ATTACK_SHIFT:
			// The player counts as on the same depth lane when the Z positions differ by less than
			// 10; this decides whether target is a raw velocity or a point to aim at.
			isSameZ = Mathf.Abs(GameControl.GetInstance.Player.transform.position.z - transform.position.z) < 10f ? true : false;

			if (isSameZ)
			{
				//狙い座標
				target.x = (GameControl.GetInstance.Player.transform.position.x > transform.position.x) ? BombX : -BombX;
				target.y = BombY;
				target.z = 0;
			}
			else
			{
				//y座標のみ狙い、進行方向に下へ
				target = new Vector3(transform.position.x, transform.position.y + 10f, GameControl.GetInstance.Player.transform.position.z);

				RaycastHit hit;
				//下方向へ
				if (Physics.Raycast(target, GetLowerVector(), out hit, 1000f, 73984))
				{
					target.y = hit.point.y;
				}
				else
				{
					target.y = GameControl.GetInstance.Player.HitGroundY;
				}
			}
			break;
		case CharacterBase.Command.TABLE.DOWN_BEGIN:
			breakEnemy();
			break;
		case CharacterBase.Command.TABLE.DEAD:
			breakEnemy();
			break;
		}

		base.SetAnimeParameter(tbl);
	}

	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				ClearPadBuffer();

				ActionStep = ACTION_STEP.WAIT;
				break;

			case ACTION_STEP.WAIT:
				// Fires once, on the first update where frame has reached collisionBeginFrame,
				// because the step then moves on to JUMP_KNOCKBACK_INIT.
				if (CheckJustFrameOrGreater(frame, collisionBeginFrame))
				{
					Vector3 pos = new Vector3(
						weapon.transform.position.x,
						weapon.transform.position.y,
						weapon.transform.position.z
					);

					GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S06_BombBall"), pos, transform.rotation) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);

					//↓狙い座標でVelocity設定
					obj.rigidbody.velocity = isSameZ == true ? target : MathBase.GetVelocityToTarget(target, transform.position, 1.0f);

					//射撃エフェクト
					GameObject effect = Instantiate(muzzleEffectObject, pos, transform.rotation) as GameObject;
					effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(effect);

					//終了後待ち状態へ
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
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
