/*
 * Loads all objects under a Resources path, or takes a given array, and keeps the audio clips and
 * one SoundClipDictionary, which the Clip property exposes. Load remembers the loaded objects so
 * Release can unload the plain assets, while SetExplicitObjects only references the objects passed
 * in.
 */
using UnityEngine;


public sealed class SoundResource
{
    public string nameID
    {
        get; private set;
    }

    public string[] soundNames
    {
        get; private set;
    }


    private SoundClipDictionary res_sounddic;
    private AudioClip[] res_audioclip;

    private Object[] res_objects;



    public SoundResource()
    {
        nameID = null;
        soundNames = null;

        res_sounddic = null;
        res_audioclip = null;

        res_objects = null;
    }


    public SoundClipDictionary Clip
    {
        get{ return res_sounddic; }
    }

    /// <summary>
    /// Returns the index of the first equal name in soundNames, or -1 if none matches. soundNames
    /// is null before a load and after Release.
    /// </summary>
    public int GetSoundIndex( string soundnam )
    {
        for( int i = 0; i < soundNames.Length; i++ )
        {
            if( soundNames[ i ] == soundnam )
            {
                return i;
            }
        }
        return -1;
    }


    public LoadState Load( string name, string path )
    {
        Object[] objs = Resources.LoadAll( path );
        if( objs == null || objs.Length <= 0 )
        {
            return LoadState.ERROR;
        }

        setupobjects( name, objs );

        res_objects = objs;
        nameID = name;
        return LoadState.COMPLETE;
    }


    /// <summary>
    /// res_objects is cleared here, so Release will not unload these objects.
    /// </summary>
    public void SetExplicitObjects( string name, Object[] objects )
    {
        setupobjects( name, objects );

        res_objects = null;
        nameID = name;
    }


    /// <summary>
    /// The first pass counts clips to size the arrays. Dictionaries are counted too, but the second
    /// pass keeps only the last one it finds.
    /// </summary>
    private void setupobjects( string name, Object[] objs )
    {
        int i, ires, idic;
        ires = idic = 0;

        for( i = 0; i < objs.Length; i++ )
        {
            if( objs[ i ] is AudioClip )
            {
                ires++;
                continue;
            }

            if( objs[ i ] is SoundClipDictionary )
            {
                idic++;
                continue;
            }
        }

        soundNames = new string[ ires ];
        res_audioclip = new AudioClip[ ires ];

        ires = idic = 0;

        foreach( Object obj in objs )
        {
            SoundClipDictionary dic = obj as SoundClipDictionary;
            if( null != dic )
            {
                res_sounddic = dic;
                idic++;
                continue;
            }

            AudioClip clip = obj as AudioClip;
            if( null != clip )
            {
                res_audioclip[ ires ] = clip;
                soundNames[ ires ] = obj.name;
                ires++;
                continue;
            }
        }

    }

    public void Release()
    {
        if( null != res_sounddic )
        {
            res_sounddic = null;
        }

        int i;
        if( res_audioclip != null )
        {
            for( i = 0; i < res_audioclip.Length; i++ )
            {
                res_audioclip[ i ] = null;
            }
            res_audioclip = null;
        }

        // Unloads only objects that are neither ScriptableObject, Component nor GameObject; all
        // others are just dereferenced.
        if( null != res_objects )
        {
            for( i = 0; i < res_objects.Length; i++ )
            {
                if( null == res_objects[ i ] as ScriptableObject &&
                    null == res_objects[ i ] as Component &&
                     null == res_objects[ i ] as GameObject )
                {
                    Resources.UnloadAsset( res_objects[ i ] );
                }
                res_objects[ i ] = null;
            }
            res_objects = null;
        }

        nameID = null;
        soundNames = null;
    }
}
