#if UNITY_ANDROID && !UNITY_EDITOR
using UnityEngine;
using System;

public class WebViewObject : MonoBehaviour
{
	Action<string> onAppcallbackEvent;
	Action<string> onPageFinishEvent;

	AndroidJavaObject webView;

	public void Init(string appCallbackSceheme, Action<string> appcallback = null, Action<string> pagefinish = null)
	{
		onAppcallbackEvent = appcallback;
		onPageFinishEvent = pagefinish;

		webView = new AndroidJavaObject("jp.co.linkkit.unitywebview.WebViewPlugin");
		webView.Call("Init", name, appCallbackSceheme, true);
	}

	public void Release()
	{
		OnDestroy();
	}

	void OnDestroy()
	{
		if (webView == null)
			return;
		webView.Call("Destroy");
		webView.Dispose();
		webView = null;
	}

	public bool SetMargins(int left, int top, int right, int bottom)
	{
		if (webView == null)
			return false;
		webView.Call("SetMargins", left, top, right, bottom);
		return true;
	}

	public void SetVisibility(bool v)
	{
		if (webView == null)
			return;
		webView.Call("SetVisibility", v);
	}

	public void LoadURL(string url)
	{
		if (webView == null)
			return;
		webView.Call("LoadURL", url);
	}

	public void GoBack()
	{
		if (webView == null)
			return;
		webView.Call("URLBack");
	}

	public void GoForward()
	{
		if (webView == null)
			return;
		webView.Call("URLForward");
	}

	public void EvaluateJS(string js)
	{
		if (webView == null)
			return;
		webView.Call("LoadURL", "javascript:" + js);
	}

	public void OnCallFromJS(string message)
	{
		if (onAppcallbackEvent != null)
		{
			onAppcallbackEvent(message);
		}
	}

	public void OnPageFinished(string url)
	{
		if (onPageFinishEvent != null)
		{
			onPageFinishEvent(url);
		}
	}

	void OnWSAPageFinished(string url, string error)
	{
		if (onPageFinishEvent != null)
		{
			onPageFinishEvent(url);
		}
	}
}
#endif
