/*
 * Holds the game's shared assets in one persistent object. Awake creates SoundControl and then
 * loads field, effect and GUI prefabs, player effect prefabs and GUI textures from Resources into
 * index-aligned arrays. The static CreateInstance overloads instantiate those prefabs and parent
 * the copies under one Effects object, while LoadPlayerEffect swaps area-specific player effects
 * into one of two memory slots. Each loaded prefab is also instantiated once off to the side with
 * physics and scripts disabled, and Update destroys those copies a frame or two later. The enums
 * define the array layout, so their order must match the name lists.
 */
using UnityEngine;

// 自作クラス
public class MainMenu : GfMonoBehaviour
{
	// 名前.............................................
	private static readonly string[] playerEffectName = {
		"Waiting",			// 待機
		"Walk",				// 歩き
		"Walk_L",				// 左歩き
		"Dash_Attack_R",
		"Dash_Attack_L",
		"Dash_R",
		"Dash_L",
		"Dash_Stop_R",
		"Dash_Stop_L",
		"Land_S",
		"Land_M",
		"Hipdrop",
		"Jump",
		"Jump_Diagonal_R",
		"Jump_Diagonal_L",
		"Uppercut",
		"Uppercut_Attack_R",
		"Uppercut_Attack_L",
		"Hipdrop_Attack",
		"Headbutt_R",
		"Headbutt_L",
		"Hipdrop_Vertical_R",
		"Hipdrop_Vertical_L",
		"Wall_Stop_R",
		"Wall_Stop_L",
		"Rolling",
		"Sliding_R",
		"Sliding_L",
		"Sliding_Attack_R",
		"Sliding_Attack_L",
		"Re_Dash_R",
		"Re_Dash_L",
		"Float",
		"Buttstomp",
		"Dash_Turn_R",
		"Dash_Turn_L",
		"Bound_Jet_R",
		"Bound_Jet_R2",
		"Dash_Jump_Land_R",
		"Dash_Jump_Land_L",
	};

	/// <summary>エフェクトパターン名</summary>
	private static readonly string[] playerEffectTypeName = {
		"A",	// 通常
		"S",	// 下水
		"F",	// 森
		"C",	// 寒冷
	};

	// 定数 : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	public const int	DEFAULT_WIDTH		= 1920;
	private const float	DEFAULT_WIDTH_1	= 1.0f / DEFAULT_WIDTH;
	public const int	DEFAULT_HEIGHT		= 1200;
	private const float	DEFAULT_HEIGHT_1	= 1.0f / DEFAULT_HEIGHT;
	private const string KEY_HIGH_SCORE = "HighScore";
	public const float	DEFAULT_TIME_SCALE = 1.0f;
	public const float	DEFAULT_MODE_WAIT = 1.8f;
	public const float	RAY_DISTANCE	= 100.0f;
	/// <summary>
	/// Bits for layers 8 and 16 give 65792, and the terrain mask below adds layer 13 for 73984.
	/// </summary>
	public const int	RAY_OBSTACLE_MASK	= (1 <<  8)
										+ (1 << 16);
	public const int RAY_TERRAIN_MASK = (1 <<  8) + ( 1<< 13) + (1 << 16);
	private const float	WAIT_TIME		= 1.0f;
	/// <summary>
	/// GetScreenScale snaps any scale factor above this to exactly 1.
	/// </summary>
	private const float	ALMOST_ONE_TO_ONE	= 0.9f;
	public const float	EFFECT_Z		= 0.0f;

	// テクスチャのファイル名
	public enum TEX {
		/// <summary>
		/// Each BEGIN/END pair marks a block of texArray, and each block starts at the previous
		/// END. That makes PEANUT_ICON 0, TITLE_GO_TRUMBO 5, NUM_WHITE_0 8 and MAX 18, and this
		/// order must match texNameArray in Initialize.
		/// </summary>
		IN_GAME_GUI_BEGIN		, 
		PEANUT_ICON				= TEX.IN_GAME_GUI_BEGIN,	
		BEST					,	
		HEART					,	
		HEART_BLANK				,	
		BALL					,	
		IN_GAME_GUI_END			,	

		TITLE_TEXT_BEGIN		= IN_GAME_GUI_END,
		TITLE_GO_TRUMBO			= TITLE_TEXT_BEGIN,
		TITLE_INTRO				,	
		TITLE_ENDING			,	
		TITLE_TEXT_END			,	

