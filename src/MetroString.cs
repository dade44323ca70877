/*
 * Interns strings read from master data; null stays null for absent columns.
 */
public static class MetroString
{
	public static string Intern(string s)
	{
		return s == null ? null : string.Intern(s);
	}
}
