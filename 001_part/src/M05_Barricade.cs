/*
 * Sets up a breakable sentry enemy whose damage and break effect prefabs live in static fields, so
 * Awake loads each one only while it is unset and all barricades then share it. Start finds the
 * child models by name, shows only the "normal" one, installs its own damage reaction table and
 * swaps the death sound. When the animation table becomes DAMAGE or DEAD, SetAnimeParameter spawns
 * the matching effect under the shared effect parent before the base handles the change.
 * ActionDead then flashes the mesh and, if the player is dashing, asks the player to create a
 * barricade effect.
 */
using UnityEngine;

public class M05_Barricade : EnemyBase {

	// 固有エフェクト
	private static Object damageEffectObject;	//被ダメージエフェクト
	private static Object breakEffectObject;	//破壊エフェクト

	/// <summary>
	/// The base class reads this through damageActionTbl: the first three and last three of the 13
	/// entries give NO_REACTION, and the seven in the middle give DAMAGE.
	/// </summary>
	private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionBarricadeTbl = {
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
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

	private void Awake(){
		base.Awake ();
		if (!damageEffectObject)
		{
			damageEffectObject = Resources.Load("Prefabs/Effects/F_B_Break_Wall_01");
		}
		if (!breakEffectObject)
		{
			breakEffectObject = Resources.Load("Prefabs/Effects/F_B_Break_Wall_02");
		}
	}

	private void Start () {
		base.Start ();
		InitializeCharacterBase(CharacterBase.CHARACTER_ID.M05_BARRICADE);
		InitializeEnemy ( 45f / 1200f);

		MainMenu.SetLayer (gameObject, 16);	//レイヤー変更

		damageActionTbl = damageActionBarricadeTbl;
		isBreakableEnemy = isSentryTypeEnemy = true;

		// Children not named normal, squash00 or break00 are ignored, and if one of those names is
		// absent, the matching model field is left as it was.
		Transform[] transformChildren = GetChildrenTransform ();
		foreach (Transform child in transformChildren) {
			if (child.name == "normal")
			{
				normalModel = child.gameObject;
				normalModel.SetActive(true);
			}
			else if (child.name == "squash00")
			{
				squashModel = child.gameObject;
				squashModel.SetActive(false);
			}
			else if (child.name == "break00")
			{
				breakModel = child.gameObject;
				breakModel.SetActive(false);
			}
		}
		//SEを変更
		enemySeNameTable [(int)SE_TABLE.SE_DEAD] = "Break_Metal02";
	}
	
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl){
		switch (tbl) {
		case CharacterBase.Command.TABLE.DAMAGE:
			// The layer is switched and invulnerableTime is set to 0.2 on every hit, before the
			// effect is spawned at the barricade's current position and rotation.
			MainMenu.SetLayer (gameObject, 11);	//レイヤー変更
			invulnerableTime = 0.2f;
			GameObject effect = Instantiate (damageEffectObject, transform.position, transform.rotation) as GameObject; 
			//エフェクトの親子設定
			effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			//エフェクトの影とレイヤーらへんの設定 人によって違うのでここの1行を足す
			MainMenu.SetShadowOff(effect);
			break;
		case CharacterBase.Command.TABLE.DEAD:
			// breakEnemy runs first, then the break effect is spawned at the barricade's current
			// transform.
			breakEnemy();
			GameObject effect2 = Instantiate (breakEffectObject, transform.position, transform.rotation) as GameObject; 
			effect2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(effect2);
			break;
		default:
			//未処理
			break;
		}
		// The base handling runs after the barricade-specific work for every table value,
		// including the ones that fall to default.
		base.SetAnimeParameter (tbl);
	}
	
	protected override void CommonAction(Command.ORDER com){
		switch(com){
		case Command.ORDER.IDLE:
			break;
		case Command.ORDER.DAMAGE:
			// DAMAGE goes to ActionDamage with true, IDLE does nothing, and any other order is
			// passed to the base.
			ActionDamage(true);
			break;
		default:
			base.CommonAction(com);
			break;
		}
	}
	
	protected override void ActionDead(){
		// Only the INIT step does work; once the step is WAIT, later calls do nothing here.
		switch (actionStep) {
		case ACTION_STEP.INIT:
			FlashMeshBody (WrapMode.Default);
			
			PlayerControl player;
			player = GameControl.GetInstance.Player;
			// Unity's bool check on player skips the effect when no player object exists.
			if((player) && (player.isDash())){
				player.CreateBarricadeEffect();
			}
			
			actionStep = ACTION_STEP.WAIT;
			break;
		}
	}
}
