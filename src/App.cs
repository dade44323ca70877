/*
 * Holds the game's global constants, tuning values and shared runtime state in one static class,
 * and sets that state up in Initialize. Initialize resolves the device locale and gives each
 * obscured numeric type a new random crypto key. It then creates the shared player, config and
 * unlock objects, derives the save-data key bytes and fixes the market and publisher fields. The
 * key bytes, player, config and market fields only hold their working values after Initialize has
 * run.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Text;
using UnityEngine;

public static class App
{
	public const long EXP_MAX = 4611686018427387903L;

	public const int MULTIRANKPOINT_MAX = 2000000000;

	public const int ENERGYBOOST_MAX = 999;

	public const int SOFTCURRENCY_MAX = 2100000000;

	public const int HARDCURRENCY_MAX = 2100000000;

	public const int STATISTICS_MAX = 2100000000;

	/// <summary>
	/// Display caps are the largest eight-digit number, well below the stored caps SOFTCURRENCY_MAX
	/// and HARDCURRENCY_MAX.
	/// </summary>
	public const int SOFTCURRENCY_VIEW_MAX = 99999999;

	public const int HARDCURRENCY_VIEW_MAX = 99999999;

	/// <summary>
	/// Unity numbers layers 0 to 31, so this is the highest layer index.
	/// </summary>
	public const int DisableLayer = 31;

	public const int DisableCullMask = -2146959360;

	public const int TARGETFRAMERATE = 60;

	public const int DISPLAY_SLEEPTIMEOUT = 300;

	public const string APP_ANALYTICSNAME = "Penguin Defender";

	public const string APP_URLSCHEME = "lk0025sa";

	public const string PATH_PATCH_CACHE = "save/";

	public const string PATH_SAVE = "save/";

	public const string FILE_SAVEDATA_V2 = "appv2gp.dat";

	public const string FILE_SAVEDATA_V2_BACKUP = "appv2gp.bak";

	public const string FILE_PATCHCACHE = "patchlist.v1";

	public const string ENCRYPTKEY_SAVEDATA_KEY = "KEY_HERE";

	public const string ENCRYPTKEY_SAVEDATA_VEC = "IV__HERE";

	public const int TARGET_REFRESHRATE = 0;

	public const int TARGET_REFRESHRATE_LOWBATTERY = 30;

	public const float SOCIALUPDATE_PERIOD = 60f;

	public const float ACHEVEMENTCHECK_PERIOD = 10f;

	public const int REINFORCE_FIELDCOUNT = 12;

	public const float REINFORCE_POPSPEED = 200f;

	public const float REINFORCE_NORMALSPEED = 40f;

	public const float REINFORCE_WIDTHRANGE = 50f;

	public const float REINFORCE_HAIKAIRANGE = 100f;

	public const float UNITHEIGHT_RANGE = 100f;

	public const int AdWindowIndex_Title = 1;

	public const int AdWindowIndex_Menu = 0;

	public const int AdWindowIndex_Game = 0;

	/// <summary>
	/// This and DATETIME_MIN_VALUE hold the same moment; they are static readonly because C# allows
	/// no DateTime constants.
	/// </summary>
	public static readonly DateTime BEGIN_STAMP_INIT_DATE = new DateTime(1901, 1, 1, 0, 0, 0, 0);

	public static readonly DateTime DATETIME_MIN_VALUE = new DateTime(1901, 1, 1, 0, 0, 0, 0);

	/// <summary>
	/// Obscured types are structs, which C# cannot declare const, so these tuning values are static
	/// fields and can be reassigned at run time.
	/// </summary>
	public static ObscuredFloat REINFORCE_PERIOD = 15f;

	public static ObscuredFloat REINFORCE_SCALE_UNDER1000 = 0.4f;

	public static ObscuredFloat REINFORCE_SCALE_UNDER10000 = 0.17f;

	public static ObscuredFloat REINFORCE_SCALE_UNDER100000 = 0.05f;

	public static ObscuredFloat REINFORCE_SCALE_UNDER1000000 = 0.015f;

	public static ObscuredFloat REINFORCE_SCALE_OVER1000000 = 0.004f;

	public static ObscuredLong REINFORCE_INITIAL_ADD = 5L;

	public static ObscuredFloat REINFORCE_RATEMIN = 0.1f;

	public static ObscuredFloat KOBAN_SCALE_UNDER1000 = 0.005f;

	public static ObscuredFloat KOBAN_SCALE_UNDER10000 = 0.005f;

	public static ObscuredFloat KOBAN_SCALE_UNDER100000 = 0.003f;

	public static ObscuredFloat KOBAN_SCALE_UNDER1000000 = 0.001f;

	public static ObscuredFloat KOBAN_SCALE_OVER1000000 = 0.0005f;

	public static ObscuredInt KOBAN_ADD_MAX = 3873;

	public static ObscuredFloat KOBAN_RATEMIN = 0.1f;

	public static float CAMERAQUAKE_EFX_TIME = 1.5f;

	public static float CAMERAQUAKE_EFX_SPEED = 18f;

	public static float CAMERAQUAKE_EFX_SCALE = 20f;

	public static bool ADBANNER_REDUCE = false;

	public static int ADBANNER_MENU_VIEWWAIT = 3;

	public static int ADBANNER_IOS_BANNER_WIDTH = 320;

	public static int ADBANNER_IOS_BANNER_HEIGHT = 50;

	public static int ADBANNER_ANDROID_BANNER_WIDTH = 740;

	public static int ADBANNER_ANDROID_BANNER_HEIGHT = 75;

	public static int ADBANNER_ANDROID_BANNER1024_WIDTH = 900;

	public static int ADBANNER_ANDROID_BANNER1024_HEIGHT = 120;

	public static int ADBANNER_ANDROID_BANNER1280_WIDTH = 1020;

	public static int ADBANNER_ANDROID_BANNER1280_HEIGHT = 150;

	public static int ADBANNER_ANDROID_BANNER1920_WIDTH = 1600;

	public static int ADBANNER_ANDROID_BANNER1920_HEIGHT = 200;

	public static int ADMOB_INTERSTITIAL_WINVIEW = 20;

	public static int ADMOB_INTERSTITIAL_LOSEVIEW = 50;

	public static string MICROSOFTADS_APPID = "YOUR_MICROSOFTADS_APPID";

	/// <summary>
	/// These stay null until Initialize fills them with the UTF-8 bytes of the two save-data key
	/// strings.
	/// </summary>
	public static byte[] ENCRYPTKEY_SAVEDATA_KEY_BYTE;

	public static byte[] ENCRYPTKEY_SAVEDATA_VEC_BYTE;

	public static GamePlayer currentPlayer;

	public static AppConfig appConfig;

	public static UnlockRecord unlock;

	public static MarketType marketType;

	public static MarketType subMarketType;

	public static PublisherType publisherType;

	public static string GOOGLEPLAY_PUBLIC_KEY = "YOUR_GOOGLEPLAY_PUBLIC_KEY";

	public static int runType;

	public static string country3166 = string.Empty;

	public static string lang639 = string.Empty;

	public static TimeSpan timezone;

	public static string runtimeLanguage;

	public static int shopIndexOffset = 0;

	public static bool isAlreadyInitializeSequence = false;

	static App()
	{
	}

	/// <summary>
	/// Always returns 0. The locale is resolved first, and the crypto keys are set before the
	/// player is created and reset, so the player's start values are assigned after the key change.
	/// Random.Range with int arguments excludes its upper bound, so each key falls in 14870 to
	/// 64999.
	/// </summary>
	public static int Initialize()
	{
		App.runType = -1;
		App.shopIndexOffset = 0;
		App.GetCurrentLocale();
		ObscuredInt.SetNewCryptoKey(UnityEngine.Random.Range(14870, 65000));
		ObscuredLong.SetNewCryptoKey(UnityEngine.Random.Range(14870, 65000));
		ObscuredFloat.SetNewCryptoKey(UnityEngine.Random.Range(14870, 65000));
		App.currentPlayer = new GamePlayer();
		App.currentPlayer.ResetStartedParam();
		App.appConfig = new AppConfig();
		App.appConfig.SetDefault();
		App.unlock = new UnlockRecord();
		App.ENCRYPTKEY_SAVEDATA_KEY_BYTE = Encoding.UTF8.GetBytes(App.ENCRYPTKEY_SAVEDATA_KEY);
		App.ENCRYPTKEY_SAVEDATA_VEC_BYTE = Encoding.UTF8.GetBytes(App.ENCRYPTKEY_SAVEDATA_VEC);
		App.publisherType = PublisherType.LANVIMEX;
		// Both market fields pass through INVALID before the final value; subMarketType copies
		// marketType only after marketType is final.
		App.marketType = MarketType.INVALID;
		App.subMarketType = MarketType.INVALID;
		App.marketType = MarketType.GOOGLEPLAY;
		App.subMarketType = App.marketType;
		return 0;
	}

	/// <summary>
	/// Reads the timezone, country and language from the platform once; a non-empty lang639 makes
	/// every later call return without changes.
	/// </summary>
	public static void GetCurrentLocale()
	{
		if (!string.IsNullOrEmpty(App.lang639))
		{
			return;
		}
		App.timezone = DateTimeOffset.Now.Offset;
		// The country is upper-cased to match the uppercase codes below, but the language tag is
		// not, so the -tw, -hk and -mo substring checks are case-sensitive.
		App.country3166 = PlatformLocale.GetCurrentCountry().ToUpperInvariant();
		App.lang639 = PlatformLocale.GetCurrentLanguage();
		// Chinese collapses to two script tags: zh-tw, or any zh tag with country HK, gives
		// zh-hant, while zh-cn with country CN gives zh-hans.
		if (App.lang639.StartsWith("zh"))
		{
			if (App.lang639.Contains("-tw") || App.country3166 == "TW")
			{
				App.lang639 = "zh-hant";
			}
			else if (App.lang639.Contains("-hk") || App.country3166 == "HK")
			{
				App.lang639 = "zh-hant";
			}
			else if (App.lang639.Contains("-mo") || App.country3166 == "MO")
			{
				App.lang639 = "zh-hant";
			}
			else
			{
				App.lang639 = "zh-hans";
			}
		}
		else
		{
			// Other tags keep only the part before the first hyphen, so en-US becomes en; a tag
			// with no hyphen, or with one before index 2, is left as it is.
			int index = App.lang639.IndexOf("-");
			if (index >= 2)
			{
				App.lang639 = App.lang639.Substring(0, index);
			}
		}
	}

	public static void DebugLog(string message)
	{
		Debug.Log(message);
	}

	public static void SetTargetFramerate()
	{
		Application.targetFrameRate = App.TARGET_REFRESHRATE_LOWBATTERY;
	}
}
