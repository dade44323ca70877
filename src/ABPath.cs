using UnityEngine;
using System;
using System.IO;
using System.Runtime.InteropServices;



public static class ABPath
{
    static string[] patchEncryptDirectoryFullPath;

    /// <summary>
    /// Read from Application.persistentDataPath on first access, then served from
    /// downloadpath_cache.
    /// </summary>
    public static string DownloadFilesPath 
    {
        get
        {
            if(null == downloadpath_cache)
            {
                downloadpath_cache = Application.persistentDataPath;
            }
            return downloadpath_cache;
        }
    }

    public static string DownloadFilesPathURLEscape
    {
        get
        {
            if(null == downloadpath_cache_urlencode)
            {
                downloadpath_cache_urlencode = DownloadFilesPath.Replace(" ", "%20");
            }
            return downloadpath_cache_urlencode;
        }
    }

    /// <summary>
    /// Same directory as DownloadFilesPath, but read fresh on each access. SaveData uses it when
    /// spec is 0.
    /// </summary>
    public static string SaveFilesOldPath
    {
        get
        {
            return Application.persistentDataPath;
        }
    }

    /// <summary>
    /// SaveData uses this location for any spec other than 0.
    /// </summary>
    public static string SaveFilesPath
    {
        get
        {
			return AndroidStorage.InternalFilesPath;
        }
    }
    static string downloadpath_cache = null;
    static string downloadpath_cache_urlencode = null;

    public static string DownloadedFile(string file)
    {
        return "file://" + Path.Combine(DownloadFilesPathURLEscape, file);
    }

    public static string RawResourceFile(string file)
    {
        return Path.Combine(Application.streamingAssetsPath, file);
    }

    /// <summary>
    /// Bundled language codes. The region pass compares against these entries, so a
    /// region-qualified code only wins if it is listed here.
    /// </summary>
    static string[] integrated_language = new string[]
    {
        "en",
        "ja"
    };
    static string[] integrated_movie = new string[]
    {   
        "en",
        "ja"
    };
    /// <summary>
    /// Stills ship only in English, so any other language falls through to
    /// LocaleSettings.DefaultLanguage.
    /// </summary>
    static string[] integrated_titlestill = new string[]
    {   
        "en",
    };

    /// <summary>
    /// Makes two passes, first for an exact "lang_region" match and then for the bare language.
    /// Trace: ("ja", "JP") builds "ja_JP", which is not listed, and then matches "ja". ("fr", "FR")
    /// matches neither pass and returns LocaleSettings.DefaultLanguage.
    /// </summary>
    public static string GetIntegratedLanguageResource(string languageCode, string regionCode)
    {
        string regioncode = string.Format("{0}_{1}", languageCode, regionCode );
        for(int i=0; i<integrated_language.Length; ++i)
        {
            if(integrated_language[i] == regioncode)
            {
                return integrated_language[i];
            }
        }
        for(int i=0; i<integrated_language.Length; ++i)
        {
            if(integrated_language[i] == languageCode)
            {
                return integrated_language[i];
            }
        }
        return LocaleSettings.DefaultLanguage;
	}

    /// <summary>
    /// Same two-pass lookup as GetIntegratedLanguageResource, against integrated_movie. NGUIAtlas
    /// also resolves through this table.
    /// </summary>
    public static string GetIntegratedMovieResource(string languageCode, string regionCode)
	{
        string regioncode = string.Format("{0}_{1}", languageCode, regionCode );
        for(int i=0; i<integrated_movie.Length; ++i)
        {
            if(integrated_movie[i] == regioncode)
            {
                return integrated_movie[i];
            }
        }
        for(int i=0; i<integrated_movie.Length; ++i)
        {
            if(integrated_movie[i] == languageCode)
            {
                return integrated_movie[i];
            }
        }
        return LocaleSettings.DefaultLanguage;
	}

    /// <summary>
    /// Same two-pass lookup against integrated_titlestill. With only "en" listed, ("ja", "JP")
    /// returns LocaleSettings.DefaultLanguage.
    /// </summary>
    public static string GetIntegratedStillResource(string languageCode, string regionCode)
	{
        string regioncode = string.Format("{0}_{1}", languageCode, regionCode );
        for(int i=0; i<integrated_titlestill.Length; ++i)
        {
            if(integrated_titlestill[i] == regioncode)
            {
                return integrated_titlestill[i];
            }
        }
        for(int i=0; i<integrated_titlestill.Length; ++i)
        {
            if(integrated_titlestill[i] == languageCode)
            {
                return integrated_titlestill[i];
            }
        }
        return LocaleSettings.DefaultLanguage;
	}

