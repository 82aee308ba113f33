/*
 * Base class for flying helicopter enemies. InitializeHelicopterBase sets the normal and stun
 * damage tables, locks vertical movement, and sets knockback values. It also finds the child
 * models by name, starts the propeller loop sound and caches shared effect prefabs.
 * SetAnimeParameter reacts to animation tables first: it lowers the rotor pitch on damage, and on
 * DOWN_BEGIN it unlocks Y so the wreck can fall. It stops the loop on death and snapshots hp at
 * the start of a turn. CommonAction uses that snapshot to interrupt a turn with damage and moves a
 * finished damage motion into a stun loop.
 */
using UnityEngine;

public class M_HelicopterBase : EnemyBase {

	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionAirTbl = {
		 //NONE = 0,				// 0
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //SMALL_DAMAGE,			// 1
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //DAMAGE_FLY,				// 2
		 ENEMY_DAMAGE_ACTION_TYPE.ROLL_ATTACK,
		 //DAMAGE_FLY_RUN,			// 3
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //DAMAGE_RUN,				// 4
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FALL,			// 5
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //DAMAGE_STUN,			// 6
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //DAMAGE_GEEZ,			// 7
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //ROLL_ATTACK,			// 8
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //DEATH_GEEZ,				// 9
		 ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
		 //UNMATCHED,				// 10
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //REJECT_BY_GUARD,		// 11
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //FLASH,					// 12
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
	};

	/// <summary>
	/// Mirrors damageActionAirTbl, except every entry that stuns there gives DOWN_DEAD here.
	/// ROLL_ATTACK at index 2 and DEAD at index 4 are the same in both tables.
	/// </summary>
	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionAirStunTbl = {
		 //NONE = 0,				// 0
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //SMALL_DAMAGE,			// 1
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //DAMAGE_FLY,				// 2
		 ENEMY_DAMAGE_ACTION_TYPE.ROLL_ATTACK,
		 //DAMAGE_FLY_RUN,			// 3
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //DAMAGE_RUN,				// 4
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FALL,			// 5
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //DAMAGE_STUN,			// 6
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //DAMAGE_GEEZ,			// 7
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //ROLL_ATTACK,			// 8
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //DEATH_GEEZ,				// 9
		 ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		 //UNMATCHED,				// 10
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //REJECT_BY_GUARD,		// 11
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //FLASH,					// 12
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
	};
	

	protected GameObject emitterCannon;

	protected float cannonWaitTimer;
	
	/// <summary>
	/// These three are static, so all helicopters share them; the first instance to initialize
	/// loads them.
	/// </summary>
	static Object damageEffectObject;
	static Object squashEffectObject;
	static Object deadEffectObject;
	protected GameObject elecEffectObject; // 被弾エフェクト
	/// <summary>
	/// Holds hp as it was at TURN_START, so a TURN can detect damage taken during it.
	/// </summary>
	byte hpOld;

