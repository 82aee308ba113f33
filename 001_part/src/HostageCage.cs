/*
 * Holds a Hostage inside a breakable cage. Awake parents it to the cage at the local origin, turns
 * its collider off and marks it InCage. BreakCallBack releases it: it adds a rigidbody, enables
 * the collider again, moves it under the cage's parent with identity rotation and hands it to the
 * player.
 */
using UnityEngine;

/// <summary>
/// 仔ネコが入った篭.
/// </summary>
public class HostageCage : ReactionObjectBase
{
	[SerializeField] GameObject hostageObject;
	private Hostage hostage;
    
    private void Awake () {
        base.Awake();
		
		// Without an assigned hostageObject, or without a Hostage component on it, both steps do
		// nothing.
		if(hostageObject)
		{
			hostage = hostageObject.GetComponent<Hostage>();
		}
		if(hostage)
		{
			hostage.collider.enabled = false;	//篭にいる時は当たり判定を消しておく
			hostage.transform.parent = transform;
			hostage.transform.localPosition = Vector3.zero;
			hostage.InCage = true;	//篭に入ってる物は降り下ろし攻撃を喰らう先に篭が反応する用
		}
	}

    protected override void BreakCallBack()
	{
		if(hostage)
		{
			// 壊れたときにRegidboyを付け足す(CharacterBase->Heatエフェクトがないと死体と認識されない)
			hostage.CreateRigidbody();

			// 壊れたときにあたり判定を有効に(ホスト探すの面倒なのでここにコード記述)
			hostage.collider.enabled = true;
			// 壊れたときにホストを篭にいたときは篭つけてないので、
			// 篭の親フィールドにホストをくっつける
			hostage.transform.parent = transform.parent;
			hostage.transform.rotation = Quaternion.identity;
	        GameControl.GetInstance.Player.HostageGetOn( hostage, false );
		}
	}
}
