/*
 * Explosion effect whose trigger sphere grows over 0.5 s and then switches off; it is held at its
 * spawn position and upright every frame, and destroys itself once its animation stops playing.
 */
using UnityEngine;

public class BombExplosion : GfMonoBehaviour
{
	const float COLLIDE_TIME = 0.5f;	// 衝突判定期間（秒）
	const float COLLIDE_RADIUS = 2f;	// 衝突判定サイズ
	const float COLLIDE_START_RADIUS = 1f;	// 衝突判定開始サイズ
	Vector3 originalPosition;
	float waitTime;	// 判定期間

	// Use this for initialization
	void Start()
	{
		originalPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		collider.isTrigger = true;
		((SphereCollider)collider).radius = COLLIDE_START_RADIUS;
		waitTime = COLLIDE_TIME;
		SoundControl.PlaySE(SoundControl.SE_ID.explosion);
		MainMenu.SetLayer(this.gameObject, (int)CharacterBase.LAYER.ENEMY);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (0f < waitTime)
		{
			// The radius grows linearly with elapsed time: after 0.25 s it is 2 * (0.5 - 0.25) /
			// 0.5 = 1, reaching 2 at 0.5 s.
			waitTime -= Time.deltaTime;
			((SphereCollider)collider).radius = (COLLIDE_RADIUS * ((COLLIDE_TIME - waitTime) * (1f / COLLIDE_TIME)));
		}
		else
		{
			collider.enabled = false;
		}

		transform.position = originalPosition;
		transform.rotation = Quaternion.identity;

		if (animation.isPlaying == false)
		{
			Destroy(gameObject);
		}
	}
}
