// Stand-in for the game-service plugins: Amazon GameCircle (the AGS clients answer through their
// events a moment later, keep submitted scores and achievement progress and print them when an
// overlay opens) and Google Play Games (Activate makes the Social sign-in stand-in active).
using System;
using System.Collections.Generic;
using UnityEngine;

public class AGSProfile
{
	public string alias;
	public string playerId;
}

public class AGSLeaderboard
{
}

public static class AGSClient
{
	public static event Action ServiceReadyEvent;
	public static event Action<string> ServiceNotReadyEvent;

	private static bool ready;

	internal static void Reset()
	{
		ready = false;
	}

	public static bool IsServiceReady()
	{
		return ready;
	}

	/// <summary>Signs in a moment later; SOCIAL_SIGNIN=refuse makes the service answer not ready.</summary>
	public static void Init(bool supportsLeaderboards, bool supportsAchievements, bool supportsWhispersync)
	{
		Engine.After(0.5f, () => {
			ready = Environment.GetEnvironmentVariable("SOCIAL_SIGNIN") != "refuse";
			if (ready) {
				ServiceReadyEvent?.Invoke();
			}
			else {
				ServiceNotReadyEvent?.Invoke("sign-in refused");
			}
		});
	}

	public static void SetPopUpEnabled(bool enabled)
	{
	}

	public static void SetPopUpLocation(Enum location)
	{
	}

	public static void ShowGameCircleOverlay()
	{
		AGSLeaderboardsClient.ShowLeaderboardsOverlay();
		AGSAchievementsClient.ShowAchievementsOverlay();
	}
}

public static class AGSLeaderboardsClient
{
	public static event Action<string> SubmitScoreSucceededEvent;
	public static event Action<string, string> SubmitScoreFailedEvent;
	public static event Action<string> RequestLeaderboardsFailedEvent;
	public static event Action<List<AGSLeaderboard>> RequestLeaderboardsSucceededEvent;

	public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

	public static void Initialize()
	{
	}

	public static void SubmitScore(string leaderboardId, long score)
	{
		Engine.After(0f, () => {
			if (!AGSClient.IsServiceReady()) {
				SubmitScoreFailedEvent?.Invoke(leaderboardId, "service not ready");
				return;
			}
			if (!scores.TryGetValue(leaderboardId, out var best) || score > best) {
				scores[leaderboardId] = score;
			}
			SubmitScoreSucceededEvent?.Invoke(leaderboardId);
		});
	}

	public static void ShowLeaderboardsOverlay()
	{
		Console.WriteLine("[gamecircle leaderboards]" + (scores.Count == 0 ? " none" : string.Empty));
		foreach (var kv in scores) {
			Console.WriteLine("  " + kv.Key + ": " + kv.Value);
		}
	}
}

public static class AGSAchievementsClient
{
	public static event Action<string> UpdateAchievementSucceededEvent;
	public static event Action<string, string> UpdateAchievementFailedEvent;

	public static readonly Dictionary<string, float> progress = new Dictionary<string, float>();

	public static void Initialize()
	{
	}

	public static void UpdateAchievementProgress(string achievementId, float percent)
	{
		Engine.After(0f, () => {
			if (!AGSClient.IsServiceReady()) {
				UpdateAchievementFailedEvent?.Invoke(achievementId, "service not ready");
				return;
			}
			progress[achievementId] = Math.Max(percent, progress.TryGetValue(achievementId, out var p) ? p : 0f);
			UpdateAchievementSucceededEvent?.Invoke(achievementId);
		});
	}

	public static void ShowAchievementsOverlay()
	{
		Console.WriteLine("[gamecircle achievements]" + (progress.Count == 0 ? " none" : string.Empty));
		foreach (var kv in progress) {
			Console.WriteLine("  " + kv.Key + ": " + kv.Value + "%");
		}
	}
}

public static class AGSProfilesClient
{
	public static event Action<AGSProfile> PlayerAliasReceivedEvent;
	public static event Action<string> PlayerAliasFailedEvent;

	public static void Initialize()
	{
	}

	public static void RequestLocalPlayerProfile()
	{
		Engine.After(0f, () => {
			if (AGSClient.IsServiceReady()) {
				PlayerAliasReceivedEvent?.Invoke(new AGSProfile { alias = "Player", playerId = "local-player" });
			}
			else {
				PlayerAliasFailedEvent?.Invoke("service not ready");
			}
		});
	}
}

public static class AGSWhispersyncClient
{
	public static void Initialize()
	{
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : UnityEngine.SocialPlatforms.Local
	{
		public static PlayGamesPlatform Instance { get; private set; }

		/// <summary>Makes this platform the one Social answers through; a fresh one after an engine reset.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (!(Social.Active is PlayGamesPlatform)) {
				Instance = new PlayGamesPlatform();
				Social.Active = Instance;
			}
			return Instance;
		}
	}
}
