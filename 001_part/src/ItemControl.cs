/*
 * Runs the life cycle of a pickup item as a small state machine driven from Update and physics
 * callbacks. While moveStep is MOVE the item falls under physics, and it settles as an IDLE
 * trigger when it hits a body without a rigidbody. After waitTime it either collects itself
 * (peanut and heart types) or turns solid with a timed life. Collection spawns an erase effect,
 * asks GameControl to create the matching item and plays its sound. The item then passes through
 * MOVE_TO_ICON and ERASE on later frames until it is destroyed.
 */
using UnityEngine;
using System;

public class ItemControl : GfMonoBehaviour
{
		/// <summary>
		/// PlayItemSe reads its sound table by the integer value of these members, so their order
		/// and count must match that table's six entries.
		/// </summary>
		public enum ITEM_TYPE {
		PEANUT = 0,
		HEART_FULL,
		HEART_S,
		BOTTLE_M,
		PEANUT_M,
		PEANUT_BUTTER
	}
	/// <summary>
	/// The default value, IDLE, is the state a new item starts in unless moveStep is changed.
	/// </summary>
	public enum MOVE_STEP {
		IDLE = 0,
		MOVE,
		ERASE,
		MOVE_TO_ICON
	}
	
	#region	Public Members.
	public ITEM_TYPE	itemType;	// アイテムの種類.
	#endregion
	
	#region	Private Members.
	/// <summary>
	/// Delay used while in MOVE before the item either collects itself or becomes solid.
	/// </summary>
	private float		waitTime = 0.5f;
	private MOVE_STEP	moveStep;
	/// <summary>
	/// Set only when a non-collecting item becomes solid after its wait; only then does IDLE count
	/// lifeTime down and blink.
	/// </summary>
	private bool		createdByScript;
	private const float BLINK_TIME			= 3.0f;
	/// <summary>
	/// Lifetime of a script-created item once it is idle; below BLINK_TIME the item blinks.
	/// </summary>
	public float		lifeTime			= 5f;
	private const float DEFAULT_Y			= 1.5f;
	private const float DEFAULT_Z			= -0.4f;
	
	[SerializeField]
	private UnityEngine.Object idleEffectRes;
	private GameObject idleEffect = null;
	private string seName = null;
	#endregion
	
	public ItemControl ()	{	}
	
	/// <summary>
	/// Setting MOVE_TO_ICON here also stops OnTriggerEnter from collecting the same item twice,
	/// because that callback acts only in IDLE.
	/// </summary>
	private void MoveToIconInit() {
		moveStep = MOVE_STEP.MOVE_TO_ICON;
		PlayItemSe ((ItemControl.ITEM_TYPE)itemType);
	}

	/// <summary>
	/// PEANUT and PEANUT_M both go through CreatePeanut and differ only in the count they pass (1
	/// against 50); types not listed create nothing.
	/// </summary>
	private void MoveItemInitialize() {
		switch((ItemControl.ITEM_TYPE)itemType) {
		case ITEM_TYPE.PEANUT:
			GameControl.GetInstance.CreatePeanut(transform.position,
				1,
				true,
				null);			// ピーナッツを出現.
			break;
		case ITEM_TYPE.HEART_FULL:
			GameControl.GetInstance.CreateHeartLarge(transform.position,
				null);			// 大ハートを出現.
			break;
		case ITEM_TYPE.HEART_S:
			GameControl.GetInstance.CreateHeartSmall(transform.position,
			 	null);			// 小ハートを出現.
			break;
		case ITEM_TYPE.BOTTLE_M:
			GameControl.GetInstance.CreateBottle(transform.position,
			 	null);			// ビン(M)を出現.
			break;
		case ITEM_TYPE.PEANUT_M:
			GameControl.GetInstance.CreatePeanut(transform.position,
				50,
				true,
				null);
			break;
		case ITEM_TYPE.PEANUT_BUTTER:
			GameControl.GetInstance.CreatePeanutButter(transform.position,
				null);
			break;
		default:
			break;
		}

	}

