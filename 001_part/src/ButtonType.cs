/// <summary>
/// スイッチ (ButtonInterface) に渡すトリガーの種類.
/// </summary>
public enum ButtonType
{
	NONE = 0,
	/// <summary>通常.</summary>
	NORMAL,
	/// <summary>強制.</summary>
	FORCE,
	/// <summary>破壊.</summary>
	BREAK,
	/// <summary>爆発.</summary>
	EXPLOSION,
	/// <summary>水.</summary>
	WATER,
	/// <summary>敵の攻撃.</summary>
	ENEMY_ATTACK,
	/// <summary>ボールスイッチ.</summary>
	BALL_SWITCH,
	/// <summary>キャラクタースイッチ.</summary>
	CHARACTOR_SWITCh,
	/// <summary>オプションA.</summary>
	OPTION_A,
}
