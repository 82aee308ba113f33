/*
 * Background piece that breaks once when something carrying a CharacterBase touches it: the hit
 * lowers the skull meter, disables this collider and sets INIT, and the next Update shows only the
 * child named "break00", disables the parent's collider, tells that child's BreakableObject to
 * break and moves to END.
 */
using UnityEngine;

public class BreakableBG : GfMonoBehaviour
{
	protected enum ACTION_STEP : byte
	{
		DUMMY = 0,
		INIT,
		END,
	}

	protected ACTION_STEP actionStep;

	private void CollisionHit(GameObject obj)
	{
		// Only the first hit counts; in INIT or END contacts are ignored.
		if (actionStep != ACTION_STEP.DUMMY)
		{
			return;
		}

		// 敵の攻撃と接触
		if (CharacterBase.GetCharacterBase(obj))
		{
			GameControl.GetInstance.DecreaseSkullMeter(GameControl.SKULL_LEVEL.SMALL, this);
            collider.enabled = false;
            actionStep = ACTION_STEP.INIT;
		}
	}

	//  当たった
	void OnCollisionEnter(Collision other)
	{
		CollisionHit(other.gameObject);
	}

	//  当たった
	void OnTriggerEnter(Collider other)
	{
		CollisionHit(other.gameObject);
	}
	
	void Awake()
	{
		AddAudioSource();
		MainMenu.SetLayer(this.gameObject, (int)CharacterBase.LAYER.TERRAIN);
	}

	// Update is called once per frame
	void Update()
	{
		if (actionStep == ACTION_STEP.INIT)
		{
			for (	int i = 0; i < transform.childCount; i++)
			{
				Transform childTrans = transform.GetChild(i);
				bool hit = (childTrans.name == "break00");
				childTrans.gameObject.SetActive(hit);
				if (hit)
				{
					// 親オブジェクトを無効化
					transform.parent.collider.enabled = false;
					BreakableObject breakObj = childTrans.gameObject.GetComponent<BreakableObject>();
					if (breakObj)
					{
						breakObj.SetBreak ();
					}
				}
			}
			actionStep = ACTION_STEP.END;
		}
	}
}
