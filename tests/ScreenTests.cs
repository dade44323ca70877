/*
 * Builds single UI components on inactive objects, fills their fields and then activates them.
 * Each test checks how one component reacts to screen size, language, elapsed time and presses.
 * Most tests first launch to the title so the host, the scene managers and the shared statics
 * exist. The camera test puts back the static resolution and event listener in a finally block so
 * later tests start clean.
 */
using System;
using UnityEngine;
using Xunit;

public class ScreenTests : GameTest
{
	/// <summary>An object to fill in before it wakes, as a scene file's object is.</summary>
	private static GameObject Inactive(string name)
	{
		// Awake and OnEnable run only when the object is set active, so fields assigned in between
		// are already in place when the component wakes.
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void LabelsTakeTheirFontAndTextAndFontsLoadOncePerLanguage()
	{
		LaunchToTitle();
		var start = GameObject.Find("lblStart").GetComponent<UILabel>();
		Assert.Equal("Start", start.text);
		Assert.NotNull(start.bitmapFont);
		Assert.Equal("Version 1.0.0", GameObject.Find("lblVersion").GetComponent<UILabel>().text);

		// A key that is already loaded keeps its first text. Text.Initialize clears the table, so
		// the next load sets TITLE_START to Go, and ChildsRefresh pushes it into labels under
		// pnTitle.
		Text.LoadFromString("TITLE_HELP\tignored, the key is taken");
		Text.Initialize();
		Text.LoadFromString("TITLE_START\tGo\nTITLE_HELP\tRules");
		LanguageSwitch.ChildsRefresh(GameObject.Find("pnTitle"));
		Assert.Equal("Go", start.text);
		Text.LoadFromString("TITLE_START\tignored");
		Text.Initialize();
		Text.LoadFromString("TITLE_START\tAgain");
		// Turning the label off and on makes it read its text again on enable.
		start.gameObject.SetActive(false);
		start.gameObject.SetActive(true);
		Assert.Equal("Again", start.text);

		// Fonts are cached per language: the same object comes back on repeat. Switching to ja
		// loads font_normal_ja, and FontRelease keeps the current font returned.
		var english = CurrentFontAsset.FontAssets(FontResource.FontType.Normal);
		Assert.Same(english, CurrentFontAsset.FontAssets(FontResource.FontType.Normal));
		CurrentFontAsset.RefreshLanguage("ja");
		var japanese = CurrentFontAsset.FontAssets(FontResource.FontType.Normal);
		Assert.Equal("font_normal_ja", japanese.name);
		CurrentFontAsset.FontRelease();
		Assert.Same(japanese, CurrentFontAsset.FontAssets(FontResource.FontType.Normal));

		// A missing gradient font gives null, and that result is not remembered: once the asset is
		// registered, the next request finds it.
		Assert.Null(CurrentFontAsset.FontAssets(FontResource.FontType.Gradient));
		var font = Engine.Asset(() => new GameObject("gradient"));
		font.AddComponent<UIFont>();
		Resources.Register("fonts/ja/gradient/font", font);
		Assert.NotNull(CurrentFontAsset.FontAssets(FontResource.FontType.Gradient));

		// A second CurrentFontAsset is expected to remove itself within a frame, leaving a single
		// instance.
		new GameObject("duplicate").AddComponent<CurrentFontAsset>();
		host.Wait(0.1f);
		Assert.Single(GameObject.FindObjectsOfType<CurrentFontAsset>());
	}

	/// <summary>
	/// Each row gives a screen size, the expected orthographic size and whether the view is
	/// clipped. 720x1280 is expected to give 750 and no bars; 1000x1600 gives 800 and two bars.
	/// </summary>
	[Theory]
	[InlineData(720, 1280, 750f, false)]
	[InlineData(1000, 1600, 800f, true)]
	public void CameraFitsTheScreenRatioAndDrawsBarsWhenClipped(int width, int height, float size, bool clipped)
	{
		LaunchToTitle();
		// Set before the camera wakes, so the first fit already uses this size.
		Screen.SetResolution(width, height, false);
		Camera seen = null;
		Action<Camera, float, float> listener = (cam, w, h) => seen = cam;
		// The event is static, so the finally block must remove the listener again.
		GUICameraResize.screenResolutionChangeEvent += listener;
		try {
			var go = Inactive("GUICamera");
			var camera = go.AddComponent<Camera>();
			camera.orthographicSize = 800f;
			var resize = go.AddComponent<GUICameraResize>();
			resize.texBlack = new Texture2D(1, 1);
			go.SetActive(true);

			Assert.Equal(size, camera.orthographicSize, 2);
			Assert.Same(camera, seen);
			Assert.Equal(clipped, GUICameraResize.ClipHorizonPixel > 0f);
			// WorldWidth must equal the distance between the two top corners.
			Assert.Equal(GUICameraResize.WorldRightTop.x - GUICameraResize.WorldLeftTop.x, GUICameraResize.WorldWidth);
			// Clears the log of GUI draws, then lets one frame pass: a clipped view draws two bars
			// with texBlack, and an unclipped one draws nothing.
			GUI.Drawn.Clear();
			host.Wait(0.01f);
			Assert.Equal(clipped ? 2 : 0, GUI.Drawn.Count);

			Screen.SetResolution(960, 1600, false);
			// ScreenResized runs the fit again, and at 960x1600 the size returns to 800.
			UICamera.ScreenResized();
			Assert.Equal(800f, camera.orthographicSize, 2);
		} finally {
			GUICameraResize.screenResolutionChangeEvent -= listener;
			Screen.SetResolution(1280, 720, false);
		}
	}

	[Fact]
	public void BlurFadesInLoopsAndFadesOutThenReleases()
	{
		LaunchToTitle();
		var renderCamera = new GameObject("BlurCamera").AddComponent<Camera>();
		renderCamera.gameObject.SetActive(false);
		var go = Inactive("Blur");
		go.AddComponent<Renderer>().enabled = false;
		var blur = go.AddComponent<BlurEffectMesh>();
		blur.blurRenderingCamera = renderCamera;
		go.SetActive(true);

		// Begin turns on the render camera and the renderer and gives the camera a target texture.
		// After 0.6 s the alpha is full and the mesh has 24 vertices.
		blur.Begin();
		Assert.True(renderCamera.gameObject.activeSelf);
		Assert.True(go.GetComponent<Renderer>().enabled);
		Assert.NotNull(renderCamera.targetTexture);
		host.Wait(0.6f);
		Assert.Equal(1f, blur.alphaScale);
		var mesh = go.GetComponent<MeshFilter>().mesh;
		Assert.Equal(24, mesh.vertices.Length);

		// End fades out: the alpha is in the middle after 0.25 s, and everything is off after 0.75
		// s.
		blur.End();
		host.Wait(0.25f);
		Assert.InRange(blur.alphaScale, 0.2f, 0.8f);
		host.Wait(0.5f);
		Assert.False(renderCamera.gameObject.activeSelf);
		Assert.False(go.GetComponent<Renderer>().enabled);

		var texture = renderCamera.targetTexture;
		blur.Release();
		Assert.Null(renderCamera.targetTexture);
		// Unity's overloaded == reports destroyed objects as null, which Assert.Null on the
		// reference would not see. Release must destroy both the texture and the mesh.
		Assert.True(texture == null);
		Assert.True(mesh == null);

		// Begin after Release must build a new texture and mesh.
		blur.Begin();
		Assert.True(renderCamera.enabled);
		Assert.NotNull(renderCamera.targetTexture);
		Assert.Equal(24, go.GetComponent<MeshFilter>().mesh.vertices.Length);
	}

	[Fact]
	public void WebViewOpensWithMarginsFromTheViewAreaAndTellsWhichButtonClosedIt()
	{
		LaunchToTitle();
		var camera = new GameObject("WebCamera").AddComponent<Camera>();
		camera.orthographicSize = 360f;
		var area = new GameObject("ViewArea").AddComponent<UIWidget>();
		area.width = 400;
		area.height = 300;
		area.transform.localPosition = new Vector3(0f, 50f, 0f);
		var go = Inactive("WebviewPanel");
		var panel = go.AddComponent<WebviewPanel>();
		panel.webview = new GameObject("WebView").AddComponent<WebViewObject>();
		panel.button = new GameObject("btnClose").AddComponent<UIEventListener>();
		panel.subButton = new GameObject("btnSub").AddComponent<UIEventListener>();
		panel.refViewArea = area;
		go.SetActive(true);

		var closed = 0;
		panel.OpenURL(camera, "http://example.test/help", () => closed++);
		host.Wait(0.1f);
		// With a camera half height of 360, an area centred at y 50 and 300 high spans y -100 to
		// 200. That leaves 160 above and 260 below, the expected top and bottom margins; left and
		// right stay 0.
		Assert.Contains("[webview] margins 0,160,0,260", output.ToString());
		Assert.Contains("[webview] visible", output.ToString());
		Assert.Contains("[webview] shows http://example.test/help", output.ToString());

		// A screen change sets the margins again, a frame later.
		new GameObject("GUICamera").AddComponent<Camera>().gameObject.AddComponent<GUICameraResize>();
		host.Wait(0.1f);
		// Two margin lines split the log into three pieces, so the resize set the margins a second
		// time.
		Assert.Equal(3, output.ToString().Split("[webview] margins").Length);
		// Each close calls the callback once. IsPushSubButton tells which button closed the view,
		// and a later close with btnClose sets it back to false.
		Press("btnClose");
		Assert.Equal(1, closed);
		Assert.False(panel.IsPushSubButton());

		panel.OpenURL(camera, "http://example.test/help", () => closed++);
		Press("btnSub");
		Assert.Equal(2, closed);
		Assert.True(panel.IsPushSubButton());

		panel.OpenURL(camera, "http://example.test/help", () => closed++);
		Press("btnClose");
		Assert.False(panel.IsPushSubButton());
	}

	[Fact]
	public void SystemFontTextDrawsShortensMeasuresAndSplitsRows()
	{
		var go = Inactive("SysFont");
		go.AddComponent<UITexture>();
		var text = go.AddComponent<SysFontText>();
		text.stText = new GameObject("stText").AddComponent<UILabel>();
		text.textureWidth = 200;
		text.textureHeight = 32;
		text.fontSize = 20;
		go.SetActive(true);

		// SetText returns 50 for five characters, and the texture becomes the UITexture's main
		// texture at 200 wide. The byte index points at the alpha byte of the pixel in row 10,
		// column 2 (4 bytes per pixel), which must be inked.
		Assert.Equal(50, text.SetText("Hello"));
		Assert.Same(text.texture, go.GetComponent<UITexture>().mainTexture);
		Assert.Equal(200, go.GetComponent<UITexture>().width);
		Assert.NotEqual(0, text.texture.GetRawTextureData()[(10 * 200 + 2) * 4 + 3]);
		Assert.Equal(30, text.GetLength("abc", "…"));

		var fitted = text.stringLimitation(SysFont(), 200, new string('x', 30), "…");
		// Thirty x's in width 200 are cut to 18 followed by the ellipsis.
		Assert.Equal(new string('x', 18) + "…", fitted);
		var pairs = text.stringLimitation(SysFont(), 100, string.Concat(System.Linq.Enumerable.Repeat("\U0001F600", 8)), "…");
		// Cutting a run of surrogate pairs must not leave a lone high surrogate just before the
		// ellipsis.
		Assert.False(char.IsHighSurrogate(pairs[pairs.Length - 2]));

		// At 10 units per character, as "Hello" = 50 shows, width 100 holds 10 characters: the
		// 16-letter line splits 10 and 6, and the newline starts "xy" on its own row.
		var rows = SysFontText.RowSplitText("abcdefghijklmnop\nxy", 100, 32, 20);
		Assert.Equal(new[] { "abcdefghij", "klmnop", "xy" }, rows);
	}

	private static SystemFontDraw SysFont()
	{
		// A font drawer sized like the text component above (200x32, size 20), so the cut widths
		// match.
		var sfd = new SystemFontDraw();
		sfd.Initialize(200, 32, 20);
		return sfd;
	}

	[Fact]
	public void TweenPeriodReplaysItsTweensAfterThePeriod()
	{
		LaunchToTitle();
		var go = Inactive("Blink");
		go.AddComponent<UIWidget>();
		var alpha = go.AddComponent<TweenAlpha>();
		alpha.from = 0f;
		alpha.to = 1f;
		alpha.duration = 0.5f;
		var period = go.AddComponent<TweenPeriod>();
		period.delay = 0.2f;
		period.period = 1f;
		period.tween = new UITweener[] { alpha };
		go.SetActive(true);

		// With a delay of 0.2 the tween has not started at 0.1 s. It finishes its 0.5 s run by 0.9
		// s, with alpha 1.
		host.Wait(0.1f);
		Assert.False(alpha.enabled);
		host.Wait(0.8f);
		Assert.Equal(1f, go.GetComponent<UIWidget>().alpha);
		// At 1.8 s the period has started the tween again, so it is enabled and the alpha is back
		// below 0.5.
		host.Wait(0.9f);
		Assert.True(alpha.enabled);
		Assert.True(go.GetComponent<UIWidget>().alpha < 0.5f);
	}

	[Fact]
	public void PivotSyncAndRenderQueueSyncFollowTheirSources()
	{
		LaunchToTitle();
		var label = new GameObject("label").AddComponent<UILabel>();
		label.width = 120;
		var right = Inactive("right").AddComponent<UILabelPivotSync>();
		right.label = label;
		right.RePivot = UIWidget.Pivot.Right;
		right.transform.localPosition = new Vector3(5f, 7f, 0f);
		var center = Inactive("center").AddComponent<UILabelPivotSync>();
		center.label = label;
		center.transform.localPosition = new Vector3(5f, 7f, 0f);
		right.gameObject.SetActive(true);
		center.gameObject.SetActive(true);
		host.Wait(0.05f);
		// With a Right pivot and a label 120 wide, x moves to -60 (half the width to the left) and
		// y keeps 7. The centre pivot leaves x at 5.
		Assert.Equal(new Vector3(-60f, 7f, 0f).x, right.transform.localPosition.x);
		Assert.Equal(5f, center.transform.localPosition.x);

		var go = Inactive("queue");
		var panel = go.AddComponent<UIPanel>();
		var renderer = go.AddComponent<Renderer>();
		var sync = go.AddComponent<NGUIRenderQueueSync>();
		go.SetActive(true);
		// Changed after the component woke: one frame later the sync has copied 3100 to itself and
		// to the renderer's first material.
		panel.startingRenderQueue = 3100;
		host.Wait(0.05f);
		Assert.Equal(3100, sync.renderQueue);
		Assert.Equal(3100, renderer.materials[0].renderQueue);
	}

	[Fact]
	public void PanelHelpersActOnlyWhenForcedOrSuitedAndCallBackOnce()
	{
		LaunchToTitle();
		var go = Inactive("panel");
		var panel = go.AddComponent<UIPanel>();
		var easing = go.AddComponent<NGUIPanelEasing>();
		easing.forward = new NGUIPanelEasingParam { fromPosition = new Vector3(0f, -100f), toPosition = Vector3.zero, duration_position = 0.3f, duration_color = 0.2f, fromColor = new Color(1f, 1f, 1f, 0f) };
		easing.backward = new NGUIPanelEasingParam { toPosition = new Vector3(0f, -100f), toScale = new Vector3(2f, 2f, 2f) };
		easing.exEasing = new NGUIPanelEasingParam[] { new NGUIPanelEasingParam { toPosition = new Vector3(50f, 0f) } };

		var calls = 0;
		// BringIn activates at once but calls back only when the easing ends: not after 0.1 s, but
		// after 0.5 s.
		Assert.True(NGUIPanelManager.BringIn(panel, false, () => calls++));
		Assert.True(go.activeSelf);
		host.Wait(0.1f);
		Assert.Equal(0, calls);
		host.Wait(0.4f);
		Assert.Equal(1, calls);
		Assert.Equal(Vector3.zero.y, go.transform.localPosition.y);
		Assert.Equal(1f, panel.alpha);

		// BringIn on a panel already shown returns false and still calls back immediately.
		// BringInImmediate also returns false.
		Assert.False(NGUIPanelManager.BringIn(panel, false, () => calls++));
		Assert.Equal(2, calls);
		Assert.False(NGUIPanelManager.BringInImmediate(panel));

		// Dismiss calls back at once, deactivates the panel and applies the backward scale of 2.
		Assert.True(NGUIPanelManager.Dismiss(panel, false, () => calls++));
		Assert.Equal(3, calls);
		Assert.False(go.activeSelf);
		Assert.Equal(2f, go.transform.localScale.x);
		Assert.False(NGUIPanelManager.DismissImmediate(panel));
		// BringInImmediate restores the forward position and a scale of 1.
		Assert.True(NGUIPanelManager.BringInImmediate(panel));
		Assert.Equal(Vector3.zero.y, go.transform.localPosition.y);
		Assert.Equal(1f, go.transform.localScale.x);
		Assert.True(NGUIPanelManager.DismissImmediate(panel));

		Assert.True(NGUIPanelManager.BeginExEasingImmediate(panel, 0));
		Assert.Equal(50f, go.transform.localPosition.x);
		// Index 3 is beyond the single exEasing entry, so the call returns false.
		Assert.False(NGUIPanelManager.BeginExEasingImmediate(panel, 3, true));
		Assert.True(NGUIPanelManager.BeginExEasing(panel, true, 0, true, () => calls++));
		Assert.Equal(4, calls);

		var dialogs = GameObject.Find("Dialogs").GetComponent<NGUIPanelManager>();
		dialogs.BringIn("Ok");
		host.Wait(0.3f);
		// DismissImmediate hides the shown dialog at once. BringIn by name then returns the panel
		// and shows it again.
		dialogs.DismissImmediate();
		Assert.False(Shown("Ok"));
		Assert.NotNull(dialogs.BringIn("Ok"));
		Assert.True(Shown("Ok"));
	}

	[Fact]
	public void ButtonWithATouchAnimationOnAnotherEventStillFlowsAndUnlocks()
	{
		LaunchToTitle();
		var go = Inactive("btnPlain");
		go.AddComponent<UIEventListener>();
		var flow = go.AddComponent<ButtonFlow>();
		flow.TouchAnimation = new AnimationClip { name = "push", length = 0.1f };
		flow.AnimationEvent = ButtonFlow.Mode.RELEASE;
		go.SetActive(true);
		string flowed = null;
		ButtonFlow.flowEvent += (name, group, button) => flowed = name;

		// The touch animation is bound to RELEASE while the touch event is a different one; the
		// press must still flow and leave lock 0 released.
		Press("btnPlain");
		host.Wait(0.1f);
		Assert.Equal("btnPlain", flowed);
		Assert.False(ButtonManager.IsLock(0));

		flowed = null;
		// With both on RELEASE and isControl false, the press does not flow.
		flow.TouchEvent = ButtonFlow.Mode.RELEASE;
		flow.isControl = false;
		Press("btnPlain");
		host.Wait(0.1f);
		Assert.Null(flowed);

		// Adding and destroying a second ButtonManager must not stop the first from handling
		// presses.
		var second = new GameObject("SecondButtonManager");
		second.AddComponent<ButtonManager>();
		UnityEngine.Object.Destroy(second);
		host.Wait(0.1f);
		flow.isControl = true;
		Press("btnPlain");
		host.Wait(0.2f);
		Assert.Equal("btnPlain", flowed);
		ButtonManager.Lock(0);
		Assert.True(ButtonManager.IsLock(0));
	}
}