    /// <summary>
    /// spec 0 selects the persistentDataPath location and any other value selects SaveFilesPath.
    /// For example, SaveData("slot1", 0) joins persistentDataPath with "save/slot1".
    /// </summary>
    public static string SaveData(string file, int spec) 
    {
        if(spec == 0)
        {
            return Path.Combine(SaveFilesOldPath, string.Format("save/{0}", file));
        }
        else {
            return Path.Combine(SaveFilesPath, string.Format("save/{0}", file));
        }
    }

    public static string Still(string file)
    {
        return DownloadedFile(string.Format("still/{0}", file));
    }

    /// <summary>
    /// regionCode is not used. A null langCode gives the unlocalized still/{file} URL; otherwise
    /// the language folder is taken as given, without the bundled-language lookup.
    /// </summary>
    public static string Still(string file, string langCode, string regionCode)
    {
        if(langCode == null)
        {
            return DownloadedFile(string.Format("still/{0}", file));
        }
        return DownloadedFile(string.Format("still/{0}/{1}", langCode, file));
    }

    /// <summary>
    /// Returns a relative key rather than a URL, with the language folder resolved against the
    /// still table.
    /// </summary>
    public static string StillResource(string file, string languageCode, string regionCode)
    {
        string integrated = GetIntegratedStillResource(languageCode, regionCode);
        return string.Format("still/{0}/{1}", integrated, file);
    }

    // help still
    public static string HelpStill(string file, string langCode, string regionCode)
    {
        // Unlike Still, the language is normalized through the language table before the URL is
        // built, so an unlisted language lands in the default language folder.
        langCode = GetIntegratedLanguageResource(langCode, regionCode);
        string path = string.Format("still/{0}/{1}", langCode, file);
        return DownloadedFile(path);
    }

    public static string Movie(string moviename, string languageCode, string regionCode)
    {
        string integrated = GetIntegratedMovieResource(languageCode, regionCode);
        // Relative key, e.g. ("intro", "ja", "JP") resolves to "movie/ja/intro".
        return string.Format("movie/{0}/{1}", integrated, moviename);
    }

    public static string Movie(string moviename)
    {
        // Language-independent movies live under the shared "all" folder.
        return string.Format("movie/all/{0}", moviename);
    }

    public static string ItemMovie(string moviename)
    {
        return string.Format("movie/item/{0}", moviename);
    }

    public static string NGUIAtlas( string assetname, string languageCode, string regionCode )
    {
        string integrated = GetIntegratedMovieResource(languageCode, regionCode);
        return string.Format("uiatlas/{0}/{1}", integrated, assetname);
    }

    public static string NGUIAtlas( string assetname )
    {
        return string.Format("uiatlas/all/{0}", assetname);
    }
    
    public static string MasterLanguage(string masterFile, string languageCode, string regionCode)
    {
        // Absolute path under the download directory with a .txt extension, e.g. ("item", "en",
        // "US") gives data/item_en.txt inside DownloadFilesPath. MasterLanguageFromResource builds
        // the same name as a relative key without the extension.
        string language = string.Format("data/{0}_{1}.txt", masterFile, GetIntegratedLanguageResource(languageCode, regionCode));
        return Path.Combine(DownloadFilesPath, language);
    }

    public static string MasterLanguageFromResource(string masterFile, string languageCode, string regionCode)
    {
        return string.Format("data/{0}_{1}", masterFile, GetIntegratedLanguageResource(languageCode, regionCode));
    }
    public static string MasterLanguageFromResource(string masterFile)
    {
        return string.Format("data/{0}", masterFile);
    }

    public static string Font(string fontname, string languageCode, string regionCode = null)
    {
        // The format indices put the language folder first, so ("main", "ja") yields
        // "fonts/ja/main". With the default null regionCode, the region pass compares against
        // "ja_", which is not listed.
        return string.Format("fonts/{1}/{0}", fontname, GetIntegratedLanguageResource(languageCode, regionCode));
    }

}
