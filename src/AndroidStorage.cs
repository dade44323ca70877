/*
 * The app's internal files folder on the device.
 */
using UnityEngine;

public static class AndroidStorage
{
	public static string InternalFilesPath
	{
		get { return Application.persistentDataPath; }
	}
}
