/*
 * Drives camera shake, frame stops and gamepad vibration by playing named states on an Animator
 * found under the main camera, where each layer holds one kind of effect. SetEffect looks an
 * EffectID up in a table built by HashSetup, plays that state on its layer and sets a matching
 * vibration. UpdateGameCamera turns the shake joint's rotation into a camera rotation offset while
 * any layer is away from "Wait". OnAnimatorMove watches the Important layer for the frame-stop
 * states, asks GameControl to stop time, and Update fires "EndFrameStop" once the pause is over.
 * Start must run before any of these, since it finds the animator and fills the table.
 */
using UnityEngine;
using System.Collections;

public class GameControlEffectManager : GfMonoBehaviour 
{
	/// <summary>
	/// The numeric values are not contiguous: unlisted members take the previous value plus one, so
	/// CameraShakeMS is 11 and FrameStopLarge is 26.
	/// </summary>
	public enum EffectID
	{
		CameraShakeSS = 10,
		CameraShakeMS,
		CameraShakeLS,
		CameraShakeSL = 20,
		CameraShakeML,
		CameraShakeLL,
		ShakeFrameStopSmall = 23,
		ShakeFrameStopLarge,
		FrameStopSmall,
		FrameStopLarge,
		
		TrumboDash = 27,
		TrumboDiveSpin = 28,
		Trumbo_divespinend = 29,
		TrumboDead = 30,
		TrumboWarcry = 31,
		TrumboLandingLow = 32,
		TrumboLandingHigh = 33,
		TrumboJump = 34,
		TrumboSlide = 35,
		TrumboSkid = 36,
		TrumboButtstomp = 37,
		TrumboShootWater = 38,
		TrumboDashStop = 39,
		NONE = 40,
	}

	/// <summary>
	/// The values are Animator layer indices, passed straight to Animator.Play in SetEffect, so
	/// Important must stay layer 2 to match OnAnimatorMove.
	/// </summary>
	enum EffectLayer
	{
		Base = 0,
		Loop,
		Important,
	}

	private class EffectData
	{
		public EffectLayer layerID;
		public string statusName;
		
		public EffectData(EffectLayer layr, string name)
		{
			layerID = layr;
			statusName = name;
		}
	}

	private PlayerControl player;
	[SerializeField] private bool noCameraShake = false;

	bool cameraTrans = false;
	const float DEFAULT_SHAKE_RATE	= 0.3f;
	/// <summary>
	/// Local position of the warcry shake target, captured when that shake starts, so Update can
	/// add the animated offset to it and restore it afterwards.
	/// </summary>
	Vector3 cameraShakeOriginalPosition = new Vector3();
	Transform shakeTransform;
	Transform shakeAnimation;
	Animator animator;
	float shakeRate = DEFAULT_SHAKE_RATE;
	/// <summary>
	/// Maps EffectID to EffectData; an id with no entry reads back as null and SetEffect returns
	/// false for it.
	/// </summary>
	Hashtable effectDataTable = new Hashtable();

	/// <summary>
	/// Name hash of the Important layer's state on the last OnAnimatorMove, so a frame stop starts
	/// only once when its state is entered.
	/// </summary>
	int lastStateHash;
	int SHAKE_FRAME_STOP_S_STATE_HASH;
	int SHAKE_FRAME_STOP_L_STATE_HASH;
	int FRAME_STOP_S_STATE_HASH;
	int FRAME_STOP_L_STATE_HASH;

	/// <summary>
	/// Set by FrameStopStop; while true, Update waits for the game pause to end before letting the
	/// Animator leave the frame-stop state.
	/// </summary>
	bool pauseClearWait = false;

	void Awake() 
	{
		// Registers this instance with GameSystem; OnDestroy clears it again.
		GameSystem.instance.SetGameControlEffectManager(this);
	}

	void OnDestroy()
	{
		GameSystem.instance.SetGameControlEffectManager(null);
	}

	void Start()
	{
		GameObject playerObj = GameObject.FindGameObjectWithTag("Player");
		if (playerObj)
		{
			player = playerObj.GetComponent<PlayerControl>();
		}
		GameObject cameraObj = GameObject.FindGameObjectWithTag("MainCamera");
		animator = cameraObj.transform.GetComponentInChildren<Animator>();
		if (animator)
		{
			// shakeAnimation is the joint whose animated position and rotation are copied onto the
			// camera or terrain.
			shakeAnimation = animator.transform.FindChild("j_cam_shake_01");
			shakeAnimation.localRotation = Quaternion.identity;
		}
		HashSetup();
	}