		NUM_WHITE_BEGIN			= TITLE_TEXT_END,
		NUM_WHITE_0				= NUM_WHITE_BEGIN,
		NUM_WHITE_1				,	
		NUM_WHITE_2				,	
		NUM_WHITE_3				,	
		NUM_WHITE_4				,	
		NUM_WHITE_5				,	
		NUM_WHITE_6				,	
		NUM_WHITE_7				,	
		NUM_WHITE_8				,		
		NUM_WHITE_9				,
		NUM_WHITE_END			,

		MAX						= NUM_WHITE_END, 
	}

	// プレハブ化された部品の名称
	public enum PREFAB {
		// フィールドにいる
		peanut,
		destroyRoad,

		/// <summary>
		/// FIELD_MAX (2), EFFECT_MAX (40) and MAX (45) split prefabs into field, effect and GUI
		/// ranges, which Initialize fills by position from prelist, effectlist and uilist. Adding
		/// an entry here means adding its file name at the same offset there.
		/// </summary>
		FIELD_MAX				,
		bombExplosion			= FIELD_MAX	,
		peanutErase				,
		peanutEraseM			,
		heartErase				,
		hitMark					,
		hitMarkBig				,
		death					,
		guard					,
		BreakFx					,
		landTroop				,
		blastSkullSmall			,
		blastSkullMiddle		,
		blastSkullLarge			,
		breakLarge				,
		breakSkullLarge			,
		dashWater				,
		dashWaterL				,	
		bulletWater				,
		waterCharge				,
		waterBubble				,
		waterMazzle				,
		couldNotShoot			,
		trumboDamaged			,	
		trumboDamagedL			,	
		trumboDamageThunder		,	
		trumboDamageThunderL	,	
		trumboDead				,	
		trumboDeadL				,	
		hangJumpArrow			,
		walkL					,	
		crashBarricade			,
		peanutGet				,
		heartGet				,
		heartSmallGet			,
		bottleGet				,
		peanutButterGet			,
		playerBarrierR			,
		playerBarrierL			,

		EFFECT_MAX				,
		lifeIcon				= EFFECT_MAX,
		peanutIcon				,
		number00				,
		comboCounter			,
		phantomPoint			,

		MAX						,
	};
	/// <summary>
	/// Lifecycle of one memory slot's off-screen copies: LoadPlayerEffect sets CREATED, the next
	/// Update moves it to WAIT, and the Update after that destroys the copies and returns to NONE.
	/// </summary>
	private enum PLAYER_EFFECT_STEP {
		NONE,
		CREATED,
		WAIT,
		END,
	}
	/// <summary>
	/// Value i is paired with playerEffectName[i] when load paths are built, so both lists must
	/// stay in the same order; MAX is 40.
	/// </summary>
	public enum PLAYER_EFFECT {
		idle,				// 待機
		walk,				// 歩き
		walkL,				// 左歩き
		dash,				// ダッシュ
		dashL,				// ダッシュ
		dustDash,			// ダストエフェクト(ダッシュ)
		dustDashL,			// ダストエフェクト(左ダッシュ)
		dustDashStop,		// ダッシュストップ
		dustDashStopL,		// 左ダッシュストップ
		landSmall,			// 着地小
		landMiddle,			// 着地中
		landLarge,			// 着地大
		launchSmall,		// ジャンプ小
		launchLargeDiagonal,	// ジャンプ大斜め
		launchLargeDiagonalL,	// ジャンプ大斜め(左)
		launchLargeVertical,	// ジャンプ大垂直
		uppercut,			// アパカットジャンプ
		uppercutL,			// アパカットジャンプ(左)
		buttstomp,			// ヒップドロップ
		headbutt,			// 頭突き
		headbuttL,			// 頭突き(左)
		hipdropVerticalR,		// ヒップドロップ垂直用
		hipdropVerticalL,		// ヒップドロップ垂直用(左)
		wallStopR,			// 壁ずりジャンプ着地
		wallStopL,			// 壁ずりジャンプ着地(左)
		rolling,			// ローリング
		dustSlideR,			// スライディング
		dustSlideL,			// スライディング(左)
		slideAttackR,		// スライディング攻撃
		slideAttackL,		// スライディング攻撃(左)
		reDashR,			// 再ダッシュ
		reDashL,			// 再ダッシュ(左)
		jumpTop,			// ジャンプ最高地点で出る
		buttstompLand,		// ヒップドロップ着地
		dashTurnR,			// ダッシュターンエフェクト
		dashTurnL,			// ダッシュターンエフェクト左
		boundjetR,			// 跳ね返りジェット
		boundjetR2,			// 跳ね返りジェット(ダイブ)
		dashJumpLand,		// ダッシュジャンプ着地
		dashJumpLandL,		// ダッシュジャンプ着地(左)
		MAX
	}
	/// <summary>
	/// Indexes playerEffectTypeName for the path prefix. Only the first ON_MEMORY_MAX (2) types get
	/// their own memory slot; FOREST and COLD load into the NORMAL slot and replace its contents.
	/// </summary>
	public enum PLAYER_EFFECT_TYPE {
		NORMAL,	
		SEWER,
		ON_MEMORY_MAX,
		FOREST= ON_MEMORY_MAX,
		COLD,
		MAX,
	}

