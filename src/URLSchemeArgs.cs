/*
 * Reads the data string of the Android intent through a Java plugin class and keeps the part after
 * the scheme as name/value pairs in static arrays. Set BaseURLScheme, call Refresh, then use
 * GetParam; Release drops the pairs but keeps RawURI.
 */
using System.Text;
using UnityEngine;
using System;

public static class URLSchemeArgs  {
    private const int QUERYSTRING_MAX = 8000;

    /// <summary>
    /// Parallel to param: the same index holds one pair's name and value.
    /// </summary>
    private static string[] names;
    private static string[] param;
    private static string rawParam;
    private static string urlscheme = string.Empty;

    public static string  RawURI { get { return rawParam; } }
    public static string BaseURLScheme { get { return urlscheme; } set { urlscheme = value; } }

    private static void parseParam( string strs ){
        char[] param_sep1 = new char[1] { '&' };
        char[] param_sep2 = new char[1] { '=' };

        // For example, "a=1&b" gives names {a, b} and values {"1", ""}.
        string[] elems = strs.Split(param_sep1);
        if (elems == null) { return; }

        names = new string[elems.Length];
        param = new string[elems.Length];

        for (int i = 0; i < elems.Length; i++) {
            // Only the first two pieces are used, so "k=x=y" stores value "x".
            string[] name_param = elems[i].Split(param_sep2);
            if (name_param == null || name_param.Length <= 0) { continue; }

            if (name_param.Length == 1) {
                names[i] = name_param[0];
                param[i] = string.Empty;
            }
            else {
                names[i] = name_param[0];
                param[i] = WWW.UnEscapeURL(name_param[1], Encoding.UTF8);
            }
        }
    }

    // 最新の情報を読み込む
    public static bool Refresh() { 
        int index;
        string strdata = null;
        string schstr = null;

        // 情報を初期化する
        names = null;
        // Because this runs before any early return, a failed Refresh makes GetParam return null.
        param = null;

        using (AndroidJavaClass obj_Player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject obj_Activity = obj_Player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                using (AndroidJavaClass obj_plg = new AndroidJavaClass("jp.co.lanvimex.CallActivity"))
                {
                    if (obj_plg != null){
                        strdata = obj_plg.CallStatic<string>("GetIntentDataString", obj_Activity);
                    }
                }
            }
        }

        if (strdata == null || strdata.Length <= 0) { 
            return false; 
        }

        // :// から先にパラメタがあるので
        index = strdata.IndexOf("://");
        // An index of 0, as in "://x", counts as having no scheme.
        if (index <= 0) { 
            return false; 
        }
        schstr = strdata.Substring(0, index);
        if (schstr == null) { 
            return false; 
        }
        // Case-sensitive exact comparison.
        if (schstr != urlscheme) { 
            return false; 
        }

        rawParam = strdata.Substring(urlscheme.Length+3);
        // Pairs are split before unescaping, so an encoded '&' or '=' inside a value does not
        // break the pair.
        if (rawParam != null) { parseParam(rawParam); }
        if (rawParam != null) { rawParam = WWW.UnEscapeURL(rawParam, Encoding.UTF8); }

        return true;
    }

    // 読み込んだパラメタを解除する
    public static void Release() {
        names = null; param = null;
    }


    // 指定されたパラメタを取得する。
    public static string GetParam( string name ) { 
        if (names == null || param == null) { return null; }

        for (int i = 0; i < names.Length; i++) { 
            if (names[i] == null) { continue; }
            // With duplicate names, the first match wins.
            if(names[i] == name) {
                return param[i];
            }
        }
        return null;
    }
}
