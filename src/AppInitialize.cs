/*
 * Boots the app once. A coroutine loads locale and trophy master data, then loads the save data,
 * or writes it out when no file is found. It then applies the frame rate, the language and the
 * country-based run type, and loads the built-in and app text. Last, it applies audio volume and
 * ad setup and switches to the "Game" scene. The static isInitialize flag is set only at the very
 * end, so any later Start skips everything. If a master-data step throws, its text is kept in
 * ExceptionString and the coroutine stops without changing scene.
 */
using UnityEngine;
using System;
using System.Collections;

public class AppInitialize : MonoBehaviour
{
	/// <summary>
	/// Text of the exception that stopped a loading step; set only inside the catch blocks below.
	/// </summary>
	private string exception_string;
	private string exception_lasterror;
	
	/// <summary>
	/// Static so other code can read the load outcome; it reads LOADING from Start until
	/// SaveData.Load returns.
	/// </summary>
	public static SaveData.LoadResult saveLoadResult;

	
	public static bool isInitialize = false;

	public string ExceptionString {
		get { return exception_string; }
	}
	
	public string ExceptionLastError {
		get { return exception_lasterror; }
	}
	
	public GameObject prefabNativeiOSGameCenter;
	public GameObject prefabNativeAndroidGameCircle;
	public GameObject prefabNativeAndroidGameCircleManager;
	public GameObject prefabNativeAndroidGooglePlayGameServices;
	
	// Use this for initialization
	void Start()
	{
		if (isInitialize) {
			return;
		}
		
		saveLoadResult = SaveData.LoadResult.LOADING;

		App.Initialize();
		StartCoroutine(initialize_proc());
	}
	
	private IEnumerator initialize_proc()
	{
		Text.Initialize();

		#region startup_text
		// Loads LocaleSettings ahead of the typeCountry lookup below; a false result ends the
		// coroutine with isInitialize still false and no scene change.
		if (data_loading_before() == false) {
			yield break;
		}
		#endregion

		saveLoadResult = SaveData.Load();
		// A missing save file is saved right away; any other result is only recorded in
		// saveLoadResult.
		if (saveLoadResult == SaveData.LoadResult.FILENOTFOUND) {
			SaveData.Save();
		}

		#region updateicon_devicevalueset
		App.SetTargetFramerate();
		#endregion

		#region language devicevalueset
		App.runtimeLanguage = ABPath.GetIntegratedLanguageResource(App.lang639, App.country3166);
		{
			int typekey = LocaleSettings.DefaultType;
			// TryGetValue writes 0 into typekey when the country is absent, so the default is
			// reassigned; e.g. an unlisted country3166 yields LocaleSettings.DefaultType.
			if (LocaleSettings.typeCountry.TryGetValue(App.country3166, out typekey) == false) {
				typekey = LocaleSettings.DefaultType;
			}
			App.runType = typekey;
			CurrentFontAsset.RefreshLanguage(null);
		}
		#endregion

		#region config_devicevalueset
		// Text files are chosen by App.lang639 and App.country3166, so this runs after the
		// language values above are set.
		if (data_loading_after() == false) {
			yield break;
		}
		#endregion
		
		if (App.currentPlayer != null) {
			App.currentPlayer.VerifyRepair();
		}
		
		Instantiate(prefabNativeAndroidGooglePlayGameServices, Vector3.zero, Quaternion.identity);

		// Two frame waits let the newly created object and the scene run before the audio and ad
		// objects are looked up.
		yield return null;
		yield return null;
		
		SoundBGM bgm = SoundBGM.GetObjectInScene();
		if (bgm != null) {
			bgm.UpdateAppVolumeSetting();
		}
		SoundSE ses = SoundSE.GetMenuSEObjectInScene();
		if (ses != null) {
			ses.UpdateAppVolumeSetting();
		}
		AdvertiseView adv = AdvertiseView.GetObjectInScene();
		adv.Initialize();

		Screen.fullScreen = false;		// 初期値をfalse固定に変更。

		yield return null;
		

		// Collects garbage after the temporary text assets have been unloaded, one frame before
		// the scene switch.
		System.GC.Collect();

		yield return null;

		isInitialize = true;
		
		Application.LoadLevel("Game");
	}

	/// <summary>
	/// Loads LocaleSettings, then MasterTrophy, from the master-language resources. A missing asset
	/// is skipped and a nonzero Initialize result is only logged, so neither of these stops the
	/// boot. Each asset is unloaded right after parsing, and a thrown exception returns false with
	/// its text saved.
	/// </summary>
	private bool data_loading_before()
	{
		string path;
		
		try {
			path = ABPath.MasterLanguageFromResource("LocaleSettings");
			TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			if (textAsset != null) {
				if (LocaleSettings.Initialize(textAsset.text) != 0) {
					Debug.LogError("LoadError: " + path);
				}
				Resources.UnloadAsset(textAsset);
			}
			
			path = ABPath.MasterLanguageFromResource("MasterTrophy");
			textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			if (textAsset != null) {
				if (MasterTrophy.Initialize(textAsset.text) != 0) {
					Debug.LogError("LoadError: " + path);
				}
				Resources.UnloadAsset(textAsset);
			}
		} catch (Exception ex) {
			exception_string = ex.ToString();
			return false;
		}
		
		if (exception_lasterror != null) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Same pattern as data_loading_before, for the TextBuiltIn and then the TextApp file chosen by
	/// language and country, both merged through Text.LoadFromString.
	/// </summary>
	private bool data_loading_after()
	{
		try {
			string path;
			
			path = ABPath.MasterLanguageFromResource("TextBuiltIn", App.lang639, App.country3166);
			TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			if (textAsset != null) {
				if (Text.LoadFromString(textAsset.text) != 0) {
					Debug.LogError("LoadError: " + path);
				}
				Resources.UnloadAsset(textAsset);
			}
			
			path = ABPath.MasterLanguageFromResource("TextApp", App.lang639, App.country3166);
			textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
			if (textAsset != null) {
				if (Text.LoadFromString(textAsset.text) != 0) {
					Debug.LogError("LoadError: " + path);
				}
				Resources.UnloadAsset(textAsset);
			}
		} catch (Exception ex) {
			exception_string = ex.ToString();
			return false;
		}
		
		if (exception_lasterror != null) {
			return false;
		}
		
		return true;
	}
}
