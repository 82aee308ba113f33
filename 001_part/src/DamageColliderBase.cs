/*
 * Runs a timed damage volume. Its collider starts disabled, StartDamage enables it once delay
 * seconds pass, and it stays on for damageTime seconds before being disabled. The object is
 * destroyed once its first child animation and particle system have finished. While the collider
 * is on, every enter or stay contact can damage the player body or enemies and, if enabled,
 * trigger buttons.
 */
using UnityEngine;

public class DamageColliderBase : GfMonoBehaviour
{
	protected float time = 0;
	[SerializeField]
	protected float damageTime = 1;
	[SerializeField]
	float delay = 0;
	[SerializeField]
	CharacterBase.DAMAGE damage = CharacterBase.DAMAGE.S;
	[SerializeField]
	ButtonType switchType = ButtonType.NONE;
	[SerializeField]
	bool enableSwitch = false;
	[SerializeField]
	bool enablePlayerDamage = false;
	[SerializeField]
	bool enableEnemyDamage = false;

	Animation anime;
	ParticleSystem particle;

	public void SetDamegePower(CharacterBase.DAMAGE pow)
	{
		damage = pow;
	}

	public void SetCharacterDamageEnable(bool player,bool enemy)
	{
		enablePlayerDamage = player;
		enableEnemyDamage = enemy;
	}
	protected void Start()
	{
		gameObject.layer = 12;

		collider.enabled = false;

		// Keeps the first child that has an Animation; with none, anime stays null.
		foreach (Transform t in transform)
		{
			anime = t.GetComponent<Animation>();
			if (anime) break;
		}

		foreach (Transform t in transform)
		{
			particle = t.GetComponent<ParticleSystem>();
			if (particle) break;
		}

		if (delay <= 0)
		{
			StartDamage();
		}
	}

	virtual protected void StartDamage()
	{
		collider.enabled = true;
	}

	protected void Update()
	{
		float beforeDelay = delay;
		delay -= Time.deltaTime;
		delay = Mathf.Max(delay, 0);

		// Calls StartDamage only on the frame the delay reaches zero; a delay of zero or less was
		// already handled in Start.
		if (beforeDelay > 0 && delay <= 0)
		{
			StartDamage();
		}

		if (delay <= 0)
		{

			time += Time.deltaTime;
			// Clamping makes time equal damageTime exactly, so the equality test holds.
			time = Mathf.Min(time, damageTime);
			if (time == damageTime)
			{
				collider.enabled = false;

				// Animationは最後停止すればいいを追加
				if (anime && anime.isPlaying)
				{
					return;
				}
				if (particle && particle.IsAlive())
				{
					return;
				}

				Destroy(this.gameObject);
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		Contact(other);
	}

	void OnTriggerStay(Collider other)
	{
		Contact(other);
	}

	/// <summary>
	/// Damage is applied on every enter and stay call with no per-character record. The player is
	/// hit only through its body collider.
	/// </summary>
	virtual public void Contact(Collider other)
	{
		
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject);
		if (cb)
		{
			if ( enablePlayerDamage && cb.isTrumboBodyCollider(other.gameObject))
			{
				cb.SetDamage(other.gameObject, damage,
				         	Vector3.zero, CharacterBase.BODY_DIR.PRESSED,
				         	CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}
			
			if (cb.GetComponent<EnemyBase>() && enableEnemyDamage)
			{	
				// T_TrooperBase enemies get IsEeeeTrooper set before the damage call.
				if (cb.GetComponent<T_TrooperBase>())
				{
					cb.IsEeeeTrooper = true;
				}
				cb.SetDamage(other.gameObject, damage,
				         	Vector3.zero, CharacterBase.BODY_DIR.PRESSED,
				         	CharacterBase.ATTACK_TYPE.NORMAL, false, false);
			}
		}
		CheckSwitchTrigger(other);
	}

	void CheckSwitchTrigger(Collider other)
	{
		if (enableSwitch)
		{
			GameObject obj = other.gameObject;
			ButtonInterface buttonInterface = obj.GetComponent(typeof(ButtonInterface)) as ButtonInterface;
			if (buttonInterface != null)
			{
				buttonInterface.TriggerEnter(switchType);
			}
		}
	}
}
