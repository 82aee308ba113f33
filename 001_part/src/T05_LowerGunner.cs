using UnityEngine;

/// <summary>
/// Lower gunner. It uses the gunner base with the LOWER fire type.
/// </summary>
public class T05_LowerGunner : T_GunnerBase
{
	// Use this for initialization
	void Start()
	{
		base.Start();
		InitializeGunnerBase(CHARACTER_ID.T05_LOWERGUNNER, S04_Bullet.FIRE_TYPE.LOWER);
	}
}
