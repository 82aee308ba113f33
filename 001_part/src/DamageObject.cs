/*
 * Applies configured damage to characters that touch this object and can also press buttons it
 * touches. Unity's collision and trigger enter callbacks always run the shared check, while the
 * stay callbacks run it only when checkStay is set. The check may, in order, damage the player,
 * notify subscribers, damage an enemy and forward a trigger to a ButtonInterface on the touched
 * object.
 */
using UnityEngine;

/// <summary>
/// ダメージオブジェクトクラス
/// </summary>
public class DamageObject : GfMonoBehaviour
{
	///////////////
	// プロパティ //
	///////////////
	[SerializeField]
	public bool						enablePlayerDamage;	// ダメージを有効にするか?
	[SerializeField]
	protected CharacterBase.DAMAGE	playerDamage;		// ダメージ種類
	
	[SerializeField]
	public bool						enableEnemyDamage;	// ダメージを有効にするか?
	[SerializeField]
	protected CharacterBase.DAMAGE	enemyDamage;		// ダメージ種類

	[SerializeField]
	public bool						eneableGimmikcSwitch;	// ギミックスイッチを操作できるか

	[SerializeField]
	protected ButtonType			buttonType = ButtonType.FORCE;
	[SerializeField]
	private bool					checkStay = false;

	public enum DamageType
	{
		Normal,
		Fall,
		Press,
	}
	
	[SerializeField]
	private DamageType	_damageType;

	public DamageType damageType
	{ 
		get
		{ 
			return _damageType; 
		} 
		set
		{ 
			_damageType = value; 
		} 
	}

	public delegate void DamageEventHandler( DamageObject damageObject );

	/// <summary>
	/// Raised only after player damage has been applied, with this object as the argument.
	/// </summary>
	public event DamageEventHandler playerDamageEventHandle;

	////////////////
	// コールバック //
	////////////////
	
	/// <summary>
	/// 接触イベント
	/// </summary>
	/// <param name='other'> 接触した相手 </param>
	protected virtual void CheckCollision( GameObject other )
	{
		CharacterBase character = CharacterBase.GetCharacterBase(other);

		// The player is hurt only when the touching collider is the character's current collider,
		// so contacts through its other colliders are ignored.
		if( character && character.isTrumbo() && enablePlayerDamage && other.collider == character.CurrentCollider )
		{
			character.SetDamage( gameObject, playerDamage, Vector3.zero, CharacterBase.BODY_DIR.PRESSED );
			// Clearing character after the player is damaged keeps the enemy branch below from
			// also firing for the same contact.
			character = null;

			if (playerDamageEventHandle != null)
			{
				playerDamageEventHandle( this );
			}
		}
		
		// Enemies are not damaged through their current attack collider.
		if( character && enableEnemyDamage && !character.isTrumbo() && !character.isCurrentAttackCollider(other.gameObject) )
		{
			character.SetDamage( gameObject, enemyDamage, Vector3.zero, CharacterBase.BODY_DIR.PRESSED );
			character = null;
		}

		// The button check runs whether or not damage was dealt, so one contact can both hurt a
		// character and trigger a switch.
		ButtonInterface buttonInterface = other.GetComponent(typeof(ButtonInterface)) as ButtonInterface;

		if (buttonInterface != null && eneableGimmikcSwitch)
		{
			buttonInterface.TriggerEnter(buttonType);
		}
	}

	protected void OnCollisionEnter( Collision other )
	{
		CheckCollision( other.gameObject );
	}

	protected void OnCollisionStay( Collision other )
	{
		if( checkStay ){	CheckCollision( other.gameObject ); }
	}
	
	protected void OnTriggerEnter( Collider other )
	{
		CheckCollision( other.gameObject );
	}

	protected void OnTriggerStay( Collider other )
	{
		if( checkStay ){	CheckCollision( other.gameObject ); }
	}
}
