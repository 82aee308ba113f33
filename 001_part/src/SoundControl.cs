/*
 * Plays sound effects and manages background music on top of SoundManager. Create must run first:
 * it makes sure a SoundManager exists and stores the SoundControl found on that object in a static
 * field, and every static method reads that field. Sound effects are looked up by name. A name may
 * first be swapped through changeSETable, and the SE_ID overloads turn an enum value into a name
 * through seNameTable. Background music is played as a connection of clips, with the intro first
 * and the loop second. Update or a retry removes the intro once it is no longer needed, and
 * ResetSoundConnectionIntro puts it back.
 */
using UnityEngine;
using antilunchbox;
using System.Collections;
using System.Collections.Generic;

public class SoundControl : GfMonoBehaviour
{
	// 3DサウンドのDistance系パラメータ
	private const float minDistance = 5.0f;		// 5.0f
	/// <summary>
	/// These distance settings, together with the ones next to them, are copied onto every source
	/// that PlaySE(string, Vector3) or AddAudioSource configures. With linear rolloff, a world
	/// sound is at full volume within 5 units and fades out toward 80.
	/// </summary>
	private const float maxDistance = 80.0f;
	private const float panLevel = 1.0f;		// 1.0f
	private const float spread = 135.0f;
	private const AudioRolloffMode rolloffMode = AudioRolloffMode.Linear;	// 音量減衰タイプ

	// フィールド -----------------------------------------------------
	private static SoundControl thisSoundControl;
	/// <summary>
	/// The first clip of the current music connection, captured by SetSoundConnectionIntro so
	/// ResetSoundConnectionIntro can insert it again.
	/// </summary>
	private AudioClip bgmIntro;
	/// <summary>
	/// Position source for PlaySE(string). While this is null, that overload plays nothing.
	/// </summary>
	private GameObject listenerObject;
	[SerializeField]
	private float volumeBGM = 0.5f;
	[SerializeField]
	private float volumeSE = 0.5f;
	/// <summary>
	/// Effect names that may still play while SoundManager is paused. The names are compared after
	/// the changeSETable swap.
	/// </summary>
	[SerializeField]
	private List<string> pauseSeList;
	/// <summary>
	/// Becomes true once the intro has been removed from the current connection, after which Update
	/// stops checking it.
	/// </summary>
	private bool soundConnectionDeleted = false;
	/// <summary>
	/// One-shot flag: when set, the next SetSoundConnectionIntro restarts the music without its
	/// intro and then clears the flag.
	/// </summary>
	private bool retryScene = false;

	

	// メソッド -------------------------------------------------------
	public bool RetryScene
	{
		get{ return retryScene; }
		set{ retryScene = value; }
	}

	//======================================================
	/// <summary>
	/// サウンドコネクション取得
	/// </summary>
	//======================================================
	public void SetSoundConnectionIntro()
	{
		// The intro is only captured when the connection holds more than one clip. For example,
		// [intro, loop] stores intro. On a retry the music stops, the list becomes [loop] and it
		// is played again straight away.
		SoundConnection sc = SoundManager.GetCurrentSoundConnection();

		if( sc != null && 
		    1 < sc.soundsToPlay.Count )
		{
			bgmIntro = sc.soundsToPlay[ 0 ];

			if( retryScene )
			{
				SoundManager.StopMusicImmediately( );
				
				sc.soundsToPlay.RemoveAt( 0 );
				SoundManager.PlayConnection( sc );
				
				retryScene = false;
				soundConnectionDeleted = true;
			}
			else
			{
				soundConnectionDeleted = false;
			}
		}

		// The listener is looked up in order: the player object, then a root object named
		// TrumboPrefab, then a root object named Audio Listener.
		listenerObject = null;
		if( GameControl.GetInstance != null && GameControl.GetInstance.Player != null )
		{
			listenerObject = GameControl.GetInstance.Player.gameObject;
		}
		else
		{
			listenerObject = GameObject.Find("/TrumboPrefab");
			if( listenerObject == null )
			{
				listenerObject = GameObject.Find("/Audio Listener");
			}
		}

	}

