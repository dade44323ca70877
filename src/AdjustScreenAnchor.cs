/*
 * Keeps the UIAnchor on the same GameObject offset by the screen's clipped margins. The offset is
 * recomputed on enable and whenever GUICameraResize raises its resolution-change event. Refresh
 * turns the margin width and height into signed offsets for the anchor's side. When type is
 * IADBANNER and the ad setting for windowIndex is a banner, it also adds a downward shift equal to
 * the banner height. The event is subscribed in Awake and removed in OnDestroy only when a
 * UIAnchor was found.
 */
using UnityEngine;

/// <summary>
/// 画面のアダプティブリサイズに合わせて、UIAnchorの設定を調整する。
/// </summary>
public class AdjustScreenAnchor : MonoBehaviour
{
    /// <summary>
    /// Selects whether Refresh adds an ad banner shift; NONE never adds one.
    /// </summary>
    public enum TranslateType
    {
        NONE,
        IADBANNER,
    }

    public TranslateType type = TranslateType.NONE;
    /// <summary>
    /// For IADBANNER, IsCatch overwrites this with (0, -bannerHeight) whenever the banner setting
    /// matches, so an inspector value is replaced.
    /// </summary>
    public Vector2 pixelOffset;
    /// <summary>
    /// Passed to AdSettingManager.GetAdSetting to pick which ad setting IsCatch checks.
    /// </summary>
    public int windowIndex = 0;


    private UIAnchor anchor = null;




    void Awake()
    {
        this.anchor = GetComponent<UIAnchor>();

        // The subscription is tied to finding an anchor, matching the guarded removal in
        // OnDestroy.
        if (anchor != null)
            GUICameraResize.screenResolutionChangeEvent += this.OnScreenChangeNotify;
    }


    void OnDestroy()
    {
        if (anchor != null)
            GUICameraResize.screenResolutionChangeEvent -= this.OnScreenChangeNotify;
    }


    void OnEnable()
    {
        // Running on every enable lets an anchor that was disabled during a resolution change
        // catch up with the current clip values.
        this.Refresh(GUICameraResize.ClipHorizonPixel, GUICameraResize.ClipVerticalPixel);
    }


    /// <summary>
    /// Returns true only when the banner shift applies, and as a side effect writes pixelOffset
    /// from the landscape banner view size.
    /// </summary>
    private bool IsCatch()
    {
        if (type == TranslateType.IADBANNER)
        {
            AdSetting s = AdSettingManager.GetAdSetting(windowIndex, true);

            if (null == s) { return false; }

            if (s.type == AdType.IADBANNER)
            {
                Vector2 size = iAdBanner.GetLandscapeViewSize();

                pixelOffset.x = 0.0f;
                pixelOffset.y = -(size.y);
                return true;
            }
        }
        return false;
    }

    void OnScreenChangeNotify(Camera camera, float width, float height)
    {
        if (height < 0.0f) return;
        Refresh(width, height);
    }

    public void Refresh(float width, float height)
    {
        if (anchor == null) return;

        if ((width < 0.0f) || (height < 0.0f)) return;

        // Stays zero unless IsCatch succeeds, so pixelOffset is ignored when the type is NONE or
        // the setting is not a banner.
        Vector2 offs = Vector2.zero;

        if (IsCatch())
        {
            offs = pixelOffset;
        }

        // Bottom sides get +height and top sides -height; left sides get +width, right sides
        // -width, and centred sides 0. For example, BottomRight with width 40, height 20 and a
        // banner 50 tall gives (-40, 20 - 50 = -30). Any other side value leaves the anchor
        // untouched.
        switch (anchor.side)
        {
            case UIAnchor.Side.Bottom:
                anchor.pixelOffset.x = 0.0f + offs.x;
                anchor.pixelOffset.y = height + offs.y;
                break;

            case UIAnchor.Side.BottomLeft:
                anchor.pixelOffset.x = width + offs.x;
                anchor.pixelOffset.y = height + offs.y;
                break;

            case UIAnchor.Side.BottomRight:
                anchor.pixelOffset.x = -width + offs.x;
                anchor.pixelOffset.y = height + offs.y;
                break;

            case UIAnchor.Side.Top:
                anchor.pixelOffset.x = 0.0f + offs.x;
                anchor.pixelOffset.y = -height + offs.y;
                break;

            case UIAnchor.Side.TopLeft:
                anchor.pixelOffset.x = width + offs.x;
                anchor.pixelOffset.y = -height + offs.y;
                break;

            case UIAnchor.Side.TopRight:
                anchor.pixelOffset.x = -width + offs.x;
                anchor.pixelOffset.y = -height + offs.y;
                break;
        }
    }
}
