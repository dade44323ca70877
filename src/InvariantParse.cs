/*
 * Parses and formats numbers with the invariant culture, so saved and master data read the same
 * on every device language.
 */
using System.Globalization;

public static class InvariantParse
{
	/// <summary>
	/// "R" gives a round-trip form, so parsing it back gives the same float, and the invariant
	/// culture always writes a point, such as "1.5" and never "1,5".
	/// </summary>
	public static string ToString(float value)
	{
		return value.ToString("R", CultureInfo.InvariantCulture);
	}

	public static bool TryParse(string s, out float result)
	{
		// Float allows whitespace, a sign, a decimal point and an exponent, but no thousands
		// separator, so "1,000" fails.
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
	}

	public static bool TryParse(string s, out int result)
	{
		return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	public static bool TryParse(string s, out long result)
	{
		return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
	}

	public static int ToInt32(string s)
	{
		// Unlike TryParse, this throws on bad text or overflow, such as "3000000000".
		return int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static long ToInt64(string s)
	{
		return long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}

	public static float ToSingle(string s)
	{
		return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
