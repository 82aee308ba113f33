/*
 * Adds the boss entry sequence on top of the enemy base. Until the intro has played, idle turns
 * into a boss wait order, and a trigger entry forces the APPEAR order. appearControl then runs
 * across frames through a fade-out, an intro camera and animation that the player can skip with OK
 * or Cancel, a second fade, and the hand-back to normal AI. Subclasses prepare the camera with
 * createAppearCameraObject and hook introDemoStart and introDemoExit into the start and end of the
 * demo.
 */
using UnityEngine;

///<summary>
///エネミーのベースとなるクラス
///EnemyBase => this => 各ボスキャラ と継承する
///</summary>
public class P_BossBase : EnemyBase, ButtonInterface
{
	public enum BOSS_TABLE : byte
	{
		WAIT = (byte)Command.TABLE.BOSS_ENTRY_WAIT,
		APPEAR = (byte)Command.TABLE.BOSS_APPEAR,

		MAX,
	};

	public enum BOSS_ORDER : byte
	{
		WAIT = (byte)Command.ORDER.BOSS_ENTRY_WAIT,
		/// <summary>
		/// APPEAR follows BOSS_ENTRY_WAIT, so its order value is one above it.
		/// </summary>
		APPEAR,

		MAX,
	};

	public enum BOSS_ACTION_STEP : byte
	{
		APPEAR_INIT = 0,
		APPEAR_START_FADE_WAIT,
		APPEAR_START,
		APPEAR_END_FADE_WAIT,
		APPEAR_EXIT,
	};

	//===================================================================
	protected GameObject appearCameraObject;
	/// <summary>
	/// Set true when the last boss is moved at the start and end of its appear demo.
	/// </summary>
	static public bool isFadeOut;

	protected bool isIntroNotYet = true;
	private GameObject		bossCameraObj;
	protected bool			isLastBoss;
	private Vector3			bossStartPosition;

	private float bossAppearFadeTime = 1.0f;

	//========================================
	// 関数
	//========================================
	protected void createAppearCameraObject(string cameraName)
	{
		// Runs once per boss, since later calls are ignored while the camera exists. It puts the
		// AI to sleep until the intro ends and hides the BossCamera-tagged object, which
		// appearControl shows again when the intro ends.
		if (!appearCameraObject)
		{
			Object obj = (Object)Resources.Load(cameraName);

			appearCameraObject = Instantiate(obj, Vector3.zero, Quaternion.identity) as GameObject;
			SleepAI = true;
			bossCameraObj = GameObject.FindGameObjectWithTag("BossCamera");
			if (bossCameraObj)
			{
				bossCameraObj.SetActive(false);
			}

			damagePrefabName = "F_A_Hit_Boss";
		}
	}

