/*
 * Sets up a sentry shooter from its ID, two bullet prefab names and a value. It then loads its
 * muzzle and switch effects only if they are unset, and names its death prefab.
 */
using UnityEngine;

public class M06_RockShooter : M_ShooterBase {

	// Use this for initialization
	private void Start () {
			base.Start();
			InitializeShooterBase(CharacterBase.CHARACTER_ID.M06_ROCKSHOOTER, "S09_RockBall", "S10_NeedleBall",  45f / 1200f);
			if (!muzzleEffectObject)
			{
				muzzleEffectObject = Resources.Load("Prefabs/Effects/F_A_RockShooter_Muzzle");
			}
			if (!switchEffectObject)
			{
				switchEffectObject = Resources.Load("Prefabs/Effects/F_A_RockShooter_Starter");
			}
			deadPrefabName = "F_A_Dead_RockShooter";
			isSentryTypeEnemy = true;
	}
}
