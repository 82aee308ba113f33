/*
 * Base class for stationary cannon enemies that swivel a barrel toward the player.
 * InitializeGunBase sets up the enemy. It finds the child objects for the muzzle, the intact
 * model, the broken model and the rotating barrel by name, then loads the muzzle effect and picks
 * a damage table by character id. Each frame, Update re-aims the barrel through setCannonAngle
 * unless the current order is TURN or ATTACK_EX. On the DEAD table, breakEnemy runs before the
 * base animation handling.
 */
using UnityEngine;

public class M_GunBase : EnemyBase {

	protected GameObject emitterCannon;
	protected GameObject rotateCannon;
	
	protected float cannonWaitTimer;
	protected Object muzzleEffectObject;
	protected float destinationAngle;

	//大砲とプレイヤーとの軸ずれ補正値
	protected bool isAimCanoon = true;
	protected float aimCanoonOffset = 2.0f; // 0.2 x 10 = 2.0
	/// <summary>
	/// Offset from this gun to the player in world space, as last captured; it keeps its old value
	/// while an attack loop is running.
	/// </summary>
	Vector3 cannonTarget;

	/// <summary>
	/// A value of 1 snaps the barrel straight to the target angle; larger values round the target
	/// down to multiples of this step and ease toward it.
	/// </summary>
	protected int cannonAngleStep = 1;

	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionGunTbl = {
		 //NONE = 0,				// 0
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //SMALL_DAMAGE,			// 1
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FLY,				// 2
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FLY_RUN,			// 3
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_RUN,				// 4
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FALL,			// 5
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_STUN,			// 6
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_GEEZ,			// 7
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //ROLL_ATTACK,			// 8
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DEATH_GEEZ,				// 9
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //UNMATCHED,				// 10
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //REJECT_BY_GUARD,		// 11
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //FLASH,					// 12
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
	};
	
	/// <summary>
	/// Same as damageActionGunTbl except at index 2 (DAMAGE_FLY), which gives NO_REACTION here
	/// instead of DEAD.
	/// </summary>
	static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionRockGunTbl = {
		 //NONE = 0,				// 0
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //SMALL_DAMAGE,			// 1
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FLY,				// 2
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //DAMAGE_FLY_RUN,			// 3
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_RUN,				// 4
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_FALL,			// 5
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_STUN,			// 6
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //DAMAGE_GEEZ,			// 7
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //ROLL_ATTACK,			// 8
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
	 	// DEATH_GEEZ,				// 9
		 ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		 //UNMATCHED,				// 10
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //REJECT_BY_GUARD,		// 11
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		 //FLASH,					// 12
		 ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
	};

	protected void InitializeGunBase(CHARACTER_ID id, string muzzleEffect, string deadEffect = "F_A_Dead_Gun_01")
	{
		// M10_BOMBGUN is placed with TRUMBO and every other id with LEFT; this is assigned before
		// InitializeCharacterBase runs.
		PutDirection = (id==CHARACTER_ID.M10_BOMBGUN)? ENEMY_PUT_DIRECTION.TRUMBO : ENEMY_PUT_DIRECTION.LEFT;

		InitializeCharacterBase(id);
		InitializeEnemy(0.0375f);
		isBreakableEnemy = true;
		Transform[] transforms = GetChildrenTransform();
		foreach(Transform t in transforms){
			if(t.name=="Attack_01")
				emitterCannon = t.gameObject;
			else if(t.name=="normal"){
				normalModel = t.gameObject;
				normalModel.SetActive(true);
			}
			else if(t.name=="break00"){
				breakModel = t.gameObject;
				breakModel.SetActive(false);
			}
			else if(t.name=="Rotate_01")
				rotateCannon = t.gameObject;
		}
		enemySeNameTable[3] = "Dead_Machine_S";		//破壊音を入れる。

		deadPrefabName = deadEffect;

		// The muzzle effect is loaded only when this instance has none yet, so a second call keeps
		// the first prefab.
		if(!muzzleEffectObject)
			muzzleEffectObject = Resources.Load("Prefabs/Effects/"+muzzleEffect);

		this.damageActionTbl = (id == CHARACTER_ID.M12_ROCKGUN)? damageActionRockGunTbl: damageActionGunTbl;
		// Only the rock gun is not flagged as a sentry-type enemy.
		this.isSentryTypeEnemy = (id != CHARACTER_ID.M12_ROCKGUN);

	}

	protected void setCannonAngle(float targetX, float targetY, int angleStep = 1){
		// Raising the target by aimCanoonOffset and clamping it at zero keeps the aim vector in
		// the upper half-plane, so Vector2.Angle yields 0 to 180 degrees.
		float dy_ = targetY + aimCanoonOffset;
		if(dy_ < 0.0f) dy_ = 0.0f;
		// Example: targetX 3, targetY 1 gives dy_ 3, so the angle is 45 degrees.
		destinationAngle = Vector2.Angle(new Vector2(1.0f, 0.0f), new Vector2(targetX, dy_));

		if(angleStep == 1){
			cannonAngle = destinationAngle;	
		}else{
			// Both operands are ints, so this is integer division. With step 5, an angle of 47.3
			// becomes 9, then 45 on the next line.
			destinationAngle = (int)destinationAngle/angleStep;
			destinationAngle = destinationAngle*angleStep;
			// The barrel closes half the remaining gap per call. From 0 toward 45 it moves to
			// 22.5, then 33.75.
			cannonAngle += (destinationAngle - cannonAngle)*0.5f;
		}
		
		rotateCannon.transform.localRotation = Quaternion.Euler(0,0,cannonAngle);	
	}
	
	
	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		switch (tbl){ //先行でやる事項
		case Command.TABLE.DEAD :
			breakEnemy();
			break;
		
		}	
		base.SetAnimeParameter(tbl);
	}	
	protected void Update(){ // virtualでUpdate作っちゃうとめんどくさい.
		base.Update();
	
		switch(currentCommand.order){
		case Command.ORDER.TURN:	
		case Command.ORDER.ATTACK_EX:	
			break;			
		default:
			if(isAimCanoon)
			{
				//大砲攻撃ループ時はプレイヤー位置き記憶しない
				if(AttackLoopCount==0){
					cannonTarget = (GameControl.GetInstance.Player.transform.position - transform.position);
				}
				
				//プレイヤーへの角度に砲塔とプレイヤーとの軸ずれを補正
				setCannonAngle(-cannonTarget.x, cannonTarget.y, cannonAngleStep);
			}
			break;
		}	
	}
}
