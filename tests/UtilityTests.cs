/*
 * Checks the smaller helpers directly: crash reporting across pause and resume, launch links read
 * from ANDROID_INTENT_DATA, the settings file, protocol version lists, header checks on downloaded
 * images, bounce tweens, string tag helpers, a timer, the tab-separated master parser, and
 * ObscuredDateTime with its cheating detector from the AntiCheat library. Only the crash reporting
 * test and the string and timer test launch the game.
 */
using System;
using System.IO;
using System.Text;
using CodeStage.AntiCheat.Detectors;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class UtilityTests : GameTest
{
	[Fact]
	public void CrashReportingStartsWithScreenshotsAndLogsAndFollowsPauses()
	{
		Launch("Initialize", 0f);
		Assert.True(SmartBeat.SmartBeat.Enabled && SmartBeat.SmartBeat.Screenshot && SmartBeat.SmartBeat.Log);
		host.Execute("pause");
		Assert.True(SmartBeat.SmartBeat.Paused);
		host.Execute("resume");
		Assert.False(SmartBeat.SmartBeat.Paused);
	}

	[Fact]
	public void LaunchLinkOfTheGamesSchemeGivesItsParameters()
	{
		// Refresh reads the link from ANDROID_INTENT_DATA, and everything after "://" becomes
		// RawURI with percent escapes decoded, so "b=x%20y" gives "x y". A link with another
		// scheme, or no link at all, makes it return false and leaves no parameters.
		URLSchemeArgs.BaseURLScheme = App.APP_URLSCHEME;
		try {
			Environment.SetEnvironmentVariable("ANDROID_INTENT_DATA", "lk0025sa://a=1&b=x%20y");
			Assert.True(URLSchemeArgs.Refresh());
			Assert.Equal("a=1&b=x y", URLSchemeArgs.RawURI);
			Assert.Equal("x y", URLSchemeArgs.GetParam("b"));
			Assert.Equal("1", URLSchemeArgs.GetParam("a"));
			Assert.Null(URLSchemeArgs.GetParam("c"));

			Environment.SetEnvironmentVariable("ANDROID_INTENT_DATA", "other://a=1");
			Assert.False(URLSchemeArgs.Refresh());
			Assert.Null(URLSchemeArgs.GetParam("a"));
			Environment.SetEnvironmentVariable("ANDROID_INTENT_DATA", null);
			Assert.False(URLSchemeArgs.Refresh());
		} finally {
			// The variable is process-wide, so it is cleared even when an assertion fails, keeping
			// later tests from seeing a leftover link.
			Environment.SetEnvironmentVariable("ANDROID_INTENT_DATA", null);
		}
	}

	[Fact]
	public void SettingsVersionAndDownloadedImageChecks()
	{
		Directory.CreateDirectory(folder);
		var settings = Path.Combine(folder, "misc.txt");
		// Initialize returns 1 while the settings file is missing, when FileRead also reports
		// false, and returns 0 once the file holds a comment line and a key=value line.
		Assert.Equal(1, MiscSettings.Initialize(settings));
		byte[] none;
		Assert.False(IOMasterFile.FileRead(settings, out none));
		File.WriteAllText(settings, "# comment\nARCHER_UPGRADEID=1,2\n");
		Assert.Equal(0, MiscSettings.Initialize(settings));

		// A comma-separated list of two entries passes, and the single entry alone fails.
		Assert.True(Version.ProtocolVersionCheck("20130101a, 20141201a"));
		Assert.False(Version.ProtocolVersionCheck("20130101a"));

		Func<byte[], bool> check = bytes => {
			var file = Path.Combine(folder, "image.bin");
			File.WriteAllBytes(file, bytes);
			return new WWW("file://" + file).isAvailableTextureFormat();
		};
		Assert.True(check(new byte[] { 255, 216, 255, 224, 0, 16, 74, 70, 73, 70, 0, 1 }));
		Assert.True(check(new byte[] { 255, 216, 255, 225, 0, 16, 69, 120, 105, 102, 0, 0 }));
		Assert.True(check(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13 }));
		Assert.False(check(new byte[] { 71, 73, 70, 56, 57, 97, 1, 0, 1, 0, 0, 0 }));
		Assert.False(check(new byte[] { 137, 80, 78, 71 }));
		Assert.False(new WWW("http://example.test/a.png").isAvailableTextureFormat());
	}

	[Fact]
	public void BounceTweensDipBackOnTheirWayToTheEnd()
	{
		var bounceOut = new SimpleTween.Tween(SimpleTween.Method.BounceOut, false, Vector2.zero, new Vector2(100f, 0f));
		// Between 0.72 and 0.8 of the way the BounceOut value drops before it lands on 100 at 1,
		// and BounceIn drops between 0.2 and 0.27.
		Assert.True(bounceOut.LinearInterpolate(0.8f).x < bounceOut.LinearInterpolate(0.72f).x);
		Assert.Equal(100f, bounceOut.LinearInterpolate(1f).x, 3);
		var bounceIn = new SimpleTween.Tween(SimpleTween.Method.BounceIn, false, Vector2.zero, new Vector2(100f, 0f));
		Assert.True(bounceIn.LinearInterpolate(0.27f).x < bounceIn.LinearInterpolate(0.2f).x);
	}

	[Fact]
	public void StringHelpersEncodingAndTimer()
	{
		int start, last;
		// FindTag returns the text with the tag pair removed and sets start to the index of the
		// opening tag, 1 here. Without the tag the text comes back unchanged and start is -1.
		Assert.Equal("axc", "a<b>x</b>c".FindTag("b", out start, out last));
		Assert.Equal(1, start);
		Assert.Equal("abc", "abc".FindTag("b", out start, out last));
		Assert.Equal(-1, start);
		string bef, mid, aft;
		"12<t>34</t>56".FindTag("t", out bef, out mid, out aft, out start, out last);
		Assert.Equal(new[] { "12", "34", "56" }, new[] { bef, mid, aft });
		// RemoveTag also strips an opening tag that has no closing tag. ResizeAndReplaceEnd cuts
		// the text to 3 characters and then appends the optional ending.
		Assert.Equal("a b c", "a <i>b</i> <i>c".RemoveTag("i"));
		Assert.Equal("abc...", "abcdef".ResizeAndReplaceEnd(3, "..."));
		Assert.Equal("abc", "abcdef".ResizeAndReplaceEnd(3));

		Assert.Equal("日本", SsEncoding.ConvertTo(Encoding.Unicode, SsEncoding.UTF8, "日本"));

		LaunchToTitle();
		SsTimer.StartTimer();
		host.Wait(0.5f);
		// ElapsedTime counts milliseconds, so a 0.5 s wait must read between 450 and 550.
		Assert.InRange(SsTimer.ElapsedTime(), 450f, 550f);
	}

	[Fact]
	public void MasterParserTrimsAndTellsEmptyFromMissingColumns()
	{
		// The 4 is the column count. The first ReadLine consumes "a\tb" without it being
		// inspected. Cells are trimmed, an empty cell between two tabs gives string.Empty, and a
		// column past the end of the row gives null.
		var parser = new AsciiMasterParser(4, "a\tb\n  x  \t\t3\n1.5\t7\n");
		Assert.True(parser.ReadLine());
		Assert.True(parser.ReadLine());
		Assert.Equal("x", parser.String(0));
		Assert.Equal(string.Empty, parser.String(1));
		Assert.Equal(3, parser.Integer(2));
		Assert.Null(parser.String(3));
		Assert.True(parser.ReadLine());
		Assert.Equal(1.5f, parser.Float(0));
		Assert.Equal(7L, parser.Integer64(1));
		Assert.False(parser.ReadLine());
	}

	[Fact]
	public void ObscuredDateKeepsItsValueAcrossKeysAndReportsTampering()
	{
		var date = new DateTime(2020, 5, 17, 10, 30, 0);
		ObscuredDateTime obscured = date;
		// After a key change the value reads back the same, and a copy rebuilt with SetEncrypted
		// from Encrypt compares equal to it.
		ObscuredDateTime.SetNewCryptoKey(4242);
		Assert.Equal(date, (DateTime)obscured);
		Assert.True(obscured == date);
		var restored = default(ObscuredDateTime);
		restored.SetEncrypted(ObscuredDateTime.Encrypt(date));
		Assert.Equal(date, (DateTime)restored);
		Assert.True(obscured.Equals((object)restored));
		Assert.Equal(TimeSpan.FromHours(1), (obscured + TimeSpan.FromHours(1)) - obscured);
		Assert.Equal(date, ObscuredDateTime.Decrypt(obscured.GetEncrypted()));
		Assert.Equal(DateTime.MinValue, (DateTime)default(ObscuredDateTime));

		var min = date.AddHours(1);
		// Clip raises a value that lies below min up to min, both in what it returns and in the
		// ref argument.
		Assert.Equal(min, (DateTime)ObscuredDateTime.Clip(ref obscured, min, min.AddHours(1)));
		Assert.Equal(min, (DateTime)obscured);

		var reports = 0;
		// While detection runs, swapping the encrypted value of watched for another date calls the
		// callback once. After StopDetection the same kind of swap on obscured adds no report.
		ObscuredCheatingDetector.StartDetection(() => reports++);
		try {
			ObscuredDateTime watched = date;
			Assert.Equal(date, (DateTime)watched);
			Assert.Equal(0, reports);
			watched.SetEncrypted(ObscuredDateTime.Encrypt(date.AddDays(1)));
			Assert.Equal(1, reports);
		} finally {
			ObscuredCheatingDetector.StopDetection();
		}
		obscured.SetEncrypted(ObscuredDateTime.Encrypt(date));
		Assert.Equal(1, reports);
	}
}
