// Stand-in for the Unity engine's network and device bridges: WWW (reads file:// URLs and answers
// an error for anything else, as this machine has no network), and AndroidJavaClass /
// AndroidJavaObject as a device: the launch intent's data comes from ANDROID_INTENT_DATA, and the
// web view plugin keeps the URL, margins and visibility it is given and reports a page finished.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return bytes == null ? null : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			try {
				var uri = new Uri(url);
				if (!uri.IsFile) {
					error = "Cannot connect to destination host";
					return;
				}
				bytes = File.ReadAllBytes(uri.LocalPath);
			} catch (Exception e) {
				error = e.Message;
			}
		}

		public static string UnEscapeURL(string s, Encoding e)
		{
			return System.Web.HttpUtility.UrlDecode(s, e);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		public readonly string className;
		protected readonly Dictionary<string, object> state = new Dictionary<string, object>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		/// <summary>What the device was told, by method name (the web view: Init, LoadURL, SetMargins, SetVisibility).</summary>
		public object State(string key)
		{
			return state.TryGetValue(key, out var v) ? v : null;
		}

		public void Call(string methodName, params object[] args)
		{
			state[methodName] = args.Length == 1 ? args[0] : args;
			if (className.EndsWith("WebViewPlugin", StringComparison.Ordinal)) {
				WebView(methodName, args);
			}
		}

		private void WebView(string methodName, object[] args)
		{
			switch (methodName) {
			case "LoadURL":
				var url = (string)args[0];
				Console.WriteLine("[webview] shows " + url);
				var objectName = ((object[])state["Init"])[0] as string;
				Engine.After(0f, () => {
					var go = GameObject.Find(objectName);
					if (go != null && !state.ContainsKey("Destroy")) {
						go.SendMessage("OnPageFinished", url);
					}
				});
				break;
			case "SetVisibility":
				Console.WriteLine("[webview] " + ((bool)args[0] ? "visible" : "hidden"));
				break;
			case "SetMargins":
				Console.WriteLine(string.Format("[webview] margins {0},{1},{2},{3}", args));
				break;
			}
		}

		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			}
			return default(T);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (methodName == "GetIntentDataString" && typeof(T) == typeof(string)) {
				return (T)(object)Environment.GetEnvironmentVariable("ANDROID_INTENT_DATA");
			}
			return default(T);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
