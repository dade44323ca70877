/*
 * Shows a banner ad from one of three networks, chosen per window by AdSettingManager, through one
 * persistent object that survives scene loads. Each network object is created on first use and
 * paused when another network takes over. IsAdView records whether a banner is showing, and
 * BannerArea holds its pixel size, which AdvertiseUI reads to size its blocking plane. The static
 * Begin and End find this object by its advertise tag, start or stop the banner, and then tell
 * every AdvertiseUI to refresh.
 */
using UnityEngine;

public class AdvertiseView : MonoBehaviour 
{
	const float AUTOREFRESH_TIME = 32.0f;

	private GoogleAdmob admob;
	private MicrosoftAds microsoftads;
	private iAdBanner iadbanner;
	private AdSetting currentSetting;
	private float autoRefreshTime;
	
	public bool IsAdView{ get; private set; }
	public Rect	BannerArea{ get; private set; }

	void Awake()
	{
		DontDestroyOnLoad( this.gameObject );
		
		IsAdView = false;
		admob = null;
		microsoftads = null;
		iadbanner = null;
		currentSetting = null;
		bannerarea_initialize();
	}

	/// <summary>
	/// 広告ユニットが作られているので、本体側へ指定を追加しないと動かない
	/// </summary>
	public void Initialize()
	{}

	/// <summary>
	/// Picks the banner size from screen width: above 1800 it uses the 1920 constants, above 1150
	/// the 1280 ones, above 900 the 1024 ones, and otherwise 640x96. For example, a 1000-pixel-wide
	/// screen uses the 1024 size and an 800-pixel one uses 640x96.
	/// </summary>
	private void bannerarea_initialize()
	{
		int width  = App.ADBANNER_ANDROID_BANNER_WIDTH;
		int height = App.ADBANNER_ANDROID_BANNER_HEIGHT;

		width  = 640;
		height = 96;

		if( Screen.width > 1800 ){
			width = App.ADBANNER_ANDROID_BANNER1920_WIDTH;
			height = App.ADBANNER_ANDROID_BANNER1920_HEIGHT;
		}
		else if( Screen.width > 1150 ){
			width = App.ADBANNER_ANDROID_BANNER1280_WIDTH;
			height = App.ADBANNER_ANDROID_BANNER1280_HEIGHT;
		}
		else if( Screen.width > 900 ){
			width = App.ADBANNER_ANDROID_BANNER1024_WIDTH;
			height = App.ADBANNER_ANDROID_BANNER1024_HEIGHT;
		}

		BannerArea = new Rect( 0, 0, width, height );
	}

	private void admob_initialize( AdSetting initialAd )
	{
		admob = new GoogleAdmob();
		bannerarea_initialize();

		admob.Initialize( initialAd.unitID, null );
	}

	/// <summary>
	/// The SDK is given 728x90, but AdStart then overwrites BannerArea with 600x90.
	/// </summary>
	private void microsoftad_initialize( AdSetting initialAd )
	{
		int width = 728;
		int height = 90;

		microsoftads = new MicrosoftAds();
		BannerArea = new Rect( 0, 0, width, height );
		microsoftads.Initialize( App.MICROSOFTADS_APPID, initialAd.unitID, width, height );
	}

	private void iadbanner_initialize( AdSetting initialAd )
	{
		Vector2 size = iAdBanner.GetLandscapeViewSize();
		BannerArea = new Rect( 0, 0, size.x, size.y );
		iadbanner = new iAdBanner();
		iadbanner.Initialize();
	}
	
