/*
 * Starts SmartBeat reporting when this component wakes, then turns on screenshots and log capture,
 * and passes each application pause or resume state on to SmartBeat.
 */
using UnityEngine;

namespace SmartBeat
{
	/**
	 * Behaviour Class must be added to the main GameObject
	 * of your first scene of each platform, because some plugin actions
	 * will flow through Behaviour's methods.
	 */
	public class SmartBeatBehaviour : MonoBehaviour 
	{	
		private const string APP_KEY = "YOUR_SMARTBEAT_APP_KEY";
		
		private void Awake ()
		{		
			SmartBeat.init(APP_KEY,sb_enabled());
			init();
		}

		private void init()
		{
			SmartBeat.enableScreenshot();
			SmartBeat.enableLog();
		}
		
		private bool sb_enabled()
		{
			// Always true, so init never starts with reporting disabled.
			bool enabled = true;

			return enabled;
		}

		private void OnApplicationPause(bool pauseStatus)
		{
			SmartBeat.onPause(pauseStatus);
		}
	}
}
