/*
 * Drives the second phase of the last boss. Before the fight it plays an intro demo with extra
 * effects and music. During the fight it slides toward the player's X, sways, and picks a cannon
 * ball, eye beam or missile attack. UpdateAI gates each frame's decision, and CommonAction sends
 * the DEAD order to actionBossDead, which steps through INIT, END, WAIT and JUMP_UPPER_INIT across
 * frames. Death plays four camera scenes in turn through deadSceneStart, whose counter
 * boss2SceneNum both picks the next scene and tells actionBossDead which scene is running; the
 * sequence then swaps the building and sky objects and hands off to the goal event.
 */
using UnityEngine;

public class P06_BossLast2:P_BossLastBase
{
	const int boss2SceneCount = 4;
	const int endingObjectCount = 4;
	const int openingObjectCount = 3;

	[SerializeField]	private float		goalWaitTime = 2.0f;
	[SerializeField]	private GameObject	beforeBuildingObject = null;
	[SerializeField]	private GameObject	afterBuildingObject = null;
	[SerializeField]	private GameObject	breakBuildingObject = null;
	[SerializeField]	private GameObject	beforeSkyObject = null;
	[SerializeField]	private GameObject	afterSkyObject = null;

	/// <summary>
	/// One camera per death scene, loaded in the INIT step of actionBossDead and read by
	/// deadSceneStart by scene index.
	/// </summary>
	GameObject[]	cametaObjects = new GameObject[boss2SceneCount];
	GameObject	vernierEffectObject;

	private int attackPunchCycle;
	private int boss2SceneNum;
	private float goalWaitTimer;
	private bool isPlayDeadSE;
	private GameObject	hitEffect;
	private bool skySwitch;

	GameObject[] endingObjects = new GameObject[endingObjectCount];

	/// <summary>
	/// Amplitude and speed of the idle sway computed by getIdleMove; idleMoveAngle carries the
	/// phase from frame to frame.
	/// </summary>
	float move8Height = 0.15f;
	float move8Width = 0.3f;
	protected float	idleMoveAngle;
	float move8Speed = 0.0005f;

	GameObject[] openingObjects = new GameObject[openingObjectCount];
	GameObject	openingEyeEffect;

	/// <summary>
	/// Turns the Animator on or off for every direct child of top; when a child has none, the
	/// Animator on that child's first child is used instead. Awake disables them so the break
	/// animations stay still until the WAIT step of the death sequence turns them back on.
	/// </summary>
	void setEnableBreakAnime(GameObject top, bool isEnable)
	{
		for (int idx = 0; idx < top.transform.childCount; ++idx)
		{
			Animator	anim;
			GameObject g = top.transform.GetChild(idx).gameObject;
			anim = g.GetComponent<Animator>();
			if (anim != null)
			{
				anim.enabled = isEnable;
				continue;
			}
			g = top.transform.GetChild(idx).GetChild(0).gameObject;
			anim = g.GetComponent<Animator>();
			if (anim != null)
			{
				anim.enabled = isEnable;
			}
		}
	}

	protected void Awake()
	{
		base.Awake();

		createAppearCameraObject("Graphics/Character/P06_BossLast2/fbx/P06_BossLast2Camera01");

		// The after and broken states stay hidden or frozen until death: INIT shows
		// afterBuildingObject, and the sky swap happens in JUMP_UPPER_INIT.
		afterBuildingObject.SetActive(false);
		setEnableBreakAnime(afterBuildingObject, false);
		setEnableBreakAnime(breakBuildingObject, false);
		afterSkyObject.SetActive(false);
	}

	void Start()
	{
		base.Start();

		//----------------------------------------------
		InitializeCharacterBase(CharacterBase.CHARACTER_ID.P06_BOSSLAST2);
		InitializeEnemy(7.0f / 60.0f);
		isBreakableEnemy = isFlyingEnemy = true;

		// Physics may not move the boss along X, so its horizontal motion comes from idleMove
		// writing transform.position directly.
		rigidbody.constraints |= RigidbodyConstraints.FreezePositionX;

		//----------------------------------------------
		Transform[] childrenTransform = GetChildrenTransform();

		// Hooks up emitters by child name; a name matching none of the five cases is ignored, and
		// a later child with the same name overwrites an earlier one.
		foreach (Transform childTransform in childrenTransform)
		{
			if (childTransform.name == "Attack_01")
			{
				emitterEyes[0] = childTransform.gameObject;
			}
			else
				if (childTransform.name == "Attack_02")
				{
					emitterEyes[1] = childTransform.gameObject;
				}
				else
					if (childTransform.name == "Attack_03")
					{
						emitterMouth = childTransform.gameObject;
					}
					else
						if (childTransform.name == "normal")
						{
							normalModel = childTransform.gameObject;
							normalModel.SetActive(false);
						}
						else
							if (childTransform.name == "Waist")
							{
								emitterHead = childTransform.gameObject;

								// The vernier effect is parented to Waist so it follows the body,
								// and it is destroyed when the last death scene starts.
								GameObject emitter = childTransform.gameObject;
								vernierEffectObject = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Skeleton_Vernier"), emitter.transform.position, emitter.transform.rotation) as GameObject;
								vernierEffectObject.transform.parent = emitter.transform;

								MainMenu.SetShadowOff(vernierEffectObject);

							}
		}

		//----------------------------------------------
		cannonShootCount = eyeBeamCount = 5;

	}
	public void LastBoss2AppearExec()
	{
		SetForceCommandTable((Command.ORDER)BOSS_ORDER.APPEAR, Command.TABLE.COMMON_MAX, Command.FLAG.DUMMY, false);
	}

