/*
 * Tracks one run's counters for defeats, reinforce, score, wave, play time and the reinforce timer
 * in obscured numeric fields, and converts them to and from string key/value pairs for saving.
 * ResetStartedParam sets the start-of-run values. Serialize writes all nine fields under their
 * field names, and Deserialize reads them back by the same names.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;

public sealed class GamePlayer
{
	public ObscuredLong defeatEnemy;

	public ObscuredLong defeatEnemyPop;

	public ObscuredInt defeatWaveEnemy;

	public ObscuredInt defeatWaveEnemyPop;

	public ObscuredLong reinforce;

	public ObscuredLong score;

	public ObscuredInt wave;

	public ObscuredInt playTime;

	public ObscuredFloat reinforceTime;

	public GamePlayer()
	{
	}

	/// <summary>
	/// Starts at wave 1 with the timer at App.REINFORCE_PERIOD, 15 unless changed; defeatWaveEnemy
	/// and defeatWaveEnemyPop are left as they are.
	/// </summary>
	public void ResetStartedParam()
	{
		this.defeatEnemy = 0L;
		this.defeatEnemyPop = 0L;
		this.reinforce = 0L;
		this.score = 0L;
		this.wave = 1;
		this.playTime = 0;
		this.reinforceTime = App.REINFORCE_PERIOD;
	}

	public bool VerifyRepair()
	{
		return false;
	}

	/// <summary>
	/// Each value is written with the obscured type's own ToString, not through InvariantParse as
	/// AppConfig does for its floats.
	/// </summary>
	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();
		keyValuePairs.Add(new KeyValuePair<string, string>("defeatEnemy", this.defeatEnemy.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("defeatEnemyPop", this.defeatEnemyPop.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("defeatWaveEnemy", this.defeatWaveEnemy.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("defeatWaveEnemyPop", this.defeatWaveEnemyPop.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("reinforce", this.reinforce.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("score", this.score.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("wave", this.wave.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("playTime", this.playTime.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("reinforceTime", this.reinforceTime.ToString()));
		return keyValuePairs;
	}

	/// <summary>
	/// Unknown keys are skipped, missing keys keep their current value and later duplicates
	/// overwrite earlier ones. Conversion uses InvariantParse's To methods, and no failure from
	/// them is caught here.
	/// </summary>
	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "defeatEnemy")
			{
				this.defeatEnemy = InvariantParse.ToInt64(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "defeatEnemyPop")
			{
				this.defeatEnemyPop = InvariantParse.ToInt64(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "defeatWaveEnemy")
			{
				this.defeatWaveEnemy = InvariantParse.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "defeatWaveEnemyPop")
			{
				this.defeatWaveEnemyPop = InvariantParse.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "reinforce")
			{
				this.reinforce = InvariantParse.ToInt64(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "score")
			{
				this.score = InvariantParse.ToInt64(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "wave")
			{
				this.wave = InvariantParse.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "playTime")
			{
				this.playTime = InvariantParse.ToInt32(keyValuePair.Value);
			}
			else if (keyValuePair.Key == "reinforceTime")
			{
				this.reinforceTime = InvariantParse.ToSingle(keyValuePair.Value);
			}
		}
	}
}
