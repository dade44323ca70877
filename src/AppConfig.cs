/*
 * Holds the audio, video-recording and low-battery settings and converts them to and from a list
 * of string key/value pairs. Serialize writes all nine fields under their own names, and
 * Deserialize reads such a list back. SetDefault sets full volume, all sound switched on and the
 * other options off. The constructor applies SetDefault, so a new instance is usable before any
 * load.
 */
using System.Collections.Generic;

public sealed class AppConfig
{
	public float volumeSE;

	public bool switchSE;

	public float volumeBGM;

	public bool switchBGM;

	public float volumeVoice;

	public bool switchVoice;

	public bool videoRecord;

	public bool videoRecordWithFaceCam;

	public bool lowBattery;

	public AppConfig()
	{
		SetDefault();
	}

	public void SetDefault()
	{
		volumeSE = 1f;
		volumeBGM = 1f;
		volumeVoice = 1f;
		switchSE = true;
		switchBGM = true;
		switchVoice = true;
		videoRecord = false;
		videoRecordWithFaceCam = false;
		lowBattery = false;
	}

	/// <summary>
	/// Volumes go through InvariantParse so their text does not depend on the device culture; bools
	/// use bool.ToString, which gives True or False.
	/// </summary>
	public List<KeyValuePair<string, string>> Serialize()
	{
		List<KeyValuePair<string, string>> keyValuePairs = new List<KeyValuePair<string, string>>();
		keyValuePairs.Add(new KeyValuePair<string, string>("volumeSE", InvariantParse.ToString(volumeSE)));
		keyValuePairs.Add(new KeyValuePair<string, string>("volumeBGM", InvariantParse.ToString(volumeBGM)));
		keyValuePairs.Add(new KeyValuePair<string, string>("volumeVoice", InvariantParse.ToString(volumeVoice)));
		keyValuePairs.Add(new KeyValuePair<string, string>("switchSE", switchSE.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("switchBGM", switchBGM.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("switchVoice", switchVoice.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("videoRecord", videoRecord.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("videoRecordWithFaceCam", videoRecordWithFaceCam.ToString()));
		keyValuePairs.Add(new KeyValuePair<string, string>("lowBattery", lowBattery.ToString()));
		return keyValuePairs;
	}

	/// <summary>
	/// Unknown keys are ignored, and keys the list lacks keep their current value, so a newly
	/// constructed instance falls back to defaults. With duplicate keys the last one wins. A bool
	/// text that bool.TryParse rejects sets its field to false instead of keeping the old value.
	/// </summary>
	public void Deserialize(List<KeyValuePair<string, string>> list)
	{
		foreach (KeyValuePair<string, string> keyValuePair in list)
		{
			if (keyValuePair.Key == "volumeSE")
			{
				InvariantParse.TryParse(keyValuePair.Value, out volumeSE);
			}
			else if (keyValuePair.Key == "volumeBGM")
			{
				InvariantParse.TryParse(keyValuePair.Value, out volumeBGM);
			}
			else if (keyValuePair.Key == "volumeVoice")
			{
				InvariantParse.TryParse(keyValuePair.Value, out volumeVoice);
			}
			else if (keyValuePair.Key == "switchSE")
			{
				bool.TryParse(keyValuePair.Value, out switchSE);
			}
			else if (keyValuePair.Key == "switchBGM")
			{
				bool.TryParse(keyValuePair.Value, out switchBGM);
			}
			else if (keyValuePair.Key == "switchVoice")
			{
				bool.TryParse(keyValuePair.Value, out switchVoice);
			}
			else if (keyValuePair.Key == "videoRecord")
			{
				bool.TryParse(keyValuePair.Value, out videoRecord);
			}
			else if (keyValuePair.Key == "videoRecordWithFaceCam")
			{
				bool.TryParse(keyValuePair.Value, out videoRecordWithFaceCam);
			}
			else if (keyValuePair.Key == "lowBattery")
			{
				bool.TryParse(keyValuePair.Value, out lowBattery);
			}
		}
	}
}
