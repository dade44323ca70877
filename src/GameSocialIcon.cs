/*
 * Keeps the icon active only when its type matches the app's market: GameCenter with APPSTORE,
 * GooglePlayGameServices with GOOGLEPLAY, GameCircle with AMAZONAPPSTORE. Every other pairing,
 * None included, deactivates it.
 */
using UnityEngine;

public class GameSocialIcon : MonoBehaviour
{
	public enum IconType
	{
		None,
		GameCenter,
		GooglePlayGameServices,
		GameCircle,
	}
	
	public IconType type;
	
	void OnEnable()
	{
		bool isActive = false;
		
		if (App.marketType == MarketType.APPSTORE && type == IconType.GameCenter) {
			isActive = true;
		} else if (App.marketType == MarketType.GOOGLEPLAY && type == IconType.GooglePlayGameServices) {
			isActive = true;
		} else if (App.marketType == MarketType.AMAZONAPPSTORE && type == IconType.GameCircle) {
			isActive = true;
		}
		
		gameObject.SetActive(isActive);
	}
}
