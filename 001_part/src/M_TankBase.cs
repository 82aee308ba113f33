/*
 * Drives a tank enemy that either fires a shell or charges forward behind a barrier.
 * InitializeTankBase must run first. It binds named children and loads effect prefabs whose names
 * getEffectName builds from tankName. It also creates left and right barrier effects on the cannon
 * and hooks the trooper-eject handler to death. ActionAttack chooses between shootAttack and
 * issuing the DASH order, which CharacteristicAction then turns into per-frame calls to
 * dashAttack. SetAnimeParameter keeps the caterpillar loop sound, barrier, stun and wreck visuals
 * in step with each animation table as it is set.
 */
using UnityEngine;

public class M_TankBase : EnemyBase
{
	/// <summary>
	/// Cast into CharacterBase.Command.ORDER when ActionAttack issues the dash, and back again in
	/// CharacteristicAction. So 22 is the order number the command system carries.
	/// </summary>
	public enum TANK_ORDER : byte
	{
		DASH = 22,
	}
	
	/// <summary>
	/// dashAttack reads ActionStep through this enum. Each transition therefore assigns the
	/// CharacterBase.ACTION_STEP whose numeric value equals the next tank step, and depends on
	/// those values lining up.
	/// </summary>
	enum TANK_ACTION_STEP : byte
	{
		DASH_INIT = 0,
		DASH_START,
		DASH_LOOP,
		DASH_WAIT,
		DASH_END,
	}
	
	/// <summary>
	/// Table numbers cast into CharacterBase.Command.TABLE so SetAnimeByTable can play the dash
	/// animations.
	/// </summary>
	public enum TANK_TABLE : byte
	{
		DASH_START = 43,
		DASH_LOOP,
		DASH_END,
	}

	/// <summary>
	/// Used as an index into tankEffectNameTable, so the order here must match that array.
	/// </summary>
	protected enum TANK_EFFECT_ID : byte
	{
		SQUASH,
		DASH,
		BARRIER,
		MUZZLE,
		TURN,
		STUN,
	}
	
	[SerializeField]
	protected float BulletLifeTime = 3.0f;
	[SerializeField]
	protected float DashCaterpillarPitch = 1.0f;

	protected GameObject emitterCannon = null;
	protected GameObject motionObject = null;
	protected GameObject effectObject = null;
	protected float cannonWaitTimer;			// 弾発射待ちタイマ

	protected float dashSpeed;
	protected float dashTime;

	protected Object muzzleEffectObject;
	protected Object damageEffectObject;
	protected Object squashEffectObject;
	protected Object deadEffectObject;
    private GameObject shellObject = null;

    private const float MOVE_DUST_TANK_FRAME_1 = 10.0f;
    private const float MOVE_DUST_TANK_FRAME_2 = 50.0f;
    /// <summary>
    /// One suffix per TANK_EFFECT_ID, in the same order. STUN maps to the Tank_Reverse entry.
    /// </summary>
    protected string[] tankEffectNameTable = { "Tank_Damage", "Tank_Dash_", "Tank_Dash_Attack_", "Tank_Muzzle", "Tank_Turn", "Tank_Reverse" };
	protected string tankName = string.Empty;
    /// <summary>
    /// Index 0 holds the left barrier particles and index 1 the right, as built in
    /// InitializeTankBase.
    /// </summary>
    protected GameObject[] barriierObject = new GameObject[2];
    private bool isCaterpillarSePlay = false;
    private float dashAttackTimer;

