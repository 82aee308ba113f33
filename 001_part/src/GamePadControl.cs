/*
 * Turns the configured gamepad axes and buttons into per-frame button states, with press edges,
 * key repeat and keyboard fallbacks, and times rumble for each controller. Each frame Update first
 * counts down the vibration timers and then calls UpdateInput. UpdateInput reads the input
 * bindings from the system save data, copies the current states into the previous-frame array and
 * samples new ones through GetKey. The public GetButton, GetButtonDown and GetButtonRepeat calls
 * only read those arrays, so their answers change once per Update. The input and repeat arrays are
 * static and shared by every caller, while the vibration state belongs to the component.
 */
using UnityEngine;

#pragma warning disable

/// <summary>
/// ゲームパッドコントロールクラス.
/// </summary>
public class GamePadControl : GfMonoBehaviour
{
	// プロパティー
	/// <summary>最大のコントローラー数.</summary>
	private const int MaxControllers = 8;
	/// <summary>メインジョイスティックID.</summary>
	private const int MAIN_JOYSTICKID = 1;
	/// <summary>軸の不感値.</summary>
	private const float axisDeadValue = 0.5f;
	/// <summary>繰り返しのスタート時間.</summary>
	private const float RepeatStartTime = 0.7f;
	/// <summary>繰り返しの待ち時間.</summary>
	private const float RepeatWaitTime = 0.15f;
	/// <summary>ボタンインデックス数.</summary>
	private const int ButtonIndexCount = 21;
	/// <summary>振動データ.</summary>
	struct VibrationData
	{
		/// <summary>開始済み.</summary>
		public bool	started;
		/// <summary>時間.</summary>
		public float	time;
		/// <summary>力.</summary>
		public float	power;
	}
	/// <summary>軸Y.</summary>
	static float axisY = 0.0f;
	/// <summary>軸Y.</summary>
	public static float AxisY
	{
		// Holds the last axis value sampled for joystick index MAIN_JOYSTICKID by an axis binding,
		// whether or not its direction counted as pressed.
		get { return( axisY ); }
	}
	/// <summary>vibration data.</summary>
	VibrationData[] vibrationData = new VibrationData[ MaxControllers + 1 ];

	//================================================================================

	/// <summary>開始.</summary>
	void Start ()
	{
		// Clears every vibration slot, so Update sends no stop until a vibration has actually run.
		for ( int num = 0; num < MaxControllers + 1; ++num )
		{
			vibrationData[ num ].started	= false;
			vibrationData[ num ].time	= 0f;
			vibrationData[ num ].power	= 0f;
		}

		// Arms each repeat timer at the first delay, so a held button needs the full
		// RepeatStartTime before its first repeat.
		for ( int num = 0; num < ButtonIndexCount; ++num )
		{
			repeatTime[ num ]= -RepeatStartTime;
		}
	}
	
	/// <summary>ボタンを押します.</summary>
	/// <param name="inputInfo">入力情報.</param>
	static bool GetKey( InputInfo inputInfo )
	{
		// A disabled binding reads as released without touching Unity input.
		if ( inputInfo.enable == false ) { return( false ); }

		switch ( inputInfo.inputType )
		{
		case InputType.AxisPositive :
		{
			// Axis names are built from one-based numbers: joystickIndex 1 reads "Axis2".
			float axis = Input.GetAxis( "Axis" + ( inputInfo.joystickIndex + 1 ).ToString( "0" ) );
			// Only a binding on MAIN_JOYSTICKID updates AxisY, and both directions write the raw
			// value.
			if ( inputInfo.joystickIndex == MAIN_JOYSTICKID ) { axisY = axis; }
			return( axis > axisDeadValue );
		}
		case InputType.AxisNegative :
		{
			float axis = Input.GetAxis( "Axis" + ( inputInfo.joystickIndex + 1 ).ToString( "0" ) );
			if ( inputInfo.joystickIndex == MAIN_JOYSTICKID ) { axisY = axis; }
			// The negative direction mirrors the positive test: -0.6 counts, but -0.4 does not.
			return( axis < -axisDeadValue );
		}
		case InputType.Button :
			return( Input.GetKey( inputInfo.keyCode ) );
		}

		// Any other input type reads as released.
		return( false );
	}

