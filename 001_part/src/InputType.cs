/// <summary>
/// 入力の種類 (InputInfo).
/// </summary>
public enum InputType
{
	/// <summary>キー・ボタン.</summary>
	Button,
	/// <summary>軸のプラス方向.</summary>
	AxisPositive,
	/// <summary>軸のマイナス方向.</summary>
	AxisNegative,
}
