// Stand-in for the SmartBeat crash-reporting SDK: keeps what init, enableScreenshot, enableLog and
// onPause set, and prints it.
using System;

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static string AppKey { get; private set; }
		public static bool Enabled { get; private set; }
		public static bool Screenshot { get; private set; }
		public static bool Log { get; private set; }
		public static bool Paused { get; private set; }

		public static void init(string appKey, bool enabled)
		{
			AppKey = appKey;
			Enabled = enabled;
			Console.WriteLine("[smartbeat] init " + (enabled ? "enabled" : "disabled"));
		}

		public static void enableScreenshot()
		{
			Screenshot = true;
			Console.WriteLine("[smartbeat] screenshots on");
		}

		public static void enableLog()
		{
			Log = true;
			Console.WriteLine("[smartbeat] log on");
		}

		public static void onPause(bool pause)
		{
			Paused = pause;
			Console.WriteLine("[smartbeat] " + (pause ? "paused" : "resumed"));
		}
	}
}
