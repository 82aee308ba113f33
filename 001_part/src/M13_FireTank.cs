/*
 * Sets up a tank that fires bouncing fire shots in a loop and carries a body fire effect. Start
 * attaches F_A_Body_Fire under motionObject, keeps its first child as effectObject, then turns the
 * fire off. fireEffectOff clears the STEP5 guard bit, hides the effect and starts a countdown.
 * Update lowers that countdown by AnimeBase.TimeDeltaFrame and calls fireEffectOn when it reaches
 * zero. Hitting water lowers fireLevel, and reaching zero there also turns the fire off.
 */
using UnityEngine;

public class M13_FireTank : M_TankBase {

	/// <summary>
	/// Each tank fills this instance field in Awake from S23_BounceFireS.Initialize, and enemyShoot
	/// spawns it.
	/// </summary>
	private UnityEngine.Object bounceFireObject;

	private int fireLevel;
	private float nextFireTime;
	void Awake()
	{
		base.Awake ();
		if (!bounceFireObject)
		{
			bounceFireObject = S23_BounceFireS.Initialize();
		}
	}

	// Use this for initialization
	private void Start () {
		base.Start ();
		InitializeTankBase (CharacterBase.CHARACTER_ID.M13_FIRETANK, "M13_FireTank_model", 8f, 1f, "Fire");
		
		// 炎
		this.fireEffectOn ();
		Vector3 emitterpos	= new Vector3(this.motionObject.transform.position.x, this.motionObject.transform.position.y, this.motionObject.transform.position.z);
		GameObject obj = Instantiate(	Resources.Load("Prefabs/Effects/F_A_Body_Fire"), emitterpos, transform.rotation) as GameObject;
		obj.transform.parent = this.motionObject.transform;
		MainMenu.SetShadowOff(obj);
		// GetChild(0) needs the spawned prefab to have at least one child.
		this.effectObject = obj.transform.GetChild(0).transform.gameObject;
		
		this.fireEffectOff ();
	}
	
	
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl){
		switch (tbl) {
		case CharacterBase.Command.TABLE.STUN_START:
			this.fireEffectOff ();
			break;
		case CharacterBase.Command.TABLE.DEAD:
			// On DEAD the body effect is destroyed, not just hidden.
			Destroy(this.effectObject);
			break;
		default:
			//未処理
			break;
		}
		base.SetAnimeParameter (tbl);
	}
	
	void enemyShoot()
	{
		// 弾生成
		GameObject emitter	= (GameObject)emitterCannon;
		Vector3 emitterpos	= new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);
		GameObject obj = Instantiate(bounceFireObject, emitterpos, transform.rotation) as GameObject;

		obj.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj);
		S_BulletBase shellScript	= obj.GetComponent<S_BulletBase>();
		shellScript.SetDisappearBullet(this, false);
		GameObject obj2 = Instantiate(muzzleEffectObject, emitterpos, transform.rotation) as GameObject;
		obj2.transform.parent = MainMenu.GetInstance.GetEffectTransform;
		MainMenu.SetShadowOff(obj2);
	}
	
	protected override void shootAttack(){
		switch (actionStep) {
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			AttackLoopCount = AttackNum;
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd ()) {
				SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_LOOP);
				actionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			// END fires once and moves straight on, so each loop animation yields exactly one
			// shot.
			enemyShoot();
			actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			if(isAnimeEnd()){
				// For example, with AttackNum 2, the first loop's end drops the count to 1 and
				// replays the loop, firing again. The second drops it to 0 and plays
				// ATTACK_EX_END.
				if (--AttackLoopCount > 0) {
					SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_LOOP);
					actionStep = ACTION_STEP.END;
				} else {
					SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_END);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			}
			break;
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			if (isAnimeEnd ()) {
				SetForceCommand (Command.ORDER.IDLE, false);
				// Ending an attack also restarts the countdown through fireEffectOff.
				this.fireEffectOff ();
			}
			break;
		}
	}

	private void fireEffectOn()
	{
	}
	
	
	private void fireEffectOff()
	{
		this.guardType &= ~CharacterBase.GUARD_TYPE.STEP5;	// ガードレベル解除

		if(this.effectObject) {
			this.effectObject.SetActive (false);
		}
		this.nextFireTime = 2.5f * 60.0f;	// 2.5秒後に再燃開始
	}
	
	
	private void coolDown()
	{
		// Only a positive level is lowered, so further water hits at zero do nothing.
		if (this.fireLevel > 0) {
			--this.fireLevel;
			if (this.fireLevel <= 0) {
				this.fireEffectOff();
			}
		}
	}
	
	public override void HitWater(GameObject water)
	{
		this.coolDown ();
	}
	
	
	protected void Update()
	{
		base.Update ();
		if (this.nextFireTime > 0) {
			// If TimeDeltaFrame were 1 on each update, a countdown of 150 would reach zero and
			// call fireEffectOn on the 150th update.
			this.nextFireTime -= AnimeBase.TimeDeltaFrame;
			if (this.nextFireTime <= 0) {
				this.fireEffectOn();
			}
		}
	}
}
