/*
 * Keeps a banner's visibility in line with viewAllow, which Start and NextAd set and Pause and
 * Release clear. Start and NextAd show the banner only if it has already loaded, and
 * OnBannerLoaded shows it only if viewing is already allowed.
 */
using UnityEngine;

public class iAdBanner 
{
	public class ADBannerView{ public bool visible = false; public bool loaded = false; }
	private ADBannerView banner;
	private bool viewAllow;

	/// <summary>
	/// Full screen width by 66 high; on a 1280-wide screen this gives (1280, 66).
	/// </summary>
	public static Vector2 GetLandscapeViewSize()
	{
		Vector2 ret;
		ret.x = Screen.width;
		ret.y = 66.0f;

		return ret;
	}

	public void Release()
	{
		if( banner != null ){
			banner.visible = false;
			banner = null;
		}
		viewAllow = false;
	}

	public void Initialize()
	{
		Release();

		viewAllow = false;
		banner = null;
	}

	public void Start()
	{
		if( banner == null ){ return; }

		viewAllow = true;
		if( banner.loaded ){
			banner.visible = true;
		}
	}
	
	private void OnBannerClicked()
	{
	}
	
	/// <summary>
	/// ＡｄＢａｎｎｅｒのロード完了時のＵｎｉｔｙアプリケーションへ通知
	/// </summary>
	private void OnBannerLoaded()
	{
		if( viewAllow ){
			banner.visible = true;
		}
	}

	public void Pause()
	{
		if( banner == null ){ return; }
		viewAllow = false;
		if( banner.visible ){
			banner.visible = false;
		}
	}
	
	public void NextAd()
	{
		if( banner == null ){ return; }
		viewAllow = true;
		if( banner.loaded ){
			banner.visible = true;
		}
	}
}