	//======================================================
	/// <summary>
	/// サウンドコネクション再設定
	/// </summary>
	//======================================================
	public void ResetSoundConnectionIntro()
	{
		// The intro is only restored when the list has been cut down to a single clip, so [loop]
		// becomes [intro, loop] again. Clearing bgmIntro makes a second call do nothing.
		SoundConnection sc = SoundManager.GetCurrentSoundConnection();

		if( sc != null && 
			bgmIntro != null && 
			sc.soundsToPlay.Count == 1 )
		{
			sc.soundsToPlay.Insert( 0 , bgmIntro );
			bgmIntro = null;
		}
	}
	// セクション -----------------------------------------------------

	public static SoundControl GetInstance{
		get{
			return thisSoundControl;
		}
	}

	/// <summary>
	/// Setting BGM volume reaches SoundManager at once. SE volume is only stored and is read by
	/// each PlaySE call.
	/// </summary>
	public float VolumeBGM{
		get{
			return volumeBGM;
		}
		set{
			volumeBGM = value;
			SoundManager.SetVolumeMusic( value );
		}
	}

	public float VolumeSE{
		get{
			return volumeSE;
		}
		set{
			volumeSE = value;
		}
	}

	// _________________
	// サウンド入れ替え

	Hashtable changeSETable = new Hashtable();

	/// <summary>
	/// Needs thisSoundControl, so Create must have run before this or the other changed-SE helpers
	/// are used.
	/// </summary>
	public static bool isChangedSE( string orgname )
	{
		return thisSoundControl.changeSETable.Contains( orgname );
	}

	public static void removeChangedSE( string orgname )
	{
		thisSoundControl.changeSETable.Remove( orgname );
	}

	/// <summary>
	/// The first replacement registered for a name wins, and later calls for that name are ignored
	/// until removeChangedSE. The table stores the clip's name, and the clip itself is passed to
	/// SoundManager.SaveSFX under the group Gimmick.
	/// </summary>
	public static void ChangeSE( string orgname, AudioClip ac )
	{
		if( !isChangedSE( orgname ) )
		{
			thisSoundControl.changeSETable.Add( orgname, ac.name );
			SoundManager.SaveSFX( ac, "Gimmick" );
		}
	}

	// _________________
	// サウンド再生

	public enum SE_ID{
		/// <summary>
		/// Each value is the index of its clip name in seNameTable, so both lists must keep the
		/// same order. Enum names may differ from clip names; for example, peanut maps to
		/// Peanuts_Get. The dummy entry maps to an empty name and is skipped by the overloads that
		/// test for it.
		/// </summary>
		dummy = 0,
		peanut,
		damageM,
		damageL,
		explosion,
		destruction,
		dead,
		pinpon,
		smash,
		combo02,
		combo03,
		combo04,
		combo05,
		combo06,
		combo07,
		combo08,
		combo09,
		combo10,
		comboFinish,
		waterShoot01,
		waterShoot02,
		waterShoot03,
		waterHit,
		UI_Cancel,
		UI_Decide,
		Result_Appear,
		Result_Count,
		Result_New,
		Result_Star01,
		Result_Star02,
		Result_Star03,
		Enemy_Cry01, 
		Enemy_Cry02,
		Enemy_Cry03,
		Enemy_Cry04,
		BreakBox,
		BreakCar,
		BreakExplosion,
		BreakGlass,
		OpenDoor01,
		PushButton2,
		Cheer_10Combo01,
		Cheer_20Combo01,
		Cheer_30Combo01,
		Cheer_10Combo02,
		Cheer_20Combo02,
		Cheer_30Combo02,
		Item_Get,
		peanutM_Get,
		// トランボ・捕虜. Names ending in _0 are prefixes for PlaySE with max; Water_Random_1 and
		// hostage_laugh_00 are the first of runs picked by offset.
		Bounce,
		Cannon_Set,
		Cannon_Shoot,
		Damage02,
		Damage_Electric,
		Damage_Fire,
		Damage_Normal,
		Dash_End,
		Dash_End2,
		Dash_Loop,
		Dash_Start,
		Dash_Start02_0,
		Encourage,
		Falling,
		Flippers2,
		HeadButt,
		HipDrop03,
		Hipdrop,
		Hipdrop02,
		J_Dead,
		Jump,
		Jump02_0,
		Land_M,
		Land_S,
		Pinch,
		Rolling,
		Run,
		Sliding,
		Sliding02,
		Splash1,
		Splash2,
		Struggle,
		Struggle02_0,
		Swing_Roll,
		Swing_Set,
		Swing_Shoot,
		Uppercut,
		Uppercut02,
		Walk,
		Wallhit_S,
		Water_Charge,
		Water_Shoot00,
		Water_Shoot_Lp,
		EnemyDamageS1,
		EnemyDamageL1,
		Water_Random_1,
		Water_Random_2,
		Water_Random_3,
		hostage_laugh_00,
		hostage_laugh_01,
		hostage_laugh_02,
		hostage_laugh_03,
		hostage_laugh_04,
		hostage_laugh_05,
	}