	/// <summary>
	/// Only the main character collects; PEANUT_M gets its own erase effect, and the effect is
	/// created before the item is spawned and the state moves on.
	/// </summary>
	private void CheckGrabbedByPlayer(GameObject obj)
    {
        if (!obj) { return; }

        CharacterBase pc = CharacterBase.GetCharacterBase(obj);
        if (pc && GameControl.GetInstance.isMainCharacter(pc))            // プレイヤー取得判定.
        {
            if (itemType == ITEM_TYPE.PEANUT_M) {
	            MainMenu.CreateInstance(MainMenu.PREFAB.peanutEraseM,
	                                    transform.position,
	                                    new Quaternion());
            } else {
	            MainMenu.CreateInstance(MainMenu.PREFAB.peanutErase,
	                                    transform.position,
	                                    new Quaternion());
	        }

			MoveItemInitialize();
			MoveToIconInit();
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		// Only a resting item is collected by trigger; a falling item is collected through
		// OnCollisionEnter instead.
		if (moveStep == MOVE_STEP.IDLE) {
			CheckGrabbedByPlayer (other.gameObject);
		}
	}

	private void OnCollisionEnter(Collision other) {
        if (moveStep == MOVE_STEP.MOVE && other.gameObject) {

			// A hit on something with no rigidbody is treated as landing; a hit on a body with one
			// is checked as a possible player grab.
			if( !other.gameObject.rigidbody ) {		// 地面の場合.
	        	// Lifts the item by DEFAULT_Y and puts it on the fixed DEFAULT_Z plane, so an item
	        	// landing at y 0 rests at y 1.5, z -0.4.
	        	transform.position = new Vector3 (transform.position.x,
	                                              transform.position.y + DEFAULT_Y,
	                                              DEFAULT_Z);

				// 物理エンジン解除.
				rigidbody.useGravity	= false;
				rigidbody.velocity			= Vector3.zero;
				rigidbody.Sleep ();
				
				// From here the item no longer collides physically and is picked up only through
				// OnTriggerEnter.
				collider.isTrigger = true;
				
				moveStep	= MOVE_STEP.IDLE;
			} else {
				CheckGrabbedByPlayer (other.gameObject);
			}
        }
	}

	/// <summary>
	/// Hides the item and its direct children at once; Update destroys it on the next frame it sees
	/// ERASE.
	/// </summary>
	public void EraseWithEffect()
	{
		SetRenderEnable (false);
		moveStep	= MOVE_STEP.ERASE;
	}

	private void Awake() {
		AddAudioSource();
	}
	#region  Callbacks.
	private void Start ()
	{
		// アイテムとして認識する為レイヤー変更.
		MainMenu.SetLayer (gameObject, 15);
		// The layer change marks the object as an item, and the trigger lets characters pass
		// through while still firing OnTriggerEnter.
		collider.isTrigger = true;
		CreateIdleEffect();
	}

	private void CreateIdleEffect() {
		if (idleEffectRes) {
		// Parenting the effect makes it follow the item and be destroyed along with it.
		idleEffect = (GameObject)GameObject.Instantiate(idleEffectRes, transform.position,Quaternion.identity);
			idleEffect.transform.parent = transform;
		}

    }
	
	private void Update ()
	{
		switch (moveStep) {
		case MOVE_STEP.MOVE:			
			// If the player is dead the falling item is removed outright, before the wait is
			// checked.
			if (GameControl.GetInstance && GameControl.GetInstance.Player
			 && GameControl.GetInstance.Player.isDead ()){
				GameObject.Destroy(this.gameObject);
				return;
			}
			else if (GameControl.CheckWaitTime(ref waitTime)) {
				// These four types collect themselves when the wait ends; the bottle and peanut
				// butter types instead become solid and start their lifetime.
				if (this.itemType == ITEM_TYPE.PEANUT
				 || this.itemType == ITEM_TYPE.PEANUT_M
				 || this.itemType == ITEM_TYPE.HEART_FULL
				 || this.itemType == ITEM_TYPE.HEART_S) {
					MoveItemInitialize();
					MoveToIconInit();
				} else {
					// With a solid collider the item can land through OnCollisionEnter, and
					// createdByScript starts the lifetime countdown once it is idle.
					this.collider.isTrigger = false;
					this.collider.enabled = true;
                	this.createdByScript 	= true;
				}
			}
			break;
			
		case MOVE_STEP.ERASE:									// 消滅演出.
			GameObject.Destroy(this.gameObject);
			break;
			
		// Takes one extra frame: this frame hides the item and sets ERASE, and the next frame
		// destroys it.
		case MOVE_STEP.MOVE_TO_ICON:									// 消滅演出.
			EraseWithEffect();
			break;
			
		case MOVE_STEP.IDLE:
			// Items that never became solid by script stay in IDLE until collected, with no
			// lifetime.
			if (createdByScript) {
				if( GameControl.CheckWaitTime( ref lifeTime ) ) {
		        	GameObject.Destroy (this.gameObject);
		        }
		        else if( lifeTime < BLINK_TIME ) {
		        	// 指定時間内に消えそうになったらチカチカ.
		        	float time = Mathf.Floor( lifeTime );
		        	float rate = lifeTime - time;
		        	int cnt    = (int) (rate * 60);
		        	// Blinking slows as the whole seconds left grow; with lifeTime 2.5, time is 2,
		        	// cnt is 30 and n is 12, so 30 % 24 = 6 ≤ 12 and the item shows; with 1.5, n
		        	// is 8 and 30 % 16 = 14 > 8, so it is hidden.
		        	int n      = ((int)time + 1) * 4;
		        	SetRenderEnable( cnt % (n*2) <= n );
		        }
			}
			break;
		}

		// 落下したら消去.
		if( transform.position.y < -300.0f ) {
			GameObject.Destroy( this.gameObject );
		}
	}
	
	#endregion

	#region	Private Methods.
	/// <summary>
	/// Covers only this object's renderer and its direct children; grandchildren keep their state.
	/// </summary>
	private void SetRenderEnable( bool enabled )
    {
		// レンダラー設定.
        if( renderer ) {
        	renderer.enabled = enabled;
        }
        
        // 子のレンダラーを設定.
        foreach( Transform child in this.transform ) {
        	Renderer childRenderer = child.renderer;
        	if( childRenderer ) {
        		childRenderer.enabled = enabled;
        	}
        }
    }
	#endregion
	
	
	#region  	Static Methods.
	/// <summary>
	/// Static, so the sound can be played without an item instance; entries set to dummy play
	/// nothing.
	/// </summary>
	public static void PlayItemSe(ITEM_TYPE itemType) {
		SoundControl.SE_ID[] array = {
			SoundControl.SE_ID.peanut,
			SoundControl.SE_ID.dummy,
			SoundControl.SE_ID.dummy,
			SoundControl.SE_ID.dummy,
			SoundControl.SE_ID.peanutM_Get,
			SoundControl.SE_ID.peanut,
		};
		// With hostages riding, a large peanut also plays a cheer: one to five riders pick the
		// first cheer, six or more the second, and the normal sound still plays after it.
		if (itemType == ITEM_TYPE.PEANUT_M && GameControl.GetInstance.Player.GetHostageRideCount() > 0) {
			if (GameControl.GetInstance.Player.GetHostageRideCount() <= 5) {
				SoundControl.PlaySE("Cheer_HugePeanuts01");
			}
			else {
				SoundControl.PlaySE("Cheer_HugePeanuts02");	
			}
		}
		// The cast to int indexes the table directly, so a type value outside 0 to 5 would fall
		// outside the array.
		if (array[(int)itemType] != SoundControl.SE_ID.dummy) {
			SoundControl.PlaySE(array[(int)itemType]);
		}
	}
	#endregion
}
