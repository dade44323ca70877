/*
 * Small shared enums: resource load states, the store and publisher the build runs for, the ad
 * networks, and the effect animations.
 */
public enum LoadState
{
	UNLOADED,
	COMPLETE,
	ERROR,
}

public enum MarketType
{
	INVALID,
	UNDEFINED,
	APPSTORE,
	GOOGLEPLAY,
	AMAZONAPPSTORE,
	WINDOWSSTORE,
	WINDOWSPHONE,
}

public enum PublisherType
{
	INVALID,
	LANVIMEX,
}

public enum AdType
{
	INVALID,
	ADMOB,
	AMAZONAD,
	SAMSUNGADHUB,
	MICROSOFTAD,
	ADMOBINTERSTITIAL,
	IADBANNER,
	IADINTERSTITIAL,
}

/// <summary>
/// Animation index understood by UnitySpriteAnimation.Play.
/// </summary>
public enum EfxAnimationType
{
	KOBAN,
}
