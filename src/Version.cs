/*
 * Version.cs
*/

using UnityEngine;

public static class Version
{
	// 更新データの版数
	public const string AssetBundleFilesPath = "4_6_1f1/";	// iOS/Android/Windows/... 共通

	// アプリのバージョン
	public const string AppVersion = "1.0.0";

	// Protocol
	public const string Protocol = "20141201a";

	/// <summary>
	/// Unlike the constants above, this can be changed at run time.
	/// </summary>
	public static long Patch = 0;
	
	public static readonly string[] PatchDownloadFilesFilter = {
		AssetBundleFilesPath,
		"data/",
	};

	public static readonly string[] PatchDownloadLanguageFilter = {
		"still/",
	};

	public static readonly string[] PatchEncryptDirectoryFilter = {
		"data/",
	};

	private static char[] splitChar = {','};


	/// <summary>
	/// Splits on commas and returns true if any trimmed entry equals Protocol exactly, so
	/// surrounding spaces are ignored. An empty string gives false, and a null argument throws on
	/// Split.
	/// </summary>
	public static bool ProtocolVersionCheck(string protocolstring)
	{
		string[] sarray;

		sarray = protocolstring.Split(splitChar);
		for (int i = 0; i < sarray.Length; i++) {
			if (sarray[i].Trim() == Protocol) return true;
		}
		return false;
	}
}
