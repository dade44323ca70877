/*
 * Holds a static key-to-text dictionary loaded from tab-separated language files. Get returns the
 * key itself when no text is found. Initialize replaces the dictionary, while LoadFromFile and
 * LoadFromString only add keys not yet present. As a result, the first file loaded wins for each
 * key.
 */
using System;
using System.Collections.Generic;
using System.IO;


public static class Text
{
	//	言語データの問い合わせ
	public static string Get(string key)
	{
		string ret;
		if (!dic.TryGetValue(key, out ret))
		{
			return key;
		}
		return ret;
	}
		
	public static bool IsKey(string key)
	{
		return dic.ContainsKey(key);
	}

	public static Dictionary<string, string> GetDictionary()
	{
		return dic;
	}

	//
	//	初期化したいときは、一度Initialize()を読んでいる
	//
	public static void Initialize()
	{
		dic = new Dictionary<string, string>();
	}
		
	//
	//	読みこみが終わってなかったら、１を返す
	//	
	//	ファイル名を指定して読み込み。
	//	
	public static int LoadFromFile(string file)
	{
		string filetext;
		// Returns 2 when the file is missing, 1 when it cannot be read, and otherwise the result
		// of LoadFromString, which is always 0.
		string path  = ABPath.MasterLanguage(file, App.lang639, App.country3166);

		//	Android
		//	OBB由来の中身がファイルがディレクトリからは"assets/"以下で読める。
		if (!IOMasterFile.IsExists(path))
			return 2;

		//	ファイルを開く
		if (!IOMasterFile.FileRead(path, out filetext))
			return 1;

		return LoadFromString(filetext);
	}

	/** 言語ファイルの文字列を渡すと辞書データを作る。 */
	public static int LoadFromString(string text) {
		//	よみこみ
		using (var sr = new StringReader(text))
		{
			string line = sr.ReadLine();
			while (line != null)
			{
				string[] stringValue = line.Split(split_char);
				// A line needs a key and non-empty text, and columns after the second are ignored.
				// Each '|' becomes a newline, so "TITLE\tHello|World" stores "Hello\nWorld".
				if (stringValue.Length >= 2 && (!dic.ContainsKey(stringValue[0]) && stringValue[1].Length > 0) )
				{
					if (stringValue[1].IndexOf ('|') >= 0) {
						dic.Add(MetroString.Intern(stringValue[0]), stringValue[1].Replace('|', '\n'));
					} else {
						dic.Add(MetroString.Intern(stringValue[0]), stringValue[1]);
					}
				}
				line = sr.ReadLine ();
			}
		}

		return 0;
	}

	private static Dictionary<string, string> dic = new Dictionary<string, string>();
	private static char[] split_char = new char[] { '\t' };
}
