/*
 * Queues save, load and delete requests and starts them one at a time from Update. Each request
 * goes to an abstract handler that a subclass supplies, and coroutines here build and read the
 * encrypted save format. Saving serializes the data and writes a plain header to the output
 * stream: a fixed 4-byte integer, the 4-byte hash length, then the MD5 hash of the serialized
 * bytes. The Rijndael-encrypted serialized bytes follow the header. Loading reads the header
 * unencrypted, decrypts the rest, re-hashes it and compares before deserializing. Save and load
 * callbacks stay in fields until the subclass reports through SetSaveResult or SetLoadResult, and
 * Update starts nothing new while they are held or isRunning is set.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;

//============================================================================
//セーブデータ入出力基底クラス
//============================================================================

/// <summary>
/// セーブデータ入出力基底クラス
/// </summary>
public abstract class SaveManagerBase : GfMonoBehaviour {
	// Rijndaelマネージャーキーサイズ
	public const int RijndaelManagerKeySize = 256;
	// Rijndaelマネージャーブロックサイズ
	public const int RijndaelManagerBlockSize = 128;
	
	// リクエストキュー
	private Queue<Request> requestQueue;

	// オートセーブのアイコン
	private GameObject autoSaveIcon;

	// ロード結果の関数
	private System.Action<LoadParameter> loadResultAction;
	// セーブ結果の関数
	private System.Action<SaveParameter> saveResultAction;
	// 削除結果の関数
	private System.Action<DeleteParameter> deleteResultAction;

	// 動作中かどうか
	protected bool isRunning;

	/// <summary>
	/// セーブ要求
	/// </summary>
	/// <param name="saveParameter">セーブデータ</param>
	protected abstract void _SaveRequest(SaveParameter saveParameter);

	/// <summary>
	/// ロード要求
	/// </summary>
	/// <typeparam name="SaveType">セーブするデータの型</typeparam>
	/// <param name="loadParameter">ロード時のパラメータ</param>
	protected abstract void _LoadRequest<SaveType>(LoadParameter loadParameter);

	/// <summary>
	/// 削除要求
	/// </summary>
	/// <param name="deleteParameter">削除時のパラメータ</param>
	protected abstract void _DeleteRequest(DeleteParameter	deleteParameter);

	/// <summary>
	/// Only subclasses can set this; the argument-free SaveRequest takes its slot from
	/// GameSystem.instance instead.
	/// </summary>
	public int currentSaveDataIndex { get; protected set; }

	/// <summary>
	/// 初期化
	/// </summary>
	protected virtual void Awake() {
		// Keeps the object across scene loads, so the queue and any coroutines running on it
		// continue after a scene change.
		DontDestroyOnLoad(gameObject);
		// 要求キュー作成
		requestQueue = new Queue<Request>();
		// The icon is parented under this object so it lives as long as the manager; Update
		// switches it on and off from _isBusy every frame.
		autoSaveIcon = Instantiate(Resources.Load("Prefabs/GUI/AutoSave")) as GameObject;
		autoSaveIcon.transform.parent = transform;
		autoSaveIcon.transform.position = new Vector3(0f, 10000f, 0f);
	}

	/// <summary>
	/// セーブ要求
	/// </summary>
	public void SaveRequest() {
		// This overload saves the global save data to GameSystem.instance's current slot with no
		// result callback.
		SaveRequest( GameSystem.saveData, GameSystem.instance.currentSaveDataIndex, null);
	}

	/// <summary>
	/// セーブ要求
	/// </summary>
	/// <param name="saveRequestData">セーブ情報</param>
	/// <param name="saveIndex">セーブスロット番号</param>
	/// <param name="resultFunc">セーブ時に結果を受け取る関数</param>
	public void SaveRequest(SaveDataBase saveRequestData, int saveIndex, System.Action<SaveParameter> resultFunc = null) {
		// The request is only queued here; nothing runs until a later Update dequeues it, so
		// callers learn of completion through resultFunc or by polling _isBusy.
		Request req = new Request();
		req.type = RequestType.Save;
		req.index = saveIndex;
		req.saveResultFunc = resultFunc;
		req.saveData = saveRequestData;
		// The file name is taken from the data's own saveName, not derived from saveIndex.
		req.fileName = saveRequestData.saveName;
		requestQueue.Enqueue( req );
	}

	/// <summary>
	/// ロード要求
	/// </summary>
	/// <typeparam name="SaveType">ロードする型</typeparam>
	/// <param name="fileName">ロードをするファイル名</param>
	/// <param name="saveIndex">ロードするセーブスロット</param>
	/// <param name="saveReceiveFunc">セーブデータ受け取りメソッド</param>
	/// <param name="resultFunc">ロード結果を受け取るメソッド</param>
	public void LoadRequest<SaveType>(string fileName, int saveIndex, System.Action<SaveDataBase, LoadParameter> saveReceiveFunc, System.Action<LoadParameter> resultFunc = null) {
		Request req = new Request();
		// Update dispatches only SaveData and SystemSaveData; any other type is answered at once
		// with FAILED_ETC.
		req.saveType = typeof(SaveType);
		req.type = RequestType.Load;
		req.index = saveIndex;
		req.loadResultFunc = resultFunc;
		// This becomes LoadParameter.receiveAction, which LoadMainSave calls with the deserialized
		// data, or with null on failure.
		req.saveReceiveFunc = saveReceiveFunc;
		req.fileName = fileName;
		requestQueue.Enqueue( req );
	} 

	/// <summary>
	/// 削除要求
	/// </summary>
	/// <param name="fileName">削除をするファイル名</param>
	/// <param name="index">削除するセーブスロット</param>
	public void DeleteRequest(string fileName, int index, System.Action<DeleteParameter> deleteFunc = null) {		
		// The delete result callback is held in deleteResultAction, but that field does not hold
		// back the next request in Update.
		Request req = new Request();
		req.type = RequestType.Delete;
		req.fileName = fileName;
		req.index = index;
		req.deleteResultFunc = deleteFunc;
		requestQueue.Enqueue( req );
	}

	/// <summary>
	/// ビジー状態かどうか
	/// </summary>
	/// <value><c>true</c> if is busy; otherwise, <c>false</c>.</value>
	public virtual bool _isBusy {
		get {
			// True while a request is being handled or any are still queued, so it stays true from
			// enqueue until the queue empties and isRunning clears.
			return isRunning || requestQueue.Count > 0;
		}	
	}

	/// <summary>
	/// ヘッダデータを作る
	/// </summary>
	/// <returns>The header data.</returns>
	/// <param name="saveDataStream">Save data stream.</param>
	/// <param name="outStream">Out stream.</param>
	protected IEnumerator CreateHeaderData(MemoryStream saveDataStream, MemoryStream outStream, SaveParameter saveParameter) {
		// MD5ハッシュ作成用インスタンス
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		// ハッシュを作成
		byte[] hash = md5.ComputeHash (saveDataStream.GetBuffer (), 0, (int)saveDataStream.Length);

		// バージョンをバイトに変換
		byte[] versionArray = BitConverter.GetBytes ( 1234 );
		// The hash above covers only the first Length bytes of the buffer, so unused capacity is
		// excluded. The first header field is a 4-byte integer in BitConverter's platform byte
		// order; LoadHeader reads these 4 bytes and does not use them.
		yield return StartCoroutine( WriteParam(versionArray, versionArray.Length, outStream, OnCompletedWrite, saveParameter) );

		// ハッシュ長のバイト列
		int hashByteLength = hash.Length;
		// MD5 yields 16 bytes, so this writes the integer 16 as 4 bytes; LoadHeader rejects any
		// stored length above 16.
		byte[] hashByteLengthArray = BitConverter.GetBytes (hashByteLength);
		if (hashByteLengthArray.Length != 4)
			Debug.LogError ("ハッシュ長のバイトサイズが4バイトでない");
		// Field order must match LoadHeader exactly: leading int, hash length, then the hash
		// bytes.
		yield return StartCoroutine( WriteParam(hashByteLengthArray, hashByteLengthArray.Length, outStream, OnCompletedWrite, saveParameter) );

		// ハッシュ
		yield return StartCoroutine( WriteParam(hash, hash.Length, outStream, OnCompletedWrite, saveParameter) );
	} 

	/// <summary>
	/// パラメータを書き込む
	/// </summary>
	/// <param name="byteArray">バイト列</param>
	/// <param name="writeLength">書き込む長さ</param>
	/// <param name="outStream">書き込み先ストリーム</param> 
	/// <param name="callback">コールバック</param>
	/// <param name="state">状態.</param>
	protected IEnumerator WriteParam(byte[] byteArray, int writeLength, Stream outStream, AsyncCallback callback, object state) {
		// 書き込みサイズ
		int writeSize = RijndaelManagerBlockSize;
		// 配列位置
		int offset = 0;
		//書き込みサイズ
		int totalWriteLength = writeLength;
		// Writes in chunks of at most 128 bytes, the block-size constant reused as a chunk length.
		// For example, 300 bytes go out as 128, 128 and 44.
		while(totalWriteLength > 0) {
			if(writeSize > totalWriteLength) {
				writeSize = totalWriteLength;
			}
			// Offset and remaining length advance right after BeginWrite. The coroutine then
			// yields each frame until the write completes and calls EndWrite before the next
			// chunk, so chunks never overlap.
			IAsyncResult asyncResult = outStream.BeginWrite(byteArray, offset, writeSize, callback, state);
			offset += writeSize;
			totalWriteLength -= writeSize;
			while(!asyncResult.IsCompleted)
				yield return null;
			outStream.EndWrite(asyncResult);
			// One extra frame per chunk spreads a long write over several frames.
			yield return null;
		}
	}

	/// <summary>
	/// ヘッダ部分を読み込む
	/// </summary>
	/// <returns>The header.</returns>
	/// <param name="stream">ファイルストリーム</param>
	protected static IEnumerator LoadHeader(Stream stream, LoadParameter loadParameter) {
		// バージョン
		byte[] versionArray = new byte[4];
		// This read only moves the stream past the leading 4-byte field; its value is discarded.
		stream.Read(versionArray, 0, versionArray.Length);
		int idx = 0;

		// ハッシュ長さのバイト列
		byte[] hashByteLengthArray = new byte[4];
		// endRead is cleared before each BeginRead. OnCompletedRead sets it from the callback, and
		// the loop below polls it once per frame.
		loadParameter.endRead = false;
		// ヘッダの一部分を読み込む
		IAsyncResult asyncResult = stream.BeginRead(hashByteLengthArray, 0, hashByteLengthArray.Length, OnCompletedRead, loadParameter);
		yield return null;
		while(!loadParameter.endRead)
			yield return null;
		stream.EndRead (asyncResult);
		idx = 0;
		int hashByteLength = GfFile.ReadInt32 (hashByteLengthArray, ref idx);

		// ハッシュ長がMD5ハッシュの長さを超えていないか
		int maxHashByteLength = new MD5CryptoServiceProvider ().HashSize / 8;
		// The bound is HashSize / 8 = 128 / 8 = 16 bytes. A negative or larger length sets
		// FAILED_ILLEGAL and ends the coroutine, and LoadMainSave sees this because result is no
		// longer HALFWAY.
		if (hashByteLength < 0 || hashByteLength > maxHashByteLength) {
			loadParameter.result = Result.FAILED_ILLEGAL;
			OnScreenLog.Add (loadParameter.result.ToString ()+":hashByteLength");
			yield break;
		}

		// ハッシュ
		loadParameter.savedHash = new byte[hashByteLength];
		// The hash buffer is sized from the stored length, so a length from 0 to 15 passes here
		// but fails the length comparison in CheckSaveConsistency.
		loadParameter.endRead = false;
		// ヘッダの一部分を読み込む
		asyncResult = stream.BeginRead(loadParameter.savedHash, 0, loadParameter.savedHash.Length, OnCompletedRead, loadParameter);
		yield return null;
		while(!loadParameter.endRead)
			yield return null;
		// The stream now sits at the first encrypted byte, which is where LoadMainSave wraps it in
		// the decrypting stream.
		stream.EndRead (asyncResult);
	}

	/// <summary>
	/// ファイル読み込み完了時に呼ばれるメソッド
	/// </summary>
	/// <param name="asyncResult">Async result.</param>
	private static void OnCompletedRead(IAsyncResult asyncResult) {
		// The state passed to BeginRead must be the LoadParameter whose endRead flag is being
		// polled.
		LoadParameter loadParameter = asyncResult.AsyncState as LoadParameter;
		loadParameter.endRead = true;
	}
	
	/// <summary>
	/// ロードしたデータを再構築しロードパラメータに結果を入れる
	/// </summary>
	/// <returns>The main save.</returns>
	/// <param name="originalStream">元のストリーム</param>
	/// <param name="loadParameter">ロードパラメータ</param>
	/// <typeparam name="SaveDataType">セーブデータの型</typeparam>
	protected IEnumerator LoadMainSave<SaveDataType>(Stream originalStream, LoadParameter loadParameter) {
		OnScreenLog.Add ("Position1:"+originalStream.Position);
		// ヘッダ読み込み
		yield return StartCoroutine( LoadHeader(originalStream, loadParameter) );
		// ロードパラメータが失敗
		OnScreenLog.Add ("Position2:"+originalStream.Position);
		// LoadHeader reports failure only by moving result away from HALFWAY, so this exit happens
		// without calling receiveAction.
		if (loadParameter.result != Result.HALFWAY)
			yield break;

		// 暗号化用オブジェクト作成
		RijndaelManaged rijndaelManaged = SetupRijndael();
		// 復号キーを作るメソッド
		ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor();
		// 復号化用ストリーム
		CryptoStream cryptStrm = new CryptoStream(originalStream, decryptor, CryptoStreamMode.Read);
		// 変換後データを読み出すストリーム
		MemoryStream msReader = new MemoryStream ();
		// 1回で読み込む配列の大きさ
		int bufferSize = 512;
		// バッファ
		Byte[] buffer = new Byte[bufferSize];
		// 読み込まれた大きさ
		int length;
		// 複合ストリームを読み込む
		try{
		// Decrypts in 512-byte reads until Read returns 0, collecting the plain bytes in msReader.
		// A decryption error, such as bad padding from a damaged file, throws here.
		while ((length = cryptStrm.Read(buffer, 0, bufferSize)) > 0)
		{
			msReader.Write (buffer, 0, length);	
		}
		}catch(Exception e){
			// On a decryption error, the receiver is called with null before result becomes
			// FAILED_ILLEGAL, so inside that callback result still reads HALFWAY.
			cryptStrm.Close ();
			msReader.Close ();
			loadParameter.receiveAction(null, loadParameter);
			loadParameter.result = Result.FAILED_ILLEGAL;
			OnScreenLog.Add (loadParameter.result.ToString ()+":cryptStrm/"+e.Message);
			Debug.Log (e);
		}
		// ロードパラメータが失敗した場合
		if(loadParameter.result == Result.FAILED_ILLEGAL)
			yield break;
		
		// ハッシュによる整合性チェック
		bool consistency = CheckSaveConsistency(loadParameter.savedHash, msReader);
		// セーブのパラメータ
		SaveDataType saveData = default(SaveDataType);
		// 整合性があるか
		if(consistency) {
			// 逆シリアライズ
			saveData = SaveDataBase.DeserializeSaveStream<SaveDataType>(msReader);
			// 失敗したとき
			if(saveData == null) {
				// The hash matched, but deserialization returned no object.
				loadParameter.result = Result.FAILED_ILLEGAL;
				OnScreenLog.Add ( loadParameter.result.ToString ()+":saveData null");
			}
		} else {
			// The recomputed hash differs from the stored one, so the bytes are not deserialized.
			loadParameter.result = Result.FAILED_ILLEGAL;
			OnScreenLog.Add (loadParameter.result.ToString ()+":CheckSaveConsistency");
		}
		
		// On any failure above, saveData is still the default null, so receiveAction gets null
		// together with FAILED_ILLEGAL.
		cryptStrm.Close ();
		msReader.Close ();
		OnScreenLog.Add ("call receiveAction");
		loadParameter.receiveAction(saveData as SaveDataBase, loadParameter);
		// Only a result still at HALFWAY becomes SUCCESS, so failures set above are kept. On
		// success, receiveAction was called while result still read HALFWAY.
		if(loadParameter.result == Result.HALFWAY)
			loadParameter.result = Result.SUCCESS;
	}

	/// <summary>
	/// セーブ整合性をチェック
	/// </summary>
	/// <returns><c>true</c>, if save consistency was checked, <c>false</c> otherwise.</returns>
	/// <param name="savedHash">保存されているセーブデータのハッシュ</param>
	/// <param name="st">ストリーム</param>
	protected static bool CheckSaveConsistency(byte[] savedHash, MemoryStream st) {
		// MD5ハッシュ作成用インスタンス
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider ();
		// ハッシュを作成
		byte[] testHash = md5.ComputeHash (st.GetBuffer (), 0, (int)st.Length);

		// 整合性があるかどうか
		bool consistency = true;
		// ハッシュの長さが合っているとき
		if(savedHash.Length == testHash.Length) {
			// それぞれのハッシュ値にエラーがあるかどうか
			for(int i = 0; i < savedHash.Length; i++) {
				// 破損しているとき
				if(savedHash[i] != testHash[i]) {
					// 整合性が無い
					consistency = false;
					// これ以降のチェックは行わない
					break;
				}
			}
		} else {
			// 整合性が無い
			consistency = false;
		}
		// True only if both hashes are the same length and every byte matches. The new hash covers
		// just st's first Length bytes, the same range CreateHeaderData hashed when saving.
		return consistency;
	}

	/// <summary>
	/// Rijndaelの初期化を行う。
	/// </summary>
	protected RijndaelManaged SetupRijndael() {
		// Each call builds a new instance with the same key and IV, so data encrypted by
		// CreateCryptoStream decrypts in LoadMainSave.
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		GenerateKeyFromPassword( rijndaelManaged );
		return rijndaelManaged;
	}

	/// <summary>
	/// パスワードから暗号化を作成する
	/// </summary>
	/// <param name="rijndaelManaged">Rijndael.</param>
	private void GenerateKeyFromPassword( RijndaelManaged rijndaelManaged ) {
		// キーサイズを設定
		rijndaelManaged.KeySize = RijndaelManagerKeySize;
		// ブロックサイズを設定
		rijndaelManaged.BlockSize = RijndaelManagerBlockSize;
		// 元のキーを読み込み
		rijndaelManaged.Key = GameSystem.rijndaelManagedKey;
		// The IV must be 128 / 8 = 16 bytes to match the block size set above.
		rijndaelManaged.IV = GameSystem.rijndaelManagedIv;
	}

	/// <summary>
	/// Encrypted bytes are appended to outStream after whatever it already holds, which is why the
	/// header is written into outStream before any data goes through this stream.
	/// </summary>
	protected CryptoStream CreateCryptoStream(MemoryStream outStream) {
		RijndaelManaged rijndaelManaged = SetupRijndael();
		ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor();
		CryptoStream cryptStrm = new CryptoStream(outStream, encryptor, CryptoStreamMode.Write);
		return cryptStrm;
	}

	/// <summary>
	/// セーブ用のメモリーストリームを作る。
	/// </summary>
	/// <param name="saveMemoryStream">Save memory stream.</param>
	/// <param name="cryptStrm">Crypt strm.</param>
	/// <param name="outStream">Out stream.</param>
	protected IEnumerator CreateSaveMemoryStream(MemoryStream saveMemoryStream, CryptoStream cryptStrm, MemoryStream outStream, SaveParameter saveParameter) {
		// The header has to reach outStream before any encrypted bytes, since the loader reads it
		// unencrypted from the start.
		yield return StartCoroutine( WriteHeaderStream (saveMemoryStream, outStream, saveParameter) );

		cryptStrm.Write (saveMemoryStream.GetBuffer (), 0, (int)saveMemoryStream.Length);
		// FlushFinalBlock writes the padded last block; without it the tail is lost and decryption
		// fails. Under the default PKCS7 padding, 100 plain bytes become 112 encrypted bytes.
		cryptStrm.FlushFinalBlock ();
	}

	/// <summary>
	/// ヘッダ部分をストリームに書き込む
	/// </summary>
	/// <returns>The header stream.</returns>
	/// <param name="stream">Stream.</param>
	/// <param name="outStream">Out stream.</param>
	protected IEnumerator WriteHeaderStream(MemoryStream stream, Stream outStream, SaveParameter saveParameter) {
		// ヘッダ部分をストリーム化
		MemoryStream headerDataStream = new MemoryStream ();
		// The header is built in its own stream first and then copied whole into outStream.
		yield return StartCoroutine( CreateHeaderData(stream, headerDataStream, saveParameter) );

		// ヘッダ部分を結合
		yield return StartCoroutine( WriteParam(headerDataStream.GetBuffer (), (int)headerDataStream.Length, outStream, OnCompletedWrite, saveParameter) );

		// ヘッダを破棄
		headerDataStream.Close ();
		yield return null;
	}

	/// <summary>
	/// 書き込みが完了したとき
	/// </summary>
	/// <param name="asyncResult">Async result.</param>
	protected static void OnCompletedWrite(IAsyncResult asyncResult) {
		// Given as the BeginWrite callback. WriteParam tracks completion by polling IsCompleted,
		// not through this method.
		if (asyncResult.IsCompleted) {
		}
	}

	/// <summary>
	/// リクエスト情報
	/// </summary>
	private struct Request {
		// リクエストの種類
		public RequestType type;
		// タイプ
		public Type saveType;
		// インデックス
		public int index;
		// ファイル名
		public string fileName;
		// 結果を受け取る要求
		public System.Action<LoadParameter> loadResultFunc;
		// セーブの結果を受け取る要求
		public System.Action<SaveParameter> saveResultFunc;
		// 削除の結果を受け取る要求
		public System.Action<DeleteParameter> deleteResultFunc;
		// セーブデータを受け取る要求
		public System.Action<SaveDataBase, LoadParameter> saveReceiveFunc;
		// セーブする
		public SaveDataBase saveData;
	}
	
	/// <summary>
	/// リクエストの種類
	/// </summary>
	private enum RequestType {
		Save,
		Load,
		Delete
	}

	/// <summary>
	/// ロードメソッドの結果
	/// </summary>
	public enum Result {
		// 途中
		HALFWAY,
		// ファイルが見つからず失敗
		FAILED_NOT_FOUND,
		// セーブデータが正しくなく失敗
		FAILED_ILLEGAL,
		// それ以外で失敗
		FAILED_ETC,
		// 成功
		SUCCESS,
	}

	/// <summary>
	/// ロードメソッドに渡されるパラメータ
	/// </summary>
	public class LoadParameter {
		// セーブデータの型
		public Type saveType;
		// セーブ名
		public string saveName;
		// セーブするスロット番号
		public int saveIndex;
		// ファイルの読み込みを終了しているか
		public bool endRead;
		// ロードの結果
		public Result result;
		// セーブハッシュ
		public byte[] savedHash;
		// メインセーブを受け取るメソッドのデリゲート
		public Action<SaveDataBase, LoadParameter> receiveAction;
	}

	/// <summary>
	/// セーブメソッドに渡されるパラメータ
	/// </summary>
	public class SaveParameter {
		// セーブの結果
		public Result result;
		// セーブスロット
		public int saveIndex;
		// セーブデータ
		public SaveDataBase saveData;
	}

	/// <summary>
	/// 削除メソッドに渡されるパラメータ
	/// </summary>
	public class DeleteParameter {
		// 削除するスロット番号
		public int saveIndex;
		// 削除するセーブの名前
		public string saveName;
		// 削除の結果
		public Result result;
	}

	/// <summary>
	/// セーブデータをバイト列に変換
	/// </summary>
	/// <returns>The save data bytes.</returns>
	/// <param name="saveStream">Save stream.</param>
	protected IEnumerator CreateSaveStream(SaveParameter saveParameter, MemoryStream saveStream) {
		// 元のストリーム
		MemoryStream saveMemoryStream = saveParameter.saveData.GetBinaryStream();
		OnScreenLog.Add ("saveMemoryStream("+saveMemoryStream.Length+")");

		// 最終的な出力ストリーム
		MemoryStream outStream = new MemoryStream ();

		// 暗号化するためのストリームを作成
		CryptoStream cryptStrm = CreateCryptoStream (outStream);

		// 暗号化ストリームを作る
		yield return StartCoroutine( CreateSaveMemoryStream(saveMemoryStream, cryptStrm, outStream, saveParameter) );
		// outStream now holds the plain header followed by the encrypted body.
		OnScreenLog.Add ("outStream("+outStream.Length+")");

		// セーブストリームに書き込み
		yield return StartCoroutine( WriteParam(outStream.GetBuffer(), (int)outStream.Length, saveStream, OnCompletedWrite, saveParameter) );
		OnScreenLog.Add ("saveStream("+saveStream.Length+")");

		// ストリームを破棄
		cryptStrm.Close ();
		outStream.Close ();
		// saveStream is left open and positioned at its end; CreateSaveBytes rewinds it before
		// copying.
		saveMemoryStream.Close ();
		yield return null;
	}

	/// <summary>
	/// 整合性チェックつきのセーブデータストリームをバイト列に変換する
	/// </summary>
	/// <returns>The save data bytes.</returns>
	/// <param name="saveStream">Save stream.</param>
	protected byte[] CreateSaveBytes(MemoryStream saveStream) {
		// Copies all Length bytes into a new array after rewinding, because the writes left the
		// position at the end.
		byte[] saveData = new byte[saveStream.Length];
		saveStream.Seek (0, SeekOrigin.Begin);
		saveStream.Read (saveData, 0, saveData.Length);
		return saveData;
	}

	/// <summary>
	/// ロード要求パラメータを作る
	/// </summary>
	/// <returns>The load parameter.</returns>
	/// <param name="req">Req.</param>
	private LoadParameter CreateLoadParameter(Request req) {
		LoadParameter parameter = new LoadParameter();
		parameter.saveName = req.fileName;
		parameter.saveIndex = req.index;
		// LoadMainSave calls this delegate with the loaded data or with null.
		parameter.receiveAction = req.saveReceiveFunc;
		// HALFWAY means "no failure yet" to LoadHeader and LoadMainSave, which turn it into
		// SUCCESS only at the very end.
		parameter.result = Result.HALFWAY;
		return parameter;
	}

	/// <summary>
	/// セーブ要求パラメータを作る
	/// </summary>
	/// <returns>The save parameter.</returns>
	/// <param name="req">Req.</param>
	private SaveParameter CreateSaveParameter(Request req) {
		SaveParameter parameter = new SaveParameter();
		parameter.result = Result.HALFWAY;
		parameter.saveIndex = req.index;
		parameter.saveData = req.saveData;
		return parameter;
	}

	/// <summary>
	/// 削除要求パラメータを作る
	/// </summary>
	/// <returns>The delete parameter.</returns>
	/// <param name="req">Req.</param>
	private DeleteParameter CreateDeleteParameter(Request req) {
		DeleteParameter parameter = new DeleteParameter();
		parameter.result = Result.HALFWAY;
		parameter.saveIndex = req.index;
		parameter.saveName = req.fileName;
		return parameter;
	}

	/// <summary>
	/// ロードの結果を受け取るメソッドを呼ぶ
	/// </summary>
	/// <param name="loadParameter">Load parameter.</param>
	protected void SetLoadResult(LoadParameter loadParameter) {
		if(loadResultAction != null)
			loadResultAction(loadParameter);

		// Clearing the callback after calling it is what lets Update dequeue the next request.
		loadResultAction = null;
	}

	/// <summary>
	/// セーブの結果を受け取るメソッドを呼ぶ
	/// </summary>
	/// <param name="saveParameter">Save parameter.</param>
	protected void SetSaveResult(SaveParameter saveParameter) {
		if(saveResultAction != null)
			saveResultAction(saveParameter);
		
		// As with loads, clearing this field releases the queue for the next request.
		saveResultAction = null;
	}

	/// <summary>
	/// 削除の結果を受け取るメソッドを呼ぶ
	/// </summary>
	/// <param name="deleteParameter">結果用パラメータ</param>
	protected void SetDeleteResult(DeleteParameter deleteParameter) {
		if(deleteResultAction != null)
			deleteResultAction(deleteParameter);

		deleteResultAction = null;
		// After reporting, the slot in GameSystem.instance is replaced by a freshly initialized
		// SaveData named for that index, whatever the result was.
		GameSystem.instance.saveDataArray[deleteParameter.saveIndex] = new SaveData();
		GameSystem.instance.saveDataArray[deleteParameter.saveIndex].Initialize(SaveDataBase.GetSaveName(deleteParameter.saveIndex));
	}

	/// <summary>
	/// リクエストをキューから取り出して実行する
	/// </summary>
	protected void Update () {
		// 実行中じゃない、結果を受け取るメソッドがだれも実行されていない、そしてキューの数が残っているとき
		if(!isRunning && loadResultAction == null && saveResultAction == null && requestQueue.Count > 0) {
			// リクエストを取り出す
			Request req = requestQueue.Dequeue();
			// At most one request starts per frame. A save marks its data as saved before the
			// subclass handler runs.
			if(req.type == RequestType.Save) {
				req.saveData.isSaved = true;
				// セーブ結果の関数を受け取る
				saveResultAction = req.saveResultFunc;

				// セーブをする
				_SaveRequest (CreateSaveParameter (req));

			} else if(req.type == RequestType.Load) {
				// ロード結果の関数を受け取る
				loadResultAction = req.loadResultFunc;

				// ロード要求
				if(req.saveType == typeof(SaveData))
					_LoadRequest<SaveData>(CreateLoadParameter(req));
				else if(req.saveType == typeof(SystemSaveData))
					_LoadRequest<SystemSaveData>(CreateLoadParameter(req));
				else {
					// An unsupported type is reported at once through SetLoadResult as FAILED_ETC.
					// This also clears loadResultAction, so the queue keeps moving.
					LoadParameter loadParameter = CreateLoadParameter(req);
					loadParameter.result = Result.FAILED_ETC;
					SetLoadResult(loadParameter);

					Debug.LogError("Unknown Type");
				}
			} else if(req.type == RequestType.Delete) {
				deleteResultAction = req.deleteResultFunc;
				_DeleteRequest(CreateDeleteParameter(req));
			}
		}
		// Runs every frame, including frames where a request is waiting behind a running one.
		autoSaveIcon.SetActive(_isBusy);
	}
}
