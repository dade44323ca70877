/*
 * Keeps two per-player stores: integer counters by string key, and achievement records by id. The
 * counters round-trip through Serialize and Deserialize as one save section. Each achievement
 * record is loaded from its own section by DeserializeAchievementRecord, which finds the "id" pair
 * and lets the record read the rest.
 */
using System.Collections.Generic;


public sealed class UnlockRecord
{
	private Dictionary<string, int> dic_record;
	private Dictionary<string, AchievementRecord> dic_achievement;

	public UnlockRecord()
	{
		dic_record = new Dictionary<string, int>();
		dic_achievement = new Dictionary<string, AchievementRecord>();
	}


	/// <summary>
	/// A missing key reads as 0, so a counter stored as 0 looks the same as an absent one.
	/// </summary>
	public int GetRaw(string key)
	{
		int value;
		if (!dic_record.TryGetValue(key, out value))
		{
			//	見つからなかった
			return 0;
		}
		return value;
	}

	public void SetRaw(string key, int value)
	{
		dic_record[key] = value;
	}

	public void RemoveRaw(string key)
	{
		if (dic_record.ContainsKey(key)) {
			dic_record.Remove(key);
		}
	}

	public AchievementRecord[] AchievementRecord
	{
		get
		{
			// Returns a new array in dictionary enumeration order, which is empty rather than null
			// when no records exist.
			var array = new AchievementRecord[dic_achievement.Count];
			var index = 0;
			foreach (var pair in dic_achievement) {
				array[index] = pair.Value;
				++index;
			}
			return array;
		}
	}

	public int AchievementCompleteCount {
		get {
			if (dic_achievement == null) {
				return 0;
			}
			int count = 0;
			foreach (var pair in dic_achievement) {
				// Counts only records whose complete flag is set.
				if (pair.Value.complete) ++count;
			}
			return count;
		}
	}

    public bool IsAchievementUnlocked(string id)
    {
        AchievementRecord value;
        if (!dic_achievement.TryGetValue(id, out value)) {
            return false;
        }
        return value.complete;
    }

	public AchievementRecord GetAchievementRecord(string id)
	{
		AchievementRecord value;
		if (!dic_achievement.TryGetValue(id, out value)) {
			//	見つからなかった
			return null;
		}
		return value;
	}

	/// <summary>
	/// Replaces any record already stored under this id.
	/// </summary>
	public void SetAchievementRecord(string id, AchievementRecord record)
	{
		dic_achievement[id] = record;
	}


	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		foreach (var pair in dic_record)
		{
			list.Add(new KeyValuePair<string, string>(pair.Key, pair.Value.ToString()));
		}
		return list;
	}

	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
		// Replaces the whole counter store. Pairs whose value does not parse as an int are
		// skipped, and a repeated key keeps its last value.
		dic_record = new Dictionary<string, int>();
		int value;
		foreach (var pair in list)
		{
			if (InvariantParse.TryParse(pair.Value, out value))
			{
				dic_record[pair.Key] = value;
			}
		}
	}

	public void DeserializeAchievementRecord(List<KeyValuePair<string, string>> list)
	{
		foreach (var pair in list)
		{
			if (pair.Key == "id")
			{
				// Only the first "id" pair is used. If that id is already loaded, the section is
				// ignored, so the first section for an id wins. The record is given the whole
				// section list, including the id pair.
				if (!dic_achievement.ContainsKey(pair.Value)) {
					var record = new AchievementRecord(pair.Value);
					record.Deserialize(list);
					dic_achievement.Add(pair.Value, record);
				}
				break;
			}
		}
	}
}