	void HashSetup()
	{
		// ハッシュを取る
		// km_cmn_camera_net
		SHAKE_FRAME_STOP_S_STATE_HASH	= Animator.StringToHash("Important.shake_frame_stop_small_event");
		SHAKE_FRAME_STOP_L_STATE_HASH	= Animator.StringToHash("Important.shake_frame_stop_large_event");
		FRAME_STOP_S_STATE_HASH			= Animator.StringToHash("Important.frame_stop_small_event");
		FRAME_STOP_L_STATE_HASH			= Animator.StringToHash("Important.frame_stop_large_event");

		// kc_cmn_camera_net
		effectDataTable[EffectID.CameraShakeSS]				= new EffectData(EffectLayer.Base,		"cs_10");
		effectDataTable[EffectID.CameraShakeMS]				= new EffectData(EffectLayer.Base,		"cs_11");
		effectDataTable[EffectID.CameraShakeLS]				= new EffectData(EffectLayer.Base,		"cs_12");
		effectDataTable[EffectID.CameraShakeSL]				= new EffectData(EffectLayer.Base,		"cs_20");
		effectDataTable[EffectID.CameraShakeML]				= new EffectData(EffectLayer.Base,		"cs_21");
		effectDataTable[EffectID.CameraShakeLL]				= new EffectData(EffectLayer.Base,		"cs_22");
		effectDataTable[EffectID.ShakeFrameStopSmall]		= new EffectData(EffectLayer.Important,	"shake_frame_stop_small_event");
		effectDataTable[EffectID.ShakeFrameStopLarge]		= new EffectData(EffectLayer.Important,	"shake_frame_stop_large_event");
		effectDataTable[EffectID.FrameStopSmall]			= new EffectData(EffectLayer.Important,	"frame_stop_small_event");
		effectDataTable[EffectID.FrameStopLarge]			= new EffectData(EffectLayer.Important,	"frame_stop_large_event");

		// kc_cmn_camera_net_trumbo
		effectDataTable[EffectID.TrumboDiveSpin]			= new EffectData(EffectLayer.Base, "trumbo_divespin");
		effectDataTable[EffectID.Trumbo_divespinend]		= new EffectData(EffectLayer.Important, "trumbo_divespinend");
		effectDataTable[EffectID.TrumboDead]				= new EffectData(EffectLayer.Base, "trumbo_dead");
		effectDataTable[EffectID.TrumboLandingLow]			= new EffectData(EffectLayer.Base, "trumbo_land_low");
		effectDataTable[EffectID.TrumboLandingHigh]			= new EffectData(EffectLayer.Base, "trumbo_land_high");
		effectDataTable[EffectID.TrumboJump]				= new EffectData(EffectLayer.Base, "trumbo_jump");
		effectDataTable[EffectID.TrumboSlide]				= new EffectData(EffectLayer.Base, "trumbo_slide");
		effectDataTable[EffectID.TrumboSkid]				= new EffectData(EffectLayer.Base, "trumbo_skid");
		effectDataTable[EffectID.TrumboShootWater]			= new EffectData(EffectLayer.Base, "trumbo_shoot_water");
		effectDataTable[EffectID.TrumboDashStop]			= new EffectData(EffectLayer.Base, "trumbo_dashstop");
		effectDataTable[EffectID.TrumboDash]				= new EffectData(EffectLayer.Loop, "trumbo_dash");
		effectDataTable[EffectID.TrumboButtstomp]			= new EffectData(EffectLayer.Important, "trumbo_buttstomp");
		effectDataTable[EffectID.TrumboWarcry]				= new EffectData(EffectLayer.Important, "trumbo_warcry");
	}

	void Update()
	{
		// Only set by a TrumboWarcry effect: the terrain root follows the shake joint until every
		// layer is back in "Wait", then snaps to its saved position.
		if(cameraTrans)
		{
			if(isShakeing())
			{
				shakeTransform.localPosition = shakeAnimation.localPosition + cameraShakeOriginalPosition;
			}
			else
			{
				shakeTransform.localPosition	= cameraShakeOriginalPosition;
				cameraTrans = false;
			}
		}

		// Without GameControl there is no pause to wait on, so the trigger fires at once.
		if (pauseClearWait) {
			if (GameControl.GetInstance) {
				if (!GameControl.GetInstance.isPausing ()) {
					pauseClearWait = false;
					animator.SetTrigger ("EndFrameStop");
				}
			} else {
				pauseClearWait = false;
				animator.SetTrigger ("EndFrameStop");
			}
		}
	}

	public void UpdateGameCamera(GameCameraControl gameCameraControl)
	{
		if (GameSystem.cameraControl) {
			float scale = 1.0f;

			if (gameCameraControl) {
				scale = gameCameraControl.cameraShakeScale;
			}

			if (isShakeing ()) {
				// Only the x, y and z of the joint rotation are scaled and w stays 1; Slerp then
				// moves shakeRate (0.3) of the way from identity, so a shakeScale of 0.5 weakens
				// the shake further.
				Quaternion rot																	= Quaternion.identity;
				rot.x = shakeAnimation.rotation.x * scale;
				rot.y = shakeAnimation.rotation.y * scale;
				rot.z = shakeAnimation.rotation.z * scale;
				GameSystem.cameraControl.quaternionOffset = Quaternion.Slerp(Quaternion.identity, rot, shakeRate);		// シェイクする！
			} else {
				GameSystem.cameraControl.quaternionOffset = Quaternion.identity;											// ちゃんと戻して！
			}
		}
	}

