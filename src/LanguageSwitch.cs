/*
 * Sets a UILabel's bitmap font from FontIndex and its text from the string table, depending on
 * mode. The text is taken straight from TextID or used as a version template. Start applies the
 * font and the first text; later OnEnable calls and ChildsRefresh reapply the text.
 */
using UnityEngine;


/// <summary>
// 文字列クラス
/// </summary>
public class LanguageSwitch : MonoBehaviour {
    public enum Mode {
        MasterText = 0,
        Application_AppVersion,
        OnlyLanguageSwtich,
    }

    /// <summary>
    /// モード設定
    /// </summary>
    public Mode mode = 0;

    /// <summary>
    /// 文字列テーブルで必要な文字列ID
    /// </summary>
    public string TextID = null;

    /// <summary>
    /// 使用するフォント
    /// </summary>
    public FontResource.FontType FontIndex = FontResource.FontType.Normal;

    /// <summary>
    /// 初期化が済んだかどうか
    /// </summary>
    private bool isInitialize = false;

    //----------------------------------------------------
    // 始動時
    //----------------------------------------------------
    void Start() {
        UIFont fontAsset = CurrentFontAsset.FontAssets(FontIndex);
        
		// Without a font asset Start returns before setting isInitialize, so neither the first
		// text nor later OnEnable refreshes happen.
		if (fontAsset == null) {
			return;
		}
        // フォントを設定
        UILabel label = GetComponent<UILabel>();
        if (label != null) {
            label.bitmapFont = fontAsset;
        }

        isInitialize = true;
        Refresh();
    }
    public void OnEnable() {
       // OnEnable runs before Start on first activation, so the flag keeps it from refreshing
       // before the font is set.
       if (isInitialize ) {
            Refresh();
        }
    }
    //----------------------------------------------------
    // テキスト更新
    //----------------------------------------------------
    public void Refresh() {
        // OnlyLanguageSwtich leaves the label text alone; only Start's font change applies.
        if (mode == Mode.OnlyLanguageSwtich) {
        } else {
            // ラベル設定
            UILabel label = GetComponent<UILabel>();
            string result = text_refresh();
            if (result != null && label != null) {
                label.text = result;
            }
        }
    }

    //----------------------------------------------------
    // テキスト更新サブ
    //----------------------------------------------------
    private string text_refresh() {
        string result = null;
        switch (mode) {
		case Mode.MasterText:
			// An empty TextID yields null, and Refresh then leaves the label unchanged.
			if (string.IsNullOrEmpty (TextID) == false) {
				result = Text.Get (TextID);
			}
		break;
		case Mode.Application_AppVersion:
                // The table text serves as a format string with the version as argument {0}; for
                // example, "Ver {0}" with version 1.2 gives "Ver 1.2".
                result = string.Format(Text.Get(TextID),Version.AppVersion);
            break;
        }
        return result;
    }

    //----------------------------------------------------
    // 子のテキスト更新をまとめて行う
    //----------------------------------------------------
    public static void ChildsRefresh(GameObject go) {
        // Includes go itself and, as GetComponentsInChildren does by default, only active objects.
        LanguageSwitch[] ls = go.GetComponentsInChildren<LanguageSwitch>();
        if (ls == null) {
            return;
        }

        for (int i = 0; i < ls.Length; ++i) {
            ls[i].Refresh();
        }
    }
}
