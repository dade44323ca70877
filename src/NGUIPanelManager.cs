/*
 * Shows and hides NGUI panels by tweening position, scale and alpha between from and to values set
 * per panel in NGUIPanelEasing, using forward to show, backward to hide and exEasing for extra
 * indexed moves. NGUIPanelManager gathers every child panel that has an easing component at Awake
 * and hides them all. After that, BringIn and Dismiss keep at most one of them open, chosen by
 * name. The static helpers act on any single panel and use its active state to decide whether to
 * run. All paths end in bootTween, which activates the panel, starts only the tweens with a
 * positive duration and fires the callback once the last one finishes.
 */
using UnityEngine;
using System;

[Serializable]
public class NGUIPanelEasingParam
{
	/// <summary>
	/// Easing curve for the position tween only; the scale and alpha tweens keep their default
	/// method.
	/// </summary>
	public UITweener.Method positionMethod;
	/// <summary>
	/// One start delay, in seconds, applied to every tween started from this parameter set.
	/// </summary>
	public float delay;
	/// <summary>
	/// A duration of zero or less skips that tween and snaps the property straight to its to value.
	/// </summary>
	public float duration_position;
	public float duration_scale;
	public float duration_color;
	public Vector3 fromPosition = Vector3.zero;
	public Vector3 toPosition = Vector3.zero;
	public Vector3 fromScale = Vector3.one;
	public Vector3 toScale = Vector3.one;
	/// <summary>
	/// Only the alpha channel of fromColor and toColor is used.
	/// </summary>
	public Color fromColor = Color.white;
	public Color toColor = Color.white;
}


public class NGUIPanelEasing : MonoBehaviour
{
	public NGUIPanelEasingParam	forward;
	public NGUIPanelEasingParam	backward;
	public NGUIPanelEasingParam[] exEasing;

	public enum Direction
	{
		FORWARD,
		BACKWARD,
	}
}

/// <summary>
/// Easingが設定されたNGUIパネルをウィンドウシステムとして使用するためのサポートクラス
/// </summary>
public class NGUIPanelManager : MonoBehaviour
{
	/// <summary>
	/// Parallel arrays indexed alike: panel[i] is the UIPanel on panelEasing[i]'s object, and
	/// panelNames[i] is that object's name.
	/// </summary>
	private UIPanel[] panel;
	private NGUIPanelEasing[] panelEasing;
	private string[] panelNames;
	/// <summary>
	/// Panel opened by the name-based BringIn; it is set only after its forward tween completes,
	/// and it is cleared when another panel is brought in, after Dismiss finishes or by
	/// DismissImmediate.
	/// </summary>
	private UIPanel lastBringPanel;


