using UnityEngine;

/// <summary>
/// Side gunner. It uses the gunner base with the SIDE fire type.
/// </summary>
public class T11_SideGunner : T_GunnerBase
{
	// Use this for initialization
	void Start()
	{
		base.Start();
		InitializeGunnerBase(CHARACTER_ID.T11_SIDEGUNNER, S04_Bullet.FIRE_TYPE.SIDE);
	}
}