	void setAttackCommand()
	{
		BOSS_LAST_ORDER order;

		// attackPunchCycle counts up to CannonAttackRate and wraps to 0 once it passes it, so a
		// cannon ball comes once per CannonAttackRate + 1 attacks. With a rate of 3 the cycle runs
		// 1, 2, 3, 0: steps 1 and 2 pick eye beam or missile at random, step 3 is held to eye
		// beam, and step 0 fires the cannon ball. A rate of 0 wraps on every call, so every attack
		// is a cannon ball.
		++attackPunchCycle;
		if (attackPunchCycle > CannonAttackRate)
		{
			attackPunchCycle = 0;
		}

		int atkRand = attackPunchCycle == 0 ? 0 : (getRandomInt(2) + 1);
		if (attackPunchCycle == CannonAttackRate
		&& atkRand > 1)
		{
			atkRand = 1;
		}

		switch (atkRand)
		{
		case 0:
			order = BOSS_LAST_ORDER.ATK_CANNON_BALL;
			break;
		case 1:
			order = BOSS_LAST_ORDER.ATK_EYE_BEAM;
			break;
		case 2:
		default:
			order = BOSS_LAST_ORDER.ATK_MISSILE;
			break;
		}

		SetForceCommandTable((Command.ORDER)order, (Command.TABLE)getCommandTblFromOrder(order), Command.FLAG.DUMMY, false);
	}

	protected override void UpdateAI(PlayerControl player)
	{
		// Tracking and sway run every frame, before any guard below can return early.
		idleMove();

		//途中だったコマンドがあれば先に実行
		if (isContinueAI())
		{
			return;
		}

		if (SleepAI || player.CheckStatusFlag(CharacterBase.STATUS_FLAG.IGNORE_PAD))
		{
			return;
		}

		//既にアニメーション中or攻撃中は再生しない
		if (CheckAnimeAttribute(CharacterBase.ANIME_ATTRIBUTE.DAMAGING) || isCharacteristicOrder())
		{
			return;
		}

		// The interval counts down only on frames that pass all guards above, so it is held during
		// damage animations and characteristic orders.
		attackIntervalFrame -= AnimeBase.TimeDeltaFrame;

		if (setAttackAI() && (padTrigger == PAD_BUTTON.ATTACK))
		{
			setAttackCommand();
			return;
		}
	}

	protected override void SetAnimeParameter(Command.TABLE tbl)
	{
		switch (tbl)
		{
		case Command.TABLE.DAMAGE:
			// A damage reaction switches off the head damage effect before the base class sets up
			// the animation.
			setHeadDamageEffect(false);
			break;
		}

		base.SetAnimeParameter(tbl);
	}

	//------------------------------------------
	bool deadSceneStart()
	{
		// Plays scene boss2SceneNum: the animation table is offset from BOSS_LAST_CAMERA_02 by the
		// scene index, and the matching camera is rewound, played and sampled so its first pose is
		// applied before the game camera starts copying it. Returns true from the call that played
		// the last scene; with boss2SceneCount of 4, the fourth call leaves boss2SceneNum at 4.
		SetAnimeByTable((Command.TABLE)((int)Command.TABLE.BOSS_LAST_CAMERA_02 + boss2SceneNum));

		GameObject camObj = cametaObjects[boss2SceneNum];
		camObj.GetComponent<Animation>().Rewind();
		camObj.GetComponent<Animation>().Play();
		camObj.GetComponent<Animation>().Sample();
		GameCameraControl control = GameSystem.cameraControl;
		control.StartCopyLocatorParamMode(camObj);

		++boss2SceneNum;
		return (boss2SceneNum >= boss2SceneCount);
	}