	/// <summary>ボタンを取得します.</summary>
	/// <param name="button">ゲームパッドのボタン.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	public static bool GetButton( PAD_BUTTON button, bool forceUseKeyboard = false )
	{
		// Held state: calls the three-argument overload with isDownOnly false.
		return( GetButton( button, false, forceUseKeyboard ) );
	}

	/// <summary>ボタンの押下を取得します.</summary>
	/// <param name="button">ゲームパッドのボタン.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	public static bool GetButtonDown( PAD_BUTTON button, bool forceUseKeyboard = false )
	{
		// Press edge: calls the same overload with isDownOnly true.
		return( GetButton( button, true, forceUseKeyboard ) );
	}

	/// <summary>ボタンを取得します.</summary>
	/// <param name="index">ゲームパッドのボタンインデックス.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	static bool GetButton( PAD_BUTTON_INDEX index, bool forceUseKeyboard = false )
	{
		return( CheckInput( index, false, forceUseKeyboard ) );
	}

	/// <summary>ボタンの押下を取得します.</summary>
	/// <param name="index">ゲームパッドのボタンインデックス.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	static bool GetButtonDown( PAD_BUTTON_INDEX index, bool forceUseKeyboard = false )
	{
		return( CheckInput( index, true, forceUseKeyboard ) );
	}

