using UnityEngine;

/// <summary>
/// 待機時間の後、一定間隔でアニメーションを繰り返し再生する
/// </summary>
public class AnimeRepeater : AnimeBase {

	[SerializeField]
	//待機時間
	float				startWaitTime;
	//使用する奴
	Animation			anime;
	//タイマー
	float				waitStartTime;

	[SerializeField]
	//繰り返し間隔
	float repeatTime;
	//繰り返し開始フラグ
	bool repeatStartFlag;
	
	void Awake()
	{
		anime = GetComponent<Animation>();
		if(anime)
		{
			//一回再生
			anime.wrapMode = WrapMode.Once;

			//アニメーションを止めて「Once」の状態にしておく
			anime[anime.clip.name].speed = 0;
			anime[anime.clip.name].time = 0;
		}
	}
	
	// Use this for initialization
	void Start () {
		waitStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(!repeatStartFlag)
		{
			WaitStart();
		}
		else
		{
			Repeat();
		}
	}

	//待機中
	void WaitStart()
	{
		if(!anime)
		{
			return;
		}


		//開始待機時間が立ったら開始
		if(startWaitTime < Time.time - waitStartTime)
		{
			anime[anime.clip.name].speed = 1;

			repeatStartFlag = true;

			waitStartTime = Time.time;
		}
	}


	//繰り返し再生
	void Repeat()
	{
		if(!anime)
		{
			return;
		}

		// The next playback starts only after the previous one stopped and repeatTime has passed
		// since the last start.
		if(!anime.isPlaying && repeatTime < Time.time - waitStartTime)
		{
			//先頭から再生
			anime.Play(PlayMode.StopAll);
			
			//タイマー再初期化
			waitStartTime = Time.time;
		}
	}
}
