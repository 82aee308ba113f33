/*
 * Rolling bomb that explodes on contact. Start shows the "fire" child, puts the bomb on the enemy
 * layer and arms a 0.1 s delay; Update spins it, switches its collider on when the delay runs out,
 * and on EXPLODE spawns the grenade effect, plays the sound and destroys itself.
 */
using UnityEngine;

public class Bomb : GfMonoBehaviour
{
	const float COLLISION_WAIT_TIME = 0.1f;	// 転がる際のプレイヤ衝突待ち時間（秒）
	const float ROLL_ANGULAR_VELOCITY = 6f;	// 転がる速度
	GameObject bombExplosion;	// ボム爆発オブジェ

	float waitTimer;

	enum ACTION_STEP
	{
		COLLI_WAIT = 0,
		EXPLODE_WAIT,
		EXPLODE,
		END_WAIT,
	}

	ACTION_STEP actionStep;

	// 爆発オブジェ生成
	void Explode(GameObject obj)
	{
		// Contact counts only in EXPLODE_WAIT: a solid collider or any object with a CharacterBase
		// moves it to EXPLODE, and the blast itself happens on the next Update.
		if (actionStep == ACTION_STEP.EXPLODE_WAIT && obj)
		{
			if (obj.collider && obj.collider.isTrigger == false)
			{
				actionStep = ACTION_STEP.EXPLODE;
			}
			else if (CharacterBase.GetCharacterBase(obj))
			{
				actionStep = ACTION_STEP.EXPLODE;
			}
		}
	}

	//  当たった
	void OnCollisionEnter(Collision other)
	{
		Explode(other.gameObject);
	}
	
	//  当たった
	void OnTriggerEnter(Collider other)
	{
		Explode(other.gameObject);
	}
	
	void Awake()
	{
		AddAudioSource();
	}

	// Use this for initialization
	void Start()
	{
		transform.FindChild("fire").renderer.enabled = true;
		waitTimer = COLLISION_WAIT_TIME;
		MainMenu.SetLayer(this.gameObject, (int)CharacterBase.LAYER.ENEMY);
	}

	// Update is called once per frame
	void Update()
	{
		// The byte compare covers COLLI_WAIT and EXPLODE_WAIT, so the rolling stops once the bomb
		// explodes.
		if ((byte)actionStep <= (byte)ACTION_STEP.EXPLODE_WAIT)
		{
			// 回転
			transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + ROLL_ANGULAR_VELOCITY);
		}

		switch (actionStep)
		{
			// 衝突判定待ち
			case ACTION_STEP.COLLI_WAIT:
				if (0f < waitTimer)
				{
					waitTimer -= Time.deltaTime;
				}
				else
				{
					collider.enabled = true;
					actionStep = ACTION_STEP.EXPLODE_WAIT;
				}
				break;

			// 爆発
			case ACTION_STEP.EXPLODE:
				bombExplosion = Instantiate(Resources.Load("Prefabs/Effects/F_A_Bullet_Grenade"), transform.position, Quaternion.identity) as GameObject;
				// The effect is parented under the menu's effect transform rather than this bomb,
				// so destroying the bomb below leaves it running.
				bombExplosion.transform.parent = MainMenu.GetInstance.GetEffectTransform;

				SoundControl.PlaySE(SoundControl.SE_ID.explosion, this);
				MainMenu.SetShadowOff(bombExplosion);
				rigidbody.useGravity = false;
				rigidbody.velocity = Vector3.zero;
				renderer.enabled = false;
				collider.enabled = false;
				Destroy(gameObject);
				actionStep = ACTION_STEP.END_WAIT;
				break;

			case ACTION_STEP.END_WAIT:
			case ACTION_STEP.EXPLODE_WAIT:
				break;
		}
	}
}
