// Stand-in for the Unity engine's static services: Time, Application, Screen, Input, PlayerPrefs,
// Resources (the game's Resources folder beside the program, and assets the host registers),
// Debug and AudioSettings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }

		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			time += step * timeScale;
			realtimeSinceStartup += step;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			time = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
		}
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		internal static string loadedLevelNameValue = string.Empty;

		public static string loadedLevelName { get { return loadedLevelNameValue; } }

		/// <summary>PERSISTENT_DATA_PATH, or persistent/ under the working folder.</summary>
		public static string persistentDataPath
		{
			get {
				var env = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "persistent") : env;
			}
		}

		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name);
		}

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.QuitRequested = true;
		}

		internal static void Reset()
		{
			targetFrameRate = -1;
			loadedLevelNameValue = string.Empty;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen;

		/// <summary>
		/// Takes effect at once, unlike Unity, which switches the resolution at the end of the
		/// frame.
		/// </summary>
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}
	}

	/// <summary>Keeps its values in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get {
				if (values == null) {
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath)) {
						foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8)) {
							var i = line.IndexOf('=');
							if (i > 0) {
								values[line.Substring(0, i)] = line.Substring(i + 1);
							}
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out var v) && int.TryParse(v, out var n) ? n : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		public static void Save()
		{
			if (values == null) {
				return;
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			var sb = new StringBuilder();
			foreach (var kv in values) {
				sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
		}

		internal static void Reset()
		{
			values = null;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>The game's Resources folder beside the program, and assets the host registers.</summary>
	public static class Resources
	{
		private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		public static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		/// <summary>Registers a scene asset under a path, as Unity's asset database would hold it.</summary>
		public static void Register(string path, Object asset)
		{
			registered[path] = asset;
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			if (registered.TryGetValue(path, out var asset) && type.IsInstanceOfType(asset)) {
				asset.destroyed = false;
				return asset;
			}
			foreach (var file in Candidates(path)) {
				var loaded = FromFile(file);
				if (loaded != null && type.IsInstanceOfType(loaded)) {
					return loaded;
				}
			}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			var list = new List<Object>();
			var prefix = path.TrimEnd('/') + "/";
			foreach (var kv in registered) {
				if (kv.Key == path || kv.Key.StartsWith(prefix, StringComparison.Ordinal)) {
					kv.Value.destroyed = false;
					list.Add(kv.Value);
				}
			}
			var dir = Path.Combine(Folder, path);
			if (Directory.Exists(dir)) {
				var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (var file in files) {
					var loaded = FromFile(file);
					if (loaded != null) {
						list.Add(loaded);
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>The asset is gone (equal to null) until it is loaded again.</summary>
		public static void UnloadAsset(Object asset)
		{
			if (asset is GameObject || asset is Component) {
				throw new ArgumentException("UnloadAsset may only be used on individual assets");
			}
			asset.destroyed = true;
		}

		private static IEnumerable<string> Candidates(string path)
		{
			var dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			var name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) {
				yield break;
			}
			foreach (var file in Directory.GetFiles(dir, name + ".*")) {
				yield return file;
			}
		}

		/// <summary>
		/// Only .txt, .bytes and .wav files load; any other file gives null here, whereas Unity
		/// also imports textures, prefabs and other asset types.
		/// </summary>
		private static Object FromFile(string file)
		{
			var name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant()) {
			case ".txt":
			case ".bytes":
				return new TextAsset { name = name, text = File.ReadAllText(file, Encoding.UTF8) };
			case ".wav":
				return AudioClip.FromWave(name, File.ReadAllBytes(file));
			default:
				return null;
			}
		}

		internal static void Reset()
		{
			registered.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class AudioSettings
	{
		/// <summary>The audio clock: unscaled seconds since start.</summary>
		public static double dspTime { get { return Time.realtimeSinceStartup; } }
	}
}
