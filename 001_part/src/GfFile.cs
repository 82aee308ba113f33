using UnityEngine;

/* ／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼／＼
 * 【概　要】
 * ファイルI/O管理
 * 
 * 【概　説】
 * 静的リソースを含め、ファイル、ディレクトリの入出力統括。
 * 機種依存を吸収し、上位層を安定稼動させる。
 *
 * 【留意点】
 * ＵＮＩＸ環境のファイル名、ディレクトリ名は基本、大文字小文字を区別する。
 *
 * 【改訂履歴】
 * Ver.01.00  2009.10.024  作成開始
 * Ver.01.10  2010.02.22  バイナリ版の作成
 */

public static class GfFile
{
	public	const	string	RESOURCE_DIR	/* リソースのルートディレクトリ */
						= "Assets/Resources/";
	public	const	string	FILE_EXT_BINARY = ".bytes";		/* バイナリ */

	/**
	 * バイナリ データの読込
	 */
	public static byte[] LoadBinary(string fname)
	{
		// fname is a path under a Resources folder with no extension, and only a TextAsset is
		// accepted.
		TextAsset file = Resources.Load(fname) as TextAsset;
		if (file == null)
		{
			Debug.LogError("no such file:"+fname);
			// When the resource is missing, this logs an error and returns four zero bytes, so a
			// single 32-bit read still succeeds and gives zero.
			return	new byte[4];
		}
		return	file.bytes;
	}
	
	/**
	 * バイナリ 1バイト 整数の抽出
	 */
	public static byte ReadUInt8(byte[] dat, ref int idx)
	{
		return	dat[idx++];
	}
	
	/**
	 * バイナリ 2バイト 整数の抽出
	 */
	public static ushort ReadUInt16 (byte[] dat, ref int idx)
	{
			// BitConverter uses the machine's byte order. idx moves on by the value's width, so
			// calls read fields one after another.
			ushort	val = System.BitConverter.ToUInt16(dat, idx);
			idx += 2;
			return	val;
	}
	
	/**
	 * バイナリ 4バイト 整数の抽出
	 */
	public static uint ReadUInt32 (byte[] dat, ref int idx)
	{
			uint	val = System.BitConverter.ToUInt32(dat, idx);
			idx += 4;
			return	val;
	}
	
	/**
	 * バイナリ 整数値の抽出
	 */
	public static int ReadInt32 (byte[] dat, ref int idx)
	{
			int		val = System.BitConverter.ToInt32(dat, idx);
			idx += 4;
			return	val;
	}
	
	/**
	 * バイナリ fp32浮動小数の抽出
	 */
	public static float ReadFloat (byte[] dat, ref int idx)
	{
			float	f = System.BitConverter.ToSingle(dat, idx);
			idx += 4;
			return	f;
	}
}
