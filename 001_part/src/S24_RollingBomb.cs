/*
 * Runs a rolling bomb on top of S_RollingBallBase. It plays a launch sound on Start. In the BREAK
 * step it spawns an explosion and plays a break sound before the base update runs.
 */
using UnityEngine;

public class S24_RollingBomb : S_RollingBallBase
{
	public  static Object fireObject;

	//========================================
	// Bullet初期化
	//========================================
	public static Object Initialize()
	{
		if(!fireObject) {
			fireObject = Resources.Load("Prefabs/Effects/F_A_Boss01_Bomb");
		}
		
		return Resources.Load("Prefabs/Enemy/S24_RollingBomb");
	}
	
	void Start() 
	{
		InitializeRollingBallBase(false);
		
		Initialize();

		SoundControl.PlaySE("Enemy_Attack_09", this, float.MaxValue);
	
		// Assigned after InitializeRollingBallBase, so this value is in place when updates begin.
		isBreakTypeRollingBall = false;
	}
	protected override void UpdateBullet()
	{
		switch(this.actionStep)
		{
		case ACTION_STEP.BREAK:
			// Parented to the shared effect transform so it survives the bomb.
			GameObject effect = Instantiate(fireObject, transform.position, Quaternion.identity) as GameObject;
			effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(effect);
			SetAttackPower(effect);
			SoundControl.PlaySE("Break_Bomb", this.transform.position);

			if(this.damageCharacter){
				// The stronger screen effect fires only when a damage target was recorded.
				GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.ShakeFrameStopLarge, null);
			}

			break;
		}
		
		// 基底クラスの処理を呼び出し
		base.UpdateBullet();
	}
}