	/// <summary>
	/// Index-aligned with SE_ID. Inserting or removing an entry here without the same change in the
	/// enum shifts every later sound.
	/// </summary>
	static readonly string[] seNameTable={
		""
		, "Peanuts_Get"
		, "Hit_M"
		, "Hit_L"
		, "Break_Bomb"
		, "Break_Explosion"
		, "Dead"
		, "Push_Button"
		, "Break_Metal01"
		, "Combo_Count02"
		, "Combo_Count03"
		, "Combo_Count04"
		, "Combo_Count05"
		, "Combo_Count06"
		, "Combo_Count07"
		, "Combo_Count08"
		, "Combo_Count09"
		, "Combo_Count10"
		, "Combo_Finish"
		, "Water_Shoot01"
		, "Water_Shoot02"
		, "Water_Shoot03"
		, "Water_Hit"
		, "UI_Cancel"
		, "UI_Decide"
		, "Result_Appear"
		, "Result_Count"
		, "Result_New"
		, "Result_Star01"
		, "Result_Star02"
		, "Result_Star03"
		, "Enemy_Cry01"
		, "Enemy_Cry02"
		, "Enemy_Cry03"
		, "Enemy_Cry04"
		, "Break_Box"
		, "Break_Car"
		, "Break_Explosion"
		, "Break_Glass"
		, "Open_Door01"
		, "Push_Button2"
		, "Cheer_10Combo01"
		, "Cheer_20Combo01"
		, "Cheer_30Combo01"
		, "Cheer_10Combo02"
		, "Cheer_20Combo02"
		, "Cheer_30Combo02"
		, "Item_Get"
		, "HugePeanuts_Get"
		, "Bounce"
		, "Cannon_Set"
		, "Cannon_Shoot"
		, "Damage02"
		, "Damage_Electric"
		, "Damage_Fire"
		, "Damage_Normal"
		, "Dash_End"
		, "Dash_End2"
		, "Dash_Loop"
		, "Dash_Start"
		, "Dash_Start02_0"
		, "Encourage"
		, "Falling"
		, "Flippers2"
		, "HeadButt"
		, "HipDrop03"
		, "Hipdrop"
		, "Hipdrop02"
		, "J_Dead"
		, "Jump"
		, "Jump02_0"
		, "Land_M"
		, "Land_S"
		, "Pinch"
		, "Rolling"
		, "Run"
		, "Sliding"
		, "Sliding02"
		, "Splash1"
		, "Splash2"
		, "Struggle"
		, "Struggle02_0"
		, "Swing_Roll"
		, "Swing_Set"
		, "Swing_Shoot"
		, "Uppercut"
		, "Uppercut02"
		, "Walk"
		, "Wallhit_S"
		, "Water_Charge"
		, "Water_Shoot00"
		, "Water_Shoot_Lp"
		, "EnemyDamageS1"
		, "EnemyDamageL1"
		, "Water_Random_1"
		, "Water_Random_2"
		, "Water_Random_3"
		, "hostage_laugh_00"
		, "hostage_laugh_01"
		, "hostage_laugh_02"
		, "hostage_laugh_03"
		, "hostage_laugh_04"
		, "hostage_laugh_05"
    };

