/*
 * Writes and reads the player's save file as encrypted UTF-8 text made of key=value lines grouped
 * into sections. Each section is a run of pairs closed by an "__eof=Name" line. Save writes System
 * first, then Config, Player, UnlockRecord and one AchievementRecord section per record; in reset
 * mode it writes only System and Config. Load reads the main file and falls back to the backup
 * when the main one is missing, too small or of another version. While parsing, each end marker
 * hands the pairs gathered since the previous marker to the matching object's Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;


public static class SaveData
{
	public static string DateTimeFormat = "yyyy/MM/dd HH:mm:ss";

	//---------- バージョン -------
	private const int current_version = 1;


	//
	//	セーブ時の結果
	//
	public static bool Save()
	{
		return Save(false);
	}

	public static bool ResetSaveData()
	{
		return Save(true);
	}

	/// <summary>
	/// Returns false when encryption yields no bytes or any step throws. Returns true once the file
	/// is written.
	/// </summary>
	private static bool Save(bool resetmode)
	{
		StringBuilder 	sb		= new StringBuilder(16*1024);
		List<KeyValuePair<string, string>> save_list = new List<KeyValuePair<string, string>>();

		// Only "version" is read back from this section by the parser; the other System pairs are
		// written but ignored on load.
		save_list.Add(new KeyValuePair<string, string>("header", "0"));
		save_list.Add(new KeyValuePair<string, string>("version", current_version.ToString()));
		// Invariant format info keeps the date text independent of the device culture.
		save_list.Add(new KeyValuePair<string, string>("date", DateTime.Now.ToString(DateTimeFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo)));
		save_list.Add(new KeyValuePair<string, string>("os", "android"));
		addlist(sb, save_list, "System");

		//	configはここでやる。
		if (!resetmode)
		{
			addlist(sb, App.appConfig.Serialize(), "Config");
			//	データ
			GamePlayer player	= App.currentPlayer;
			addlist(sb, player.Serialize(), "Player");
			addlist(sb, App.unlock.Serialize(), "UnlockRecord");
			var achievementRecord = App.unlock.AchievementRecord;
			if (achievementRecord != null) {
				for (int i = 0; i < achievementRecord.Length; ++i) {
					addlist(sb, achievementRecord[i].Serialize(), "AchievementRecord");
				}
			}
		}
		else
		{
			// Reset mode still writes the current config, while player and unlock sections are
			// left out and are therefore absent on the next load.
			addlist(sb, App.appConfig.Serialize(), "Config");
		}
		
		try
		{
			string 	saveDataStr = sb.ToString();

			string	realpath	= ABPath.SaveData(App.FILE_SAVEDATA_V2, 1);
			string	backuppath	= ABPath.SaveData(App.FILE_SAVEDATA_V2_BACKUP, 1);
			//	書き込み準備。
			string directory = Path.GetDirectoryName(realpath);
			if (!IOMasterFile.IsDirectoryExists(directory)) {
				IOMasterFile.CreateDirectory(directory);
			}

			byte[] writedata = Encoding.UTF8.GetBytes(saveDataStr);
			writedata = CryptographyDES.Encrypt(writedata, App.ENCRYPTKEY_SAVEDATA_KEY_BYTE, App.ENCRYPTKEY_SAVEDATA_VEC_BYTE);
			if( writedata.Length <= 0 )
			{
				return false;
			}

			//	古いバックアップを削除する。
			if (IOMasterFile.IsExists(backuppath)
				&& IOMasterFile.IsExists(realpath)
				)
			{
				// The old backup is deleted only when a main file exists to replace it. If only a
				// backup exists, it is kept as the sole copy.
				IOMasterFile.Delete(backuppath);
			}

			//	保存先の何らかがあるならここでバックアップ。
			if (IOMasterFile.IsExists(realpath))
			{
				// The previous main file becomes the backup before the new one is written. If the
				// write then fails, the last saved data is still in the backup that Load falls
				// back to.
				IOMasterFile.Move(realpath, backuppath);
				iCloudDoNotBackup.Unbackup(backuppath);
			}
			//	ファイルの削除
			if (IOMasterFile.IsExists(realpath))
			{
				IOMasterFile.Delete(realpath);
			}

			//	書き込み
			IOMasterFile.FileWrite(realpath, writedata);
			iCloudDoNotBackup.Unbackup(realpath);
		}
		catch (Exception e)
		{
			App.DebugLog(e.ToString());
			return false;
		}

		return true;
	}

	//	保存文字列の組み立て用
	private static void addlist(StringBuilder sb, List<KeyValuePair<string, string>> list, string listname)
	{
		foreach (KeyValuePair<string, string> item in list)
		{
			// Keys must not contain '=' and values must not contain a line break, because the
			// parser splits each line at its first '='.
			sb.AppendFormat("{0}={1}\n", item.Key, item.Value);
		}
		// This marker line tells parse_saveload which object's Deserialize receives the pairs
		// collected since the previous marker.
		sb.AppendFormat("__eof={0}\n", listname);
	}

	//
	//	ロード時の結果
	//
	public enum LoadResult
	{
		LOADING,		//	ロード中。
		SUCCESS,		//	ロード成功
		FILENOTFOUND,	//	ファイルが見つからない。
		ERROR,			//	何かしらのエラー
		VERSIONERROR,	//	バージョンエラー
		ERROR_DATALOST,	//	データが消えていた
	}

	//
	//	ロード用のスレッド関数。
	//
	public static LoadResult Load()
	{
		LoadResult result;
		result = loadfile(App.FILE_SAVEDATA_V2, 1);
		if( result == LoadResult.ERROR ) { return result; }

		if (
				result == LoadResult.ERROR_DATALOST ||
				result == LoadResult.FILENOTFOUND ||
				result == LoadResult.VERSIONERROR
		)
		{
			result = loadfile(App.FILE_SAVEDATA_V2_BACKUP, 1);
			if (result == LoadResult.ERROR || result == LoadResult.VERSIONERROR)
			{
				return LoadResult.ERROR;
			}
			if (result == LoadResult.ERROR_DATALOST)
			{
				return LoadResult.ERROR;
			}
		}

		return result;
	}

	public static LoadResult loadfile(string file, int type)
	{
		try
		{
			string savedatastring;

			string path			= ABPath.SaveData(file, type);
			//	ファイルの存在チェック
			if (!IOMasterFile.IsExists(path))
			{
				return LoadResult.FILENOTFOUND;
			}

			//	サイズの事前チェック。計算式は暗号化などでバイト数がかわるため、暫定で100バイトに設定。
			long filesize	= IOMasterFile.FileSize(path);
			// A file of 100 bytes or less counts as ERROR_DATALOST rather than ERROR, so Load
			// still tries the backup.
			if ( filesize <= 100 )
			{
				return LoadResult.ERROR_DATALOST;
			}

			//	読み込み
			byte[] buffer;
			if (!IOMasterFile.FileRead(path, out buffer))
			{
				return LoadResult.ERROR;
			}

			//	読み込んだ長さがおかしい時。
			int readsize = buffer.Length;
			// A read length that differs from the reported size is ERROR, which stops Load without
			// trying the backup.
			if (readsize != filesize)
			{
				return LoadResult.ERROR;
			}

			buffer = CryptographyDES.Decrypt(buffer, App.ENCRYPTKEY_SAVEDATA_KEY_BYTE, App.ENCRYPTKEY_SAVEDATA_VEC_BYTE);
			readsize = buffer.Length;

			savedatastring = Encoding.UTF8.GetString(buffer, 0, readsize);

			return parse_saveload(savedatastring);
		}
		catch ( Exception e )
		{
			App.DebugLog(e.ToString());
			return LoadResult.ERROR;
		}

	}

	private static LoadResult parse_saveload(string readdata)
	{
		List<KeyValuePair<string, string>> inputlist = new List<KeyValuePair<string, string>>(50);
		// A value of -1 means no version has been seen yet.
		int			version = -1;
		int			index;
		string		key,param;
		GamePlayer 	player = App.currentPlayer;

		using (var sr = new StringReader(readdata))
		{
			string line = sr.ReadLine();
			while (line != null)
			{
				//	イコールがない行はここでは飛ばしておく
				index = line.IndexOf('=');
				if (index < 0)
				{
					line = sr.ReadLine();
					continue;
				}

				//	読み込む
				key		= line.Substring(0, index);
				param	= line.Substring(index + 1);
				if (param == null)
				{
					param = string.Empty;
				}

				// The marker's value picks the target object. An unknown name simply discards the
				// gathered pairs.
				if (key == "__eof")
				{
					//	一時的なバージョンチェック
					if (param == "System")
					{
						// If the section holds several "version" pairs, the last one wins.
						foreach (var item in inputlist)
						{
							if (item.Key == "version")
							{
								InvariantParse.TryParse(item.Value, out version);
							}
						}

						if (version != current_version)
						{
							App.DebugLog("");
							return LoadResult.VERSIONERROR;
						}
					}
					// ここにきたら正常に読み込みが終わっている。
					// 読み終わりのマーカーが現れた時に、対応するオブジェクトの復元関数を呼んでデシリアライズする
					else if (param == "Config")
					{
						App.appConfig.Deserialize(inputlist);
					}
					else if (param == "Player")
					{
						player.Deserialize(inputlist);
					}
					else if (param == "UnlockRecord")
					{
						App.unlock.Deserialize(inputlist);
					}
					else if (param == "AchievementRecord")
					{
						App.unlock.DeserializeAchievementRecord(inputlist);
					}

					// Cleared after every marker so that each section sees only its own pairs.
					inputlist.Clear();
				}
				else
				{
					KeyValuePair<string, string> param_item = new KeyValuePair<string, string>(key, param);
					inputlist.Add(param_item);
				}

				line = sr.ReadLine();
			}
		}

		// A file with no System section keeps version at -1 and fails here, but any Config, Player
		// or unlock sections in it have already been applied.
		if (version != current_version)
		{
			App.DebugLog(string.Format("LoadResult.VERSIONERROR:{0}, >15", version));
			return LoadResult.VERSIONERROR;
		}

		return LoadResult.SUCCESS;
	}

}
