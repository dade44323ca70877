/*
 * Shows a web page in a native web view placed over the screen area of an NGUI widget. OpenURL
 * wires the close buttons to release the view and call the given callback, converts the widget's
 * corners to screen pixels to set the top and bottom margins, and then loads the page. The panel
 * is subscribed to screen-resolution change events from Awake until OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections;


public class WebviewPanel : MonoBehaviour
{
	public WebViewObject webview;
    public UIEventListener button;
    public UIEventListener subButton;
	public UIWidget refViewArea;

    private bool isSubButton;


    void Awake()
    {
		GUICameraResize.screenResolutionChangeEvent += OnScreenChangeNotify;
    }


    void OnDestroy()
    {
		GUICameraResize.screenResolutionChangeEvent -= OnScreenChangeNotify;
    }


    public void OpenURL( Camera cam, string url, Action closeComplete )
    {
        isSubButton = false;

        if( button != null )
        {
            button.onClick = ( go ) =>
            {
                Release();

                if( closeComplete != null )
                    closeComplete();
            };
        }

        if( subButton != null )
        {
            subButton.onClick = ( go ) =>
            {
                // Set before Release so that IsPushSubButton can report which button closed the
                // panel; the next OpenURL resets it.
                isSubButton = true;
                
                Release();

                if( closeComplete != null )
                    closeComplete();
            };
        }

		// NGUI localCorners are ordered bottom-left, top-left, top-right, bottom-right. Corners 0
		// and 1 are taken to world space and then to screen space, where y counts up from the
		// bottom.
		var corner = refViewArea.localCorners;
		corner[1] = refViewArea.cachedTransform.TransformPoint( corner[1] );
		corner[1] = cam.WorldToScreenPoint( corner[1] );

		corner[0] = refViewArea.cachedTransform.TransformPoint( corner[0] );
		corner[0] = cam.WorldToScreenPoint( corner[0] );

		// Example: on a screen 1920 pixels high, a top-left corner at y 1700 and a bottom-left
		// corner at y 200 give a top margin of 220 and a bottom margin of 200. The left and right
		// margins stay 0.
		int bottommargin = (int)corner[ 0 ].y;
		int topmargin = Screen.height - (int)corner[ 1 ].y;
		// Releasing first lets the same web view be opened again by a later OpenURL call.
		webview.Release();
		webview.Init( null, onAppCallback, onViewFinished );
		webview.SetMargins( 0, topmargin, 0, bottommargin );
		webview.SetVisibility(true);
        webview.LoadURL( url );
    }

	private void OnScreenChangeNotify( Camera camera, float width, float height )
	{
		if( height < 0f ) return;
		StartCoroutine( invoke_screenchange( camera, width, height ) );
	}

	
	private IEnumerator invoke_screenchange( Camera camera, float width, float height )
	{
		// Waits one frame before reading the corners.
		yield return null;

		var corner = refViewArea.localCorners;
		corner[1] = refViewArea.cachedTransform.TransformPoint( corner[1] );
		corner[1] = camera.WorldToScreenPoint( corner[1] );

		corner[0] = refViewArea.cachedTransform.TransformPoint( corner[0] );
		corner[0] = camera.WorldToScreenPoint( corner[0] );

		int bottommargin = (int)corner[0].y;
		int topmargin = Screen.height - (int)corner[1].y;

		// SetMargins is retried on up to five following frames for as long as it reports failure.
		int retry = 0;
		while( retry < 5 )
		{
			bool r = webview.SetMargins( 0, topmargin, 0, bottommargin );
			if( r ) break;
			yield return null;
			retry++;
		}
	}


    public void Release()
    {
        webview.Release();
    }


    private void onViewFinished( string url )
    {
    }


    public bool IsPushSubButton()
    {
        return isSubButton;
    }

    
    private void onAppCallback( string url )
    {
    }
}
