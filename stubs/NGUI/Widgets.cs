// Stand-in for NGUI's panels and widgets: UIRect, UIPanel, UIWidget, UILabel, UITexture, UIFont,
// UIProgressBar and UIAnchor hold their text, size, alpha, value and pivot; localCorners follow
// size and pivot.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[SerializeField]
	private float alphaValue = 1f;

	public virtual float alpha
	{
		get { return alphaValue; }
		set { alphaValue = value; }
	}

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
}

public class UIPanel : UIRect
{
	public int startingRenderQueue = 3000;
}

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int changeCount { get; private set; }

	/// <summary>The four corners (bottom-left, top-left, top-right, bottom-right) in local space.</summary>
	public Vector3[] localCorners
	{
		get {
			int p = (int)pivot;
			float left = -(p % 3) * 0.5f * width;
			float bottom = -(2 - p / 3) * 0.5f * height;
			return new Vector3[] {
				new Vector3(left, bottom),
				new Vector3(left, bottom + height),
				new Vector3(left + width, bottom + height),
				new Vector3(left + width, bottom),
			};
		}
	}

	public void MarkAsChanged()
	{
		changeCount++;
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
		MarkAsChanged();
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public int fontSize = 16;
	public UIFont bitmapFont;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIFont : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
	public float value;
}

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Side side = Side.Center;
	public Vector2 pixelOffset = Vector2.zero;
}
