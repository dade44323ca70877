// Stand-in for NGUI's input: UIEventListener holds onPress / onClick / onDrag, and UICamera keeps
// the last touch and world position and delivers a press, release and click from the host.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public VectorDelegate onDrag;
}

public class UICamera : MonoBehaviour
{
	public delegate void OnScreenResize();

	public static Vector2 lastTouchPosition;
	public static Vector3 lastWorldPosition;
	public static OnScreenResize onScreenResize;

	/// <summary>A touch on the object at a screen point and the world point under it: press, release, click.</summary>
	public static bool Touch(GameObject target, Vector2 screenPosition, Vector3 worldPosition)
	{
		if (target == null || !target.activeInHierarchy) {
			return false;
		}
		lastTouchPosition = screenPosition;
		lastWorldPosition = worldPosition;
		var listener = target.GetComponent<UIEventListener>();
		if (listener == null || !listener.enabled) {
			return false;
		}
		if (listener.onPress != null) {
			listener.onPress(target, true);
		}
		if (listener.onPress != null) {
			listener.onPress(target, false);
		}
		if (listener.onClick != null) {
			listener.onClick(target);
		}
		return true;
	}

	/// <summary>The screen changed size: tells those who listen.</summary>
	public static void ScreenResized()
	{
		if (onScreenResize != null) {
			onScreenResize();
		}
	}

	internal static void ResetState()
	{
		lastTouchPosition = Vector2.zero;
		lastWorldPosition = Vector3.zero;
		onScreenResize = null;
	}
}
