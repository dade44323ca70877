/*
 * Runs a full-screen Google ad through one persistent instance that survives scene loads;
 * duplicates are destroyed in Awake. Open drops any previous ad, looks up the ad unit for a window
 * index and starts a new GoogleAdmobInterstitial. isOpen follows the manager's static events,
 * which are hooked while this component is enabled: it is true on Open or when the ad opens, and
 * false on failure, close, purchase validation or Release. lastResultJsonString stays null until a
 * purchase finishes.
 */
using UnityEngine;

public class AdmobInterstitial : MonoBehaviour 
{
	public static AdmobInterstitial Instance;
	public GoogleAdmobInterstitialManager interstitialManager;

	private GoogleAdmobInterstitial admob;

	public bool isOpen{ get; private set; }
	public string lastResultJsonString{ get; private set; }

	void  Awake()
	{
		if( Instance != null ){
			Destroy( this.gameObject );
			return;
		}

		lastResultJsonString = null;
		isOpen = false;
	
		admob = null;
		Instance = this;
		
		DontDestroyOnLoad( this.gameObject );
	}
	
	void OnEnable()
	{
		// Static events hold references to this instance, so OnDisable removes each of these
		// subscriptions.
		GoogleAdmobInterstitialManager.onInitializedEvent += 		onInitialized;
		GoogleAdmobInterstitialManager.onAdLoadedEvent += 			onAdLoaded;
		GoogleAdmobInterstitialManager.onAdFailedToLoadEvent += 	onAdFailedToLoad;
		GoogleAdmobInterstitialManager.onAdOpenedEvent += 			onAdOpened;
		GoogleAdmobInterstitialManager.onAdClosedEvent += 			onAdClosed;
		GoogleAdmobInterstitialManager.onAdLeftApplicationEvent += 	onAdLeftApplication;
		GoogleAdmobInterstitialManager.onIsValidPurchaseEvent += 	onIsValidPurchase;
		GoogleAdmobInterstitialManager.onInAppPurchaseFinishedEvent += onInAppPurchaseFinished;
		
	}
	
	void OnDisable()
	{
		GoogleAdmobInterstitialManager.onInitializedEvent -= 		onInitialized;
		GoogleAdmobInterstitialManager.onAdLoadedEvent -= 			onAdLoaded;
		GoogleAdmobInterstitialManager.onAdFailedToLoadEvent -= 	onAdFailedToLoad;
		GoogleAdmobInterstitialManager.onAdOpenedEvent -= 			onAdOpened;
		GoogleAdmobInterstitialManager.onAdClosedEvent -= 			onAdClosed;
		GoogleAdmobInterstitialManager.onAdLeftApplicationEvent -= 	onAdLeftApplication;
		GoogleAdmobInterstitialManager.onIsValidPurchaseEvent -= 	onIsValidPurchase;
		GoogleAdmobInterstitialManager.onInAppPurchaseFinishedEvent -= onInAppPurchaseFinished;
	}
	
	private void onInitialized()
	{
	}
	
	private void onAdLoaded()
	{
	}
	
	private void onAdFailedToLoad( string error )
	{
		this.isOpen = false;
	}
	
	private void onAdOpened()
	{
		this.isOpen = true;
	}
	
	private void onAdClosed()
	{
		this.isOpen = false;
	}
	
	private void onAdLeftApplication()
	{
	}
	
	private void onIsValidPurchase( string arg0 )
	{
		this.isOpen = false;
	}
	
	private void onInAppPurchaseFinished( string jsonResult )
	{
		if( string.IsNullOrEmpty( jsonResult ) ){
			// A null or empty result becomes string.Empty, so null always means no purchase result
			// since the last Open.
			jsonResult = string.Empty;
		}
		lastResultJsonString = jsonResult;
	}

	public void Release()
	{
		if( admob != null ){
			admob.Release();
			admob = null;
		}
		isOpen = false;
	}

	public void Open( int windowIndex )
	{
		// Releasing first keeps at most one GoogleAdmobInterstitial alive; if there is no
		// AdSetting for the index, the method returns with isOpen false.
		Release();

		lastResultJsonString = null;
		AdSetting ad = AdSettingManager.GetAdSetting( windowIndex , true );
		if( ad == null ){ return; }

		admob = new GoogleAdmobInterstitial();

		admob.Initialize( ad.unitID, App.GOOGLEPLAY_PUBLIC_KEY, interstitialManager.name );
		// isOpen becomes true here, before any opened event arrives.
		isOpen = true;
	}

}
