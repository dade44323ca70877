/*
 * Parses a line-based key=value settings text into static locale, market-type and ad settings.
 * Initialize creates new collections, initializes the ad manager, then reads the text line by
 * line, skipping lines that start with '#' or contain no '='. A VERSION line decides whether the
 * lines after it, up to the next VERSION line, are used: they are used only if it lists ALL or
 * Version.Protocol. Most keys take a comma-separated value whose first field is a market type, and
 * such a line applies only when that type equals App.subMarketType.
 */
using System;
using System.Collections.Generic;
using System.IO;

public static class LocaleSettings
{
	/// <summary>
	/// The defaults are replaced by DEFAULTLANGUAGE and DEFAULTREGION lines. Initialize does not
	/// reset them, so a second call keeps the last value parsed.
	/// </summary>
	public static string DefaultLanguage = "en";
	public static string DefaultCountry = "US";
	public static string ConversionID;
	public static int DefaultType;
	/// <summary>
	/// Maps a type index to a string, filled from TYPEDIR lines. The first entry for an index wins.
	/// </summary>
	public static Dictionary<int, string> typeDirectory;
	/// <summary>
	/// Maps a country field to a type index, filled from TYPE lines for the current market. The
	/// first mapping for a country wins.
	/// </summary>
	public static Dictionary<string, int> typeCountry;
	public static bool ENABLE_ExternalLink = true;
	public static List<string> promotionCodeLinkSupport;

