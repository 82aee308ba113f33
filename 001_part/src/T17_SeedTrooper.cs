/*
 * A seed trooper that waits hidden until found. Start begins its GRASS idle retracted, makes its
 * collider a trigger, marks it a sentry, locks its height and hides releaseObject and the shadow.
 * When the FOUND table plays, SetAnimeParameter reverses each of these and zeroes
 * attackIntervalFrame.
 */
using UnityEngine;

public class T17_SeedTrooper : T_BombTrooperBase
{
	public enum T17_IDLE_TYPE : byte
	{
		NONE,
		GRASS,
	}

	// Use this for initialization
	void Start()
	{
		base.Start();
		
		InitializeBombTrooperBase(
			CHARACTER_ID.T17_SEEDTROOPER
		);

		//引っ込んで待機
		InitializeTrooperIdle((byte)T17_IDLE_TYPE.GRASS, true); 
		//引っ込むときはトリガーで、出てる時は物理演算で。
		collider.isTrigger = isSentryTypeEnemy = true;
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionY;
	
		releaseObject.SetActive(false);
		shadowObject.SetActive(false);
	}

	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		base.SetAnimeParameter(tbl);

		switch (tbl)
		{
		case (Command.TABLE)TROOPER_TABLE.FOUND:
			collider.isTrigger = false;
			rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionY;
			attackIntervalFrame = 0.0f;	//戻ってきたら攻撃します
			releaseObject.SetActive(true);
			shadowObject.SetActive(true);
			break;
		}
	}
}
