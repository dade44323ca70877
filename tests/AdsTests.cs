/*
 * Runs the ad features end to end through the GameTest host. Each test launches to the title,
 * feeds ad window settings through LocaleSettings, and drives AdvertiseView, AdSettingManager,
 * AdjustScreenAnchor or the interstitial. It then checks the printed "[ads]" lines, the scene
 * objects and the banner sizes. Each Configure call replaces the settings with VERSION=ALL plus
 * the given lines, with the country set to US.
 */
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
	private const string Settings = "VERSION=ALL\n";

	private static AdvertiseView View { get { return AdvertiseView.GetObjectInScene(); } }

	/// <summary>
	/// Semicolons become newlines so one string can carry several setting lines. The country is
	/// reset to US first, so a test that switched to JP is back in US after the next call.
	/// </summary>
	private static void Configure(string lines)
	{
		App.country3166 = "US";
		LocaleSettings.Initialize(Settings + lines.Replace(";", "\n"));
	}

	[Fact]
	public void BannerShowsWithItsPlaneAndTheTouchOffTargetStopsIt()
	{
		LaunchToTitle();
		Assert.Contains("banner: shown 1020x150", host.Look());
		var plane = GameObject.Find("AdIgnorePlane").GetComponent<UIWidget>();
		Assert.Equal(1020, plane.width);
		Assert.Equal(150, plane.height);

		Press("AdTouchOff");
		Assert.False(View.IsAdView);
		Assert.Empty(GameObject.FindGameObjectsWithTag("AdvertiseIgnorePlane"));
		Assert.Contains("[ads] admob banner hides", output.ToString());
	}

	/// <summary>
	/// Window 2 has its own MICROSOFTAD line, so Begin(2) must print that the admob banner hides
	/// and the microsoft banner shows unit-m. After End, AdNext must print nothing. The whole
	/// output then holds exactly one "banner next", which Split turns into 2 pieces.
	/// </summary>
	[Fact]
	public void NextAdvancesOnlyTheCurrentNetworkAndEndRefreshesTheUI()
	{
		LaunchToTitle();
		Configure("ADWINDOW=GOOGLEPLAY,0,100,ADMOB,unit-a;ADWINDOW=GOOGLEPLAY,2,100,MICROSOFTAD,unit-m");
		AdvertiseView.Begin(2);
		Assert.Contains("[ads] admob banner hides", output.ToString());
		Assert.Contains("[ads] microsoft banner shows unit-m", output.ToString());
		Assert.Equal(600f, View.BannerArea.width);

		View.AdNext();
		Assert.Contains("microsoft banner next", output.ToString());
		Assert.DoesNotContain("admob banner next", output.ToString());

		AdvertiseView.End();
		Assert.False(View.IsAdView);
		Assert.False(Shown("AdIgnorePlane"));
		View.AdNext();
		Assert.Equal(2, output.ToString().Split("banner next").Length);
	}

	/// <summary>
	/// In US, window 1 has no GOOGLEPLAY line of its own, because its JP locale line and its
	/// APPSTORE line don't count. GetAdSetting(1, true) must therefore give window 0's IADBANNER,
	/// whose banner area is 66 high, while GetAdSetting(1, false) gives null.
	/// </summary>
	[Fact]
	public void WindowSettingsDecideWhatShows()
	{
		LaunchToTitle();

		// A window without a setting falls back to window 0; a locale line counts only in its country.
		Configure("ADWINDOW=GOOGLEPLAY,0,100,IADBANNER,unit-i;ADWINDOW_LOCALE=GOOGLEPLAY,JP,1,100,ADMOB,unit-jp;ADWINDOW=APPSTORE,1,100,ADMOB,unit-ios");
		Assert.Equal(AdType.IADBANNER, AdSettingManager.GetAdSetting(1, true).type);
		AdvertiseView.Begin(1);
		Assert.True(View.IsAdView);
		Assert.Equal(66f, View.BannerArea.height);
		Assert.Null(AdSettingManager.GetAdSetting(1, false));

		App.country3166 = "JP";
		LocaleSettings.Initialize(Settings + "ADWINDOW_LOCALE=GOOGLEPLAY,JP,1,100,ADMOB,unit-jp");
		Assert.Equal("unit-jp", AdSettingManager.GetAdSetting(1, false).unitID);

		// A network switched off shows nothing.
		Configure("ADWINDOW=GOOGLEPLAY,0,100,MICROSOFTAD,unit-m");
		AdvertiseView.End();
		AdSettingManager.MICROSOFTAD_ENABLE = false;
		try {
			AdvertiseView.Begin(0);
			Assert.False(View.IsAdView);
		} finally {
			AdSettingManager.MICROSOFTAD_ENABLE = true;
		}

		// Amazon ads only where amazonAdSupport lists the country, or ALL.
		Configure(string.Empty);
		AdSettingManager.amazonAdSupport.Add("JP");
		AdSettingManager.Add(new AdSetting { type = AdType.AMAZONAD, enable = true, windowIndex = 0, unitID = "amz" });
		Assert.Null(AdSettingManager.GetAdSetting(0, true));
		AdSettingManager.amazonAdSupport.Add("ALL");
		AdSettingManager.Add(new AdSetting { type = AdType.AMAZONAD, enable = true, windowIndex = 0, unitID = "amz" });
		Assert.Equal("amz", AdSettingManager.GetAdSetting(0, true).unitID);
	}

	[Fact]
	public void AnchorMovesByTheIAdBannerHeightOnlyForAnIAdWindow()
	{
		LaunchToTitle();
		var go = new GameObject("anchor");
		var anchor = go.AddComponent<UIAnchor>();
		anchor.side = UIAnchor.Side.Top;
		var adjust = go.AddComponent<AdjustScreenAnchor>();
		adjust.type = AdjustScreenAnchor.TranslateType.IADBANNER;

		// Refresh(0f, 10f) puts a Top anchor 10 pixels down. An IADBANNER window adds the 66-pixel
		// banner height, so -10 - 66 = -76, while an ADMOB window leaves the offset at -10.
		Configure("ADWINDOW=GOOGLEPLAY,0,100,IADBANNER,unit-i");
		adjust.Refresh(0f, 10f);
		Assert.Equal(-76f, anchor.pixelOffset.y);

		Configure("ADWINDOW=GOOGLEPLAY,0,100,ADMOB,unit-a");
		adjust.Refresh(0f, 10f);
		Assert.Equal(-10f, anchor.pixelOffset.y);
	}

	/// <summary>
	/// A second AdmobInterstitial must be gone within 0.1 seconds while Instance stays the first
	/// one. The first must then survive loading the Game level still open, and Release must close
	/// it with no result JSON.
	/// </summary>
	[Fact]
	public void InterstitialOpensForAWindowClosesOnReleaseAndNeverPays()
	{
		LaunchToTitle();
		var manager = new GameObject("AdmobManager").AddComponent<GoogleAdmobInterstitialManager>();
		var go = new GameObject("AdmobInterstitial");
		var ad = go.AddComponent<AdmobInterstitial>();
		ad.interstitialManager = manager;
		var second = new GameObject("AdmobInterstitial2");
		second.AddComponent<AdmobInterstitial>();
		host.Wait(0.1f);
		Assert.True(second == null);
		Assert.Same(ad, AdmobInterstitial.Instance);

		ad.Open(0);
		Assert.True(ad.isOpen);
		host.Wait(0.1f);
		Assert.Contains("[ads] interstitial shows banner-window-0", output.ToString());

		Application.LoadLevel("Game");
		host.Wait(0.5f);
		Assert.True(ad != null);
		Assert.True(ad.isOpen);
		ad.Release();
		Assert.False(ad.isOpen);
		Assert.Contains("[ads] interstitial hides", output.ToString());
		Assert.Null(ad.lastResultJsonString);
	}
}
