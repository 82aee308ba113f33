/// <summary>
/// ゲームパッドのボタン (ビットフラグ).
/// ビット N は PAD_BUTTON_INDEX の N 番に当たります. アクション名は物理ボタンの別名です.
/// </summary>
[System.Flags]
public enum PAD_BUTTON
{
	/// <summary>なし.</summary>
	DUMMY		= 0,

	#region 物理ボタン
	/// <summary>
	/// Only the even direction indices get a flag, so UP, RIGHT, DOWN and LEFT are 1, 4, 16 and 64.
	/// </summary>
	UP			= 1 << (int)PAD_BUTTON_INDEX.B_UP,
	RIGHT		= 1 << (int)PAD_BUTTON_INDEX.B_RIGHT,
	DOWN		= 1 << (int)PAD_BUTTON_INDEX.B_DOWN,
	LEFT		= 1 << (int)PAD_BUTTON_INDEX.B_LEFT,
	/// <summary>
	/// Right-hand buttons take bits 8 to 11; R_DOWN is 1 &lt;&lt; 10 = 1024, the value JUMP and A_2
	/// share.
	/// </summary>
	R_UP		= 1 << (int)PAD_BUTTON_INDEX.B_R_UP,
	R_RIGHT		= 1 << (int)PAD_BUTTON_INDEX.B_R_RIGHT,
	R_DOWN		= 1 << (int)PAD_BUTTON_INDEX.B_R_DOWN,
	R_LEFT		= 1 << (int)PAD_BUTTON_INDEX.B_R_LEFT,
	/// <summary>
	/// Shoulder buttons take bits 12 to 15, so ATTACK and DASH_BTN, both R1, cannot be told apart
	/// by value.
	/// </summary>
	L1			= 1 << (int)PAD_BUTTON_INDEX.B_L1,
	R1			= 1 << (int)PAD_BUTTON_INDEX.B_R1,
	L2			= 1 << (int)PAD_BUTTON_INDEX.B_L2,
	R2			= 1 << (int)PAD_BUTTON_INDEX.B_R2,
	/// <summary>
	/// System buttons take bits 16 to 19, up to CANCEL = 1 &lt;&lt; 19 = 524288.
	/// </summary>
	START		= 1 << (int)PAD_BUTTON_INDEX.B_START,
	SELECT		= 1 << (int)PAD_BUTTON_INDEX.B_SELECT,
	OK			= 1 << (int)PAD_BUTTON_INDEX.B_OK,
	CANCEL		= 1 << (int)PAD_BUTTON_INDEX.B_CANCEL,
	#endregion

	#region アクション (物理ボタンの別名)
	/// <summary>ジャンプ (Z).</summary>
	JUMP			= R_DOWN,
	/// <summary>放水 (X).</summary>
	SHOOT			= R_LEFT,
	/// <summary>攻撃・ダッシュ (D).</summary>
	ATTACK			= R1,
	/// <summary>ダッシュボタン.</summary>
	DASH_BTN		= R1,
	/// <summary>特殊攻撃 (残りのアクションボタン).</summary>
	ATTACK_SPECIAL	= L1,
	/// <summary>上昇.</summary>
	RISE			= R_UP,
	/// <summary>レバー上.</summary>
	A_1				= UP,
	/// <summary>ジャンプボタン.</summary>
	A_2				= R_DOWN,
	/// <summary>着地時に捨てるレバー上入力.</summary>
	L_UP_FORBID		= UP,
	/// <summary>着地時に捨てるレバー下入力.</summary>
	L_DOWN_FORBID	= DOWN,
	#endregion
}
