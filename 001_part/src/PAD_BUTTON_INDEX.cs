/// <summary>
/// ゲームパッドの物理ボタンのインデックス.
/// SystemSaveData.inputInfo の添字であり、PAD_BUTTON のビット番号でもあります.
/// </summary>
public enum PAD_BUTTON_INDEX
{
	#region 方向キー
	/// <summary>上.</summary>
	B_UP = 0,
	/// <summary>上(予備).</summary>
	B_UP2,
	/// <summary>右.</summary>
	B_RIGHT,
	/// <summary>右(予備).</summary>
	B_RIGHT2,
	/// <summary>下.</summary>
	B_DOWN,
	/// <summary>下(予備).</summary>
	B_DOWN2,
	/// <summary>左.</summary>
	B_LEFT,
	/// <summary>左(予備).</summary>
	B_LEFT2,
	#endregion

	#region 右側のボタン
	/// <summary>右上のボタン.</summary>
	B_R_UP,
	/// <summary>右右のボタン.</summary>
	B_R_RIGHT,
	/// <summary>右下のボタン.</summary>
	B_R_DOWN,
	/// <summary>右左のボタン.</summary>
	B_R_LEFT,
	#endregion

	#region 肩のボタン
	/// <summary>L1.</summary>
	B_L1,
	/// <summary>R1.</summary>
	B_R1,
	/// <summary>L2.</summary>
	B_L2,
	/// <summary>R2.</summary>
	B_R2,
	#endregion

	#region システムボタン
	/// <summary>スタート.</summary>
	B_START,
	/// <summary>セレクト.</summary>
	B_SELECT,
	/// <summary>決定.</summary>
	B_OK,
	/// <summary>キャンセル.</summary>
	B_CANCEL,
	#endregion

	/// <summary>左スティック.</summary>
	L_STICK,

	/// <summary>数.</summary>
	LENGTH,
}