	//======================================================
	/// <summary>
	/// SE再生
	/// </summary>
	//======================================================
	public static void PlaySE( string se, Vector3 pos )
	{
		// The Hashtable indexer returns null for a key that is not present, so names that have not
		// been swapped pass through unchanged.
		string seFromTable = ( string ) thisSoundControl.changeSETable[se];
		if( !string.IsNullOrEmpty( seFromTable ) )
		{
			se = seFromTable;
		}

		bool pausedCansel = false;

		// While paused, only names in pauseSeList play. The pause flag is lifted just for this
		// call and set again at the end. Any other name returns without sound.
		if( SoundManager.IsPaused() )
		{
			if( GetInstance.pauseSeList.Contains( se ) )
			{
				// ポーズ中のswitchSEは再生可能にする。
				SoundManager.Instance.isPaused = false;
				pausedCansel = true;
			}
			else
			{
				return;
			}
		}

		// PlaySFX may return no source, and in that case the 3D settings below are skipped.
		AudioSource audioSource = SoundManager.PlaySFX( se, false, 0.0f, thisSoundControl.volumeSE, 1.0f, pos );
		if ( audioSource ) {
			audioSource.spread = spread;
			audioSource.panLevel = panLevel;
			// Doppler is turned off so a moving source never shifts the pitch of the effect.
			audioSource.dopplerLevel = 0.0f;
			audioSource.minDistance = minDistance;
			audioSource.maxDistance = maxDistance;
			audioSource.rolloffMode = rolloffMode;
		}

		if ( pausedCansel ) {
			SoundManager.Instance.isPaused = true;
		}
	}

	public static void PlaySE( string se )
	{
		// Plays at the listener's position. An empty name, or a listener that was never found,
		// plays nothing.
		if( !string.IsNullOrEmpty( se ) && GetInstance.listenerObject )
		{
			PlaySE( se, GetInstance.listenerObject.transform.position );
		}
	}

	// SE再生（列挙子）
	public static void	PlaySE( SE_ID se_id ){
		if( se_id != SE_ID.dummy ){
			PlaySE( seNameTable[ (int)se_id ] );
		}
	}
	
	// SE再生（連続対応）
	public static void PlaySE( string se, GfMonoBehaviour mb, float pitch = float.MaxValue ){
		
		// Tries the object's own idle source first, then a CharacterBase's extra source. If both
		// are busy, it falls back to a positioned one-shot at the object, so overlapping sounds do
		// not cut each other off. The pitch value is passed to SoundManager unchanged.
		if( !string.IsNullOrEmpty( se ) ){

			string seFromTable = ( string ) thisSoundControl.changeSETable[se];
			if( !string.IsNullOrEmpty( seFromTable ) )
			{
				se = seFromTable;
			}

			if ( mb.AudioSource && !mb.AudioSource.isPlaying ) {
				SoundManager.PlaySFX( mb.AudioSource.audioSource, se, false, 0.0f, thisSoundControl.volumeSE, pitch );
			}else{

				// The cast gives null for objects that are not CharacterBase, which sends them
				// straight to the one-shot fallback.
				CharacterBase characterBase = mb as CharacterBase;
				if( characterBase && !characterBase.ExtraAudioSource.isPlaying )
				{
					SoundManager.PlaySFX( characterBase.ExtraAudioSource.audioSource, se, false, 0.0f, thisSoundControl.volumeSE, pitch );
				}
				else
				{
					PlaySE( se, mb.transform.position );
				}
			}
		}
	}
	
	// SE再生（連続対応　列挙子）
	public static void PlaySE(SE_ID se_id, GfMonoBehaviour mb, float pitch = float.MaxValue){
		if( se_id != SE_ID.dummy ){
			PlaySE( seNameTable[ (int)se_id ], mb, pitch );
		}
	}

	// SE再生（ランダム選曲　列挙子）
	public static void PlaySE(SE_ID se_id, GfMonoBehaviour mb, int max){
		// Intended for table entries such as Dash_Start02_0 or Jump02_0, which serve as prefixes
		// that get a number appended.
		PlaySE( seNameTable[ (int)se_id ], mb, max );
	}

	//======================================================
	/// <summary>
	/// SE再生(ランダム選曲)
	/// </summary>
	//======================================================
	public static void PlaySE( string se, GfMonoBehaviour mb, int max )
	{
		// Random.value lies in [0, 1], so the suffix is 1 to max, or 0 only when the value is
		// exactly 0. For example, with max 3 and a value of 0.5, the ceiling of 1.5 gives 2, so
		// Dash_Start02_0 becomes Dash_Start02_02.
		int number = Mathf.CeilToInt( Random.value * max );
		PlaySE( se + number.ToString(), mb );
	}

