/*
 * Checks sign-in to the platform game services through SocialPlatformSDKBridge, from the title
 * buttons and from the first-run offer. The services write lines to the captured output, and the
 * tests search those lines. Setting SOCIAL_SIGNIN to refuse makes sign-in fail; the base class
 * clears it on dispose. After a successful sign-in, the PlayerPrefs key sociallogin_already is
 * set, so the next launch signs in by itself and skips the offer.
 */
using System;
using UnityEngine;
using Xunit;

public class SocialTests : GameTest
{
	/// <summary>
	/// Looked up on each access, since a relaunch builds a new bridge object.
	/// </summary>
	private SocialPlatformSDKBridge Bridge { get { return SocialPlatformSDKBridge.GetObjectInScene(); } }

	[Fact]
	public void LeaderboardButtonSignsInRemembersItAndShowsTheBoards()
	{
		LaunchToTitle();
		Press("btnGPLeaderboard");
		// The indicator panel shows while sign-in runs and is gone once it ends.
		Assert.True(Shown("pnIndicator"));
		host.Wait(1f);

		Assert.False(Shown("pnIndicator"));
		Assert.True(Bridge.isLogin);
		Assert.Equal(1, PlayerPrefs.GetInt("sociallogin_already", 0));
		Assert.Contains("[leaderboards]", output.ToString());
		Press("btnGPAchievement");
		host.Wait(0.5f);
		Assert.Contains("[achievements]", output.ToString());
	}

	[Fact]
	public void YesOnTheFirstRunOfferSignsInAndTheNextStartSignsInByItself()
	{
		Launch();
		Press("btnYes");
		host.Wait(1.5f);
		Assert.True(Bridge.isLogin);
		Assert.Contains("[leaderboards]", output.ToString());

		// After Engine.Reset the relaunch opens no offer dialog and is already signed in.
		Engine.Reset();
		Launch();
		Assert.False(Dialog.isOpen);
		Assert.True(Bridge.isLogin);
	}

	[Theory]
	[InlineData(MarketType.GOOGLEPLAY)]
	[InlineData(MarketType.AMAZONAPPSTORE)]
	public void RefusedSignInShowsTheErrorAndUnlocksTheButtonsWhenClosed(MarketType market)
	{
		Environment.SetEnvironmentVariable("SOCIAL_SIGNIN", "refuse");
		LaunchToTitle();
		// The market is changed only after the title is up, so launch runs with the default
		// market. The refusal must show the same error for both rows.
		App.marketType = market;
		Press("btnGPLeaderboard");
		host.Wait(1f);

		Assert.False(Bridge.isLogin);
		Assert.Contains("dialog: \"Could not sign in to the game service.\" [OK]", host.Look());
		// The buttons stay locked until the error dialog is closed with OK, and nothing is
		// remembered as signed in.
		Assert.True(ButtonManager.IsLock(0));
		Press("btnOk");
		host.Wait(0.5f);
		Assert.False(ButtonManager.IsLock(0));
		Assert.Equal(0, PlayerPrefs.GetInt("sociallogin_already", 0));
	}

	[Fact]
	public void LeaderboardViewShowsTheScoresSentDuringPlay()
	{
		LaunchToTitle();
		Bridge.Login();
		host.Wait(1f);
		Press("btnStart");
		host.Wait(1f);
		// A score set during play must reach the service and appear under RANKINGID_KOBAN in the
		// leaderboard view after 63 s of play.
		App.currentPlayer.score = 4321L;
		host.Wait(63f);

		Bridge.DashboardLeaderboards();
		Assert.Contains(AppSocial.RANKINGID_KOBAN + ": 4321", output.ToString());
	}

	[Theory]
	[InlineData(MarketType.APPSTORE)]
	[InlineData(MarketType.AMAZONAPPSTORE)]
	public void OtherMarketsGoThroughTheirOwnService(MarketType market)
	{
		LaunchToTitle();
		App.marketType = market;
		Bridge.Login();
		host.Wait(1f);
		Assert.True(Bridge.isLogin);
		Assert.NotEqual(string.Empty, Bridge.userID);

		Bridge.SendLeaderboardScore("board.test", 99L);
		var trophy = MasterTrophy.Get("score_1000");
		var record = new AchievementRecord(trophy.id);
		record.complete = true;
		Bridge.SendAchievementUnlock(trophy, record);
		// Only Amazon's service is given a partial unlock, which must appear as 40 percent.
		if (market == MarketType.AMAZONAPPSTORE) {
			Bridge.GetComponent<AppGameCircle>().SendAchievementUnlock("ach.partial", 40.0);
		}
		host.Wait(0.2f);
		Bridge.DashboardLeaderboards();
		Bridge.DashboardAchievement();

		var shown = output.ToString();
		Assert.Contains("board.test: 99", shown);
		// The trophy id shown depends on the market: gamecenter_id for APPSTORE and gamecircle_id
		// otherwise.
		Assert.Contains((market == MarketType.APPSTORE ? trophy.gamecenter_id : trophy.gamecircle_id) + ": 100%", shown);
		if (market == MarketType.APPSTORE) {
			Assert.True(record.uploadSocialPlatform);
		} else {
			Assert.Contains("ach.partial: 40%", shown);
		}
	}

	[Fact]
	public void OnlyTheIconOfTheCurrentMarketShows()
	{
		LaunchToTitle();
		Assert.True(Shown("icoGooglePlayGameServices"));
		Assert.False(Shown("icoGameCenter"));
		Assert.False(Shown("icoGameCircle"));

		App.marketType = MarketType.AMAZONAPPSTORE;
		// Turning each icon off and on makes it check App.marketType again on enable.
		foreach (var icon in GameObject.Find("btnGPLeaderboard").GetComponentsInChildren<GameSocialIcon>(true)) {
			icon.gameObject.SetActive(false);
			icon.gameObject.SetActive(true);
		}
		Assert.False(Shown("icoGooglePlayGameServices"));
		Assert.True(Shown("icoGameCircle"));
	}
}
