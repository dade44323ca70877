/*
 * Fits an orthographic camera to the screen against a design size of BASE_WIDTH by BASE_HEIGHT,
 * and covers the unused side margins with a black texture. Awake saves the design ratio and the
 * camera's starting orthographic size, measures once, and subscribes to UICamera.onScreenResize,
 * so every resize and every Refresh call runs updateCameraSize again. That method compares the
 * screen's portrait ratio with the design ratio, sets the orthographic size, measures the
 * horizontal margin in pixels, raises screenResolutionChangeEvent and recomputes the static world
 * corners. OnGUI then paints the margins each GUI pass. The results are static, so the last
 * instance to update sets them for every reader.
 */
using UnityEngine;
using System;

public class GUICameraResize : MonoBehaviour {

    const bool FORCE_PORTLAIT = true;

    //===================================================================
    // リサイズに変化があったイベント
    // ※Unityフレームで呼ばれるのでセーブをここで行うことは推奨しない
    //===================================================================
    public static event Action<Camera,float,float> screenResolutionChangeEvent;

    //===================================================================
    // 横の余剰スクリーン幅
    //===================================================================
    public static float ClipHorizonPixel { get; private set; }
    //===================================================================
    // 縦の余剰スクリーン幅
    //===================================================================
    public static float ClipVerticalPixel { get; private set; }

    //===================================================================
    // スクリーン上の左上がワールドではどこの位置になるか？
    //===================================================================
    public static Vector3 WorldLeftTop { get; private set; }
    //===================================================================
    // スクリーン上の左下がワールドではどこの位置になるか？
    //===================================================================
    public static Vector3 WorldLeftBottom { get; private set; }
    //===================================================================
    // スクリーン上の右上がワールドではどこの位置になるか？
    //===================================================================
    public static Vector3 WorldRightTop { get; private set; }
    //===================================================================
    // スクリーン上の右下がワールドではどこの位置になるか？
    //===================================================================
    public static Vector3 WorldRightBottom { get; private set; }

    //===================================================================
    // ワールド上の幅
    //===================================================================
    public static float WorldWidth { get; private set; }
    //===================================================================
    // ワールド上の高さ
    //===================================================================
    public static float WorldHeight { get; private set; }


    // 基準になる横幅
    public int BASE_WIDTH = 960; // 全画面
    /// <summary>
    /// Read once in Awake as set_ratio, 960 / 1600 = 0.6, so changing these later does not change
    /// the ratio; BASE_WIDTH is read again on every update as a world x position.
    /// </summary>
    public int BASE_HEIGHT = 1600; // 全画面

    // 最大
    public int MAX_WIDTH = 1200;
    public int MAX_HEIGHT = 2048;

    /// <summary>
    /// Stretched over each margin in OnGUI; while it is null nothing is drawn.
    /// </summary>
    public Texture2D texBlack;

    // 設定比率
    float set_ratio;
    // 基準オルソ
    float base_orthosize;
    // 許容幅
    float epsilon = 0.02f;

    /// <summary>
    /// True only when the last update found a positive horizontal margin.
    /// </summary>
    bool screenClip;
    /// <summary>
    /// The last positive screen size in pixels, not swapped, used for the margin and for the GUI
    /// rectangles.
    /// </summary>
    float screenWidth;
    float screenHeight;

    //-----------------------------------------------------------------

    void Awake() {
        // 設定比率
        set_ratio = (float)BASE_WIDTH / (float)BASE_HEIGHT;

        // 基準オルソ
        base_orthosize = camera.orthographicSize;

        // set_ratio and base_orthosize must be set before the first updateCameraSize below,
        // because it scales from them.
        ClipHorizonPixel = 0;
        ClipVerticalPixel = 0;

        // サイズチェック
        updateCameraSize(Screen.width, Screen.height);

        UICamera.onScreenResize += UICameraWindowSizeChange;
    }

    void OnDestroy() {
        // The event is static, so without this removal it would keep calling a destroyed
        // component.
        UICamera.onScreenResize -= UICameraWindowSizeChange;
    }

    void UICameraWindowSizeChange() {
        // The delegate passes no size, so the current Screen size is read when it fires.
        WindowSizeChanged(Screen.width, Screen.height);
    }

    //----------------------------------------------------------
	// ウインドウサイズの変更に対応する
    //----------------------------------------------------------
    void WindowSizeChanged(int width, int height) {
        updateCameraSize(width,height);
	}

