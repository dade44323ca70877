/// <summary>
/// Maps store and publisher names, matched exactly and case-sensitively, to MarketType and
/// PublisherType. Any other string, including null, gives INVALID, since Equals is called on the
/// literal and not on the argument.
/// </summary>
public static class MarketTypeHelper
{
	public static MarketType ToMarketType(string s)
	{
		if ("APPSTORE".Equals(s))
		{
			return MarketType.APPSTORE;
		}
		if ("GOOGLEPLAY".Equals(s))
		{
			return MarketType.GOOGLEPLAY;
		}
		if ("AMAZONAPPSTORE".Equals(s))
		{
			return MarketType.AMAZONAPPSTORE;
		}
		if ("WINDOWSSTORE".Equals(s))
		{
			return MarketType.WINDOWSSTORE;
		}
		if ("WINDOWSPHONE".Equals(s))
		{
			return MarketType.WINDOWSPHONE;
		}
		return MarketType.INVALID;
	}

	public static PublisherType ToPublisherType(string s)
	{
		if ("LANVIMEX".Equals(s))
		{
			return PublisherType.LANVIMEX;
		}
		return PublisherType.INVALID;
	}
}
