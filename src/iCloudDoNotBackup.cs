/// <summary>
/// Stub that ignores the given path and always returns zero.
/// </summary>
public static class iCloudDoNotBackup
{
	public static int Unbackup(string path)
	{
		return 0;
	}
}
