/*
 * Runs a cannon enemy that fires a ball and a needle projectile in turn. InitializeShooterBase
 * must run first. It binds the child objects named Attack_01, Light, normal, squash00, break00 and
 * helmet_model, stores the two prefab names and locks the body on the X axis. Each frame,
 * ActionAttack then steps through one timed shot. It spawns a switch effect on the Light child,
 * then the projectile and a muzzle effect at the Attack_01 child, and forces idle once the
 * animation ends. SetAnimeParameter swaps the visible model and releases the X lock when the enemy
 * goes down or dies.
 */
using UnityEngine;

public class M_ShooterBase : EnemyBase
{
	private GameObject emitterCannon = null;
	private float cannonWaitTimer;
	/// <summary>
	/// Chooses the next projectile: false loads ballPrefabName and true loads needlePrefabName. It
	/// flips after every shot, so a new shooter fires ball, needle, ball and so on.
	/// </summary>
	private bool ballType;
	protected GameObject ballObject = null;
	protected string ballPrefabName;
	protected string needlePrefabName;
	protected Object muzzleEffectObject;
	protected Object switchEffectObject;
	protected GameObject emitterLight = null;
    /// <summary>
    /// Aim point for the Z-chase shot. Nothing in this class writes it, so it must be set before
    /// that shot fires.
    /// </summary>
    protected Vector3 playerPos;
    private bool lightOn = false;
    /// <summary>
    /// Static, so every shooter instance shares this one array. InitializeShooterBase puts it in
    /// place of the inherited damageActionTbl.
    /// </summary>
    private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionRSTbl =
		new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]{
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DOWN_DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
		EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
	};
	
	protected void InitializeShooterBase(
		CharacterBase.CHARACTER_ID	id,		
		string						ballName,		
		string						needleName,		
		float						speed = 0.0375f
		)
	{
		InitializeCharacterBase( id );
		InitializeEnemy( speed );
		
		damageActionTbl = damageActionRSTbl;

		// X movement stays locked until SetAnimeParameter clears this bit on DOWN_BEGIN or DEAD.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;
		
		// Children are matched by exact name. ActionAttack needs both Attack_01 and Light to be
		// present, because it reads their transforms without checking.
		Transform[] children = GetChildrenTransform();
		foreach(Transform child in children)
		{
			if(child.name == "Attack_01")
			{
				emitterCannon = child.gameObject;
				continue;
			}
			
			if( child.name =="normal")
			{
                normalModel = child.gameObject;
				normalModel.SetActive(true);
				continue;
			}
			
			if( child.name =="squash00")
			{
                squashModel = child.gameObject;
				squashModel.SetActive(false);
				continue;
			}
			
			if( child.name =="break00")
			{
                breakModel = child.gameObject;
				breakModel.SetActive(false);
				continue;
			}
			
			if( child.name =="helmet_model")
			{
                CreateReleaseObject(child.gameObject);
				continue;
			}
			
			if( child.name == "Light" )
			{
				emitterLight = child.gameObject;
				continue;
			}
		}

		ballPrefabName = ballName;
		needlePrefabName = needleName;

		// Replaces slot 3 of the inherited sound name table for this enemy type.
		enemySeNameTable[3] = "Dead_Machine_S";
	}
	
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl)
	{
		switch(tbl)
		{
			case CharacterBase.Command.TABLE.DOWN_BEGIN:
			case CharacterBase.Command.TABLE.DEAD:
				// Clears only the X bit set in InitializeShooterBase, so the wreck can move along
				// X again.
				rigidbody.constraints &= ~RigidbodyConstraints.FreezePositionX;
				breakEnemy();
				break;
			
			case CharacterBase.Command.TABLE.DAMAGE:
				squashEnemy();
				break;
		}

		base.SetAnimeParameter(tbl);
	}

	protected override void ActionAttack()
	{
		switch( ActionStep )
		{
			case CharacterBase.ACTION_STEP.INIT:
				// Countdown in seconds. With 0.8 here and the 0.33 threshold below, the switch
				// effect appears about 0.47 s in and the projectile at 0.8 s.
				cannonWaitTimer = 0.8f;
                lightOn = false;
				ActionStep = CharacterBase.ACTION_STEP.WAIT;
			break;
			
			case CharacterBase.ACTION_STEP.WAIT:
				// lightOn limits the switch effect to one spawn per attack. INIT resets it for the
				// next attack.
				if(switchEffectObject && lightOn == false && 0.33f > cannonWaitTimer)
                {
                    GameObject switchEffect = Instantiate(switchEffectObject, emitterLight.transform.position, transform.rotation) as GameObject;
                    switchEffect.transform.parent = emitterLight.transform;
                    MainMenu.SetShadowOff(switchEffect);
                    lightOn = true;
                }

                if (0 < cannonWaitTimer)
				{
					cannonWaitTimer -= Time.deltaTime;
				}
				else
				{
					GameObject emitter = emitterCannon;
					Vector3 pos = new Vector3( emitter.transform.position.x , emitter.transform.position.y , emitter.transform.position.z);					
					
					// Example: when ballType is false and ballPrefabName is B, this loads
					// Prefabs/Enemy/B.
					string name = "Prefabs/Enemy/"+ (ballType ? needlePrefabName : ballPrefabName);
					ballObject = Instantiate( Resources.Load(name) , pos , transform.rotation ) as GameObject;
					ballObject.transform.parent = MainMenu.GetInstance.GetEffectTransform;

					if(isZChaseEnemy)
					{
						// Z-chase shots get a launch velocity toward a point 2 units above
						// playerPos and 2 units lower on Z, with 0.7 passed to
						// GetVelocityToTarget. The AI is then put to sleep.
						ballObject.rigidbody.velocity = MathBase.GetVelocityToTarget(new Vector3(playerPos.x, playerPos.y + 2.0f, playerPos.z - 2.0f), pos, 0.7f);
						SleepAI = true;
					}
					else
					{
                        // Other shooters give the projectile a back reference to this enemy
                        // through Shooter and shake the camera.
                        S_RollingBallBase ball = ballObject.GetComponent<S_RollingBallBase>();
                        ball.Shooter = this;
						GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeSL,this);
					}

					//影無し処理追加
					MainMenu.SetShadowOff(ballObject);

					if(muzzleEffectObject)
					{
                        // The muzzle effect takes the emitter's rotation for Z-chase shots and the
                        // body's rotation otherwise. It is parented to the emitter so it follows
                        // the cannon.
                        GameObject effect = Instantiate(muzzleEffectObject, pos, isZChaseEnemy ? emitter.transform.rotation : transform.rotation) as GameObject;

						effect.transform.parent = emitter.transform;

						//影無し処理追加
						MainMenu.SetShadowOff(effect);
					}
					
					ballType = !ballType;
					// The following frames wait here for the attack animation to finish before
					// forcing idle.
					ActionStep = CharacterBase.ACTION_STEP.JUMP_UPPER_INIT;						
				}
			break;
			
			case CharacterBase.ACTION_STEP.JUMP_UPPER_INIT:
				if(isAnimeEnd() == true)
				{
					SetForceCommand(CharacterBase.Command.ORDER.IDLE, false);
					ActionStep = CharacterBase.ACTION_STEP.JUMP_KNOCKBACK_INIT;
				}
			break;
		}
	}
}
