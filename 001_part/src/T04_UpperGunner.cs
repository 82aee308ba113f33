using UnityEngine;

/// <summary>
/// Upper gunner. It uses the gunner base with the UPPER fire type.
/// </summary>
public class T04_UpperGunner : T_GunnerBase
{
	// Use this for initialization
	void Start()
	{
		base.Start();
		InitializeGunnerBase(CHARACTER_ID.T04_UPPERGUNNER, S04_Bullet.FIRE_TYPE.UPPER);
	}
}
