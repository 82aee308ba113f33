/*
 * Turns every child object on while any collider is inside this trigger and off when one leaves.
 * The first Update applies the starting state, so children begin disabled unless something entered
 * before it.
 */
using UnityEngine;

public class AreaControl : GfMonoBehaviour {
	
	bool	alive;
	bool	once = true;

	void SetActiveChildren( bool flg )
	{
		for (int i = 0; i < transform.childCount; i++) { 
            GameObject child = transform.GetChild(i).gameObject; 
			child.SetActive(flg);
		}
	}

	void Update()
	{
		if(once) {
			SetActiveChildren(alive);
			once = false;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		//プレイヤーが入ってきたら有効に
		alive = true;
		SetActiveChildren(true);
	}
	void OnTriggerExit(Collider other)
	{
		GameControl gameControl = GameControl.GetInstance;
		// An exit while the player is dead is ignored, which leaves the children active.
		if( gameControl ) {
			PlayerControl player = gameControl.Player;
			if( player && player.isDead() ){
				return;
			}
		}

		//プレイヤーが出て行ったら無効に
		alive = false;
		SetActiveChildren(false);
	}
}
