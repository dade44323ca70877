/*
 * Drives the game through Launch, Press, host.Wait and host.Execute from GameTest and checks
 * startup. It covers the loaded scene, the save file, trophies and texts, the frame rate, the
 * sign-in prompt, the help panel, the dialog buttons and the back key. Engine.Reset followed by
 * Launch stands in for a restart, so anything that survives it must come from the save file or
 * PlayerPrefs.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void LaunchLoadsDataCreatesTheSaveAndOpensTheGameScene()
	{
		Launch();

		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(File.Exists(ABPath.SaveData("appv2gp.dat", 1)));
		Assert.NotNull(MasterTrophy.GetAll());
		Assert.Equal("Sign in to the game service to keep your rank on the leaderboards?", Text.Get("START_1"));
		Assert.Equal(30, Application.targetFrameRate);

		// The score set here must come back after Engine.Reset and a second Launch, which shows
		// SaveData.Save wrote it to the save file checked above.
		App.currentPlayer.score = 777L;
		SaveData.Save();
		Engine.Reset();
		Launch();
		Assert.Equal(777L, (long)App.currentPlayer.score);
	}

	[Fact]
	public void StartingAtGameGoesThroughInitialize()
	{
		// Even when the launch starts at "Game", AppInitialize.isInitialize ends up true and the
		// title panel shows after a one-second wait.
		Launch("Game");
		host.Wait(1f);

		Assert.True(AppInitialize.isInitialize);
		Assert.Equal("Game", Application.loadedLevelName);
		Assert.True(Shown("pnTitle"));
	}

	[Fact]
	public void JapaneseCultureLoadsTheJapaneseTexts()
	{
		CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
		Launch();

		Assert.Equal("ja", App.lang639);
		Assert.Contains("ランキング", host.Look());
	}

	[Fact]
	public void TitleOffersSignInOnceThenHelpOpensAndCloses()
	{
		Launch();
		Assert.True(Shown("pnTitleLogo"));
		Assert.True(Shown("pnTitle"));
		Assert.Contains("start_", host.Look());
		Assert.True(Dialog.isOpen);
		Assert.Contains("\"Sign in to the game service", host.Look());

		// Declining stores 1 under "sociallogin_message", and because of that the dialog stays
		// closed after the restart at the end of this test.
		Press("btnNo");
		host.Wait(0.5f);
		Assert.False(Dialog.isOpen);
		Assert.Equal(1, PlayerPrefs.GetInt("sociallogin_message", 0));

		Press("btnHelp");
		host.Wait(0.5f);
		Assert.True(Shown("pnTitleHelp"));
		Press("btnHelpClose");
		host.Wait(0.5f);
		Assert.False(Shown("pnTitleHelp"));

		Engine.Reset();
		Launch();
		Assert.False(Dialog.isOpen);
	}

	[Fact]
	public void BackKeyOnTheTitleEndsTheProgram()
	{
		LaunchToTitle();
		Assert.False(host.Quit);

		host.Execute("key escape");
		Assert.True(host.Quit);
	}

	[Fact]
	public void DialogButtonsCloseItAndTheBackKeyPressesCancel()
	{
		Launch();
		Assert.Contains("[Sign in] [Later]", host.Look());
		// On the open sign-in dialog the back key closes it as button 1, the "Later" side, and
		// does not quit, unlike the back key on the title.
		host.Execute("key escape");
		host.Wait(0.5f);
		Assert.False(Dialog.isOpen);
		Assert.Equal(1, Dialog.lastButton);
		Assert.False(host.Quit);

		Dialog.Open("Ok", "Hello");
		host.Wait(0.5f);
		Assert.Contains("dialog: \"Hello\" [OK]", host.Look());
		Press("btnOk");
		host.Wait(0.5f);
		Assert.False(Dialog.isOpen);
		Assert.Equal(GenericDialog.BUTTON_POSITIVE, Dialog.lastButton);
	}
}
