/*
 * Sets up a helicopter that fires fans of S12_Electricity shots while an attack loop animation
 * plays. Awake loads a shared spark muzzle prefab once. Start attaches an instance of it to the
 * cannon emitter with its particles stopped, and ActionAttack plays them for the whole attack. In
 * the END step, a fan is fired whenever the whole frame count is a multiple of 8, and
 * lastShootFrame keeps the same frame from firing twice. Loop animations repeat AttackNum times
 * before ATTACK_EX_END.
 */
using UnityEngine;

public class M14_ElectricHeli : M_HelicopterBase {
	static private UnityEngine.Object muzzleElecObject;
	private int lastShootFrame;
	
	void Awake()
	{
		base.Awake ();
		S03_Missile.Initialize();
		if (!muzzleElecObject)
		{
			muzzleElecObject = Resources.Load("Prefabs/Effects/F_A_Heli_Spark_Muzzle");
		}
	}
	
	// Use this for initialization
	private void Start () {
		base.Start ();
		InitializeHelicopterBase (CharacterBase.CHARACTER_ID.M14_ELECTRICHELI, "M14_ElectricHeli_model");
		
		elecEffectObject = Instantiate(	muzzleElecObject, emitterCannon.transform.position, emitterCannon.transform.rotation) as GameObject;
		elecEffectObject.transform.parent = emitterCannon.transform;
		MainMenu.SetShadowOff(elecEffectObject);
		elecEffectObject.transform.GetChild(0).particleSystem.Stop();
	}
	
	void enemyShoot()
	{
		// The three shots get x velocities of 10, 0 and -10, each with y of -10, so the fan
		// spreads out from a single emitter position.
		float vel_x = 10f;
		GameObject emitter	= (GameObject)emitterCannon;
		Vector3 emitterpos	= new Vector3(emitter.transform.position.x, emitter.transform.position.y, emitter.transform.position.z);
		for (int i=0; i<3; i++) {
			GameObject electron = Instantiate(	Resources.Load("Prefabs/Enemy/S12_Electricity"), emitterpos, transform.rotation) as GameObject;
			electron.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(electron);
			S12_Electricity eleScript	= electron.GetComponent<S12_Electricity>();
			eleScript.SetDisappearBullet(this, false);
			eleScript.Velocity_x = vel_x;
			eleScript.Velocity_y = -10;
			vel_x -= 10f;
		}
	}
	
	
	protected override void ActionAttack(){
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			ClearPadBuffer();
			AttackLoopCount = AttackNum;
			elecEffectObject.transform.GetChild(0).particleSystem.Play();
			actionStep = ACTION_STEP.WAIT;
			break;
		case ACTION_STEP.WAIT:
			if (isAnimeEnd ()) {
				SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_LOOP);
				SoundControl.PlaySE("Enemy_Attack_12", (GfMonoBehaviour)this, float.MaxValue);
				actionStep = ACTION_STEP.END;
			}
			break;
		case ACTION_STEP.END:
			// frame is truncated, so for example 16.4 and 16.9 both give 16, and that frame fires
			// only once.
			int iTimer = (int)frame;
			if (lastShootFrame != iTimer) {		// 同じフレームで2回発射しないように最終発射フレームを記録
				if ((iTimer & 7) == 0) {	// 7でANDをとって（8フレームおきに）0だったら発射する
					enemyShoot ();
					lastShootFrame = iTimer;
				}
			}
			// The step stays END while loops remain, so shots keep coming during every loop
			// animation.
			if(isAnimeEnd()){
				if (--AttackLoopCount > 0) {
					SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_LOOP);
					SoundControl.PlaySE("Enemy_Attack_12", (GfMonoBehaviour)this, float.MaxValue);
				} else {
					// The spark particles stop only when the last loop ends.
					elecEffectObject.transform.GetChild(0).particleSystem.Stop();
					SetAnimeByTable(CharacterBase.Command.TABLE.ATTACK_EX_END);
					actionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			}
			break;
		case ACTION_STEP.JUMP_KNOCKBACK_INIT:
			if (isAnimeEnd ()) {
				SetForceCommand (Command.ORDER.IDLE, false);
			}
			break;
		}
	}
}
