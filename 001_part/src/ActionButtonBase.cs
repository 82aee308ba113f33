/*
 * A pressable stage button. Each frame it checks whether the inherited collision step has reached
 * the break step, which is a butt stomp by default, and fires once if it has. External
 * TriggerEnter calls can also fire it, except explosions when cutExplositonSwitch is on. Firing
 * plays the push animation, turns the box collider into a trigger, passes the button's own type to
 * the base TriggerEnter and disables the button. Separately, it watches for the player landing on
 * it and plays a bounce.
 */
using UnityEngine;

public class ActionButtonBase : CollideObjectBase {

	[SerializeField]
	//パラメータ
	private ButtonType buttonType = 0;

	[SerializeField]
	//オブジェクト
	private GameObject animationObject = null;

	protected bool onTop = false;

	[SerializeField]
	private bool cutExplositonSwitch = true;

	protected string animationName = "push";
	protected string bouceAnimationName = "bounce";

	// Use this for initialization
	protected void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	protected void Update () {
		
		base.Update();

		// Once the button has fired, END_INIT is kept. Any other step that is not a break step is
		// reset to INIT every frame, so a step only counts if it is a break step in the frame it
		// is checked.
		if(CheckBreakStep(collisionStep) && buttonDisable==false)
		{
			Trigger();
			collisionStep = CollideObjectBase.COLLISION_STEP.END_INIT;
		}
		else if(collisionStep != CollideObjectBase.COLLISION_STEP.END_INIT)
		{
			collisionStep = CollideObjectBase.COLLISION_STEP.INIT;
		}

		UpdateOnTopFlag();
	}
	
	private void UpdateOnTopFlag()
	{
		PlayerControl player = GameControl.GetInstance.Player;
		// The player counts as on top only when their current terrain is this object and they are
		// grounded. The bounce plays only on the change from false to true.
		if(player.TerrainObject == this.gameObject && !player.isInTheAir())
		{
			if(!onTop)
			{
				OnTopEnterState(this.gameObject);
			}
			onTop = true;
		}
		else
		{
			onTop = false;
		}
	}

	protected virtual void OnTopEnterState( GameObject gameObject )
	{
		if(buttonDisable==false)
		{
			AnimatorScript animation = GetAnimation();
			if(animation)
			{
				animation.Play(bouceAnimationName);
			}
		}
	}

	protected virtual void Trigger()
	{
		if(buttonDisable == false)
		{		
			//メインのアニメーション再生
			AnimatorScript animation = GetAnimation();
			if(animation)
			{
				animation.Play(animationName);
			}
			
			//コライダーを消す
			BoxCollider collider = GetComponent<BoxCollider>();
			if(collider)
			{
				// As a trigger, the collider no longer physically blocks the player.
				collider.isTrigger = true;
			}
			
			base.TriggerEnter(this.buttonType);
			buttonDisable = true;
		}	
	}

	public override void TriggerEnter(ButtonType option)
	{
		if(cutExplositonSwitch)
		{
			if(option == ButtonType.EXPLOSION)
			{
				return;
			}
		}

		// Forces the break step so the same Trigger path runs. Trigger still does nothing if the
		// button is already disabled.
		collisionStep = GetBrakState();
		Trigger();
		collisionStep = CollideObjectBase.COLLISION_STEP.END_INIT;
	}



	protected virtual AnimatorScript GetAnimation()
	{
		return animationObject.GetComponent<AnimatorScript>();
	}


	protected virtual bool CheckBreakStep( CollideObjectBase.COLLISION_STEP step )
	{
		if(step == CollideObjectBase.COLLISION_STEP.BUTT_STOMP)
		{
			return true;
		}

		else return false;
	}

	protected virtual CollideObjectBase.COLLISION_STEP GetBrakState()
	{
		return CollideObjectBase.COLLISION_STEP.BUTT_STOMP;
	}
}
