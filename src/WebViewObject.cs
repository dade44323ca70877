#if UNITY_EDITOR
using UnityEngine;
using System;

public class WebViewObject : MonoBehaviour
{
	public void Init(string appCallbackSceheme, Action<string> appcallback = null, Action<string> pagefinish = null) { }
	public void Release() { }
	void OnDestroy() { }
	public bool SetMargins(int left, int top, int right, int bottom) { return true; }
	public void SetVisibility(bool v) { }
	public void LoadURL(string url) { }
	public void GoBack() { }
	public void GoForward() { }
	public void EvaluateJS(string js) { }
}
#endif

#if UNITY_IPHONE && !UNITY_EDITOR
using UnityEngine;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

public class WebViewObject : MonoBehaviour
{
	delegate void NSDelegate(IntPtr webview, string x, string y);

	#region Native method calling

	[DllImport("__Internal")]
	private static extern IntPtr _WebViewPlugin_Init(string gameObject, string appSceheme, bool transparent);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_Destroy(IntPtr webView);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_SetMargins(IntPtr webView, int left, int top, int right, int bottom);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_SetVisibility(IntPtr webView, bool visibility);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_LoadURL(IntPtr webView, string url);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_GoBack(IntPtr webView);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_GoForward(IntPtr webView);

	[DllImport("__Internal")]
	private static extern void _WebViewPlugin_EvaluateJS(IntPtr webView, string url);
#endregion

	Action<string> onAppcallbackEvent;
	Action<string> onPageFinishEvent;

	IntPtr webView;

	public void Init(string appCallbackSceheme, Action<string> appcallback = null, Action<string> pagefinish = null)
	{
		onAppcallbackEvent = appcallback;
		onPageFinishEvent = pagefinish;

		webView = _WebViewPlugin_Init(name, appCallbackSceheme, true);
	}

	public void Release()
	{
		OnDestroy();
	}

	void OnDestroy()
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_Destroy(webView);
		webView = IntPtr.Zero;
	}

	public bool SetMargins(int left, int top, int right, int bottom)
	{
		if (webView == IntPtr.Zero)
			return false;
		_WebViewPlugin_SetMargins(webView, left, top, right, bottom);
		return true;
	}

	public void SetVisibility(bool v)
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_SetVisibility(webView, v);
	}

	public void LoadURL(string url)
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_LoadURL(webView, url);
	}

	public void GoBack()
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_GoBack(webView);
	}

	public void GoForward()
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_GoForward(webView);
	}

	public void EvaluateJS(string js)
	{
		if (webView == IntPtr.Zero)
			return;
		_WebViewPlugin_EvaluateJS(webView, js);
	}

	void OnAppcallback(string message)
	{
		if (onAppcallbackEvent != null)
		{
			onAppcallbackEvent(message);
		}
	}

	[AOT.MonoPInvokeCallback(typeof(NSDelegate))]
	static void OnPageFinished(IntPtr webview, string url, string error)
	{
		var self = SceneManager.GetActiveScene()
			.GetRootGameObjects()
			.Select(x => x.GetComponentInChildren<WebViewObject>())
            .SingleOrDefault(x => x != null && x.webView == webview);

		if(self)
        {
			Debug.Log("OnPageFinished:"+url);
			if (self.onPageFinishEvent != null)
			{
				self.onPageFinishEvent(url);
			}
        }
    }
}
#endif