	/// <summary>
	/// Other networks are paused first, and currentSetting changes even when the chosen network is
	/// disabled; in that case the method returns with IsAdView unchanged.
	/// </summary>
	public void AdStart( int windowIndex )
	{
		AdSetting ad = AdSettingManager.GetAdSetting( windowIndex , true );
		if( ad == null ){ return; }
		
		if( ad.type != AdType.ADMOB && admob != null ){				admob.Pause(); }
		if( ad.type != AdType.MICROSOFTAD && microsoftads != null ){microsoftads.Pause(); }
		if( ad.type != AdType.IADBANNER && iadbanner != null){  	iadbanner.Pause(); }

		currentSetting = ad;

		if( ad.type == AdType.ADMOB ){
			if (!AdSettingManager.ADMOB_ENABLE) {
				return;
			}
			if( admob == null ){
				admob_initialize( ad );
			}
			// Recomputed on every start, so BannerArea follows the current screen width.
			bannerarea_initialize();
			
			admob.SetUnitID( ad.unitID );
			admob.Start();
			IsAdView = true;
		}
		else if( ad.type == AdType.MICROSOFTAD ){
			if (!AdSettingManager.MICROSOFTAD_ENABLE) {
				return;
			}
			if( microsoftads == null ){
				microsoftad_initialize( ad );
			}
			BannerArea = new Rect( 0, 0, 600f, 90.0f );
			
			microsoftads.Start();
			IsAdView = true;
		}
		else if( ad.type == AdType.IADBANNER ){
			if (!AdSettingManager.IADBANNER_ENABLE) {
				return;
			}
			if( iadbanner == null ){
				iadbanner_initialize( ad );
			}
			Vector2 size = iAdBanner.GetLandscapeViewSize();
			BannerArea = new Rect( 0, 0, size.x, size.y );
			
			iadbanner.Start();
			IsAdView = true;
		}
	}

	public void AdStop()
	{
		if( admob != null ){
			if (!AdSettingManager.ADMOB_ENABLE) {
				return;
			}
			admob.Pause();
			IsAdView = false;
		}
		if( microsoftads != null ){
			if (!AdSettingManager.MICROSOFTAD_ENABLE) {
				return;
			}
			microsoftads.Pause();
			IsAdView = false;
		}
		if( iadbanner != null ){
			if (!AdSettingManager.IADBANNER_ENABLE) {
				return;
			}
			iadbanner.Pause();
			IsAdView = false;
		}
		
		// Once currentSetting is cleared, AdNext does nothing until the next AdStart.
		currentSetting = null;
	}

	public void AdNext()
	{
		// Only the network of the current setting is advanced.
		if( currentSetting == null ){ return; }
		
		if( currentSetting.type == AdType.ADMOB && admob != null ){
			if (!AdSettingManager.ADMOB_ENABLE) {
				return;
			}
			admob.NextAd();
		}
		if( currentSetting.type == AdType.MICROSOFTAD && microsoftads != null ){
			if (!AdSettingManager.MICROSOFTAD_ENABLE) {
				return;
			}
			microsoftads.NextAd();
		}
		if( currentSetting.type == AdType.IADBANNER && iadbanner != null ){
			if (!AdSettingManager.IADBANNER_ENABLE) {
				return;
			}
			iadbanner.NextAd();
		}
	}

	public string GetAdmobAdvertiseID()
	{
		return GoogleAdmob.GetAdvertisingID();
	}

	// これは本体側が参照でき無い物をここで調整してる
	public string GetiOSAdvertiseID()
	{
		return string.Empty;
	}

	public string GetMicrosoftAdvertiseID()
	{
		return MicrosoftAds.GetAdvertisingID();
	}
	
	public static void Begin( int windowIndex )
	{
		AdvertiseView view = GetObjectInScene();
		if( view == null ){ return; }
		
		view.AdStart( windowIndex );
		
		// Every AdvertiseUI then shows or hides its plane to match the new IsAdView.
		AdvertiseUI[] uis = AdvertiseUI.GetObjectsInScene();
		if( uis != null ){
			for( int i = 0;i < uis.Length;i++){
				if( uis[i] != null ){
					uis[i].OnAdViewNotify();
				}
			}
		}
	}
	
	public static void End()
	{
		AdvertiseView view = GetObjectInScene();
		if( view == null ){ return; }

		// When no banner is showing, nothing is stopped and the UIs are not notified.
		if( view.IsAdView ){
			view.AdStop();
			AdvertiseUI[] uis = AdvertiseUI.GetObjectsInScene();
			if( uis != null ){
				for( int i = 0;i < uis.Length;i++ ){
					if( uis[i] != null ){
						uis[i].OnAdViewNotify();
					}
				}
			}
		}
	}
	
	public static AdvertiseView GetObjectInScene()
	{
		// Returns null when no object has the advertise tag or when that object lacks this
		// component.
		GameObject go = GameObject.FindGameObjectWithTag( "advertise" );
		if( go == null ){ return null; }
		
		return go.GetComponent<AdvertiseView>();
	}
}
