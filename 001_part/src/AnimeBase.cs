/*
 * Plays clips on a legacy Unity Animation and tracks progress as frames at 60 per second. Start
 * finds the Animation and an optional MaterialPlay. SetAnime switches clips, restarts them at
 * frame 0 and clears the state flags. Update's FrameControl then copies the clip time into frame
 * and raises ANIME_END once playback stops. State is held as bit flags in animeFlag, and the
 * CheckFrame helpers compare frames with a tolerance of one tick.
 */
using UnityEngine;
using Rev;

public class AnimeBase : GfMonoBehaviour
{
	public const float FPS = 60;
	public const float ONE_FRAME_TIME = 1.0f/FPS;

	//障害物にめり込ませないようにする
	protected const float OBSTACLE_OFFSET_X = 1.0f;

	//アニメーション管理
	protected Animation animeModel;
	protected AnimationState animeState;

	//アニメーション状態フラグ
	protected ANIME_FLAG animeFlag;

	/// <summary>
	/// Each value is its own bit, so several can be held at once; DUMMY (0) means none is set, and
	/// SetAnime resets animeFlag to it.
	/// </summary>
	public enum ANIME_FLAG
	{
		DUMMY = 0,
		CHANGEABLE = 1,
		ANIME_END = 2,
		NO_DATA = 4,
		LOOP = 8,
		NEXT_COMMAND_LOOP = 16,
		PAUSE = 32,
		BORED = 64
	}

	/// <summary>
	/// メインテクスチャ変更
	/// </summary>
	public virtual void ChangeMainTexture(Texture tex)
	{
	}

	public bool CheckAnimeFlag(ANIME_FLAG val)
	{
		// True when any bit of val is set; passing DUMMY always gives false.
		return ((animeFlag & val) != 0);
	}
	
	protected bool CheckAnimeFlag(ANIME_FLAG  val, ANIME_FLAG  chk)
	{
		// Masked comparison: with val = chk = CHANGEABLE | ANIME_END it is true only when both
		// bits are set.
		return ((animeFlag & val) == chk);
	}
	
	protected void SetAnimeFlagOn(ANIME_FLAG val)
	{
		animeFlag |= val;
	}
	
	public void SetAnimeFlagOff(ANIME_FLAG val)
	{
		animeFlag &= ~val;
	}

	protected void SetAnimeFlagOnAndOff(ANIME_FLAG on, ANIME_FLAG off)
	{
		// Bits are cleared before they are set, so a bit named in both on and off ends up on.
		ANIME_FLAG tmp = animeFlag;
		tmp &= ~off;
		tmp |= on;
		animeFlag = tmp;
		return;
	}

	//判定がゆるい感じ全般
	protected bool CheckJustFrame(float org, float tag)
	{
		// The tolerance is TimeDeltaFrame: at 30 FPS a tick counts as 2 frames, so org 10 matches
		// a tag from 8 through 12.
		return org - TimeDeltaFrame <= tag && tag <= org + TimeDeltaFrame;
	}
	
	protected bool CheckJustFrameOrGreater(float org, float tag)
	{
		return tag <= org;
	}
	
	protected bool CheckFrameGreater(float org, float tag)
	{
		return tag + TimeDeltaFrame < org;
	}
	
	protected bool CheckJustFrameOrLesser(float org, float tag)
	{
		return org < tag + TimeDeltaFrame;
	}
	
	protected bool CheckFrameLesser(float org, float tag)
	{
		return org < tag - TimeDeltaFrame;
	}
	


	public AnimationState AnimeState
	{
		get { return animeState; }
	}
	
	protected float frame, frameMax, frameSpeed; //現在のフレーム、総フレーム、再生速度


	protected MaterialPlay materialPlay;
	public MaterialPlay MaterialPlay { get { return materialPlay; } }

	public float Frame
	{
		get { return frame; }
	}

	public float FrameMax
	{
		get { return frameMax; }
	}

	public Animation AnimeModel
	{
		get { return animeModel; }
		set { animeModel = value; }
	}
	
	public RaycastHit hitChecker;

	public static float TimeDeltaFrame
	{
		get { return Time.deltaTime * AnimeBase.FPS; }
	}

