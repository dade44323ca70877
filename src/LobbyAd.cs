/*
 * Holds the configured ad placements. AdTypeHelper turns a type name into an AdType, and
 * AdSettingManager collects AdSetting entries and answers lookups by window index. Initialize must
 * run before Add or HaveAdSetting, because both use the lists it creates. AMAZONAD entries are
 * filtered at Add time against amazonAdSupport, so that list must be filled before those entries
 * are added.
 */
using UnityEngine;
using System.Collections.Generic;

public static class AdTypeHelper {
    /// <summary>
    /// Exact, case-sensitive match. "admob", null or an unknown name all return AdType.INVALID.
    /// </summary>
    public static AdType ToAdType( string s )
    {
        if("ADMOB".Equals(s)) { return AdType.ADMOB; }
        else if("AMAZONAD".Equals(s)) { return AdType.AMAZONAD; }
        else if("SAMSUNGADHUB".Equals(s)) { return AdType.SAMSUNGADHUB; }
        else if("MICROSOFTAD".Equals(s)) { return AdType.MICROSOFTAD; }
        else if("ADMOBINTERSTITIAL".Equals(s)) { return AdType.ADMOBINTERSTITIAL; }
        else if("IADBANNER".Equals(s)) { return AdType.IADBANNER; }
        else if("IADINTERSTITIAL".Equals(s)) { return AdType.IADINTERSTITIAL; }
        return AdType.INVALID;
    }
}
public class AdSetting
{
    public int windowIndex;
    public bool enable;
    public int percent;
    public  AdType          type;
    public string unitID;
    public string conversionID;
}

public static class AdSettingManager {
    static List<AdSetting> setting;

    public static List<string>  amazonAdSupport;

    public static bool ADMOB_ENABLE = true;
    public static bool AMAZONAD_ENABLE = true;
    public static bool SAMSUNGAD_ENABLE = true;
    public static bool MICROSOFTAD_ENABLE = true;
    public static bool IADBANNER_ENABLE = true;

    public static void Initialize()
    {
        setting = new List<AdSetting>();
        amazonAdSupport = new List<string>();
    }

    // call this for each adgroup
    public static void Add(AdSetting set)
    {
        // Entries of this type are kept only if amazonAdSupport contains "ALL" or the current
        // App.country3166 code. Entries of every other type are always kept.
        if( AdType.AMAZONAD == set.type )
        {
            // if listed all support country, then go
            if( amazonAdSupport.Contains("ALL") )
            {
                setting.Add(set);
                return;
            }

            // if not listed current country, then skip ad display
            if( false == amazonAdSupport.Contains( App.country3166 ) )
            {
                return;
            }

            // go through
        }
        setting.Add(set);
    }

    // when index is not found, use AdSetting(windowIndex=0).

    public static AdSetting GetAdSetting(int index, bool autoFalldown=true) {
        // Returns the first enabled entry for the index, in insertion order. If none matches and
        // autoFalldown is set, a non-zero index retries with 0. With entries for windows 0 and 2,
        // index 5 returns the window 0 entry, while index 0 with no match returns null without
        // recursing.
        if(setting == null)
        {
            return null;
        }

        if(index < 0)
        {
            return null;
        }

        for(int i=0; i < setting.Count; ++i )
        {
            if(setting[i].windowIndex != index)
            {
                continue;
            }

            if(setting[i].enable == false)
            {
                continue;
            }

            return setting[i];
        }

        if(autoFalldown)
        {
            if(index != 0)
            {
                return AdSettingManager.GetAdSetting(0);
            }
        }

        return null;
    }

    public static bool HaveAdSetting(int index)
    {
        // Same match as GetAdSetting, but with no fallback to index 0.
        for(int i=0; i < setting.Count; ++i )
        {
            if(setting[i].windowIndex != index)
            {
                continue;
            }

            if(setting[i].enable == false)
            {
                continue;
            }

            return true;
        }
        return false;
    }
}
