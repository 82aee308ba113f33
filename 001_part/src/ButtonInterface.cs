/// <summary>
/// スイッチで動くもの. ButtonBase は triggerObject にあるこのコンポーネントへ入退場を伝えます.
/// </summary>
public interface ButtonInterface
{
	/// <summary>無効化されているか.</summary>
	bool buttonDisable { get; set; }

	/// <summary>ボタンが接続されたときに呼ばれます.</summary>
	void ConnectCallBack();

	/// <summary>ボタンが押されたときに呼ばれます.</summary>
	/// <param name="option">トリガーの種類.</param>
	void TriggerEnter( ButtonType option );

	/// <summary>ボタンが離されたときに呼ばれます.</summary>
	void TriggerExit();
}
