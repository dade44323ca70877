// Stand-in for Unity's Social API and a sign-in service behind it: Authenticate succeeds a moment
// later unless SOCIAL_SIGNIN=refuse; ReportScore and ReportProgress keep the best score per
// leaderboard and the progress per achievement; the leaderboard and achievement UIs print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string id { get; }
		string userName { get; }
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public class LocalUser : ILocalUser
	{
		public string id { get; private set; }
		public string userName { get; private set; }
		public bool authenticated { get; private set; }

		public void Authenticate(Action<bool> callback)
		{
			// The service answers on a later frame, as a real sign-in does.
			Engine.After(0.5f, () => {
				authenticated = Environment.GetEnvironmentVariable("SOCIAL_SIGNIN") != "refuse";
				id = authenticated ? "local-player" : null;
				userName = authenticated ? "Player" : null;
				callback(authenticated);
			});
		}
	}

	public class Local
	{
		public readonly LocalUser localUser = new LocalUser();
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			var ok = localUser.authenticated;
			if (ok && (!scores.TryGetValue(board, out var best) || score > best)) {
				scores[board] = score;
			}
			Engine.After(0f, () => callback(ok));
		}

		public void ReportProgress(string achievementID, double value, Action<bool> callback)
		{
			var ok = localUser.authenticated;
			if (ok) {
				progress[achievementID] = Math.Max(value, progress.TryGetValue(achievementID, out var v) ? v : 0.0);
			}
			Engine.After(0f, () => callback(ok));
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("[leaderboards]" + (scores.Count == 0 ? " none" : string.Empty));
			foreach (var kv in scores) {
				Console.WriteLine("  " + kv.Key + ": " + kv.Value);
			}
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[achievements]" + (progress.Count == 0 ? " none" : string.Empty));
			foreach (var kv in progress) {
				Console.WriteLine("  " + kv.Key + ": " + kv.Value + "%");
			}
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static Local Active = new Local();

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}
