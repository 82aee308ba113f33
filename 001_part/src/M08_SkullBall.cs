/*
 * Sets up a breakable jumping enemy that fires one laser ball per jump, at the moment it starts to
 * come down. Start collects the normal and break models, plus the Attack_01 child used as the
 * shot's emitter, and sets the jump, landing and death sounds. CommonAction watches the JUMP
 * order. The isShoot flag lets only the first pass through JUMP_AIR_DOWN_START fire, and any other
 * step clears it, so the next jump can fire again.
 */
using UnityEngine;

public class M08_SkullBall : EnemyBase {

	private GameObject elecAttackCollider;
	private bool isShoot = false;
	
	private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionSBallTbl = { 
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
	};
	
	// Use this for initialization
	private void Start () {
		base.Start ();
		InitializeCharacterBase(CharacterBase.CHARACTER_ID.M08_SKULLBALL);
		InitializeEnemy ( 30f / 540f);
		
		isBreakableEnemy = isCirculateMove = isJumpMoveEnemy = true;
		// The same table serves for both normal and stunned damage reactions.
		damageActionTbl = damageActionStunTbl = damageActionSBallTbl;
		Transform[] transformChildren = GetChildrenTransform ();
		foreach (Transform child in transformChildren) {
			if (child.name == "normal") {
				normalModel = child.gameObject;
				normalModel.SetActive(true);
			} else if (child.name == "break00") {
				breakModel = child.gameObject;
				breakModel.SetActive(false);
			} else if (child.name == "Attack_01"){
				elecAttackCollider = child.gameObject;
			}
		}
		
		enemySeNameTable[(int)SE_TABLE.SE_DEAD] = "Dead_Machine_S";
		enemySeNameTable[(int)SE_TABLE.SE_JUMP] = "SkullBall_Jump";
		enemySeNameTable[(int)SE_TABLE.SE_JUMP_LAND] = "SkullBall_Land";
		
		deadPrefabName = "F_A_Dead_Drone";
	}
	
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl){
		switch (tbl) {
		case CharacterBase.Command.TABLE.DEAD:
			breakEnemy();
			break;
		default:
			//未処理
			break;
		}
		base.SetAnimeParameter (tbl);
	}
	
	void shootLaserBall(int num)
	{
		//角度と対応
		float[] deg = {90, 225, -45f};
		float deg2 = deg[num];
		GameObject emitter = elecAttackCollider as GameObject;
		
		GameObject electron = Instantiate(	Resources.Load("Prefabs/Enemy/S22_LaserBall"), emitter.transform.position, transform.rotation) as GameObject;
		electron.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(electron);
		S22_LaserBall eleScript = electron.GetComponent<S22_LaserBall>();
		// Rotating (-1,0,0) by -deg2 about Z gives the direction. For 225 this comes out near
		// (0.71,-0.71,0), and for -45 near (-0.71,-0.71,0).
		eleScript.initializeVelocity = Quaternion.Euler (0, 0, -deg2) * new Vector3(-1.0f, 0, 0);
		eleScript.BulletLife = 5.0f;
	}
	
	protected override void CommonAction(Command.ORDER com) {
		switch (com) {
		case Command.ORDER.JUMP:
			
			if(actionStep == ACTION_STEP.JUMP_AIR_DOWN_START) {
				if(!isShoot){
					// Facing the opposite way picks index 2; otherwise index 1 is used.
					shootLaserBall((bool)isOppositeBodyDirection() ? 2 : 1);	//向き取得
					isShoot = true;
				}
			} else {
				isShoot = false;
			}
			break;
		}
		// The base handling runs for every order, after the shot check.
		base.CommonAction (com);
	}
}
