using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 対訳文データ (Resources の "GameData/Messages"). MessageData が1シート目を読みます.
/// </summary>
public class Messages : ScriptableObject
{
	/// <summary>シート一覧.</summary>
	public List<Sheet> sheets = new List<Sheet>();

	/// <summary>シート.</summary>
	[System.Serializable]
	public class Sheet
	{
		/// <summary>対訳文の行.</summary>
		public List<Param> list = new List<Param>();
	}

	/// <summary>対訳文の1行.</summary>
	[System.Serializable]
	public class Param
	{
		/// <summary>ラベル.</summary>
		public string ID;
		/// <summary>英語.</summary>
		public string English;
		/// <summary>日本語.</summary>
		public string Japanese;
		/// <summary>ドイツ語.</summary>
		public string Deutsch;
		/// <summary>スペイン語.</summary>
		public string Espanol;
		/// <summary>フランス語.</summary>
		public string Francais;
	}
}