	/// <summary>
	/// Always returns 0. A non-numeric field makes Convert.ToInt32 throw out of this method instead
	/// of being reported through the return value.
	/// </summary>
	public static int Initialize(string filetext)
	{
		typeDirectory = new Dictionary<int, string>();
		typeCountry = new Dictionary<string, int>();
		promotionCodeLinkSupport = new List<string>();

		AdSettingManager.Initialize();

		//	よみこみ
		int		index;
		string	key;
		string	param;
		char[]	c	= new char[] { ',' };
		int		i;
		// This starts false, so every line before the first VERSION line is ignored.
		bool	is_version_ok = false;

		using (var sr = new StringReader(filetext))
		{
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				// #始まりはコメントなので飛ばす。
				if (line.Length > 0 && (line[0] == '#'))
					continue;

				// = の位置を確認
				index = line.IndexOf('=');
				if (index < 0)
					continue;

				// パラメータ
				key		= line.Substring(0, index);
				// Substring never yields null here. A line ending in '=' gives an empty param,
				// which every key check below rejects through Length > 0.
				param	= line.Substring(index + 1);
				if (param == null)
					param = string.Empty;

				// Each VERSION line recomputes the flag, so one file can hold sections for several
				// protocols. For example, "VERSION=3,4" enables the following lines only when
				// Version.Protocol is exactly "3" or "4".
				if (key == "VERSION" && param.Length > 0)
				{
					//	all か後は互換性のあるバージョンかどうかざっくり見る。
					string[] versions = param.Split(c);
					is_version_ok = false;
					for (i = 0; i < versions.Length; i++)
					{
						if (versions[i] == "ALL")
						{
							is_version_ok = true;
							break;
						}
					}
					if (!is_version_ok)
					{
						for (i = 0; i < versions.Length; i++)
						{
							if (Version.Protocol == versions[i])
							{
								is_version_ok = true;
								break;
							}
						}
					}
					continue;
				}

				//	どう見ても使えなそうなら飛ばす。
				if (is_version_ok == false)
					continue;

				//	キーによって見る
				if (key == "TYPEDIR" && param.Length > 0)
				{
					string[] stringValues = param.Split(c);
					// Exactly two fields are required. For example, "TYPEDIR=2,jp" maps 2 to "jp";
					// a line with any other field count is ignored.
					if (stringValues.Length == 2)
					{
						int	typeIndex = Convert.ToInt32(stringValues[0]);
						if (!typeDirectory.ContainsKey(typeIndex))
						{
							typeDirectory.Add(typeIndex, stringValues[1]);
						}
					}
				}
				else if (key == "DEFAULTLANGUAGE" && param.Length > 0)
				{
					DefaultLanguage = param;
				}
				else if (key == "DEFAULTREGION" && param.Length > 0)
				{
					DefaultCountry = param;
				}
				else if (key == "DEFAULTTYPE" && param.Length > 0)
				{
					// The format is market,typeIndex. Each matching line overwrites DefaultType,
					// so the last matching line wins.
					string[] stringValues = param.Split(c);
					MarketType	marketType = MarketTypeHelper.ToMarketType(stringValues[0]);
					if (marketType == App.subMarketType)
					{
						DefaultType = Convert.ToInt32(stringValues[1]);
					}
				}
				else if (key == "TYPE" && param.Length > 0)
				{
					string[] stringValues = param.Split(c);
					MarketType	marketType = MarketTypeHelper.ToMarketType(stringValues[0]);
					// The format is market,typeIndex,country[,country...]. For example,
					// "TYPE=m,3,JP,KR" maps both JP and KR to 3 when m is the current market.
					if (marketType == App.subMarketType && stringValues.Length > 2)
					{
						int typeIndex = Convert.ToInt32(stringValues[1]);
						for (int s = 2; s < stringValues.Length; s++)
						{
							if (!typeCountry.ContainsKey(stringValues[s]))
							{
								typeCountry.Add(stringValues[s], typeIndex);
							}
						}
					}
				}
				else if (key == "EXTERNALLINK" && param.Length > 0)
				{
					string[] stringValues = param.Split(c);
					MarketType	marketType = MarketTypeHelper.ToMarketType(stringValues[0]);
					if (marketType == App.subMarketType)
					{
						// A matching line only ever turns external links off. Fields after the
						// market are ignored, and nothing in this parser turns them back on.
						ENABLE_ExternalLink = false;
					}
				}
				else if (key == "PROMOTIONCODE" && param.Length > 0)
				{
					string[] stringValues = param.Split(c);
					MarketType	marketType = MarketTypeHelper.ToMarketType(stringValues[0]);
					if (marketType == App.subMarketType)
					{
						// Every field after the market is collected, and duplicates are skipped.
						for (int s = 1; s < stringValues.Length; s++)
						{
							if (!promotionCodeLinkSupport.Contains(stringValues[s]))
							{
								promotionCodeLinkSupport.Add(stringValues[s]);
							}
						}
					}
				}

				// 広告
				else if( key == "ADWINDOW" && param.Length > 0 )
				{
					string[] val = param.Split( c );
					// The fields are market, window index, percent, ad type and unit ID, plus an
					// optional conversion ID. A line with fewer than five fields, or with an ad
					// type that converts to INVALID, is dropped.
					if( val.Length >= 5 )
					{
						var market_type = MarketTypeHelper.ToMarketType( val[ 0 ] );
						if( market_type == App.subMarketType )
						{
							var ad_type = AdTypeHelper.ToAdType( val[ 3 ] );
							if( ad_type != AdType.INVALID )
							{
								var setting = new AdSetting();
								setting.type			= ad_type;
								setting.enable			= true;
								setting.windowIndex		= Convert.ToInt32( val[ 1 ] );
								setting.percent			= Convert.ToInt32( val[ 2 ] );
								setting.unitID			= val[ 4 ];
								if( val.Length >= 6 )
								{
									setting.conversionID = val[ 5 ];
								}
								AdSettingManager.Add( setting );
							}
						}
					}
				}
				else if( key == "ADWINDOW_LOCALE" && param.Length > 0 )
				{
					string[] val = param.Split( c );
					// This is laid out like ADWINDOW, but with a country field second that must
					// equal App.country3166. The later fields shift by one, and there is no
					// conversion ID.
					if( val.Length >= 6 )
					{
						var market_type = MarketTypeHelper.ToMarketType( val[ 0 ] );
						if( market_type == App.subMarketType &&
							val[ 1 ].CompareTo( App.country3166 ) == 0 )
						{
							var ad_type = AdTypeHelper.ToAdType( val[ 4 ] );
							if( ad_type != AdType.INVALID )
							{
								AdSettingManager.Add( new AdSetting {
									type			= ad_type,
									enable			= true,
									windowIndex		= Convert.ToInt32( val[ 2 ] ),
									percent			= Convert.ToInt32( val[ 3 ] ),
									unitID			= val[ 5 ]
								} );
							}
						}
					}
				}
			}
		}

		return 0;
	}
}