	// SE再生（繰り返し）
	public static void PlaySE_Loop(string se, GfMonoBehaviour mb){
		// A looping effect only starts if the object has a loop source. StopSE_Loop fades that
		// same source out.
		if( mb.AudioSourceLoop ){
			SoundManager.PlaySFXLoop( mb.AudioSourceLoop.audioSource, se, true, thisSoundControl.volumeSE );
		}
	}

	// SE再生（繰り返し　列挙子）
	public static void PlaySE_Loop( SE_ID se_id, GfMonoBehaviour mb ){
		PlaySE_Loop( seNameTable[ (int)se_id ], mb );
	}
	
	// SE停止（繰り返し）
	public static void StopSE_Loop( GfMonoBehaviour mb , float fade_time = 0.5f ){
		// Fades the loop source out over fade_time seconds, with a default of 0.5.
		SoundManager.CrossOut( fade_time, mb.AudioSourceLoop.audioSource );
	}
	
	// 初期化
	public static void Create(){
		// Init SoundManager			
		if (!SoundManager.exists())
		{	
			// The SoundManager prefab must carry a SoundControl, because the component is then
			// read from SoundManager's own GameObject and becomes the static instance. The stored
			// BGM volume is pushed to SoundManager at that point.
			Object.Instantiate(Resources.Load("Prefabs/Player/SoundManager"));
		}

		SoundControl nowSC = SoundManager.Instance.gameObject.GetComponent<SoundControl>();
		SoundManager.SetVolumeMusic( nowSC.volumeBGM );
		thisSoundControl = nowSC;
	}
	
	// AudioSource追加
	public static AudioSourcePro AddAudioSource( GameObject obj ){
		
		// If the object already has an AudioSourcePro, a child named audio is created at its local
		// origin so the object ends up with a second source. Every new source gets playOnAwake off
		// and the shared 3D distance settings.
		AudioSourcePro asd;
		if( obj.GetComponent<AudioSourcePro>() ){
			asd = new GameObject("audio").AddComponent<AudioSourcePro>();	
			asd.transform.parent = obj.transform;
			asd.transform.localPosition = Vector3.zero;
		}else{
			asd = obj.AddComponent<AudioSourcePro>();
		}
		
		asd.playOnAwake = false;
		asd.spread = spread;
		asd.panLevel = panLevel;
		asd.dopplerLevel = 0.0f;
		asd.minDistance = minDistance;
		asd.maxDistance = maxDistance;
		asd.rolloffMode = rolloffMode;
		
		return asd;
		
	}

	//======================================================
	/// <summary>
	/// BGM変更
	/// </summary>
	//======================================================
	public static void ChangeBGM( string bgm_intro, string bgm_loop )
	{
		// Loads both clips from Resources under Sound/BGM and plays them as one connection, intro
		// then loop. Resetting soundConnectionDeleted lets Update drop the intro once the loop is
		// the current song.
		AudioClip[] connect = new AudioClip[ 2 ];
		connect[ 0 ] = Resources.Load( "Sound/BGM/" + bgm_intro ) as AudioClip;
		connect[ 1 ] = Resources.Load( "Sound/BGM/" + bgm_loop  ) as AudioClip;

		SoundManager.StopMusic();
		SoundManager.PlayConnection( SoundManager.CreateSoundConnection( "changeBgm", connect ) );
		SoundControl.GetInstance.soundConnectionDeleted = false;
	}

	//======================================================
	/// <summary>
	/// 更新
	/// </summary>
	//======================================================
	protected void Update()
	{
		// When the current song no longer matches the first clip, the intro is removed so a repeat
		// of the connection plays only the loop. For example, [intro, loop] with the loop playing
		// becomes [loop], and the flag then stops further checks.
		if( !soundConnectionDeleted )
		{
			SoundConnection sc = SoundManager.GetCurrentSoundConnection();
			
			if( sc != null &&
				1 < sc.soundsToPlay.Count &&
				SoundManager.GetCurrentSong() != null &&
				SoundManager.GetCurrentSong().name != sc.soundsToPlay[ 0 ].name )
			{
				sc.soundsToPlay.RemoveAt( 0 );
				soundConnectionDeleted = true;
			}
		}
	}

}
