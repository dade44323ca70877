// Stand-in for the ad plugins (Google AdMob banner and interstitial, Microsoft Ads): they keep
// their unit id and shown or paused state and print when an ad shows or hides. No network, so an
// interstitial opens and closes through its manager's events, and no purchase ever completes.
using System;
using UnityEngine;

/// <summary>A banner of one network: shown or hidden, with the unit id it shows.</summary>
public abstract class AdBanner
{
	private readonly string network;

	protected AdBanner(string network)
	{
		this.network = network;
	}

	public string UnitID { get; protected set; }
	public bool IsShown { get; private set; }

	public void Start()
	{
		IsShown = true;
		Console.WriteLine("[ads] " + network + " banner shows " + UnitID);
	}

	public void Pause()
	{
		if (IsShown) {
			Console.WriteLine("[ads] " + network + " banner hides");
		}
		IsShown = false;
	}

	public void NextAd()
	{
		if (IsShown) {
			Console.WriteLine("[ads] " + network + " banner next " + UnitID);
		}
	}

	public static string GetAdvertisingID()
	{
		return string.Empty;
	}
}

public class GoogleAdmob : AdBanner
{
	public GoogleAdmob() : base("admob") { }

	public void Initialize(string unitID, object options)
	{
		UnitID = unitID;
	}

	public void SetUnitID(string unitID)
	{
		UnitID = unitID;
	}
}

public class MicrosoftAds : AdBanner
{
	public MicrosoftAds() : base("microsoft") { }

	public void Initialize(string appId, string unitId, int width, int height)
	{
		UnitID = unitId;
	}
}

public class GoogleAdmobInterstitialManager : MonoBehaviour
{
	public static event Action onInitializedEvent;
	public static event Action onAdLoadedEvent;
	public static event Action<string> onAdFailedToLoadEvent;
	public static event Action onAdOpenedEvent;
	public static event Action onAdClosedEvent;
	public static event Action onAdLeftApplicationEvent;
	public static event Action<string> onIsValidPurchaseEvent;
	public static event Action<string> onInAppPurchaseFinishedEvent;

	// The plugin's native side reports through these, by the manager object's name.
	internal static void Initialized() { onInitializedEvent?.Invoke(); }
	internal static void Loaded() { onAdLoadedEvent?.Invoke(); }
	internal static void Opened() { onAdOpenedEvent?.Invoke(); }
	internal static void Closed() { onAdClosedEvent?.Invoke(); }
}

public class GoogleAdmobInterstitial
{
	public string UnitID { get; private set; }
	public bool IsShown { get; private set; }

	/// <summary>The ad loads and shows on the next frame, and stays until Release closes it.</summary>
	public void Initialize(string unitID, string appKey, string managerObjectName)
	{
		UnitID = unitID;
		GoogleAdmobInterstitialManager.Initialized();
		Engine.After(0f, () => {
			if (UnitID == null) {
				return;
			}
			GoogleAdmobInterstitialManager.Loaded();
			IsShown = true;
			Console.WriteLine("[ads] interstitial shows " + unitID);
			GoogleAdmobInterstitialManager.Opened();
		});
	}

	public void Release()
	{
		if (IsShown) {
			IsShown = false;
			Console.WriteLine("[ads] interstitial hides " + UnitID);
			GoogleAdmobInterstitialManager.Closed();
		}
		UnitID = null;
	}
}