	// メンバ変数 : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	private static MainMenu thisMainMenu			= null;			// Instance
	private Object[]		prefabs				= null;			// プレハブ部品
	/// <summary>
	/// Indexed as [effect, memory slot]; each slot holds the prefabs of whichever type was loaded
	/// into it last.
	/// </summary>
	private Object[,]		playerEffects		= null;			// プレイヤーエフェクト
	private GameObject		prefabInstance		= null;			// プレハブのインスタンス配置用
	private GameObject[,]	playerEffectInstance= null;			// プレイヤーエフェクトインスタンス配置用
	private Texture[]		texArray			= null;			// 配列化したテクスチャ
	private Transform		effectTrans			= null;			// エフェクトplacekeeper
	/// <summary>
	/// Type currently loaded in each memory slot. MAX means nothing is loaded yet, so the first
	/// load of any type goes ahead.
	/// </summary>
	private PLAYER_EFFECT_TYPE[]
							loadedPlayerEffectType;

	// プロパティ : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	public		static	MainMenu					GetInstance		{get{if(!thisMainMenu) thisMainMenu	= FindObjectOfType(typeof(MainMenu)) as MainMenu; return thisMainMenu;}}
	public		Texture[]							TexArray		{get{return texArray;}}
	public		Transform							GetEffectTransform	{get{return effectTrans;}}
							/// <summary>
							/// Set once the off-screen copies exist, so that the first Update
							/// destroys them.
							/// </summary>
							bool					prefabExist		= false;						// プレハブが存在しているか
	private		PLAYER_EFFECT_STEP[]				playerEffectStep;							// プレイヤーエフェクト時間管理

	// 静的関数 - .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	public	static	Object		GetPrefab		(PREFAB t)	{return thisMainMenu ? thisMainMenu.prefabs[(int)t]:null;}