	/// <summary>ボタンを取得します.</summary>
	/// <param name="button">ゲームパッドのボタン.</param>
	/// <param name="isDownOnly">押した瞬間のみ.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	public static bool GetButton( PAD_BUTTON button, bool isDownOnly, bool forceUseKeyboard )
	{
		// Each set flag in the mask is tried in turn, and the first active binding returns true,
		// so a mask of several buttons means any of them. Each direction checks a primary and a
		// second binding, for example B_RIGHT then B_RIGHT2.
		if ( ( button & PAD_BUTTON.RIGHT ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_RIGHT,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
			if ( CheckInput( PAD_BUTTON_INDEX.B_RIGHT2,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.LEFT ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_LEFT,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
			if ( CheckInput( PAD_BUTTON_INDEX.B_LEFT2,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.UP ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_UP,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
			if ( CheckInput( PAD_BUTTON_INDEX.B_UP2,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.DOWN ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_DOWN,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
			if ( CheckInput( PAD_BUTTON_INDEX.B_DOWN2,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}

		if ( ( button & PAD_BUTTON.R_RIGHT ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R_RIGHT,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.R_LEFT ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R_LEFT,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.R_UP ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R_UP,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.R_DOWN ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R_DOWN,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}

		if ( ( button & PAD_BUTTON.L1 ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_L1,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.R1 ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R1,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.L2 ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_L2,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.R2 ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_R2,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}

		if ( ( button & PAD_BUTTON.OK ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_OK,		isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.CANCEL ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_CANCEL,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.START ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_START,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}
		if ( ( button & PAD_BUTTON.SELECT ) != 0 )
		{
			if ( CheckInput( PAD_BUTTON_INDEX.B_SELECT,	isDownOnly, forceUseKeyboard ) == true ) { return( true ); }
		}

		// An empty mask, or one with no active flag, reads as not pressed.
		return( false );
	}

	/// <summary>入力を確認します.</summary>
	/// <param name="button">ゲームパッドのボタン.</param>
	/// <param name="isDownOnly">押した瞬間のみ.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	static bool CheckInput( PAD_BUTTON_INDEX button, bool isDownOnly, bool forceUseKeyboard )
	{
		// キーボードは強制入力のみ確認するようにします
		if ( forceUseKeyboard == true )
		{
			// With forceUseKeyboard, a matching key returns true at once. Otherwise, and for the
			// buttons that have no key, control falls through to the sampled pad state below.
			switch ( button )
			{
			// キーボードでは入力を確認できないようにします
			case PAD_BUTTON_INDEX.B_R_UP :
			case PAD_BUTTON_INDEX.B_R_RIGHT :
			case PAD_BUTTON_INDEX.B_R_DOWN :
			case PAD_BUTTON_INDEX.B_R_LEFT :
			case PAD_BUTTON_INDEX.B_L1 :
			case PAD_BUTTON_INDEX.B_R1 :
			case PAD_BUTTON_INDEX.B_L2 :
			case PAD_BUTTON_INDEX.B_R2 :
			case PAD_BUTTON_INDEX.B_SELECT :
				break;

			// Space stands in for START, the arrow keys for both bindings of each direction,
			// Return for OK and Escape for CANCEL.
			case PAD_BUTTON_INDEX.B_START :
				if ( CheckInputKeybord( KeyCode.Space,		isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_UP :
			case PAD_BUTTON_INDEX.B_UP2 :
				if ( CheckInputKeybord( KeyCode.UpArrow,	isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_RIGHT :
			case PAD_BUTTON_INDEX.B_RIGHT2 :
				if ( CheckInputKeybord( KeyCode.RightArrow,	isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_DOWN :
			case PAD_BUTTON_INDEX.B_DOWN2 :
				if ( CheckInputKeybord( KeyCode.DownArrow,	isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_LEFT :
			case PAD_BUTTON_INDEX.B_LEFT2 :
				if ( CheckInputKeybord( KeyCode.LeftArrow,	isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_OK :
				if ( CheckInputKeybord( KeyCode.Return,		isDownOnly ) == true ) { return( true ); }
				break;
			case PAD_BUTTON_INDEX.B_CANCEL :
				if ( CheckInputKeybord( KeyCode.Escape,		isDownOnly ) == true ) { return( true ); }
				break;
			}
		}

		// A press edge needs released in the previous sample and pressed in the current one. Both
		// arrays change only in UpdateInput, so the edge stays true for every call until the next
		// Update.
		if ( isDownOnly == true ) { return( oldInputData[ (int)button ] == false && nowInputData[ (int)button ] == true ); }
		return( nowInputData[ (int)button ] == true );
	}

	/// <summary>キーボードの入力を確認します.</summary>
	/// <param name="keyCode">キーコード.</param>
	/// <param name="isDownOnly">押した瞬間のみ.</param>
	static bool CheckInputKeybord( KeyCode keyCode, bool isDownOnly )
	{
		// When isDownOnly is true, only GetKeyDown counts; otherwise a held key or a fresh press
		// both count.
		if ( ( isDownOnly == false && Input.GetKey( keyCode ) == true ) || Input.GetKeyDown( keyCode ) == true )
		{
			return( true );
		}
		return( false );
	}


	/// <summary>繰り返し時間.</summary>
	static float[] repeatTime = new float[ ButtonIndexCount ];
	/// <summary>古い入力データ.</summary>
	static bool[] oldInputData = new bool[ ButtonIndexCount ];
	/// <summary>現在の入力データ.</summary>
	static bool[] nowInputData = new bool[ ButtonIndexCount ];
	
	/// <summary>繰り返しボタンを取ります.</summary>
	/// <param name="button">ゲームパッドのボタン.</param>
	/// <param name="forceUseKeyboard">強制使用キーボード.</param>
	static public bool GetButtonRepeat( PAD_BUTTON button, bool forceUseKeyboard = false )
	{
		// Walks each bit of the mask. For a set bit it returns true if that slot's repeat timer is
		// positive or if the whole mask has a fresh press, so the first press fires at once and
		// later hits come from the timer.
		for ( int num = 0; num < ButtonIndexCount; ++num )
		{
			if ( ( button & (PAD_BUTTON)( 1 << num ) ) != 0 )
			{
				if ( repeatTime[ num ] > 0f || GetButtonDown( button, forceUseKeyboard ) == true ) { return( true ); }
			}
		}
		return( false );
	}

	/// <summary>いずれかのキーを押しましたか.</summary>
	public static bool anyKeyDown
	{
		// Unity's raw check over any key or button this frame, not limited to the bound inputs.
		get { return( Input.anyKeyDown ); }
	}
	
	/// <summary>振動を設定します.</summary>
	/// <param name="time">時間.</param>
	/// <param name="power">力.</param>
	/// <param name="joystickId">ジョイスティックID.</param>
	public void SetVibration( float time, float power, int joystickId = MAIN_JOYSTICKID )
	{
		// joystickId indexes vibrationData directly, so it must be between 0 and MaxControllers,
		// or the array access throws.
		vibrationData[joystickId].time	= time;
		vibrationData[joystickId].power	= power;
		// A zero or negative time or power clears both values. For example, (2, 0) leaves time 0,
		// so Update stops a running vibration instead of starting one.
		if ( time <= 0f || power <= 0f ) { vibrationData[joystickId].time = 0; vibrationData[joystickId].power = 0; }
	}

	void Update ()
	{
		// 振動用.
		for ( uint num = 0; num <= MaxControllers; ++num )
		{
			// Each frame counts every slot down by the frame time and clamps it at zero: 0.3 with
			// a 0.5 second frame becomes 0.
			vibrationData[num].time -= Time.deltaTime;
			vibrationData[num].time  = System.Math.Max( vibrationData[num].time, 0f );
		}
		for ( uint num = 0; num <= MaxControllers; ++num )
		{
			// While time remains, the current power is sent every frame, and started records that
			// a stop is owed.
			if ( vibrationData[num].time > 0f )
			{
				Vibration( num, vibrationData[num] );
				vibrationData[num].started = true;
			}
			else if ( vibrationData[num].time <= 0f && vibrationData[num].started == true )
			{
				// When the timer runs out after a vibration ran, one copy with power zero is sent
				// to stop it. started is then cleared, so this happens only once.
				VibrationData data = vibrationData[num];
				data.power = 0f;
				Vibration( num, data );
				vibrationData[num].started = false;
			}
		}

		// Input is sampled after the vibration step each frame, and every getter in this class
		// answers from this sample until the next Update.
		UpdateInput();
	}

	
	/// <summary>入力を更新します.</summary>
	static void UpdateInput()
	{
		// A repeat that fired last frame (a positive timer) is rearmed with the shorter
		// RepeatWaitTime before the held time is added again.
		for ( int num = 0; num < ButtonIndexCount; ++num )
		{
			if ( repeatTime[ num ] > 0f )
			{
				repeatTime[ num ] = -RepeatWaitTime;
			}
		}

		// Bindings come from the system save data, which needs at least ButtonIndexCount entries
		// in PAD_BUTTON_INDEX order.
		InputInfo[] inputInfo = GameSystem.systemSaveData.inputInfo;
		for ( int index = 0; index < ButtonIndexCount; ++index )
		{
			// A held bit adds the frame time, and a released one goes back to -RepeatStartTime. At
			// 60 fps the timer passes zero about 0.7 s after the press, and GetButtonRepeat fires
			// that frame. The next update resets it to -0.15, so it fires again roughly every 0.15
			// s.
			repeatTime[ index ]   = GetButton( (PAD_BUTTON)( 1 << index ) ) ? ( repeatTime[ index ] + Time.deltaTime ) : ( -RepeatStartTime );
			// Clamping keeps a long hold from growing the timer without bound.
			repeatTime[ index ]   = Mathf.Clamp( repeatTime[ index ], -10f, 10f );
			// The old value is copied before the new sample is taken, so the pair yields press
			// edges.
			oldInputData[ index ] = nowInputData[ index ];
			nowInputData[ index ] = GetKey( inputInfo[ index ] );
		}
	}
	
	/// <summary>振動.</summary>
	/// <param name="joystickId">ジョイスティックID.</param>
	/// <param name="data">データ.</param>
	void Vibration( uint joystickId, VibrationData data )
	{
		// Returns early when vibration is turned off in the system save data.
		if ( GameSystem.systemSaveData.isVibration == false ) { return; }
	}
}