	private void Awake()
	{
		lastBringPanel = null;

		// Only active objects are found here, so panels must start active in the scene; all of
		// them are then hidden, which leaves every panel closed until BringIn.
		panelEasing = GetComponentsInChildren<NGUIPanelEasing>();
		if( panelEasing != null ){
			panelNames = new string[panelEasing.Length];
			panel = new UIPanel[panelEasing.Length];
			for( int i = 0;i < panelEasing.Length;i++ ){
				panel[i] = panelEasing[i].GetComponent<UIPanel>();
				panelNames[i] = panel[i].cachedGameObject.name;
			}

			for( int i = 0;i < panelEasing.Length;i++ ){
				panel[i].cachedGameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 文字列名のパネルを表示する
	/// </summary>
	public UIPanel BringIn( string panelName, System.Action complete = null )
	{
		UIPanel newopen = null;
		for( int i = 0;i < panel.Length;i++ ){
			// If names repeat, the first match wins; an unknown name leaves newopen null, so the
			// open panel is still hidden and null is returned.
			if( panelNames[i] == panelName ){
				newopen = panel[i];
				break;
			}
		}

		if( lastBringPanel != null ){
			// Asking for the panel that is already open plays nothing: complete runs at once, and
			// the return is null rather than the panel.
			if( lastBringPanel == newopen ){
				if( complete != null ){
					complete();
				}
				return null;
			}
			// The previous panel starts hiding while the new one starts showing, so the two tweens
			// overlap.
			bootTween( lastBringPanel, false, -1 );
			lastBringPanel = null;
		}

		if( newopen != null ){
			bootTween( newopen, true, -1, delegate
			{
				// Because the panel is recorded only on completion, a second BringIn for it during
				// its intro starts the intro again.
				lastBringPanel = newopen;
				if( complete != null ){
					complete();
				}
			});
		}

		return newopen;
	}

	public void Dismiss( System.Action complete = null )
	{
		// With nothing open, complete still runs so that callers can chain on it.
		if( lastBringPanel == null ){
			if( complete != null ){
				complete();
			}
			return;
		}

		bootTween( lastBringPanel, false, -1, delegate
		{
			lastBringPanel = null;
			if( complete != null ){
				complete();
			}
		});
	}

	/// <summary>
	/// Snaps every managed panel to its backward end values and deactivates it, with no tweens or
	/// callbacks.
	/// </summary>
	public void DismissImmediate()
	{
		lastBringPanel = null;
		for( int i = 0;i < panel.Length;i++ ){
			NGUIPanelEasing panelEasing = panel[i].GetComponent<NGUIPanelEasing>();
			if( panelEasing != null ){
				Transform trans = panel[i].cachedTransform;
				trans.localPosition = panelEasing.backward.toPosition;
				trans.localScale = panelEasing.backward.toScale;
				panel[i].alpha = panelEasing.backward.toColor.a;
				panel[i].cachedGameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Picks forward or backward when exEasingIndex is negative, and exEasing[exEasingIndex]
	/// otherwise. A panel without NGUIPanelEasing is only activated before complete runs. When
	/// hiding, the panel is deactivated once its end state is reached.
	/// </summary>
	private static void bootTween( UIPanel panel, bool forward, int exEasingIndex = -1, System.Action complete = null )
	{
		// Activated first even when hiding, so that the tween components can run on it.
		panel.cachedGameObject.SetActive( true );

		NGUIPanelEasing panelEasing = panel.GetComponent<NGUIPanelEasing>();
		if( panelEasing == null ){
			if( complete != null ){
				complete();
			}
			return;
		}

		NGUIPanelEasingParam param;
		if( exEasingIndex < 0 ){
			param = panelEasing.forward;
			if( !forward ){
				param = panelEasing.backward;
			}
		}
		else {
			param = panelEasing.exEasing[ exEasingIndex ];
		}

		Transform trans = panel.cachedTransform;

		if( param.duration_position <= 0.0f && param.duration_scale <= 0.0f && param.duration_color <= 0.0f ){
			trans.localPosition = param.toPosition;
			trans.localScale = param.toScale;
			panel.alpha = param.toColor.a;
			if( !forward ){
				panel.gameObject.SetActive( false );
			}
			if( complete != null ){
				complete();
			}
			return;
		}

		// finishcount counts the tweens started, and each tween's finish adds one to finishindex;
		// deactivation and complete happen only on the last finish. Example: position and alpha
		// animated but scale not gives finishcount 2; the first finish reaches 1 and returns, and
		// the second reaches 2 and completes.
		int finishindex = 0, finishcount = 0;
		EventDelegate.Callback onFinished = delegate {
			finishindex++;
			if( finishindex < finishcount ){ return; }
		
			if( !forward ){
				panel.gameObject.SetActive( false );
			}
			if( complete != null ){
				complete();
			}
		};

		if( param.duration_position > 0.0f ){
			var tpos = TweenPosition.Begin( panel.gameObject, param.duration_position, param.toPosition );
			tpos.delay = param.delay;
			// Setting value to fromPosition before SetStartToCurrentValue makes the tween start
			// from fromPosition rather than from the panel's present position.
			tpos.value = param.fromPosition;
			tpos.method = param.positionMethod;
			tpos.SetStartToCurrentValue();
			tpos.SetOnFinished( onFinished );
			finishcount ++;
		}
		else {
			// Properties that are not animated jump straight to their end values.
			trans.localPosition = param.toPosition;
		}

		if( param.duration_scale > 0.0f ){
			var tscale = TweenScale.Begin( panel.gameObject, param.duration_scale, param.toScale );
			tscale.delay = param.delay;
			tscale.value = param.fromScale;
			tscale.SetStartToCurrentValue();
			tscale.SetOnFinished( onFinished );
			finishcount ++;
		}
		else {
			trans.localScale = param.toScale;
		}

		if( param.duration_color > 0.0f ){
			var talpha = TweenAlpha.Begin( panel.gameObject, param.duration_color, param.toColor.a );
			talpha.delay = param.delay;
			talpha.value = param.fromColor.a;
			talpha.SetStartToCurrentValue();
			talpha.SetOnFinished( onFinished );
			finishcount ++;
		}
		else {
			panel.alpha = param.toColor.a;
		}
	}

	/// <summary>
	/// Each static helper below runs only when forceactive is true or when the panel's active state
	/// suits the action (inactive to show, active to hide); otherwise complete runs at once and
	/// false is returned.
	/// </summary>
	public static bool BeginExEasing( UIPanel panel, bool forward, int exEasingIndex, bool forceactive = false, System.Action complete = null )
	{
		if( forceactive || ( !forceactive && !panel.gameObject.activeSelf ) ){
			bootTween( panel, forward, exEasingIndex, complete );
			return true;
		}
		else {
			if( complete != null ){
				complete();
			}
		}
		return false;
	}

	public static bool BeginExEasingImmediate( UIPanel panel, int exEasingIndex, bool forceactive = false )
	{
		if( forceactive || ( !forceactive && !panel.gameObject.activeSelf ) ){
			panel.cachedGameObject.SetActive( true );
			NGUIPanelEasing panelEasing = panel.GetComponent<NGUIPanelEasing>();
			if( panelEasing != null ){
				// The panel is already active when a negative or out-of-range index makes this
				// return false.
				if( exEasingIndex < 0 ){ return false; }
				if( panelEasing.exEasing == null ){ return false; }
				if( panelEasing.exEasing.Length <= exEasingIndex ){ return false; }

				Transform trans = panel.cachedTransform;
				trans.localPosition = panelEasing.exEasing[ exEasingIndex ].toPosition;
				trans.localScale = panelEasing.exEasing[ exEasingIndex ].toScale;
				panel.alpha = panelEasing.exEasing[ exEasingIndex ].toColor.a;
			}
			return true;
		}
		return false;
	}

	public static bool BringIn( UIPanel panel, bool forceactive = false, System.Action complete = null )
	{
		if( forceactive || ( !forceactive && !panel.gameObject.activeSelf ) ){
			bootTween( panel, true, -1, complete );
			return true;
		}
		else {
			if( complete != null ){
				complete();
			}
		}
		return false;
	}

	/// <summary>
	/// Activates the panel and snaps it to its forward end values, with no tween and no callback.
	/// </summary>
	public static bool BringInImmediate( UIPanel panel, bool forceactive = false )
	{
		if( forceactive || ( !forceactive && !panel.gameObject.activeSelf ) ){
			panel.cachedGameObject.SetActive( true );
			NGUIPanelEasing panelEasing = panel.GetComponent<NGUIPanelEasing>();
			if( panelEasing != null ){
				Transform trans = panel.cachedTransform;
				trans.localPosition = panelEasing.forward.toPosition;
				trans.localScale = panelEasing.forward.toScale;
				panel.alpha = panelEasing.forward.toColor.a;
			}
			return true;
		}
		return false;
	}

	public static bool Dismiss( UIPanel panel, bool forceactive = false, System.Action complete = null )
	{
		if( forceactive || ( !forceactive && panel.gameObject.activeSelf ) ){
			bootTween( panel, false, -1, complete );
			return true;
		}
		else {
			if( complete != null ){
				complete();
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike Dismiss, this takes no callback, and it deactivates the panel even when the panel has
	/// no NGUIPanelEasing.
	/// </summary>
	public static bool DismissImmediate( UIPanel panel, bool forceactive = false )
	{
		if( forceactive || ( !forceactive && panel.gameObject.activeSelf ) ){
			NGUIPanelEasing panelEasing = panel.GetComponent<NGUIPanelEasing>();
			if( panelEasing != null ){
				Transform trans = panel.cachedTransform;
				trans.localPosition = panelEasing.backward.toPosition;
				trans.localScale = panelEasing.backward.toScale;
				panel.alpha = panelEasing.backward.toColor.a;
			}
			panel.cachedGameObject.SetActive( false );
			return true;
		}
		return false;
	}

}
