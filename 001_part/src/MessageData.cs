/*
 * Returns message text in the current language, looked up by row index or by label. OnEnable loads
 * the Messages asset, keeps its first sheet's rows and builds a label-to-index table. The label
 * overload turns a label into an index, then calls the index overload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageData : ScriptableObject
{
	public enum LANGUAGE_TYPE
	{
		ENGLISH,	// 英語
		JAPANESE,	// 日本語
		DEUTSCH,	// ドイツ語
		ESPANOL,	// スペイン語
		FRANCAIS,	// フランス語
	}

	private LANGUAGE_TYPE currentLanguageType;
	private List<Messages.Param>		paraList; 	// 対訳文データリスト
	/// <summary>
	/// Maps each row's ID to its row index; if IDs repeat, the later row overwrites the earlier
	/// one.
	/// </summary>
	private Hashtable				stringToId;		// 対訳文ラベル→配列キー変換テーブル
	
	// メッセージごとの現在の言語設定を保持するPropertyです
	public LANGUAGE_TYPE CurrentLanguageType
	{
		get { return currentLanguageType; }
		set { this.currentLanguageType = value; }
	}
	
	// メッセージ→文字列取得API
	public string GetMessage( int id )
	{
		string str = string.Empty;
		
		// An id outside the list throws; a language outside these five cases returns the empty
		// string.
		switch( this.currentLanguageType )
		{
		case LANGUAGE_TYPE.ENGLISH:
			str	= this.paraList[ id ].English;
			break;
		case LANGUAGE_TYPE.JAPANESE:
			str	= this.paraList[ id ].Japanese;
			break;
		case LANGUAGE_TYPE.DEUTSCH:
			str	= this.paraList[ id ].Deutsch;
			break;
		case LANGUAGE_TYPE.ESPANOL:
			str	= this.paraList[ id ].Espanol;
			break;
		case LANGUAGE_TYPE.FRANCAIS:
			str	= this.paraList[ id ].Francais;
			break;
		}
		return str;
	}
	
	// ラベル → 文字列取得API
	public string GetMessage( string str )
	{
		if( this.stringToId.ContainsKey( str ) )
			return GetMessage( (int)this.stringToId[ str ] );
		
		Debug.LogError( "Missing message label =" + str );
		return string.Empty;
	}
	
	// 初期化処理を追加します
	void OnEnable()
	{
		// 文字列 → 配列キー 変換テーブル初期化
		this.stringToId = new Hashtable();
		
		// リソースフォルダからアセットをロード
		Messages	messages = Resources.Load( "GameData/Messages" ) as Messages;
		// Without the asset, paraList stays null, so index lookups throw while label lookups only
		// log an error.
		if (messages)
		{
			// アセットの中の１シート目をコピーします
			this.paraList = messages.sheets[ 0 ].list;
			
			// 文字列 → 配列キー　変換テーブル作成
			for( int i = 0; i < this.paraList.Count; i++ )
				this.stringToId[ this.paraList[ i ].ID ] = i;
		}
	}
}