    //----------------------------------------------------------
    // サイズチェック
    //----------------------------------------------------------
    void updateCameraSize(float width, float height) {
        float nw = width;
        float nh = height;

        // A zero or negative size leaves every earlier value as it was and raises no event.
        if (nw <= 0f || nh <= 0f) {
            return;
        }

        screenWidth = width;
        screenHeight = height;

        screenClip = false;
        ClipVerticalPixel = 0;
        ClipHorizonPixel = 0;

        // 縦画面
        if (nw > nh) {
            // The short side always becomes nw, so 1600 x 960 and 960 x 1600 both give nratio 0.6
            // and a ratio never above 1.
            float t = nw;
            nw = nh;
            nh = t;
        }

        // 端末比率計算
        float nratio = nw / nh;

        // 設定比率と同じ比率である場合
        if (nratio <= 0 || (nratio >= (set_ratio - epsilon) && nratio <= (set_ratio + epsilon))) {
            camera.orthographicSize = base_orthosize;
            ClipHorizonPixel = 0;
            ClipVerticalPixel = 0;
        }

        // 設定比率より大きい
        if (nratio >= set_ratio) {
            camera.orthographicSize = base_orthosize;
            ClipHorizonPixel = 0;
            ClipVerticalPixel = 0;
            CalcWorldPosition();
        }


        // 設定比率よりも小さい場合は横が広い
        // この比率を乗算すれば横の余剰が埋まる計算
        float ratioEx = (nratio / set_ratio);

        if (nw > nh) {
            // 横長に変更
            float invEx = (nh / nw);
            ratioEx = invEx / set_ratio;
        }

        // Only ratios below 0.58 scale the size: 1080 x 1920 gives 0.5625, ratioEx 0.5625 / 0.6 =
        // 0.9375, so the size becomes 0.9375 times the starting one.
        if (nratio < set_ratio - epsilon) camera.orthographicSize = base_orthosize * ratioEx;

        // ワールド座標で定義されたX切れ目のスクリーン上位置を特定
        {
            // sx is the screen x of world x BASE_WIDTH at z 1, less half the screen width; if that
            // point falls at x 1500 on a 1080-wide screen, sx is 960 and each margin is (1080 -
            // 960) / 2 = 60 pixels.
            float sx, w = BASE_WIDTH;

            // 指定Z高さでの切れ目位置
            sx = camera.WorldToScreenPoint(new Vector3(w, 0, 1)).x - screenWidth * 0.5f;

            // 保存
            ClipHorizonPixel = (screenWidth - sx) * 0.5f;

            // A margin of zero or less means the design width fills the screen, so no bars are
            // drawn.
            if (ClipHorizonPixel <= 0.0f) {
                ClipHorizonPixel = 0;
            } else {
                screenClip = true;
            }
        }

        if (screenResolutionChangeEvent != null) {
            // Handlers run after the orthographic size is final but before CalcWorldPosition, so
            // World* values read inside a handler still hold the previous ones.
            screenResolutionChangeEvent(camera, ClipHorizonPixel, ClipVerticalPixel);
        }

        CalcWorldPosition();
    }

    //----------------------------------------------------------
    // カメラを更新する
    //----------------------------------------------------------
    public void Refresh() {
        updateCameraSize(Screen.width, Screen.height);
    }

    //----------------------------------------------------------
    // ワールド系を更新する
    //----------------------------------------------------------
    void CalcWorldPosition() {
        Camera cam = camera;

        // Left corners sit at screen x 0, right corners ClipHorizonPixel in from the right edge,
        // and top and bottom are ClipVerticalPixel in from each edge.
        WorldLeftTop = cam.ScreenToWorldPoint(new Vector3(0, Screen.height - ClipVerticalPixel));
        WorldLeftBottom = cam.ScreenToWorldPoint(new Vector3(0, ClipVerticalPixel));
        WorldRightTop = cam.ScreenToWorldPoint(new Vector3(Screen.width - ClipHorizonPixel, Screen.height - ClipVerticalPixel));
        WorldRightBottom = cam.ScreenToWorldPoint(new Vector3(Screen.width - ClipHorizonPixel, ClipVerticalPixel));

        WorldWidth = WorldRightTop.x - WorldLeftTop.x;
        WorldHeight = WorldRightTop.y - WorldRightBottom.y;
    }

    //----------------------------------------------------------
    // 余白のフィルタ
    //----------------------------------------------------------
    void OnGUI() {

        if (texBlack == null) {
            return;
        }

        // 切れ目ない
        if (screenClip == false) {
            return;
        }

        if (ClipVerticalPixel > 0) {
            // left-up
            GUI.DrawTexture(new Rect(0, 0, screenWidth, ClipVerticalPixel + 1), texBlack, ScaleMode.StretchToFill);
            // GUI coordinates start at the top left, so the first rectangle is the top strip and
            // this one the bottom strip.
            GUI.DrawTexture(new Rect(0, screenHeight - ClipVerticalPixel, screenWidth, ClipVerticalPixel + 1), texBlack, ScaleMode.StretchToFill);
        }
        if (ClipHorizonPixel > 0) {
            // left-up
            GUI.DrawTexture(new Rect(0, 0, ClipHorizonPixel, screenHeight), texBlack, ScaleMode.StretchToFill);
            // The left strip starts at x 0 and the right one ends at the screen's right edge, both
            // the full screen height.
            GUI.DrawTexture(new Rect(screenWidth - ClipHorizonPixel, 0, ClipHorizonPixel, screenHeight), texBlack, ScaleMode.StretchToFill);
        }
    }
}
