/*
 * Keeps one UIFont per font type for the current language. Each font is loaded lazily through
 * FontResource on first request and cached in a static array. A single instance survives scene
 * loads and owns that array; a duplicate instance destroys itself, and the surviving one releases
 * all fonts when it is destroyed. RefreshLanguage picks the language and drops cached fonts, so
 * the next request loads them for that language.
 */
using UnityEngine;


public class CurrentFontAsset : MonoBehaviour
{
    private static FontResource[] font_res;

    private static string currentLanguage = null;
    private static bool already_initialize;

    private static CurrentFontAsset _instance;


    /// <summary>
    /// Returns null until an instance's Awake has created the cache, and also when loading fails. A
    /// failed load is not cached, so the next call tries again.
    /// </summary>
    public static UIFont FontAssets( FontResource.FontType index )
    {
        if( font_res == null ) return null;

        if( font_res[ ( int )index ] == null )
        {
            if( currentLanguage == null )
            {
                RefreshLanguage();
            }

            FontResource res = new FontResource();

            // The path comes from ABPath.Font, using the type's resource name and the language
            // code.
            string target = ABPath.Font( FontResource.ToResourceName( index ), currentLanguage );
            if( res.Load( target ) == LoadState.ERROR )
            {
                return null;
            }
            font_res[ ( int )index ] = res;
        }

        return font_res[ ( int )index ].Font;
    }


    // Use this for initialization
    void Awake()
    {
        if( _instance != null )
        {
            Destroy( gameObject );
            return;
        }

        // One slot for each FontType value below MAX.
        font_res = new FontResource[ ( int )FontResource.FontType.MAX ];

        DontDestroyOnLoad( gameObject );
        _instance = this;

        if( !already_initialize )
        {
           RefreshLanguage();
        }
    }


    void OnDestroy()
    {
        // A duplicate destroyed in Awake returns here, so it does not clear the shared statics of
        // the surviving instance.
        if( _instance != this ) return;

        if( font_res != null )
        {
            for( int i = 0; i < font_res.Length; i++ )
            {
                if( font_res[ i ] != null )
                {
                    font_res[ i ].Release();
                    font_res[ i ] = null;
                }
            }
            font_res = null;
        }

        currentLanguage = null;
        already_initialize = false;
        _instance = null;
    }


    public static void RefreshLanguage( string overwriteLanguage = null )
    {
        if( overwriteLanguage == null )
        {
            currentLanguage = App.lang639;
        }
		else
		{
			currentLanguage = overwriteLanguage;
		}

        // When the language code is null or empty, the locale is queried and App.lang639 is read
        // again.
        if( string.IsNullOrEmpty( currentLanguage ) )
        {
            App.GetCurrentLocale();
            currentLanguage = App.lang639;
        }

        // Releases cached fonts so that later FontAssets calls reload them for the new language.
        if( font_res != null )
        {
            for( int i = 0; i < font_res.Length; i++ )
            {
                if( font_res[ i ] != null )
                {
                    font_res[ i ].Release();
                    font_res[ i ] = null;
                }
            }
        }

        already_initialize = true;
    }


    public static CurrentFontAsset GetObjectInScene()
    {
        return _instance;
    }


    public static void FontRelease()
    {
        if( font_res != null )
        {
            // The loop starts at index 1, so the font in slot 0 stays loaded.
            for( int i = 1; i < font_res.Length; i++ )
            {
                if( font_res[ i ] != null )
                {
                    font_res[ i ].Release();
                    font_res[ i ] = null;
                }
            }
        }
    }


 
}
