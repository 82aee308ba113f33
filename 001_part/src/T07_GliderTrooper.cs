/*
 * A flying glider trooper that drops bombs. Start sets up the character and enemy base itself,
 * sets the isFlyingEnemy, isCirculateMove, isIntervalAttack and isStunAfterDead flags, swaps in
 * its own damage reaction table and locks its height. Getting wet forces a glider-specific STUN
 * order, checked when a run or attack animation starts and when the RUN or ATTACK_EX order is
 * handled; CharacteristicAction routes that order to ActionGliderStun. ActionAttack waits a short
 * timer, launches a bomb with a fixed velocity and then returns to idle, moving at RunSpeedX
 * throughout.
 */
using UnityEngine;

public class T07_GliderTrooper : T_TrooperBase
{
	/// <summary>
	/// GliderTrooper固有の行動パターン
	/// </summary>
	public enum GLIDERTROOPER_ORDER : byte
	{
		/// <summary>
		/// Passed as a Command.ORDER by casting, and CharacteristicAction casts the order back to
		/// recognize it; the number 24 is what links the two.
		/// </summary>
		STUN = 24	// アゴーグ攻撃でしたらコレ
	}
	
	/// <summary>
	/// GliderTrooper固有のテーブル名
	/// </summary>
	public enum GLIDERTROOPER_TABLE : byte
	{
		/// <summary>
		/// Cast to Command.TABLE so SetForceCommandTable plays the stun animation through the same
		/// table mechanism as other tables.
		/// </summary>
		STUN = 46	// アゴーグ攻撃でしたらコレ
	}

	// 砲身
	private GameObject emitterCannon;

	private float cannonWaitTimer;		// 打つまでの時間

	private	Vector3 target;				// 弾道計算する
	public	float BombX = 13.0f;		// 玉投げのX距離

	/// <summary>
	/// Replaces damageActionTbl in Start; the one static array is shared by every glider.
	/// </summary>
	private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionGliderTbl = new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]
	{
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.STUN,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
	};

	private void Awake()
	{
		base.Awake();

		S01_Bomb.Initialize();
	}
	
	// Use this for initialization
	void Start()
	{
		base.Start();
		InitializeCharacterBase(CHARACTER_ID.T07_GLIDERTROOPER);
		InitializeEnemy(0.3f);

		isFlyingEnemy = isCirculateMove = isIntervalAttack = isStunAfterDead = true;
		damageActionTbl = damageActionGliderTbl;

		// Keeps the glider at its height while flying; SetAnimeParameter releases the lock on down
		// or stun so the body can fall.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

		Transform[] children = GetChildrenTransform();
		foreach (Transform child in children)
		{
			if (child.name == "Attack_01")
			{
				emitterCannon = child.gameObject;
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

	private bool checkWetGlider()
	{
		return wetLevel > 0;
	}

	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl)
	{
		switch (tbl)
		{
		case Command.TABLE.DOWN_BEGIN:
		case Command.TABLE.DEAD:
		case Command.TABLE.STUN_LOOP:
			breakEnemy();
			// On DEAD the Y lock and layer stay as they were; only DOWN_BEGIN and STUN_LOOP free
			// the body and move it to layer 20.
			if (tbl != Command.TABLE.DEAD)
			{
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
				MainMenu.SetLayer(gameObject, 20);
			}
			break;
		case Command.TABLE.RUN:
		case Command.TABLE.ATTACK_EX_START:
			if (checkWetGlider())
			{
				SetForceCommandTable((CharacterBase.Command.ORDER)GLIDERTROOPER_ORDER.STUN, (CharacterBase.Command.TABLE)GLIDERTROOPER_TABLE.STUN);
			}
			break;
		}

		base.SetAnimeParameter(tbl);
	}
	
	protected override void CommonAction(Command.ORDER com)
	{
		base.CommonAction(com);

		switch (com)
		{
		case Command.ORDER.RUN:
		case Command.ORDER.ATTACK_EX:
			if (checkWetGlider())
			{
				SetForceCommandTable((CharacterBase.Command.ORDER)GLIDERTROOPER_ORDER.STUN, (CharacterBase.Command.TABLE)GLIDERTROOPER_TABLE.STUN);
			}
			break;
		}
	}

	/// <summary>
	/// 攻撃
	/// </summary>
	protected override void ActionAttack()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				cannonWaitTimer = 0.35f;

				// bodyDirection 0 throws toward +X; with the default BombX the bomb starts at (13,
				// 6.5, 0), or (-13, 6.5, 0) when facing the other way.
				target.x = (bodyDirection == 0) ? BombX : -BombX;
				target.y = 6.5f;
				target.z = 0.0f;

				ActionStep = ACTION_STEP.WAIT;
				break;
			case ACTION_STEP.WAIT:
				//大砲タイマー更新
				if (0f < cannonWaitTimer)
				{
					cannonWaitTimer -= Time.deltaTime;
				}
				else
				{
					Vector3 pos = new Vector3(
						emitterCannon.transform.position.x,
						emitterCannon.transform.position.y,
						emitterCannon.transform.position.z
					);

					GameObject obj = Instantiate(Resources.Load("Prefabs/Enemy/S01_Bomb"), pos, transform.rotation) as GameObject;
					obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
					MainMenu.SetShadowOff(obj);

					//↓狙い座標でVelocity設定
					obj.rigidbody.velocity = target;
					
					SoundControl.PlaySE("Enemy_Attack_01", this);

					//終了後待ち状態へ
					ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
				}
				break;
			case ACTION_STEP.JUMP_UPPER_INIT:
				if (isAnimeEnd())
				{
					SetForceCommand(Command.ORDER.IDLE);
					ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
				break;
		}

		// Runs on every update whatever the step, so the glider keeps moving at RunSpeedX while
		// attacking.
		UpdateRun(RunSpeedX);
	}

	// アゴーグ状態
	protected void ActionGliderStun()
	{
		switch (ActionStep)
		{
			case ACTION_STEP.INIT:
				if (isAnimeEnd())
				{
					SetForceCommand(Command.ORDER.IDLE);
					ActionStep = ACTION_STEP.JUMP_UPPER_WAIT;
				}
				break;
		}
		
		UpdateRun(RunSpeedX);
	}
	
	/// <summary>
	/// キャラクター固有の行動
	/// </summary>
	/// <param name="com">抽象化コマンド<see cref="Command.ORDER"/></param>
	protected override void CharacteristicAction(CharacterBase.Command.ORDER com)
	{
		switch ((GLIDERTROOPER_ORDER)com)
		{
		case GLIDERTROOPER_ORDER.STUN:
			ActionGliderStun();
			break;
		}

		base.CharacteristicAction(com);
	}
}
