/*
 * Loads every asset under a Resources path and keeps the UIFont and GlyphFontInformation found on
 * the loaded GameObjects. Release later unloads those loaded assets that Resources.UnloadAsset
 * accepts and drops all references. ToResourceName maps each FontType to a resource name string.
 */
using UnityEngine;

/// <summary>
// フォントの読み込みクラス
/// </summary>
public sealed class FontResource {
    public enum FontType {
        Normal = 0,          // 通常
        Gradient,           // グラデ
        InShadow,           // 内影
        BlueShadow,         // 青エッジ
        BlueShadow50pt,     // 青エッジ50pt
        BlueShadow60pt,     // 青エッジ60pt
        Normal60pt,         // 通常60pt

        RedGradient,        // 赤グラデ

        /// <summary>
        /// ToResourceName returns an empty string for MAX and INVALID.
        /// </summary>
        MAX,
        INVALID,
    }

    TextAsset res_textuv;
    Texture2D res_texture;
    Material res_material;
    UIFont res_font;
    GlyphFontInformation _glyphInformation = null;

    Object[] res_objects;

    public UIFont Font {
        get { return res_font; }
    }

    public GlyphFontInformation Info {
        get { return _glyphInformation; }
    }

    // 同期読み込み
    //------------------------------------------------------
    public LoadState Load(string path) {
        // ロード
        Object[] result = Resources.LoadAll(path);
        // A path with no assets reports ERROR and leaves the stored objects unchanged.
        if (result == null || result.Length <= 0) {
            return (LoadState.ERROR);
        }

        // If several GameObjects carry a UIFont, the last one in the array wins. The glyph
        // information is reassigned for every GameObject, so it comes from the last GameObject
        // scanned, and is null if that one lacks the component.
        for (int i = 0; i < result.Length; ++i) {
            GameObject f = result[i] as GameObject;
            if (f != null) {
                // フォント系
                {
                    UIFont fo = f.GetComponent<UIFont>();
                    if (fo != null) {
                        res_font = fo;
                    }
                }
                _glyphInformation = f.GetComponent<GlyphFontInformation>();

            }
        }

        // フォントが見つからない
        if (res_font == null) {
            return (LoadState.ERROR);
        }

        // Objects are stored only after a font was found, so a failed load stores nothing for
        // Release to unload.
        res_objects = result;

        return LoadState.COMPLETE;
    }

    //------------------------------------------------------
    // クリア
    //------------------------------------------------------
    public void Release() {
        if (res_textuv != null) {
            res_textuv = null;
        }
        if (res_material != null) {
            res_material = null;
        }
        if (res_texture != null) {
            res_texture = null;
        }

        if( res_objects != null ) {
            for(int i=0; i<res_objects.Length; ++i) {
                // Resources.UnloadAsset works on standalone assets such as textures, materials or
                // text, not on GameObjects or Components. Only other objects are unloaded here,
                // while every entry is cleared.
                if(
                // ScriptableObjectの場合はアンロードできないため排除
                (res_objects[i] as ScriptableObject) == null &&
                (res_objects[i] as Component) == null &&
                (res_objects[i] as GameObject) == null
                ) {
                    Resources.UnloadAsset(res_objects[i]);
                }
                res_objects[i] = null;
            }
            res_objects = null;
        }
    }

    // 種類からリソース名を取得する
    //------------------------------------------------------
    public static string ToResourceName(FontType type) {
        // Each FontType up to RedGradient maps to a lowercase name; note that RedGradient gives
        // "gradientred", not "redgradient".
        switch (type) {
        case FontType.Normal: return "normal";
        case FontType.Gradient: return "gradient";
		case FontType.InShadow: return "inshadow";
		case FontType.BlueShadow: return "blueshadow";
		case FontType.BlueShadow50pt: return "blueshadow50pt";
		case FontType.BlueShadow60pt: return "blueshadow60pt";
		case FontType.Normal60pt: return "normal60pt";
        case FontType.RedGradient: return "gradientred";
        }

        return string.Empty;
    }
}
