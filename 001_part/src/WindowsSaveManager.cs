/*
 * Stores each save as one file under persistentDataPath/Save, named by its save name. Save and
 * load requests set isRunning and run as coroutines that rely on SaveManagerBase to build or read
 * the stream, then clear isRunning and report through the base's result setters; deletion runs at
 * once and leaves isRunning alone.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;

//============================================================================
//Windows用セーブデータ入出力クラス
//============================================================================

/// <summary>
/// Windows用のセーブを管理するクラス.
/// セーブ名ごとに一つのファイルを persistentDataPath の下に置き、SaveManagerBase の形式
/// (バージョン, ハッシュ, 暗号化したJSON) で読み書きします.
/// </summary>
public class WindowsSaveManager : SaveManagerBase {
	/// <summary>セーブフォルダ名.</summary>
	public const string SaveFolderName = "Save";

	/// <summary>セーブファイルのパスを取得します.</summary>
	/// <param name="saveName">セーブ名.</param>
	public static string GetSaveFilePath(string saveName) {
		// For a save name such as slot1 this gives persistentDataPath/Save/slot1, joined with the
		// platform's path separator.
		return Path.Combine(Path.Combine(Application.persistentDataPath, SaveFolderName), saveName);
	}

	#region SaveManagerBase の実装
	/// <summary>
	/// セーブ要求
	/// </summary>
	/// <param name="saveParameter">セーブデータ</param>
	protected override void _SaveRequest(SaveParameter saveParameter) {
		isRunning = true;
		StartCoroutine(SaveFile(saveParameter));
	}

	/// <summary>
	/// ロード要求
	/// </summary>
	/// <typeparam name="SaveType">ロードする型</typeparam>
	/// <param name="loadParameter">ロード時のパラメータ</param>
	protected override void _LoadRequest<SaveType>(LoadParameter loadParameter) {
		isRunning = true;
		loadParameter.saveType = typeof(SaveType);
		StartCoroutine(LoadFile<SaveType>(loadParameter));
	}

	/// <summary>
	/// 削除要求
	/// </summary>
	/// <param name="deleteParameter">削除時のパラメータ</param>
	protected override void _DeleteRequest(DeleteParameter deleteParameter) {
		string path = GetSaveFilePath(deleteParameter.saveName);
		// A missing file is reported as FAILED_NOT_FOUND rather than thrown.
		if (File.Exists(path)) {
			File.Delete(path);
			deleteParameter.result = Result.SUCCESS;
		} else {
			deleteParameter.result = Result.FAILED_NOT_FOUND;
		}
		SetDeleteResult(deleteParameter);
	}
	#endregion

	/// <summary>
	/// 暗号化したセーブデータをファイルに書き込みます.
	/// </summary>
	/// <param name="saveParameter">セーブのパラメータ</param>
	IEnumerator SaveFile(SaveParameter saveParameter) {
		MemoryStream saveStream = new MemoryStream();
		yield return StartCoroutine(CreateSaveStream(saveParameter, saveStream));

		string path = GetSaveFilePath(saveParameter.saveData.saveName);
		try {
			// Creates the Save folder on the first save; an existing folder is left as it is.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, CreateSaveBytes(saveStream));
			saveParameter.result = Result.SUCCESS;
		} catch (IOException e) {
			saveParameter.result = Result.FAILED_ETC;
			OnScreenLog.Add(saveParameter.result.ToString() + ":" + e.Message);
		}
		saveStream.Close();

		// isRunning is cleared before the result is passed on, so it already reads false when the
		// result is set.
		isRunning = false;
		SetSaveResult(saveParameter);
	}

	/// <summary>
	/// ファイルを読み込み、復号したセーブデータを受け取りメソッドに渡します.
	/// ファイルが無い時は null を渡します.
	/// </summary>
	/// <param name="loadParameter">ロードのパラメータ</param>
	IEnumerator LoadFile<SaveType>(LoadParameter loadParameter) {
		string path = GetSaveFilePath(loadParameter.saveName);
		if (File.Exists(path)) {
			MemoryStream stream = new MemoryStream(File.ReadAllBytes(path));
			yield return StartCoroutine(LoadMainSave<SaveType>(stream, loadParameter));
			stream.Close();
		} else {
			// With no file the receiver gets null, so it must handle a first run with no save.
			loadParameter.result = Result.FAILED_NOT_FOUND;
			loadParameter.receiveAction(null, loadParameter);
		}

		// Reached on both paths, so every load request gets a result.
		isRunning = false;
		SetLoadResult(loadParameter);
	}
}
