#if UNITY_WSA && !UNITY_EDITOR
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class WebViewObject : MonoBehaviour
{
	[DllImport("WSAWebView")]
	private static extern IntPtr _CWebViewPlugin_Init(string gameObject);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_Destroy(IntPtr instance);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_SetMargins(IntPtr instance, int left, int top, int right, int bottom);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_SetVisibility(IntPtr instance, bool visibility);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_LoadURL(IntPtr instance, string url);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_GoBack(IntPtr instance);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_GoForward(IntPtr instance);

	[DllImport("WSAWebView")]
	private static extern void _CWebViewPlugin_EvaluateJS(IntPtr instance, string url);

	Action<string> onAppcallbackEvent;
	Action<string> onPageFinishEvent;

	IntPtr instance;

	public void Init(string appCallbackSceheme, Action<string> appcallback = null, Action<string> pagefinish = null)
	{
		onAppcallbackEvent = appcallback;
		onPageFinishEvent = pagefinish;

		instance = _CWebViewPlugin_Init(name);
	}

	public void Release()
	{
		OnDestroy();
	}

	void OnDestroy()
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_Destroy(instance);
		instance = IntPtr.Zero;
	}

	public bool SetMargins(int left, int top, int right, int bottom)
	{
		if (instance == IntPtr.Zero)
			return false;
		_CWebViewPlugin_SetMargins(instance, left, top, right, bottom);
		return true;
	}

	public void SetVisibility(bool v)
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_SetVisibility(instance, v);
	}

	public void LoadURL(string url)
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_LoadURL(instance, url);
	}

	public void GoBack()
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_GoBack(instance);
	}

	public void GoForward()
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_GoForward(instance);
	}

	public void EvaluateJS(string js)
	{
		if (instance == IntPtr.Zero)
			return;
		_CWebViewPlugin_EvaluateJS(instance, js);
	}

	void OnWSAPageStarted(string url)
	{
		Debug.Log(string.Format("CallOnStarted[{0}]", url));
	}

	void OnWSAPageFinished(String url, String error)
	{
		Debug.Log(String.Format("CallOnLoaded[{0}] error={1}", url, error));

		if (onPageFinishEvent != null)
		{
			onPageFinishEvent(url);
		}

	}

	void OnWSALoadError(String message)
	{
		Debug.Log(String.Format("CallOnError[{0}]", message));
	}

	void OnWSAHttpError(String statusCode)
	{
		Debug.Log(String.Format("CallOnHttpError[{0}]", statusCode));
	}
}
#endif
