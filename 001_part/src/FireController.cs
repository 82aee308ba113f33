/*
 * Declares how gimmicks react to water and sparks, and implements a fire that damages any
 * character touching it while lit. Water or a button trigger puts the fire out, hides the idle
 * effect and shows a water-hit effect. It also pushes optional sound names into a
 * ReactionObjectBase on the same object and re-enables a ButtonInterface on the same object.
 * RestartIdleEffect brings the idle effect back and rebuilds a hidden water-hit effect for the
 * next hit.
 */
using UnityEngine;

public interface EffectGimmickInterface
{
	// 水にあたった際の処理
	void HitWater( GameObject hitObject );
	// 火花を当てらた際の処理
	void HitSpark( GameObject hitObject );
}
/// <summary>
/// 火制御クラス
/// </summary>
public class FireController : GfMonoBehaviour, ButtonInterface, EffectGimmickInterface
{
	[SerializeField]
	private GameObject	idleEffectRes;
	[SerializeField]
	private GameObject	waterHitEffectRes;

	private GameObject	idleEffect;
	private GameObject	waterHitEffect;
	
	/// <summary>
	/// Optional ReactionObjectBase on the same object. When it is missing, Start adds an audio
	/// source instead.
	/// </summary>
	private	ReactionObjectBase reactionObjectBase;

	//////////////
	// プロパティ //
	//////////////
	protected bool	_enableFire;
	public bool buttonDisable { get; set; }
	
	public bool enableFire
	{ 
		get{ return _enableFire; }
		set{ _enableFire = value; }
	}

	private ButtonInterface	_controlButton;
	public	ButtonInterface	controlButton
	{ 
		get{ return _controlButton; }
		set{ _controlButton = value; }
	}

	[SerializeField]
	private string	hitWaterDestroySoundName	= string.Empty;
	[SerializeField]
	private string	hitWaterSquashSoundName		= string.Empty;

	// -------------
	// 初期化
	// -------------
	protected void Start()
	{
		reactionObjectBase = base.GetComponent<ReactionObjectBase>();
		if( reactionObjectBase == null )
		{
			AddAudioSource();
		}

		enableFire = true;
		// This class implements ButtonInterface itself, so the lookup can find this component. The
		// found button stays disabled until water hits.
		ButtonInterface	controlButton = gameObject.transform.GetComponent(typeof(ButtonInterface)) as ButtonInterface;
		if( controlButton != null )
		{
			this.controlButton = controlButton;
			this.controlButton.buttonDisable = true;
		}

		// Both effects are spawned at this object's pose and parented to it. The water-hit effect
		// starts hidden.
		if( idleEffectRes )
		{
			idleEffect = Instantiate( idleEffectRes, transform.position, transform.rotation ) as GameObject;
			idleEffect.transform.parent = transform;
		}

		if( waterHitEffectRes )
		{
			waterHitEffect = Instantiate( waterHitEffectRes, transform.position, transform.rotation ) as GameObject;
			waterHitEffect.transform.parent = transform;
			waterHitEffect.SetActive( false );
		}
	}

	/// <summary>
	/// 接触イベント
	/// </summary>
	/// <param name='other'> 接触した相手 </param>
	private void CheckCollision( GameObject other, Collider collider )
	{
		// ワーク時のあたり判定は仮置き置き
		if( collider.name == "AttackWarcryCollider" ){ return; }
		
		CharacterBase character = CharacterBase.GetCharacterBase(other);
		// Fixed damage is applied on every enter and stay contact while enableFire is true.
		if( character && enableFire )
		{
			character.SetDamage( gameObject, CharacterBase.DAMAGE.S, Vector3.zero, CharacterBase.BODY_DIR.PRESSED );
		}
	}

	// -------------------
	// 当り判定
	// -------------------
	private void OnCollisionEnter( Collision other )
	{
		CheckCollision( other.gameObject, other.collider );
	}

	private void OnCollisionStay( Collision other )
	{
		CheckCollision( other.gameObject, other.collider );
	}
	
	private void OnTriggerEnter( Collider other )
	{
		CheckCollision( other.gameObject, other );
	}

	private void OnTriggerStay( Collider other )
	{
		CheckCollision( other.gameObject, other );
	}
	
	// ---------------------
	// ボタン操作
	// ---------------------
	public void TriggerEnter( ButtonType option )
	{
		// A button trigger acts like a water hit with no source object.
		HitWater( null );
	}
	
	public void TriggerStay(){}
	public void TriggerExit(){}

	public void ConnectCallBack(){}

	public virtual void HitWater( GameObject hitObject )
	{
		if( controlButton != null )
		{
			controlButton.buttonDisable = false;
		}

		if( idleEffect )
		{
			idleEffect.SetActive( false );
		}
		
		if( waterHitEffect )
		{
			waterHitEffect.SetActive( true );
		}

		//  破壊サウンドの変更
		if( enableFire && hitWaterDestroySoundName != string.Empty && reactionObjectBase)
		{
			reactionObjectBase.destroySoundName = hitWaterDestroySoundName;
		}
		
		//  つぶれる際のサウンドを変更
		if (enableFire && hitWaterSquashSoundName != string.Empty && reactionObjectBase)
		{
			reactionObjectBase.squashSoundName = hitWaterSquashSoundName;
		}
		
		enableFire = false;
	}
	
	public virtual void HitSpark( GameObject hitObject ){}
	
	internal void RestartIdleEffect()
	{
		if( idleEffect )
		{
			idleEffect.SetActive( true );
		}
		
		if( waterHitEffect )
		{
			// The old water-hit effect is destroyed at once so a fresh hidden copy can replace it.
			DestroyImmediate( waterHitEffect );
		}

		if( waterHitEffectRes )
		{
			waterHitEffect = Instantiate( waterHitEffectRes, transform.position, transform.rotation ) as GameObject;
			waterHitEffect.transform.parent = transform;
			waterHitEffect.SetActive( false );
		}
	}

	public void PutOutFire()
	{
		// Unlike HitWater, this only stops damage and hides the idle effect. It leaves the
		// water-hit effect, the button and the sounds unchanged.
		enableFire = false;
		
		if( idleEffect )
		{
			idleEffect.SetActive( false );
		}
	}
}
