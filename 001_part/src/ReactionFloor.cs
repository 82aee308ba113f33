/*
 * A floor that reacts to chosen kinds of contact. Each Update checks the collisionStep recorded by
 * the base class against the enable flags and calls SetReaction on a match. SetReaction plays the
 * animation and a sound and forwards NORMAL to the ButtonInterface under each linked object. The
 * collider becomes passable while the player is on it or the animation plays. Incoming
 * TriggerEnter reacts unless the type is BREAK.
 */
using UnityEngine;

public class ReactionFloor : CollideObjectBase ,ButtonInterface {
	private bool onPlayer = false;
	
	[SerializeField]
	private bool enableButtStomp = false;
	[SerializeField]
	private bool enableOnTop = false;
	[SerializeField]
	private bool enableDash = false;
	[SerializeField]
	private bool enableDive = false;
	[SerializeField]
	private bool enableUppercut = false;
	[SerializeField]
	private bool enableEnemyHit = false;
	
	[SerializeField]
	string reactionSe=string.Empty;
	
	[SerializeField]
	private GameObject[] triggerObjectArray;

	// Use this for initialization
	void Start () {
		
		base.Start();
		
		MainMenu.SetLayer( this.gameObject, 16); //ExceptPlayerCameraWithEnemy
		
		// The stomp and uppercut flags are copied into the base class's through settings.
		throughButtStomp = enableButtStomp;
		throughUppercut = enableUppercut;
	}
	
	// Update is called once per frame
	protected override void Update () {
			
		base.Update();

		switch(collisionStep){
		case COLLISION_STEP.BUTT_STOMP:
			if( enableButtStomp )
			{
				SetReaction();				
			}
			break;
		case COLLISION_STEP.ON_TOP:
			if( enableOnTop )
			{
				SetReaction();				
			}
			break;
		case COLLISION_STEP.DASH:
			if( enableDash )
			{
				SetReaction();				
			}
			break;
		case COLLISION_STEP.ROLL:
			if( enableDive )
			{
				SetReaction();				
			}
			break;
		case COLLISION_STEP.UPPERCUT:
			if( enableUppercut )
			{
				SetReaction();				
			}
			break;
		case COLLISION_STEP.TOUCH_ENEMY:
			if( enableEnemyHit )
			{
				SetReaction();				
			}
			break;
		}
		
		// The step is reset after each check, so one recorded contact reacts only once.
		collisionStep = COLLISION_STEP.INIT;
		
		
		// This runs after SetReaction, which sets onPlayer, so a reacting floor becomes a trigger
		// in the same frame.
		if( this.collider )
		{
			if( onPlayer || (this.animation && this.animation.isPlaying) )
			{
				this.collider.isTrigger = true;
			}
			else
			{
				this.collider.isTrigger = false;
			}
		}
		
		// Cleared every frame and set again by the trigger callbacks, so it reflects only recent
		// contact.
		onPlayer = false;
	}
	
	protected virtual void SetReaction()
	{
		
		onPlayer = true;
		if( this.animation )
			this.animation.Play();
		
		// No sound plays when reactionSe is empty.
		if(reactionSe != string.Empty)
		SoundControl.PlaySE(reactionSe);
		
		foreach(GameObject o in triggerObjectArray)
		{
			if( o )
			{
				ButtonInterface reaction = o.GetComponentInChildren(typeof(ButtonInterface)) as ButtonInterface;
				if(reaction != null)
				{
					reaction.TriggerEnter(ButtonType.NORMAL);
				}
			}
		}
	}
	
	public void TriggerEnter ( ButtonType option )
	{
		if( option != ButtonType.BREAK )
		{
			SetReaction();
		}
	}
	
	
	
	void OnTriggerEnter(Collider other)
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject );
		
		// Only a solid collider of an isTrumbo character counts as the player standing here.
		if( cb && cb.isTrumbo() && other && !other.isTrigger )
		{
			onPlayer = true;
		}
	}
	void OnTriggerExit(Collider other)
	{
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject );
		if( cb && cb.isTrumbo() && other && !other.isTrigger )
		{
			onPlayer = true;
		}
	}
	protected override void OnTriggerStay(Collider other)
	{
		base.OnTriggerStay(other);
		
		CharacterBase cb = CharacterBase.GetCharacterBase(other.gameObject );
		if( cb && cb.isTrumbo() && other && !other.isTrigger )
		{
			onPlayer = true;
		}
	}
	
	
	
	
	
}