    /// <summary>
    /// Becomes damageActionTbl in InitializeTankBase. The table below becomes damageActionStunTbl.
    /// </summary>
    private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionTankTbl =
        new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]{
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.ROLL,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.ROLL_DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE_STUN,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DAMAGE,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
        };

    private static EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[] damageActionTankStunTbl =
        new EnemyBase.ENEMY_DAMAGE_ACTION_TYPE[]{
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.DEAD,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION,
        EnemyBase.ENEMY_DAMAGE_ACTION_TYPE.NO_REACTION
        };

	/// <summary>
	/// Builds F_A_ + tankName + suffix. When existLR is set, a negative leverX appends L and zero
	/// or positive appends R. Example: an empty tankName, DASH and leverX of -1 give
	/// F_A_Tank_Dash_L.
	/// </summary>
	private string getEffectName(TANK_EFFECT_ID id, bool existLR = false)
	{
		string name = "F_A_" + tankName +tankEffectNameTable[(byte)id];
		if(existLR)	name += (leverX < 0.0f) ? "L" : "R";
		return name;
	}

	protected void InitializeTankBase(
		CharacterBase.CHARACTER_ID	id,		
		string						model_name = "M00_Tank_model",
		float						dash_speed = 8.0f,
		float						dash_time = 1.0f,
		string						tankName = "")
	{
		this.tankName = tankName;
		InitializeCharacterBase( id );
		InitializeEnemy( 0.06666667f );

		damageActionTbl = damageActionTankTbl;
		damageActionStunTbl = damageActionTankStunTbl;
		
		// isSentryTypeEnemy copies this flag, so a tank is always both breakable and sentry type.
		isBreakableEnemy = true;
		isSentryTypeEnemy = isBreakableEnemy;
		
		dashSpeed = dash_speed;
		dashTime = dash_time;

        SetAudioSouceDistance(MOVE_DUST_TANK_FRAME_1, 80.0f);

		// Attack_01 must exist, because the barrier loop below attaches to it. break00 must exist
		// too, because the stun and death branches of SetAnimeParameter use breakModel.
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
			
			if( child.name =="Waist")
			{
				motionObject = child.gameObject;
				continue;
			}
		}

		damagePrefabName = "F_A_Hit_Mecha";
		deadPrefabName = "F_A_Dead_Tank_02";
		squashPrefabName = getEffectName(TANK_EFFECT_ID.SQUASH);
		enemySeNameTable[3] = "Dead_Machine_L";


		// Each asset is loaded only if a subclass has not assigned it before this call, so
		// subclasses can supply their own effects.
		if(!damageEffectObject)	damageEffectObject = Resources.Load("Prefabs/Effects/F_A_Hit_Mecha");
		if(!deadEffectObject)	deadEffectObject = Resources.Load("Prefabs/Effects/F_A_Dead_Tank");
		if(!squashEffectObject)	squashEffectObject = Resources.Load("Prefabs/Effects/"+squashPrefabName);

		knockBackSpd = 0.2f;
		knockBackStartRate = 88.0f;
		knockBackDecRate = 0.88f;
		
		// Same pattern as above, with a tank-specific name such as F_A_Tank_Muzzle when tankName
		// is empty.
		if(!muzzleEffectObject)		muzzleEffectObject = Resources.Load("Prefabs/Effects/"+getEffectName(TANK_EFFECT_ID.MUZZLE));

		//* 砲塔先端にバリアを追加
		for (int i = 0; i < 2; ++i)
		{
			// Loads the L barrier prefab and then the R one, attaches each to the cannon and keeps
			// only its first child. setBarriier later plays and stops that child's particle
			// system.
			GameObject effect = Instantiate(Resources.Load("Prefabs/Effects/" + getEffectName(TANK_EFFECT_ID.BARRIER) + ((i == 0) ? "L" : "R")), emitterCannon.transform.position, emitterCannon.transform.rotation) as GameObject;
			effect.transform.parent = emitterCannon.transform;
			MainMenu.SetShadowOff(effect);
			barriierObject[i] = effect.transform.GetChild(0).gameObject;
		}
		// Barriers start stopped, and the guard bits and dash flags start cleared.
		setBarriier(false);

        AddAudioSourceLoop();

        characterDeadEventHandle += EjectTrooperEventHandler;   //トルーパー脱出イベントを発動
    }

    private void setBarriier(bool isOn)
    {
        if (isOn)
        {
            // Sets the bits in the 0x0005 mask and leaves the other guardType bits as they were.
            // The off branch clears just those bits.
            guardType = (GUARD_TYPE)((byte)guardType | 0x0005);
            // Only the barrier for the current facing plays: index 0 when isOppositeBodyDirection
            // is true, otherwise index 1.
            int n = isOppositeBodyDirection() ? 0 : 1;
            if (barriierObject[n])
            {
                barriierObject[n].particleSystem.Play();
            }
        }
        else
        {
            guardType = (GUARD_TYPE)((byte)guardType & ~0x0005);
            if (barriierObject[0])
            {
                barriierObject[0].particleSystem.Stop();
                barriierObject[1].particleSystem.Stop();
            }
        }
        // isDashEnemy and isFlashDamage always match the barrier state.
        isDashEnemy = isFlashDamage = isOn;
    }
	
	protected override void SetAnimeParameter(CharacterBase.Command.TABLE tbl)
	{
        // Any table other than RUN or RUN_BACK stops the loop started further down, so the
        // caterpillar sound plays only while driving.
        if (isCaterpillarSePlay && tbl != CharacterBase.Command.TABLE.RUN && tbl != CharacterBase.Command.TABLE.RUN_BACK)
        {
            enemyLoopSE_Stop(false);
            isCaterpillarSePlay = false;
        }
		switch(tbl)
		{
            // Going idle also clears the barrier, in addition to the clear at the end of
            // dashAttack's loop.
            case CharacterBase.Command.TABLE.IDLE:
                setBarriier(false);
                break;
			case CharacterBase.Command.TABLE.STUN_START:
                // Flips the wreck model upside down around X and lifts it 4 units before the stun
                // effect spawns.
                breakModel.transform.localRotation = Quaternion.Euler(180.0f, 0.0f, 0.0f);
                breakModel.transform.localPosition = new Vector3(0.0f, 4.0f);
                GameObject effect1 = Instantiate(Resources.Load("Prefabs/Effects/" + getEffectName(TANK_EFFECT_ID.STUN)), transform.position, transform.rotation) as GameObject;
                effect1.transform.parent = MainMenu.GetInstance.GetEffectTransform;
                MainMenu.SetShadowOff(effect1);
                break;

			case CharacterBase.Command.TABLE.DAMAGE:
				break;
			
			case CharacterBase.Command.TABLE.DEAD:
                //破壊エフェクト要素にloopSEの座標を親子付けする
                audioSourceLoop.transform.parent = breakModel.transform.GetChild(0);
				breakEnemy();
				break;

			case CharacterBase.Command.TABLE.TURN_START:
				GameObject effect = Instantiate( Resources.Load("Prefabs/Effects/"+getEffectName(TANK_EFFECT_ID.TURN)) , transform.position, transform.rotation ) as GameObject;
				effect.transform.parent = MainMenu.GetInstance.GetEffectTransform;	
				MainMenu.SetShadowOff(effect);
				break;
			// COMMON_MAX is the table ActionAttack passes with the DASH order, so the dash sound
			// starts when the dash is issued.
			case CharacterBase.Command.TABLE.COMMON_MAX:
                SoundControl.PlaySE(tankName + "Tank_Dash", this, float.MaxValue);
                break;
            case CharacterBase.Command.TABLE.RUN:
            case CharacterBase.Command.TABLE.RUN_BACK:
                SoundControl.PlaySE_Loop("Caterpillar_Loop", this);
                isCaterpillarSePlay = true;
                break;
		}
		
		base.SetAnimeParameter(tbl);
	}
	
	protected virtual void shootAttack()
	{
		switch( ActionStep )
		{
			case CharacterBase.ACTION_STEP.INIT:
				// The shell leaves the cannon after a 0.12 s delay.
				cannonWaitTimer = 0.12f;
				ActionStep = CharacterBase.ACTION_STEP.WAIT;
			break;
			
			case CharacterBase.ACTION_STEP.WAIT:
				if(0 < cannonWaitTimer)
				{
					cannonWaitTimer -= Time.deltaTime;
				}
				else
				{
					GameObject emitter = emitterCannon;
					Vector3 pos = new Vector3( emitter.transform.position.x , emitter.transform.position.y , emitter.transform.position.z);
                    shellObject = Instantiate(Resources.Load("Prefabs/Enemy/S02_Shell"), pos, transform.rotation) as GameObject;
                    shellObject.transform.parent = MainMenu.GetInstance.GetEffectTransform;
                    MainMenu.SetShadowOff(shellObject);

                    S02_Shell shell = shellObject.GetComponent<S02_Shell>();
					// The shell's direction follows the body's facing, and its life comes from the
					// serialized BulletLifeTime (3 s by default).
					shell.Direction = isOppositeBodyDirection();
                    shell.BulletLife = BulletLifeTime;
					shell.SetDisappearBullet(this, false);

                    GameObject muzzle = Instantiate(muzzleEffectObject, pos, transform.rotation) as GameObject;
                    muzzle.transform.parent = MainMenu.GetInstance.GetEffectTransform;
                    MainMenu.SetShadowOff(muzzle);
					
					// After the camera shake, the next frames wait in JUMP_UPPER_INIT for the
					// animation to end before forcing idle.
					GameSystem.SetGameControlEffect(GameControlEffectManager.EffectID.CameraShakeSL,this);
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

    private void setMoveEffect()
    {
        // Dust spawns only when CheckJustFrame matches frame against 10 or 50. It is parented to
        // the tank so it travels with it, and its L or R variant follows leverX.
        if (CheckJustFrame(frame, MOVE_DUST_TANK_FRAME_1) || CheckJustFrame(frame, MOVE_DUST_TANK_FRAME_2))
        {
            string name = getEffectName(TANK_EFFECT_ID.DASH, true);
            Vector3 pos = transform.position;
            GameObject effect = Instantiate(Resources.Load("Prefabs/Effects/" + name), pos, Quaternion.identity) as GameObject;
            effect.transform.parent = transform;
            MainMenu.SetShadowOff(effect);
        }
    }

    protected override void CommonAction(CharacterBase.Command.ORDER com)
    {
        switch (com)
        {
            case CharacterBase.Command.ORDER.RUN:
                // Ordinary running gets the same dust as the dash loop before the base action
                // runs.
                setMoveEffect();
                break;
        }
        base.CommonAction(com);
    }

    private void dashAttack()
    {
        switch ((TANK_ACTION_STEP)ActionStep)
        {
            case TANK_ACTION_STEP.DASH_INIT:
                // Dash length in seconds, taken from dash_time (1 s by default) and counted down
                // in the loop step.
                dashAttackTimer = dashTime;
                setBarriier(true);
                ActionStep = CharacterBase.ACTION_STEP.WAIT;
                break;

            case TANK_ACTION_STEP.DASH_START:
                if (isAnimeEnd() == true)
                {
                    ResetRunSpeed();
                    SetAnimeByTable((CharacterBase.Command.TABLE)(byte)TANK_TABLE.DASH_LOOP);
                    ActionStep = CharacterBase.ACTION_STEP.END;
                    SoundControl.PlaySE_Loop("Caterpillar_Loop", this);
                    // Scales the loop pitch by DashCaterpillarPitch once the start animation ends.
                    // At the default of 1.0 the pitch is unchanged.
                    audioSourceLoop.pitch *= DashCaterpillarPitch;
                }
                break;

            case TANK_ACTION_STEP.DASH_LOOP:
                if (0 < dashAttackTimer)
                {
                    dashAttackTimer -= Time.deltaTime;

                    // Forces full input toward the body's facing on every frame, so UpdateRun
                    // drives the tank forward at dashSpeed whatever the lever held before.
                    LeverX = (bodyDirection == CharacterBase.BODY_DIR.OPPOSITE) ? -1.0f : 1.0f;
                    UpdateRun(dashSpeed);
                    setMoveEffect();
                }
                else
                {
                    // When the timer runs out, the barrier and loop sound stop and the end
                    // animation plays. The next step waits for it to finish.
                    setBarriier(false);
                    SetAnimeByTable((CharacterBase.Command.TABLE)(byte)TANK_TABLE.DASH_END);
                    enemyLoopSE_Stop(false);
                    ActionStep = CharacterBase.ACTION_STEP.JUMP_UPPER_INIT;
                }
                break;

            case TANK_ACTION_STEP.DASH_WAIT:
                if (isAnimeEnd() == true)
                {
                    SetForceCommand(CharacterBase.Command.ORDER.IDLE, false);
                    ActionStep = CharacterBase.ACTION_STEP.JUMP_KNOCKBACK_INIT;
                }
                break;
        }
    }

    protected override void ActionAttack()
    {
        // The dash can start only from step 0 of the attack, and only when
        // CheckObstacleForBackWalk is true and CheckObstacle is false. Every other case runs the
        // shot state machine.
        if (0 == (int)actionStep && CheckObstacleForBackWalk() && !CheckObstacle())
        {
            // Replaces the attack with the DASH order. CharacteristicAction then runs dashAttack
            // for it on each frame.
            SetForceCommandTable((CharacterBase.Command.ORDER)TANK_ORDER.DASH, CharacterBase.Command.TABLE.COMMON_MAX, CharacterBase.Command.FLAG.DUMMY, false);
        }
        else
        {
            shootAttack();
        }
    }

	protected override void CharacteristicAction( CharacterBase.Command.ORDER com )
	{
        // Only the DASH order is handled here. Other characteristic orders do nothing in this
        // class.
        switch ((TANK_ORDER)com)
		{			
			case TANK_ORDER.DASH:
				dashAttack();
			break;
		}	
	}
}
