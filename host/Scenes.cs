// What the scene files held: the objects of the scenes "Initialize" and "Game" with the fields the
// scripts read, and the assets they refer to (prefabs, fonts, sound sets, unit animations). Art is
// blank: sprites and fonts hold no pixels.
using System.Collections.Generic;
using SmartBeat;
using UnityEngine;

/// <summary>
/// Builds in code the objects of the "Initialize" and "Game" scenes and sets the fields their
/// scripts read. The constructor makes the shared assets once: three prefabs through Engine.Asset,
/// one font asset per language registered in Resources, two sound sets loaded from Resources, and
/// one unit animation set per UnitType value up to REINFORCE. BuildInitialize and BuildGame, which
/// GameHost registers as scene builders, create each scene's objects and hand these assets to
/// AppInitialize and SceneControl. Make, Panel, Label, Button and DialogButton create named
/// GameObjects, each with an optional parent and tag, and add their components.
/// </summary>
public sealed class Scenes
{
	/// <summary>
	/// Filled once in the constructor and reused by every build, so repeated loads of a scene share
	/// the same prefabs, sound sets and animation array.
	/// </summary>
	private readonly GameObject socialPrefab;
	private readonly GameObject unitPrefab;
	private readonly GameObject efxPrefab;
	private readonly SoundClipDictionary menuSE;
	private readonly SoundClipDictionary gameSE;
	private readonly UnitAnimationAsset[] unitAnimation;

	public Scenes()
	{
		// Each prefab comes from Engine.Asset and a lambda that returns the root object; this one
		// is tagged "socialplatform" and carries four components.
		socialPrefab = Engine.Asset(() => {
			var go = Make("SocialPlatform", null, "socialplatform");
			go.AddComponent<SocialPlatformSDKBridge>();
			go.AddComponent<AppGameServices>();
			go.AddComponent<AppGameCenter>();
			go.AddComponent<AppGameCircle>();
			return go;
		});
		unitPrefab = Engine.Asset(() => {
			var go = Make("Unit");
			go.AddComponent<SsSprite>();
			go.AddComponent<Renderer>();
			return go;
		});
		efxPrefab = Engine.Asset(() => {
			var go = Make("Efx");
			go.AddComponent<UnitySpriteAnimation>();
			go.AddComponent<Renderer>();
			return go;
		});
		// Registers "fonts/en/normal/font" with an asset named font_normal_en, and likewise for
		// "ja"; since C# 5 each foreach iteration has its own language variable, so each lambda
		// keeps its own value.
		foreach (var language in new[] { "en", "ja" }) {
			Resources.Register("fonts/" + language + "/normal/font", Engine.Asset(() => {
				var go = Make("font_normal_" + language);
				go.AddComponent<UIFont>();
				return go;
			}));
		}
		menuSE = Sounds("menu_touch", "menu_cancel");
		gameSE = Sounds("game_slash", "game_swipe1", "game_swipe2", "game_swipe3", "game_swipe4", "game_shout", "game_koban");
		// One group number per gameSE clip, in clip order: slash 0, the four swipes 1, shout 2,
		// koban 3; voiceSources has four entries, matching group numbers 0 to 3.
		gameSE.voiceGroup = new int[] { 0, 1, 1, 1, 1, 2, 3 };
		gameSE.voiceSources = new int[] { 1, 2, 1, 3 };

		// One slot per UnitType value from 0 through REINFORCE, indexed by the value cast to int.
		unitAnimation = new UnitAnimationAsset[(int)UnitType.REINFORCE + 1];
		for (int i = 0; i < unitAnimation.Length; i++) {
			unitAnimation[i] = new UnitAnimationAsset { name = "unit" + i };
			// Every unit type gets the same three animations and collision box; Horizontal is true
			// only for the REINFORCE slot.
			unitAnimation[i].masterAnimation = new MasterAnimation {
				type = (UnitType)i,
				animation = new SsAnimation[] { Animation("walk", 15), Animation("attack", 20), Animation("death", 10) },
				collisionOffset = new Vector2(0f, 50f),
				collisionSize = new Vector2(60f, 100f),
				Horizontal = i == (int)UnitType.REINFORCE,
			};
		}
	}