	// 関数 : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	public	Texture		GetNumberTexture(TEX tex_begin, int num) {
		// Out-of-range digits are drawn as 9. With NUM_WHITE_0 as the base, a 3 reads entry 11 and
		// a 12 reads entry 17.
		if ( num < 0 || 9 < num ) {
			num = 9;
		}
		return this.texArray[ (int)tex_begin + num ];
	}

	/// <summary>
	/// Gives the ratio of the current screen to 1920 by 1200 on each axis, with each ratio capped
	/// to exactly 1 when it is above 0.9. A 1280 by 800 screen gives 0.667 on both axes, while an
	/// 1800-wide screen gives 1 for x.
	/// </summary>
	public	static	void GetScreenScale(ref float scl_x, ref float scl_y) {
		scl_x = UnityEngine.Screen.width * DEFAULT_WIDTH_1;
		scl_y = UnityEngine.Screen.height * DEFAULT_HEIGHT_1;
		if (scl_x > ALMOST_ONE_TO_ONE) {
			scl_x = 1.0f;
		}
		if (scl_y > ALMOST_ONE_TO_ONE) {
			scl_y = 1.0f;
		}
	}

	/// <summary>
	/// Recurses only into children that have children of their own, and turns shadows off only on
	/// the MeshRenderers of leaf children; obj itself and inner nodes keep their settings.
	/// </summary>
	public	static	void	SetShadowOff(GameObject obj) {
		for(int i=0; i<obj.transform.childCount; i++ ) {
			Transform child = obj.transform.GetChild(i);
			if( child.childCount > 0) {
				SetShadowOff(child.gameObject);
			}else {
				MeshRenderer meshRenderer = child.GetComponent<MeshRenderer>();
				if( meshRenderer ) {
					meshRenderer.castShadows = false;
					meshRenderer.receiveShadows = false;
				}
			}
		}
	}

	/// <summary>
	/// Sets obj and recurses into children that have children of their own. Leaf children already
	/// on the CharacterBase character layer are not changed.
	/// </summary>
	public	static	void	SetLayer(GameObject obj, int ly) {
		obj.layer = ly;
		for(int i=0; i<obj.transform.childCount; i++ ) {
			Transform child = obj.transform.GetChild(i);
			if( child.childCount > 0) {
				SetLayer(child.gameObject, ly);
			}else {
				if( child.gameObject.layer != (int)(CharacterBase.LAYER.CHARACTER)) {
					child.gameObject.layer = ly;
				}else {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Copies are parented under the Effects object. GetPrefab yields null until a MainMenu has run
	/// Initialize.
	/// </summary>
	public	static	GameObject	CreateInstance(PREFAB t, Vector3 p, Quaternion q=default(Quaternion)){
		GameObject obj = Instantiate(GetPrefab(t), p, q) as GameObject;
		obj.transform.parent = GetInstance.GetEffectTransform;
		return obj;
	}
	/// <summary>
	/// SEWER maps to slot 1 and every other type maps to slot 0.
	/// </summary>
	private static int GetMemoryArrayId(PLAYER_EFFECT_TYPE t) {
		// 下水エリアのみ別枠、それ以外は通常枠
		return (t == PLAYER_EFFECT_TYPE.SEWER)?(int)PLAYER_EFFECT_TYPE.SEWER: (int)PLAYER_EFFECT_TYPE.NORMAL ;
	}
	public	static	GameObject	CreateInstance(PLAYER_EFFECT t, Vector3 p, Quaternion q, PLAYER_EFFECT_TYPE pt){
		// Looks in the slot for pt and, for any type other than NORMAL, falls back to the NORMAL
		// column when that entry is empty. Returns null when no prefab is found, so callers must
		// check the result.
		Object pref = thisMainMenu.playerEffects[(int)t,GetMemoryArrayId(pt)];

		// もし対応したエリアエフェクトがなければデフォルト
		if (pref == null && pt != PLAYER_EFFECT_TYPE.NORMAL) {
			pref = thisMainMenu.playerEffects[(int)t,(int)PLAYER_EFFECT_TYPE.NORMAL];
		}

		// プレファブがあればインスタンス。なければnull
		GameObject obj = pref?Instantiate(pref, p, q) as GameObject:null;

		// プレファブがあれば
		if ( obj ) {
			obj.transform.parent = GetInstance.GetEffectTransform;
		}
		return obj;
	}

	/// <summary>
	/// Stretches the texture over the whole screen rather than centring it at native size.
	/// </summary>
	public static void DisplayTextureCenter(Texture tex) {
		GUI.DrawTexture(new Rect(0.0f, 0.0f, UnityEngine.Screen.width, UnityEngine.Screen.height), tex);
	}
	public static void DisplayTextureCenter(TEX id) {
		DisplayTextureCenter(GetInstance.TexArray[(int)id]);
	}
	// その他 - .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	private void SetInstaceSetting(GameObject obj) {
		// Touches only the components on obj itself, not those of its children.
		if (obj.rigidbody) {
			obj.rigidbody.useGravity = false;
		}
		if (obj.collider) {
			obj.collider.enabled = false;
		}
		GfMonoBehaviour[] gfMonos = obj.GetComponents<GfMonoBehaviour>();
		foreach(GfMonoBehaviour gfMono in gfMonos) {
			gfMono.enabled = false;
		}
	}

	// プレイヤーエフェクトの生成
	private bool LoadPLayerEffect(PLAYER_EFFECT_TYPE t, int i, int j) {
		// Builds a path such as Prefabs/Effects/F_S_Waiting for SEWER at index 0, and returns
		// whether Resources found it; on failure the slot entry is left null.
		bool b = false;
		// 読み込みパスを作成
		string path = "Prefabs/Effects/F_" + playerEffectTypeName[(int)t] + "_" + playerEffectName[i];

		// 読み込む
		this.playerEffects[i,j]	= Resources.Load(path);

		// 読み込めたか
		if (this.playerEffects[i,j]) {
			// The disabled off-screen copy stays in playerEffectInstance until Update destroys it.
			this.playerEffectInstance[i,j] = Instantiate(this.playerEffects[i,j], new Vector3( -50f, 50f), Quaternion.identity) as GameObject;
			SetInstaceSetting(this.playerEffectInstance[i,j]);
			b = true;
		}

		return b;
	}
	// プレイヤーエフェクトはエリア毎に呼び出す
	public void LoadPlayerEffect(PLAYER_EFFECT_TYPE t) {
		int m = GetMemoryArrayId(t);
		// Skips reloading when the slot already holds this type; switching from FOREST to COLD
		// reloads all 40 entries of slot 0.
		if( loadedPlayerEffectType[m] != t ) {
			// 所有個数ループ
			for (int i=0; i<(int)MainMenu.PLAYER_EFFECT.MAX; i++) {
				// Only slot 0 falls back here: a missing FOREST or COLD effect loads the NORMAL
				// one in its place. A missing SEWER effect stays null, and CreateInstance reads
				// the NORMAL slot instead at spawn time.
				if( LoadPLayerEffect(t, i, m) == false && /* エリア別じゃなければデフォルトにフォールバック*/ m < 1 && t != MainMenu.PLAYER_EFFECT_TYPE.NORMAL) {
					LoadPLayerEffect(MainMenu.PLAYER_EFFECT_TYPE.NORMAL, i, m);
				}
			}
			loadedPlayerEffectType[m]	= t;
			playerEffectStep[m]	= PLAYER_EFFECT_STEP.CREATED;
		}
	}
	// 各種初期化 : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	void Initialize(){
		DontDestroyOnLoad(gameObject);	// ゲームオブジェクトDOL
		thisMainMenu		= this;
		Time.timeScale		= DEFAULT_TIME_SCALE;

		string[] prelist = 
		{
			"I_PeanutS"				,
			"Breakables/DestroyRoadPrefab",
		};
		string[] effectlist = 
		{
			"F_B_Break_Explosion"	,
			"F_B_Peanuts_Get"		,
			"F_B_Peanuts_Big_Get"	,
			"F_B_Peanuts_Get"	,
			"F_A_Hit_S"	,
			"F_A_Hit_M"	,
			"F_A_Troop_Impact"	,
			"F_A_Guard"	,
			"F_B_Break_Box"	,
			"F_A_Land_Troop"	,
			"F_A_Dead_Troop"	,
			"F_A_Dead_Troop"	,
			"F_A_Dead_Troop"	,
			"F_B_Break_Gimmick_L"	,
			"F_B_Break_Skull_L"	,
			"F_A_Water_Dash_R"	,
			"F_A_Water_Dash_L"	,
			"F_A_Water_Bullete_03"	,
			"F_A_Water_Charge_02",
			"F_A_Water_Bubble"	,
			"F_A_Water_Mazzle"	,
			"F_A_Water_Out"	,
			"F_A_Hit_Me_R"	,
			"F_A_Hit_Me_L"	,
			"F_A_Hit_Me_Electric_R"	,
			"F_A_Hit_Me_Electric_L"	,
			"F_A_Dead_01_R"	,
			"F_A_Dead_01_L"	,
			"F_A_Rotate_Arrow"	,
			"F_S_Walk_L",
			"F_A_Break_Wall_Smoke",
			"I_PeanutFly",
			"I_HeartLFly",
			"I_HeartFly",
			"I_BottleFly",
			"I_PeanutButterFly",
			"F_A_Water_Barrier_R",
			"F_A_Water_Barrier_L",

		};
		string[] uilist = 
		{
			"LifeIcon"					,
			"PeanutIcon"				,
			"Number00"					,
			"ComboCounter"				,
			"PhantomPoint"				,
		};


		// Each loop maps an enum range onto its name list by subtracting the range start; for
		// example, bombExplosion (2) reads effectlist[0].
		prefabs				= new Object[(int)PREFAB.MAX];
		for(int i=0; i<(int)PREFAB.FIELD_MAX;i++){
			prefabs[i]		= Resources.Load("Prefabs/Field/" + prelist[i]);
		}
		for(int i=(int)PREFAB.FIELD_MAX; i<(int)PREFAB.EFFECT_MAX;i++){
			prefabs[i]		= Resources.Load("Prefabs/Effects/" + effectlist[i-(int)PREFAB.FIELD_MAX]);
		}
		for(int i=(int)PREFAB.EFFECT_MAX; i<(int)PREFAB.MAX;i++){
			prefabs[i]		= Resources.Load("Prefabs/GUI/" + uilist[i-(int)PREFAB.EFFECT_MAX]);
		}

		prefabInstance			= new GameObject("PrefabInstance");
		for(int i=0; i<(int)PREFAB.MAX;i++){
			// Each prefab is instantiated once, parked at (-50, 50) with physics and scripts
			// disabled, and removed by the first Update.
			GameObject obj = Instantiate(prefabs[i], new Vector3( -50f, 50f), Quaternion.identity) as GameObject;
			obj.transform.parent	= prefabInstance.transform;
			SetInstaceSetting(obj);
		}
		prefabExist			= true;
		
		// Player effect storage is sized for the two memory slots, not for all four types.
		int ac				= (int)PLAYER_EFFECT_TYPE.ON_MEMORY_MAX;
		playerEffectStep	= new PLAYER_EFFECT_STEP[ac];
		this.playerEffects			= new Object[(int)MainMenu.PLAYER_EFFECT.MAX,ac];
		loadedPlayerEffectType		= new PLAYER_EFFECT_TYPE[ac];
		for (int i=0; i<ac; i++) {
			loadedPlayerEffectType[i] = PLAYER_EFFECT_TYPE.MAX;
		}
		this.playerEffectInstance	= new GameObject[(int)MainMenu.PLAYER_EFFECT.MAX,ac];
		
		// Parent object for everything the CreateInstance overloads spawn.
		GameObject gm=new GameObject("Effects");
		this.effectTrans	= gm.transform;
		
		// テクスチャ
		string[] texNameArray = {
			"gui_02/gui_peanut_icon",
			"gui_02/best",
			"gui_02/gui_hp_heart",
			"gui_02/gui_hp_heart_empty",
			"gui_hp_energy_green",
			"gui_02/gui_title_gotrumbo",
			"gui_02/intro",
			"gui_02/thankyou",
			"gui_02/gui_number_0",
			"gui_02/gui_number_1",
			"gui_02/gui_number_2",
			"gui_02/gui_number_3",
			"gui_02/gui_number_4",
			"gui_02/gui_number_5",
			"gui_02/gui_number_6",
			"gui_02/gui_number_7",
			"gui_02/gui_number_8",
			"gui_02/gui_number_9",
		};
		// Textures load from Graphics/GUI/tex/ in TEX order; a failed load leaves a null entry
		// because of the as cast.
		this.texArray = new Texture[ (int)TEX.MAX];
		for(int i = 0; i < (int)TEX.MAX; i++) {
			this.texArray[i] = Resources.Load( "Graphics/GUI/tex/" + texNameArray[i]) as Texture;
		}
	}

	// 共通 : .......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,.......,
	void Awake(){
		SoundControl.Create();
		Initialize();
	}

	void Start () {
	}
	
	void Update () {
		// プレハブ部品の消去
		if(prefabExist){
			Destroy( prefabInstance );
			prefabInstance=null;
			prefabExist = false;
		}

		// プレイヤーエフェクト
		for (int i=0; i<(int)PLAYER_EFFECT_TYPE.ON_MEMORY_MAX; i++) {
			// 更新
			switch(playerEffectStep[i]) {
			// A slot spends one Update in CREATED and one in WAIT, so its copies exist until the
			// second Update after loading.
			case PLAYER_EFFECT_STEP.CREATED:
				// 待機状態(書き込み待ち)へ
				playerEffectStep[i] = PLAYER_EFFECT_STEP.WAIT;
				break;
			case PLAYER_EFFECT_STEP.WAIT:
				// プレイヤーエフェクト部品の消去
				for (int m=0; m<(int)MainMenu.PLAYER_EFFECT.MAX; m++) {
					Destroy( this.playerEffectInstance[m,i] );
					this.playerEffectInstance[m,i] = null;
				}
				playerEffectStep[i] = PLAYER_EFFECT_STEP.NONE;
				break;
			}
		}
	}
	// GUI描画
	void OnGUI(){
	}
}