	public bool isShakeing()
	{
		// True as soon as any layer is in a state other than "Wait"; a loop state such as
		// trumbo_dash keeps this true for as long as it plays.
		for (int layer = 0; layer < animator.layerCount; ++layer)
		{
			if (!animator.GetCurrentAnimatorStateInfo(layer).IsName("Wait"))
			{
				return true;
			}
		}
		return false;
	}

	// 自前の!!
	public void SetGamePadShake(float time, float pow) {
		// Only vibrates if a GamePadControl sits on this same GameObject; otherwise nothing
		// happens.
		GamePadControl pad = GetComponent<GamePadControl>();
		if (pad)
		{
			pad.SetVibration(time, pow, 1);
		}
	}

	void SetGamePadShake(EffectID id)
	{
		float pow = 0.0f;
		// Picks a vibration strength for each effect, each lasting 0.2: for example CameraShakeML
		// gives 0.5, TrumboSkid 0.03, and any id not listed, such as TrumboDead, gives 0.1.
		switch (id)
		{
			case EffectID.CameraShakeSS:	pow = 0.1f; break;
			case EffectID.CameraShakeMS:	pow = 0.1f; break;
			case EffectID.CameraShakeSL:	pow = 0.3f; break;
			case EffectID.CameraShakeML:	pow = 0.5f; break;
			case EffectID.CameraShakeLL:	pow = 0.5f; break;

			case EffectID.CameraShakeLS:
				pow = DEFAULT_SHAKE_RATE;
				break;

			case EffectID.TrumboDiveSpin:
				pow = DEFAULT_SHAKE_RATE;
				break;

			case EffectID.TrumboSkid:
				pow = 0.03f;
				break;

			case EffectID.TrumboButtstomp:
				pow = DEFAULT_SHAKE_RATE;
				break;

			case EffectID.TrumboShootWater:
				pow = 0.03f;
				break;

			case EffectID.TrumboDash:
			case EffectID.TrumboJump:
			case EffectID.TrumboDashStop:
				// Dash, jump and dash stop play their camera state but give no vibration.
				return;
			
			default:
				pow = 0.1f;
				break;
		}
		SetGamePadShake(0.2f, pow);
	}

	public bool SetEffect(EffectID id)
	{
		// With noCameraShake set, every effect is refused, frame stops included.
		if (id == EffectID.NONE || noCameraShake) {
			return false;
		}

		EffectData data = effectDataTable[id] as EffectData;
		if (data != null)
		{
			if (id == EffectID.TrumboWarcry)
			{
				// The position is captured only when no warcry shake is running, so a repeated
				// warcry does not take an already shaken position as the original.
				if (!cameraTrans) {
					cameraTrans = true;
					shakeTransform = player.TerrainObject.transform.root;		// 地形から取得する（ガーディアンのエフェクトも見たいから。。。）
					cameraShakeOriginalPosition = shakeTransform.transform.localPosition;
				}
			}
			// 同レイヤーのステイトを再生する
			animator.Play(data.statusName, (int)data.layerID);
			// 振動の設定
			SetGamePadShake(id);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Asks GameControl to stop time for the given number of frames, then flags Update to release
	/// the Animator once the pause ends; without GameControl nothing happens.
	/// </summary>
	public void FrameStopStop(float frame)
	{
		if (GameControl.GetInstance) {
			GameControl.GetInstance.TimeStopBegin (frame);
			pauseClearWait = true;
		}
	}

	public void OnAnimatorMove()
	{
		if (animator) {
			// Layer 2 is EffectLayer.Important, where all four frame-stop states live.
			AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(2);
			if(lastStateHash != state.nameHash)
			{
				if( SHAKE_FRAME_STOP_L_STATE_HASH == state.nameHash || FRAME_STOP_L_STATE_HASH == state.nameHash )
				{
					// Clears any pending EndFrameStop so the new frame-stop state is not left
					// before its own pause ends; large stops pause 6 frames, small ones 4.
					animator.ResetTrigger("EndFrameStop");
					FrameStopStop(6);
				}
				else if( SHAKE_FRAME_STOP_S_STATE_HASH == state.nameHash || FRAME_STOP_S_STATE_HASH == state.nameHash)
				{
					animator.ResetTrigger("EndFrameStop");
					FrameStopStop(4);
				}
			}
			lastStateHash = state.nameHash;
		}
	}
}