	private static SsAnimation Animation(string name, int endFrame)
	{
		// At 30 FPS, an end frame of 15 spans half a second, 20 two thirds and 10 one third.
		return new SsAnimation { name = name, FPS = 30, EndFrame = endFrame };
	}

	private static SoundClipDictionary Sounds(params string[] clips)
	{
		var dic = new SoundClipDictionary();
		dic.soundClips = new AudioClip[clips.Length];
		for (int i = 0; i < clips.Length; i++) {
			// Paths are "sound/se/" plus the clip name, e.g. "sound/se/menu_touch"; a null result
			// stays null, but a loaded object that is not an AudioClip throws
			// InvalidCastException.
			dic.soundClips[i] = (AudioClip)Resources.Load("sound/se/" + clips[i], typeof(AudioClip));
		}
		return dic;
	}

	/// <summary>
	/// Parent and tag apply only when non-null, so by default the object is a root with the default
	/// tag.
	/// </summary>
	private static GameObject Make(string name, Transform parent = null, string tag = null)
	{
		var go = new GameObject(name);
		if (parent != null) {
			go.transform.SetParent(parent);
		}
		if (tag != null) {
			go.tag = tag;
		}
		return go;
	}

	private static GameObject Make(string name, Transform parent, float x, float y)
	{
		var go = Make(name, parent);
		// The position is local to the parent, with z 0.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// --- Initialize --------------------------------------------------------------------------

	public void BuildInitialize()
	{
		var init = Make("AppInitialize").AddComponent<AppInitialize>();
		init.prefabNativeAndroidGooglePlayGameServices = socialPrefab;

		var bgmObject = Make("SoundBGM", null, "soundbgm");
		// Three AudioSources are added before SoundBGM; set 0 is the start music and set 1 is
		// game01, each with an intro path and a loop path.
		for (int i = 0; i < 3; i++) {
			bgmObject.AddComponent<AudioSource>();
		}
		var bgm = bgmObject.AddComponent<SoundBGM>();
		bgm.bgmFileName = new SoundBGM.BGMSet[] {
			new SoundBGM.BGMSet { introFilename = "sound/bgm/start_intro", loopFilename = "sound/bgm/start_loop" },
			new SoundBGM.BGMSet { introFilename = "sound/bgm/game01_intro", loopFilename = "sound/bgm/game01_loop" },
		};

		// Two AudioSources for menu sound effects; only this SoundSE is marked persistent.
		var seObject = Make("SoundSE_Menu", null, "soundse_menu");
		seObject.AddComponent<AudioSource>();
		seObject.AddComponent<AudioSource>();
		var se = seObject.AddComponent<SoundSE>();
		se.persistent = true;
		se.sndClips = menuSE;

		Make("AdvertiseView", null, "advertise").AddComponent<AdvertiseView>();
		Make("CurrentFontAsset").AddComponent<CurrentFontAsset>();
		Make("SmartBeat").AddComponent<SmartBeatBehaviour>();
	}

	// --- Game --------------------------------------------------------------------------------

	private static UIPanel Panel(string name, Transform parent, Vector3 shown, Vector3 hidden, float duration)
	{
		// Forward eases from hidden to shown with EaseOut and backward reverses with EaseIn over
		// the same time; for example, pnStatus slides between y 500 and y 300 in 0.5 seconds.
		var go = Make(name, parent);
		var panel = go.AddComponent<UIPanel>();
		var easing = go.AddComponent<NGUIPanelEasing>();
		easing.forward = new NGUIPanelEasingParam { fromPosition = hidden, toPosition = shown, duration_position = duration, positionMethod = UITweener.Method.EaseOut };
		easing.backward = new NGUIPanelEasingParam { fromPosition = shown, toPosition = hidden, duration_position = duration, positionMethod = UITweener.Method.EaseIn };
		return panel;
	}

	private static UILabel Label(string name, Transform parent, string textId = null, LanguageSwitch.Mode mode = LanguageSwitch.Mode.MasterText)
	{
		var label = Make(name, parent).AddComponent<UILabel>();
		if (textId != null) {
			// A LanguageSwitch is added only when textId is given; labels without one, such as
			// txtScore, get their text from other code.
			var ls = label.gameObject.AddComponent<LanguageSwitch>();
			ls.mode = mode;
			ls.TextID = textId;
		}
		return label;
	}

	private static GameObject Button(string name, Transform parent, string textId)
	{
		var go = Make(name, parent);
		go.AddComponent<UIEventListener>();
		go.AddComponent<ButtonFlow>();
		// The label name is the button name without its first three characters, so "btnStart" gets
		// "lblStart"; a name shorter than three characters throws ArgumentOutOfRangeException.
		Label("lbl" + name.Substring(3), go.transform, textId);
		return go;
	}

	private static GameObject DialogButton(string name, Transform parent, int index, bool cancel, string textId)
	{
		var go = Make(name, parent);
		var button = go.AddComponent<GenericDialogButton>();
		button.idxButton = index;
		button.IsCancelButton = cancel;
		Label("lbl" + name.Substring(3), go.transform, textId);
		return go;
	}

	public void BuildGame()
	{
		Make("SceneInitializer").AddComponent<SceneInitializer>();
		Make("ButtonManager", null, "ButtonManager").AddComponent<ButtonManager>();

		var cameraGame = Make("CameraGame").AddComponent<Camera>();
		// An orthographic size of 360 shows 720 units vertically, matching the 720-pixel height
		// set by GameHost.
		cameraGame.orthographicSize = 360f;
		cameraGame.transform.localPosition = new Vector3(0f, 720f, 0f);
		var uiRoot = Make("UIRoot").transform;
		var camera2d = Make("Camera2D", uiRoot).AddComponent<Camera>();
		camera2d.orthographicSize = 360f;

		// The field: the world origin, the player's place, the enemies' entry on the right and the
		// corners of the visible field (top left, bottom right).
		var field = Make("FieldRoot").transform;
		var origin = Make("GameWorldOrigin", field, 0f, 0f).transform;
		var background = Make("Background", field).transform;

		var seGameObject = Make("SoundSE_Game");
		var seGame = seGameObject.AddComponent<SoundSE>();
		seGame.sndClips = gameSE;

		var status = Panel("pnStatus", uiRoot, new Vector3(0f, 300f), new Vector3(0f, 500f), 0.5f);
		Label("lblScore", status.transform, "STATUS_SCORE");
		var txtScore = Label("txtScore", status.transform);
		Label("lblReinforce", status.transform, "STATUS_REINFORCE");
		var txtReinforce = Label("txtReinforce", status.transform);
		var txtKDRate = Label("txtKDRate", status.transform);
		var bar = Make("barReinforce", status.transform).AddComponent<UIProgressBar>();
		// Placed at (450, 20) inside the status panel and handed to SceneControl as refKobanUI.
		var kobanTarget = Make("refKobanUI", status.transform, 450f, 20f).transform;

		var logo = Panel("pnTitleLogo", uiRoot, new Vector3(0f, 200f), new Vector3(0f, 600f), 0.5f);
		Label("lblVersion", logo.transform, "APP_VERSION", LanguageSwitch.Mode.Application_AppVersion);

		var title = Panel("pnTitle", uiRoot, new Vector3(0f, -150f), new Vector3(0f, -600f), 0.5f);
		Button("btnStart", title.transform, "TITLE_START");
		Button("btnHelp", title.transform, "TITLE_HELP");
		var leaderboard = Button("btnGPLeaderboard", title.transform, "TITLE_LEADERBOARD");
		Button("btnGPAchievement", title.transform, "TITLE_ACHIEVEMENT");
		var icons = new[] { GameSocialIcon.IconType.GooglePlayGameServices, GameSocialIcon.IconType.GameCenter, GameSocialIcon.IconType.GameCircle };
		foreach (var type in icons) {
			// One icon per platform under the leaderboard button, named from the enum, e.g.
			// "icoGameCenter".
			Make("ico" + type, leaderboard.transform).AddComponent<GameSocialIcon>().type = type;
		}

		var help = Panel("pnTitleHelp", uiRoot, new Vector3(0f, 0f), new Vector3(0f, -800f), 0.3f);
		Label("lblHelp", help.transform, "HELP_TEXT");
		Button("btnHelpClose", help.transform, "HELP_CLOSE");

		// Shown and hidden positions are equal, so its easing moves nothing over the two seconds;
		// the panel starts inactive.
		var notification = Panel("pnNinjaNotification", uiRoot, new Vector3(0f, 150f), new Vector3(0f, 150f), 2.0f);
		var txtNotification = Label("txtNotification", notification.transform);
		notification.gameObject.SetActive(false);

		var indicator = Panel("pnIndicator", uiRoot, Vector3.zero, Vector3.zero, 0f);
		Label("lblIndicator", indicator.transform).text = "...";

		var dialogs = Make("Dialogs", uiRoot);
		dialogs.AddComponent<NGUIPanelManager>();
		var dialog = dialogs.AddComponent<GenericDialog>();
		// Ok and YesNo are child panels of Dialogs, and Look lists the open dialog through
		// GetComponentsInChildren on this GenericDialog.
		dialog.dialogPrefab = new GameObject[0];
		var ok = Panel("Ok", dialogs.transform, Vector3.zero, new Vector3(0f, -720f), 0.2f);
		Make("lblMessage", ok.transform).AddComponent<UILabel>().gameObject.AddComponent<GenericDialogContentText>();
		// Ok's only button has index 0 and cancels; Yes has index 0 and No index 1, the cancel,
		// and neither has a text id.
		DialogButton("btnOk", ok.transform, 0, true, "DIALOG_OK");
		var yesno = Panel("YesNo", dialogs.transform, Vector3.zero, new Vector3(0f, -720f), 0.2f);
		Make("lblMessage", yesno.transform).AddComponent<UILabel>().gameObject.AddComponent<GenericDialogContentText>();
		DialogButton("btnYes", yesno.transform, 0, false, null);
		DialogButton("btnNo", yesno.transform, 1, true, null);

		// GameHost.Tap finds this object by the name "GameTouch", so the name must stay.
		var touch = Make("GameTouch", uiRoot).AddComponent<UIEventListener>();

		var adUI = Make("AdvertiseUI", uiRoot, "AdvertiseUI").AddComponent<AdvertiseUI>();
		adUI.camera2d = camera2d;
		adUI.goIgnorePlane = Make("AdIgnorePlane", adUI.transform, "AdvertiseIgnorePlane");
		adUI.goIgnorePlane.AddComponent<UIWidget>();
		adUI.goTouchOff = Make("AdTouchOff", adUI.transform);
		adUI.goTouchOff.AddComponent<UIEventListener>();

		// GameHost.Look reads genericDialog and barReinforce here, and fieldUnitEnemy,
		// fieldUnitPlayer and listAnmKoban by name through reflection.
		var control = Make("SceneControl").AddComponent<SceneControl>();
		control.cameraGame = cameraGame;
		control.camera2d = camera2d;
		control.genericDialog = dialog;
		control.FieldRoot = field;
		control.pnStatus = status;
		control.pnTitleLogo = logo;
		control.pnTitle = title;
		control.pnTitleHelp = help;
		control.pnNinjaNotification = notification;
		control.txtNotification = txtNotification;
		control.pnIndicator = indicator;
		control.refGameWorldOrigin = origin;
		// Player at (-350, -150) and enemy entry at (700, -150); the left and right anchors sit
		// 640 and 360 from the origin, half of 1280x720, and refDisplayOut lies far off at (-5000,
		// -5000).
		control.refUnitPlayer = Make("refUnitPlayer", field, -350f, -150f).transform;
		control.refLeftAnchor = Make("refLeftAnchor", field, -640f, 360f).transform;
		control.refRightAnchor = Make("refRightAnchor", field, 640f, -360f).transform;
		control.refDisplayOut = Make("refDisplayOut", field, -5000f, -5000f).transform;
		control.refEnemyPop = Make("refEnemyPop", field, 700f, -150f).transform;
		control.refKobanCenter = Make("refKobanCenter", field, -250f, 50f).transform;
		control.refKobanUI = kobanTarget;
		control.refDamageCenter = Make("refDamageCenter", field, 0f, 0f).transform;
		control.gameTouchListener = touch;
		control.seGame = seGame;
		control.txtReinforce = txtReinforce;
		control.txtScore = txtScore;
		control.txtKDRate = txtKDRate;
		control.barReinforce = bar;
		control.unitAnimation = unitAnimation;
		control.prefabUnit = unitPrefab;
		control.prefabEfx = efxPrefab;
		control.refBGLord = Make("refBGLord", background, 0f, 0f).transform;
		control.refBGNearTree = Make("refBGNearTree", background, 0f, 0f).transform;
		control.refBGFarTree = Make("refBGFarTree", background, 0f, 0f).transform;
	}
}