	protected void InitializeHelicopterBase(CHARACTER_ID id, string modelName){
		InitializeCharacterBase(id);
		InitializeEnemy(0.18f);
		this.isFlyingEnemy = isBreakableEnemy = true;

		//ダメージモーション系固定
		this.damageActionTbl = damageActionAirTbl;
		this.damageActionStunTbl = damageActionAirStunTbl;

		// The OR keeps any existing constraints; the Y lock is only lifted at DOWN_BEGIN.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;

		//ヘリはノックバック可能にしました。くらったところから少し下がります。
		this.knockBackSpd = 0.2f;
		this.knockBackStartRate = 60;
		this.knockBackDecRate = 0.92f;
		
		Transform[] transforms = GetChildrenTransform();
		foreach(Transform t in transforms){
			if(t.name == "Attack_01")
				emitterCannon = t.gameObject;
			else if(t.name == "normal"){
				normalModel = t.gameObject;
				normalModel.SetActive(true);
			}
			else if(t.name == "squash00"){
				squashModel = t.gameObject;
				squashModel.SetActive(false);
			}
			else if(t.name == "break00"){
				breakModel = t.gameObject;
				breakModel.SetActive(false);
			}
		}
		
		//ロタール専用ループSE再生器を作る。
		AddAudioSourceLoop();
		//プロペラループ音の再生
		playLoopSE();

		//被弾・大破・死亡　エフェクトをよしなに決めます。
		damagePrefabName = "F_A_Hit_Mecha";
		squashPrefabName = "F_A_Heli_Damage";
		deadPrefabName = "F_A_Dead_Heli";

		//死亡音を入れています
		enemySeNameTable[3] = "Dead_Machine_L";

		if(!damageEffectObject)
			damageEffectObject = Resources.Load("Prefabs/Effects/F_A_Hit_Mecha");
		if(!squashEffectObject)
			squashEffectObject = Resources.Load("Prefabs/Effects/F_A_Heli_Damage");
		if(!deadEffectObject)
			deadEffectObject = Resources.Load("Prefabs/Effects/F_A_Dead_Heli");
		// Each call adds another subscription to the dead event.
		characterDeadEventHandle += this.EjectTrooperEventHandler;
	}
	
	void playLoopSE()
	{
		SoundControl.PlaySE_Loop("Propeller_Loop", this);
	}

	//オブジェクトが有効化されることによりプロペラ音を消すのを修正。
	protected override void OnEnableEnemy()
	{
		// Restarts the propeller loop whenever the enemy is re-enabled.
		playLoopSE();
	}
	
	protected override void SetAnimeParameter(Command.TABLE tbl) {
		switch (tbl) { //先行でやる事項
		case Command.TABLE.DAMAGE:
		case Command.TABLE.DOWN_BEGIN:
		case Command.TABLE.STUN_START:
			if (tbl == Command.TABLE.DOWN_BEGIN) {
				// Clearing only the Y bit lets gravity pull the downed helicopter while other
				// constraints remain. The broken model is tipped 90 degrees on X.
				rigidbody.constraints &= ~(RigidbodyConstraints.FreezePositionY);
				breakModel.transform.localRotation = Quaternion.Euler(90, 0, 0);
			}
			// The pitch is multiplied on every such table, so it compounds: two hits leave 0.5625
			// of the starting pitch. Nothing in this class raises it again.
			audioSourceLoop.pitch *= 0.75f;

			// The field may be unset, hence the null check; only the first child's particle system
			// is stopped.
			if (elecEffectObject != null)
				elecEffectObject.transform.GetChild(0).particleSystem.Stop(); // 被弾エフェクト停止
			break;
			
		case Command.TABLE.DEAD :
			audioSourceLoop.Stop();

			breakEnemy();
		        break;
				
		case Command.TABLE.TURN_START:
			hpOld = hp;
			break;
			
		}
		base.SetAnimeParameter(tbl);
	}
	
	protected override void CommonAction(Command.ORDER com)
	{
		if(com == Command.ORDER.DAMAGE)
		{
			if(actionStep == ACTION_STEP.WAIT && isAnimeEnd())
			{
				// Once the damage animation finishes while waiting, the helicopter is forced into
				// the stun loop instead of resuming.
				SetForceCommandTable(Command.ORDER.STUN, Command.TABLE.STUN_LOOP, Command.FLAG.DUMMY, false);
			}
		}
		else if(com == Command.ORDER.TURN)
		{
			// hp is compared as a byte against the snapshot from TURN_START; any drop interrupts
			// the turn with a damage command.
			if(hpOld > hp)
			{
				SetForceCommandTable(Command.ORDER.DAMAGE, Command.TABLE.DAMAGE, Command.FLAG.DUMMY, false);
			}
		}
		else if(com == Command.ORDER.DEAD)
		{
			// Returning here means base.CommonAction never runs for DEAD.
			return;
		}
		
		base.CommonAction(com);
	}
}