	void actionBossDead()
	{
		switch (actionStep)
		{
		case ACTION_STEP.INIT:
			//なんかカメラ+演出?
			for (int idx = 1; idx <= boss2SceneCount; ++idx)
			{
				Object obj = Resources.Load("Graphics/Character/P06_BossLast2/fbx/P06_BossLast2Camera02_" + idx);
				cametaObjects[idx - 1] = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			}

			//ボスを0,0に移動させる(カメラが0,0なので)
			transform.position = Vector3.zero;
			transform.rotation = Quaternion.identity;
			rigidbody.velocity = Vector3.zero;

			// SleepAI stops UpdateAI from choosing attacks, and freezeTrumboBossDead freezes the
			// player and stops the music for the sequence.
			SleepAI = true;
			freezeTrumboBossDead();

			// The player is placed at the origin together with the boss.
			GameControl.GetInstance.Player.transform.position = Vector3.zero;

			//最後エンディングで使う？オブジェクト
			int[] endingObjectIndex = new int[endingObjectCount] { 4, 5, 8, 9 };
			for (int idx = 0; idx < endingObjectCount; ++idx)
			{
				GameObject endingObject = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_End_0" + endingObjectIndex[idx]), Vector3.zero, Quaternion.identity) as GameObject;
				endingObject.transform.parent = MainMenu.GetInstance.GetEffectTransform;
				MainMenu.SetShadowOff(endingObject);

				endingObjects[idx] = endingObject;
			}

			//カメラ演出開始
			deadSceneStart();
			isPlayDeadSE = false;
			afterBuildingObject.SetActive(true);
			beforeBuildingObject.SetActive(false);

			actionStep = ACTION_STEP.END;
			break;
		case ACTION_STEP.END:
			//なんか途中で演出入る?
			if (!isPlayDeadSE)
			{
				// boss2SceneNum is one past the scene that is playing, so boss2SceneNum ==
				// boss2SceneCount - 1 (3) marks the third scene. There, hit effect 7 and the
				// finishing sound come at frame 50, while the first two scenes get effect 6 and
				// the defeat sound at frame 7. isPlayDeadSE makes this fire once per scene.
				if (CheckJustFrameOrGreater(frame, boss2SceneNum == boss2SceneCount - 1 ? 50 : 7))
				{
					GameObject emitter = emitterHead;
					hitEffect = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_End_0" + (boss2SceneNum == boss2SceneCount - 1 ? "7" : "6")), emitter.transform.position, Quaternion.identity) as GameObject;
					hitEffect.transform.parent = emitter.transform;
					MainMenu.SetShadowOff(hitEffect);

					if(boss2SceneNum != boss2SceneCount - 1)
					{
						SoundControl.PlaySE("LastBoss_Defeating02", this, float.MaxValue);
					}
					else
					{
						Vector3 pos = transform.position;
						pos.z = 0.0f;
						SoundControl.PlaySE("LastBoss_FinishBlow", pos);
					}

					isPlayDeadSE = true;
				}
			}

			// When a scene ends, the next one starts. Once the fourth scene has been started,
			// deadSceneStart returns true, the hit and vernier effects are removed, and the step
			// moves to WAIT, which waits for that fourth scene to end.
			if (isAnimeEnd())
			{
				if (deadSceneStart())
				{
					//エンディングシーン開始
					SoundControl.PlaySE("LastBoss_FlyAway",this, float.MaxValue);
					Destroy(hitEffect);
					Destroy(vernierEffectObject);
					actionStep = ACTION_STEP.WAIT;
				}

				// Cleared on every scene change so the next scene can fire its effect again.
				isPlayDeadSE = false;
			}
			break;
		case ACTION_STEP.WAIT:

			if (isAnimeEnd())
			{
				// goalWaitTime is in seconds and the timer in frames at 60 per second, so the
				// default of 2.0 gives 120.
				goalWaitTimer = goalWaitTime * 60.0f;
				SetAnimeByTable((Command.TABLE)BOSS_TABLE.WAIT);
				SoundControl.PlaySE("LastBoss_FireWorks", this, float.MaxValue);
				setEnableBreakAnime(afterBuildingObject, true);
				setEnableBreakAnime(breakBuildingObject, true);
				actionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case ACTION_STEP.JUMP_UPPER_INIT:
			{
				goalWaitTimer -= AnimeBase.TimeDeltaFrame;

				//一回目バーン
				if(!skySwitch)
				{
					// skySwitch limits the sky swap to a single time.
					if(CheckJustFrameOrLesser(goalWaitTimer,440))
					{
						afterSkyObject.SetActive(true);
						beforeSkyObject.SetActive(false);
						skySwitch = true;
					}
				}

				//切り替え
				if (goalWaitTimer < 0.0f)
				{
					for (int idx = 0; idx < 3; ++idx)
					{
						Destroy(endingObjects[idx]);
					}

					// The boss is deactivated and the game camera stops copying the death camera
					// before GoalEvent takes over.
					gameObject.SetActive(false);
					GameCameraControl control = GameSystem.cameraControl;
					control.EndCopyLocatorParamMode(true);

					GoalEvent.SetGoal(false, "Prefabs/Effects/F_B_Paper_Storm_04");

					++actionStep;
				}
			}
			break;
		}
	}

	/// <summary>
	/// Advances idleMoveAngle by move8Speed per frame, wrapping past 360. It returns an offset
	/// whose x follows the cosine of the scaled angle with width 0.3 and whose y follows the cosine
	/// of twice that with height 0.15, so y swings twice per x cycle. The result is scaled by the
	/// frame delta and added to position each frame: near angle 0 with a delta of 1, the boss moves
	/// by about (0.3, 0.15).
	/// </summary>
	Vector3 getIdleMove()
	{
		idleMoveAngle += move8Speed * AnimeBase.TimeDeltaFrame;
		if (idleMoveAngle > 360.0f)
		{
			idleMoveAngle -= 360.0f;
		}

		float x = Mathf.Cos(idleMoveAngle * Mathf.Rad2Deg) * move8Width;
		float y = Mathf.Cos(idleMoveAngle * 2.0f * Mathf.Rad2Deg) * move8Height;
		return new Vector3(x, y, 0.0f) * AnimeBase.TimeDeltaFrame;
	}

	/// <summary>
	/// Pulls the boss along X toward the player by 3% of the gap per frame: a player 10 units to
	/// the right with a delta of 1 moves it 0.3. Nothing moves while dead, before the intro ends,
	/// while a cannon ball object exists, during the special attack or during IDLE_L_PLUS; IDLE_L
	/// keeps the tracking but drops the sway.
	/// </summary>
	private void idleMove()
	{
		if (isDead() || isIntroNotYet)
		{
			return;
		}

		//グレネードOr回転ならスキップ
		if (cannonBallObject || currentCommand.order == (Command.ORDER)BOSS_LAST_ORDER.SPECIAL_ATTACK)
		{
			return;
		}

		if (currentCommand.order == (Command.ORDER)BOSS_LAST_ORDER.IDLE_L_PLUS)
		{
			return;
		}

		PlayerControl player = GameControl.GetInstance.Player;
		Vector3 pos = transform.position;

		float diff = player.transform.position.x - transform.position.x;
		pos.x += diff * (30.0f / 1000.0f * AnimeBase.TimeDeltaFrame);

		transform.position = pos;

		if (currentCommand.order != (Command.ORDER)BOSS_LAST_ORDER.IDLE_L)
		{
			transform.position += getIdleMove();
		}
	}


	protected override void CommonAction(Command.ORDER com)
	{
		switch (com)
		{
		// Only DEAD is handled here; every other common order goes to the base class.
		case Command.ORDER.DEAD:
			actionBossDead();
			break;
		default:
			base.CommonAction(com);
			break;
		}
	}

	/// <summary>
	/// Called by the base class when the appear fade-out ends: spawns the three pre-demo effects
	/// and the eye effect on emitterHead, then switches to the intro music with the same loop track
	/// the fight uses.
	/// </summary>
	protected override void introDemoStart()
	{
		//開始デモ前に出ているオブジェクト
		int[] index = new int[openingObjectCount] { 2, 3, 4 };
		for (int idx = 0; idx < openingObjectCount; ++idx)
		{
			openingObjects[idx] = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Middle_0" + index[idx]), Vector3.zero, Quaternion.identity) as GameObject;
			openingObjects[idx].transform.parent = MainMenu.GetInstance.GetEffectTransform;
			MainMenu.SetShadowOff(openingObjects[idx]);
		}

		//目のエフェクト
		openingEyeEffect = Instantiate(Resources.Load("Prefabs/Effects/F_A_Last_Middle_05"), emitterHead.transform.position, emitterHead.transform.rotation) as GameObject;
		openingEyeEffect.transform.parent = emitterHead.transform;
		MainMenu.SetShadowOff(openingEyeEffect);

		SoundControl.ChangeBGM("for_Demo/BossLast_Intro02", "Z4_S3_Boss4_pt2_Loop");
	}
	/// <summary>
	/// Called when the appear sequence finishes: removes what introDemoStart created, returns the
	/// player to the origin and switches to the fight music, keeping the same loop track.
	/// </summary>
	protected override void introDemoExit()
	{
		for (int idx = 0; idx < openingObjectCount; ++idx)
		{
			Destroy(openingObjects[idx]);
		}

		Destroy(openingEyeEffect);

		GameControl.GetInstance.Player.transform.position = Vector3.zero;

		SoundControl.ChangeBGM("Z4_S3_Boss4_pt2_Intro", "Z4_S3_Boss4_pt2_Loop");
	}

}