	protected void appearControl()
	{
		// The step value is read as BOSS_ACTION_STEP, so each ACTION_STEP value stored below
		// chooses which appear case runs next frame.
		switch ((BOSS_ACTION_STEP)ActionStep)
		{
		case BOSS_ACTION_STEP.APPEAR_INIT:
			if (isLastBoss)
			{
				// The last boss is moved to the origin for the demo, so its fight position is
				// saved here and restored when the second fade ends.
				bossStartPosition = transform.position;
			}
			FadeControl.FadeOut();
			ActionStep = ACTION_STEP.WAIT;
			break;
		case BOSS_ACTION_STEP.APPEAR_START_FADE_WAIT:
			if (FadeControl.isFadeEnd())
			{
				introDemoStart();
				if (isLastBoss)
				{
					if (normalModel)
					{
						normalModel.SetActive(true);
					}
					isFadeOut = true;
					transform.position = Vector3.zero;
				}

				FadeControl.FadeIn();
				appearCameraObject.GetComponent<Animation>().Rewind();
				appearCameraObject.GetComponent<Animation>().Play();
				appearCameraObject.GetComponent<Animation>().Sample();
				GameCameraControl control = GameSystem.cameraControl;
				control.StartCopyLocatorParamMode(appearCameraObject);
				SetAnimeByTable((Command.TABLE)(byte)BOSS_TABLE.APPEAR);
				KeepAnimeLastFrame();


				ActionStep = ACTION_STEP.END;
			}
			break;
		case BOSS_ACTION_STEP.APPEAR_START:
			bool isPressed = GamePadControl.GetButtonDown(PAD_BUTTON.OK) || GamePadControl.GetButtonDown(PAD_BUTTON.CANCEL);
			// Ends the demo one fade length before the animation ends, counted in frames. A
			// 5-second clip with bossAppearFadeTime 1.0 fades out after frame 240. Pressing OK or
			// Cancel fades out at once, and also stops the camera animation and freezes the boss
			// animation.
			if ((animeState.length * 60.0f - (60.0f * bossAppearFadeTime)) < frame || isPressed)
			{
				FadeControl.FadeOut();

				if(bossCameraObj)
				{
					bossCameraObj.SetActive(true);
				}

				if(isPressed)
				{
					appearCameraObject.GetComponent<Animation>().Stop();
					animeState.speed = 0.0f;
				}

				ActionStep = ACTION_STEP.JUMP_UPPER_INIT;
			}
			break;
		case BOSS_ACTION_STEP.APPEAR_END_FADE_WAIT:
			if (FadeControl.isFadeEnd())
			{
				if (isLastBoss)
				{
					transform.position = bossStartPosition;
					isFadeOut = true;
				}
				FadeControl.FadeIn();
				GameCameraControl endControl = GameSystem.cameraControl;
				endControl.EndCopyLocatorParamMode(true);
				SleepAI = isIntroNotYet = false;
				GameControl.GetInstance.Player.UnsetFreezeCommand();
				SetForceCommand(Command.ORDER.IDLE);
				introDemoExit();

				// Sets the attack interval to 90 frames as the fight begins; UpdateAI counts it
				// down.
				attackIntervalFrame = 90.0f;

				ActionStep = ACTION_STEP.JUMP_KNOCKBACK_INIT;
			}
			break;
		}

	}

	//========================================
	// override関数
	//========================================
	protected override void ActionIdle()
	{
		// Before the intro, idle is replaced with the boss wait order.
		if (isIntroNotYet)
		{
			SetForceCommandTable((Command.ORDER)BOSS_ORDER.WAIT, Command.TABLE.COMMON_MAX, Command.FLAG.DUMMY, false);
		}
		else
		{
			base.ActionIdle();
		}
	}

	protected override void CharacteristicAction(Command.ORDER com)
	{
		switch ((BOSS_ORDER)com)
		{
		case BOSS_ORDER.APPEAR:
			appearControl();
			break;
		}
	}

	protected void freezeTrumboBossDead()
	{
		// Used when a boss dies: freezes the player and stops the music.
		GameControl.GetInstance.Player.SetFreezeCommand();
		SoundManager.StopMusic();
	}

//=====================================
// ボス追加イベント用関数群
//=====================================
	protected virtual void introDemoStart()
	{
	}
	protected virtual void introDemoExit()
	{
	}

	//========================================
	// Interface
	//========================================
	public bool buttonDisable { get; set; }

	public void TriggerEnter(ButtonType option)
	{
		// Only a trigger entry before the intro starts the appear sequence, and entries while
		// APPEAR is already current are ignored.
		if (isIntroNotYet && currentCommand.order != (Command.ORDER)BOSS_ORDER.APPEAR)
		{
			GameControl.GetInstance.Player.SetFreezeCommand();
			SetForceCommandTable((Command.ORDER)BOSS_ORDER.APPEAR, Command.TABLE.COMMON_MAX, Command.FLAG.DUMMY, false);
		}
	}

	public void TriggerStay()
	{

	}

	public void TriggerExit()
	{

	}

	public void ConnectCallBack()
	{

	}
};
