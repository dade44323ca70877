/*
 * Checks SaveData against a temporary folder named through PERSISTENT_DATA_PATH. App.Initialize
 * resets the in-memory state between steps, so every loaded value must come from disk. The tests
 * cover an encrypted round trip, the fall back to the backup file, refusal of another version, and
 * a reset that keeps the config. Parallel runs are turned off for the assembly because the
 * environment variable and the App statics are shared by all test classes.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveDataTests : IDisposable
{
	/// <summary>
	/// A new Guid per instance gives each test its own folder, and Dispose deletes it.
	/// </summary>
	private readonly string folder = Path.Combine(Path.GetTempPath(), "savetest-" + Guid.NewGuid().ToString("N"));

	public SaveDataTests()
	{
		// Set before App.Initialize so that every save path resolves inside this folder.
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
		App.Initialize();
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
	}

	/// <summary>
	/// Fills one value of each kind the file holds: player counters, config, a raw unlock value and
	/// an achievement record.
	/// </summary>
	private static void SetProgress(long score)
	{
		App.currentPlayer.score = score;
		App.currentPlayer.reinforce = 42L;
		App.currentPlayer.playTime = 77;
		App.appConfig.volumeBGM = 3;
		App.unlock.SetRaw("tutorial", 5);
		var rec = new AchievementRecord("ach_1");
		rec.complete = true;
		App.unlock.SetAchievementRecord("ach_1", rec);
	}

	[Fact]
	public void SaveThenLoadBringsEveryValueBackEncrypted()
	{
		SetProgress(1234L);
		Assert.True(SaveData.Save());

		var path = ABPath.SaveData("appv2gp.dat", 1);
		// The main file must lie inside the test folder. Its bytes must not contain the plain
		// key=value text, which shows the data is stored encrypted.
		Assert.StartsWith(folder, path);
		var bytes = File.ReadAllBytes(path);
		Assert.DoesNotContain("score=1234", System.Text.Encoding.UTF8.GetString(bytes));

		// Initialize zeroes the score first, so the 1234 after Load can only come from the file.
		App.Initialize();
		Assert.Equal(0L, (long)App.currentPlayer.score);
		Assert.Equal(SaveData.LoadResult.SUCCESS, SaveData.Load());
		Assert.Equal(1234L, (long)App.currentPlayer.score);
		Assert.Equal(42L, (long)App.currentPlayer.reinforce);
		Assert.Equal(77, (int)App.currentPlayer.playTime);
		Assert.Equal(3f, App.appConfig.volumeBGM);
		Assert.Equal(5, App.unlock.GetRaw("tutorial"));
		Assert.True(App.unlock.GetAchievementRecord("ach_1").complete);
	}

	[Fact]
	public void DamagedMainFileFallsBackToTheBackup()
	{
		SetProgress(100L);
		SaveData.Save();
		SetProgress(200L);
		SaveData.Save();
		// Ten zero bytes replace the main file. The expected score of 100 shows the backup holds
		// the state from the save before the last.
		File.WriteAllBytes(ABPath.SaveData("appv2gp.dat", 1), new byte[10]);

		App.Initialize();
		Assert.Equal(SaveData.LoadResult.SUCCESS, SaveData.Load());
		Assert.Equal(100L, (long)App.currentPlayer.score);
	}

	[Fact]
	public void FileOfAnotherVersionIsRefused()
	{
		// A hand-built file in the save layout, with sections closed by __eof lines and version=2,
		// encrypted with the app's save key and vector.
		var text = "header=0\nversion=2\n__eof=System\nscore=9\n__eof=Player\n";
		var data = CryptographyDES.Encrypt(System.Text.Encoding.UTF8.GetBytes(text + new string('#', 200)),
			App.ENCRYPTKEY_SAVEDATA_KEY_BYTE, App.ENCRYPTKEY_SAVEDATA_VEC_BYTE);
		Directory.CreateDirectory(Path.GetDirectoryName(ABPath.SaveData("appv2gp.dat", 1)));
		File.WriteAllBytes(ABPath.SaveData("appv2gp.dat", 1), data);

		// loadfile reports VERSIONERROR and applies nothing, so the score stays 0.
		Assert.Equal(SaveData.LoadResult.VERSIONERROR, SaveData.loadfile("appv2gp.dat", 1));
		Assert.Equal(0L, (long)App.currentPlayer.score);
	}

	[Fact]
	public void ResetKeepsConfigAndDropsProgress()
	{
		SetProgress(500L);
		// Reset drops the score and raw unlock values but keeps the config, as the load after
		// reinitializing shows.
		SaveData.ResetSaveData();

		App.Initialize();
		SaveData.Load();
		Assert.Equal(3f, App.appConfig.volumeBGM);
		Assert.Equal(0L, (long)App.currentPlayer.score);
		Assert.Equal(0, App.unlock.GetRaw("tutorial"));
	}
}
