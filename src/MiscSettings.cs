/*
 * Reads a key=value settings file from path and skips '#' comment lines and lines without '='. It
 * returns 1 when the file cannot be read and 0 otherwise. The two helpers split a delimited string
 * and parse each field with InvariantParse.
 */
using System;
using System.IO;

public static class MiscSettings
{
	public static int Initialize(string path)
	{
		string filetext;

		//	ファイルを開く。
		if (!IOMasterFile.FileRead(path, out filetext))
		{
			return 1;
		}

		//	よみこみ
		int		index;
		string 	key;
		string 	param;

		using (var sr = new StringReader(filetext))
		{
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				// #始まりはコメントなので飛ばす。
				if (line.Length > 0 && (line[0] == '#'))
					continue;

				// = の位置を確認
				index = line.IndexOf('=');
				if (index < 0)
					continue;

				// パラメータ
				key = line.Substring(0, index);
				param = line.Substring(index + 1);
				if (param == null)
					param = string.Empty;

				//パラメータを解析
				if (key == "ARCHER_UPGRADEID" && param.Length > 0)
				{
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Parses each field in order; for example, "1,2,3" split on ',' gives {1,2,3}. The array has
	/// one element per field, empty fields included.
	/// </summary>
	private static int[] splitValues(string str, char[] split_char)
	{
		string[] stringValues = str.Split(split_char);
		int[] intValues = new int[stringValues.Length];
		for (int i = 0; i < stringValues.Length; ++i)
		{
			intValues[ i ] = InvariantParse.ToInt32(stringValues[ i ]);
		}

		return intValues;
	}
	private static float[] splitSingles(string str, char[] split_char)
	{
		string[] stringValues = str.Split(split_char);
		float[] floatValues = new float[stringValues.Length];
		for (int i = 0; i < stringValues.Length; ++i)
		{
			floatValues[ i ] = InvariantParse.ToSingle(stringValues[ i ]);
		}

		return floatValues;
	}
}
