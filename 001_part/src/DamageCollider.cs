/*
 * Creates a growing trigger sphere that hurts each character once and, after a short delay,
 * presses any button it touches. Start adds the sphere and a gravity-free rigidbody. Update grows
 * the radius over damageTime seconds and counts down the switch delay. OnTriggerStay applies the
 * damage and button triggers.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageCollider : GfMonoBehaviour {

	SphereCollider damageCollider;
	[SerializeField]
	float damageTime = 0.5f;
	float initWaitTime = 0;
	[SerializeField]
	float initRadius = 1;
	[SerializeField]
	float endRadius = 2;
	float delay = 10;
	[SerializeField]
	ButtonType switchType = ButtonType.NONE;
	List<CharacterBase> damagedCharacters = new List<CharacterBase>();
	[SerializeField]
	CharacterBase.DAMAGE damage = CharacterBase.DAMAGE.M;

	// Use this for initialization
	void Start () {
		damageCollider = gameObject.AddComponent<SphereCollider>();
		damageCollider.isTrigger = true;
		damageCollider.radius = 1;
		initWaitTime = damageTime;

		gameObject.AddComponent<Rigidbody>();
		rigidbody.useGravity = false;

		gameObject.layer = 12;
	}

	void Update()
	{
		if (0.0f < damageTime)
		{
			damageTime -= Time.deltaTime;

			if (damageTime < 0)
			{
				damageTime = 0;
			}

			// Fraction of the window elapsed: with damageTime 0.5, after 0.25 s time is 0.5, and
			// with the default radii the radius is 1.5.
			float time = (initWaitTime - damageTime) / initWaitTime;
			damageCollider.radius = Mathf.Lerp(initRadius, endRadius, time);
		}

		delay -= AnimeBase.TimeDeltaFrame;
		if (delay < 0) delay = 0;
	}
	void OnTriggerEnter(Collider other)
	{
	}

	void OnTriggerStay(Collider other)
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		// Each character touched is hurt only once.
		if (cb && !damagedCharacters.Contains(cb) && 0 < damageTime)
		{
			damagedCharacters.Add(cb);
			cb.SetDamage(other.gameObject, damage,
				Vector3.zero, CharacterBase.BODY_DIR.PRESSED,
				CharacterBase.ATTACK_TYPE.NORMAL, false, false);
		}
		CheckSwitchTrigger(other);
	}

	void CheckSwitchTrigger(Collider other)
	{
		// Buttons are ignored until the 10-frame delay has counted down.
		if (delay > 0) return;
		
		GameObject obj = other.gameObject;
		ButtonInterface buttonInterface = obj.GetComponent(typeof(ButtonInterface)) as ButtonInterface;
		if (buttonInterface != null)
		{
			buttonInterface.TriggerEnter(switchType);
		}
	}
}