	public static float TimeDeltaFrameClamp1(float ADJUST_PARAMETER)
	{
		// Gives a per-tick blend factor for Lerp, capped at 1: a parameter of 0.5 gives 0.5 at 60
		// FPS, and 1.5 clamped to 1 at 20 FPS.
		float p = Time.deltaTime * AnimeBase.FPS * ADJUST_PARAMETER;
		if (1.0f < p) p = 1.0f;
		return p;
	}

	private void SetAnimeModel()
	{
		animeModel = animation ? animation : GetComponentInChildren<Animation>();
		materialPlay = GetComponentInChildren<MaterialPlay>();
	}

	protected new void Start()
	{
		hitChecker = new RaycastHit();
		SetAnimeModel();
	}

	/// <summary>
	/// アニメーション速度変更
	/// </summary>
	public void SetAnimeSpeed(float val)
	{
		if (animeState) frameSpeed = animeState.speed = val;
	}

	/// <summary>
	/// アニメーションフレーム変更
	/// </summary>
	protected void SetAnimeFrame(float val)
	{
		if (animeState)
		{
			// Frame 30 becomes 0.5 seconds of clip time.
			animeState.time = val * ONE_FRAME_TIME;
			frame = val;
		}
	}

	public void PauseAnime()
	{
		SetAnimeSpeed(0);
		SetAnimeFlagOn(ANIME_FLAG.PAUSE);
	}

	public void ResumeAnime()
	{
		SetAnimeSpeed(1);
		SetAnimeFlagOff(ANIME_FLAG.PAUSE);
	}

	//フェードでアニメ変える
	public bool SetAnime(string animename, float fade = 0)
	{
		bool succeeded = false;

		// While paused nothing changes, including the flags, and false is returned.
		if (!CheckAnimeFlag(ANIME_FLAG.PAUSE))
		{
			if (animename.Length != 0 && animeModel)
			{
				//アニメーションステートを取ってくる
				animeState = animeModel[animename];

				if (animeState)
				{
					//即時変化
					if (fade == 0)
						animeModel.Play(animename);
					else
						animeModel.CrossFade(animename, fade);

					animeState.time = 0;
					frame = 0;
					frameSpeed = animeState.speed = 1;

					//状態フラグ解除
					animeFlag = ANIME_FLAG.DUMMY;

					// Clip length in frames, rounded: a 1.5 second clip gives 90.
					frameMax = Mathf.Round(animeState.length * FPS);

					succeeded = true;
				}

				if (materialPlay != null)
				{
					materialPlay.SetAnime(animeState);
				}
			}
			// An empty name, a missing Animation or an unknown clip all mark the animation as
			// ended and changeable with NO_DATA, so isAnimeEnd reports true at once.
			if (!succeeded)
			{
				//データなしとして終了扱い
				animeFlag = ANIME_FLAG.ANIME_END | ANIME_FLAG.CHANGEABLE | ANIME_FLAG.NO_DATA;
			}
		}

		return succeeded;
	}

	/// <summary>
	/// 巻き戻して再生
	/// </summary>
	public void Rewind()
	{
		if (animeState != null)
		{
			animeModel.Rewind(animeState.name);
			animeModel.Play(animeState.name);
		}
		frame = 0;
	}

	/// <summary>
	/// 終わったかを判定
	/// </summary>
	/// <returns>bool応答</returns>
	public bool isAnimeEnd()
	{
		return CheckAnimeFlag(ANIME_FLAG.ANIME_END);
	}

	/// <summary>
	/// フレーム管理
	/// </summary>
	private void FrameControl()
	{
		// With NO_DATA set, frame and the flags stay as the failure path of SetAnime left them.
		if (CheckAnimeFlag(ANIME_FLAG.NO_DATA)) return;

		if (animeState != null)
		{
			frame = animeState.time * FPS;
		}

		// ANIME_END is raised whenever the model is missing or not playing; only SetAnime or
		// SetAnimeFlagOff clears it.
		if (!animeModel || !animeModel.isPlaying)
		{
			SetAnimeFlagOn(ANIME_FLAG.ANIME_END);
		}
	}


	protected void Update()
	{
		FrameControl();
	}
}
