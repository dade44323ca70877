/*
 * The device's language and region, from the current culture: the language tag in lower case
 * (such as "zh-tw") and the region code (such as "TW").
 */
using System.Globalization;

public static class PlatformLocale
{
	public static string GetCurrentCountry()
	{
		var culture = CultureInfo.CurrentCulture;
		if (culture.Name.Length == 0) {
			return string.Empty;
		}
		try {
			return new RegionInfo(culture.Name).TwoLetterISORegionName;
		} catch (System.ArgumentException) {
			return string.Empty;
		}
	}

	public static string GetCurrentLanguage()
	{
		var name = CultureInfo.CurrentCulture.Name;
		return name.Length == 0 ? "en" : name.ToLowerInvariant();
	}
}
