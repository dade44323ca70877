/*
 * Places a touch-blocking plane over the banner and a touch target that stops ads, both shown only
 * while AdvertiseView reports an ad on screen. Start fits the plane to the view's BannerArea once;
 * after that, OnEnable and OnAdViewNotify only toggle both objects. AdvertiseView.Begin and End
 * reach every instance through the AdvertiseUI tag.
 */
using UnityEngine;

public class AdvertiseUI : MonoBehaviour 
{
	private AdvertiseView view;

	public Camera camera2d;
	public GameObject goIgnorePlane;
	public GameObject goTouchOff;

	public void Start()
	{
		view = AdvertiseView.GetObjectInScene();
		
		if( view != null ){
			// Screen point (0, Screen.height) is the top-left corner, because screen coordinates
			// start at the bottom left.
			Vector3 v = camera2d.ScreenToWorldPoint( new Vector3( 0,Screen.height,0 ) );
			goIgnorePlane.transform.localPosition = new Vector3( v.x, v.y, goIgnorePlane.transform.localPosition.z );

			v = camera2d.ScreenToWorldPoint( Vector3.zero );
			// Converting the origin and the banner's pixel corner to world space and subtracting
			// gives the banner's size in world units, truncated to int; with one unit per pixel, a
			// 640x96 banner stays 640x96.
			Vector3 bounds = camera2d.ScreenToWorldPoint( new Vector3( view.BannerArea.width, view.BannerArea.height, 0 ) );
			int wd = (int)((bounds.x) - (v.x));
			int ht = (int)((bounds.y) - (v.y));

			UIWidget widget = goIgnorePlane.GetComponent<UIWidget>();
			widget.width = wd;
			widget.height = ht;
			widget.MarkAsChanged();

			UIEventListener listener = goTouchOff.GetComponent<UIEventListener>();
			listener.onPress = OnTouch_Off;

			goIgnorePlane.SetActive( view.IsAdView );
			goTouchOff.SetActive( view.IsAdView );
		}
	}

	private void OnEnable()
	{
		// view is found only in Start, so the first OnEnable, which runs before Start, does
		// nothing.
		if( view != null ){
			goIgnorePlane.SetActive( view.IsAdView );
			goTouchOff.SetActive( view.IsAdView );
		}
	}

	public void OnAdViewNotify()
	{
		if( view != null ){
			goIgnorePlane.SetActive( view.IsAdView );
			goTouchOff.SetActive( view.IsAdView );
		}
	}

	private void OnTouch_Off( GameObject go , bool state )
	{
		if( view == null ){ return; }
		if( state == false ){ return; }

		view.AdStop();

		if( goIgnorePlane.activeSelf ){
			goIgnorePlane.SetActive( false );
			goTouchOff.SetActive( false );

			GameObject[] objs = GameObject.FindGameObjectsWithTag( "AdvertiseIgnorePlane" );
			if( objs != null ){
				for( int i = 0;i < objs.Length;i++ ){ objs[i].SetActive( false ); }
			}
		}
	}

	public void OnTouch_AdNext()
	{
		if( view == null ){ return; }
		view.AdNext();
	}

	public static AdvertiseUI[] GetObjectsInScene()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag( "AdvertiseUI" );
		if( objs == null ){ return null; }
		
		AdvertiseUI[] adv = new AdvertiseUI[objs.Length];
		for( int i = 0;i < adv.Length;i++ ){
			adv[i] = objs[i].GetComponent<AdvertiseUI>();
		}
		return adv;
	}
}
