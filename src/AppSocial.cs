/// <summary>
/// Four writable static ranking ID strings: reinforce, koban, defeat and play time.
/// </summary>
public static class AppSocial
{
	public static string RANKINGID_REINFORCE = "YOUR_RANKINGID_REINFORCE";

	public static string RANKINGID_KOBAN = "YOUR_RANKINGID_KOBAN";

	public static string RANKINGID_DEFEAT = "YOUR_RANKINGID_DEFEAT";

	public static string RANKINGID_PLAYTIME = "YOUR_RANKINGID_PLAYTIME";
}
