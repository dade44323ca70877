/*
 * Loads every object under a Resources path, or takes a given object array, and sorts the objects
 * into animations, textures and materials. Animation names are kept at the same indices as the
 * animations for lookup. Load remembers the loaded objects so Release can unload the plain assets
 * again, while SetExplicitObjects only references the objects it is given. The class also hands
 * out per-line depth offsets that creep upward and wrap.
 */
using UnityEngine;


public sealed class SSAResource
{
    /// <summary>
    /// Each GetNextFieldZoffset call adds this step, so a line's offset wraps back to 0 after about
    /// a thousand calls.
    /// </summary>
    private const float LINEFIELD_ZOFFSET_STEP = 0.001f;

    public int dataIndex;
    /// <summary>
    /// Never allocated in this class; it must be created with one entry per field line before
    /// GetNextFieldZoffset is called.
    /// </summary>
    public float[] lineFieldZoffset;
    // -----------------------------

    private SsAnimation[] res_animation;
    private Texture2D[] res_texture;
    private Material[] res_material;
    private Object[] res_objects;


    public string nameID
    {
        get; private set;
    }
    public string[] anmNames
    {
        get; private set;
    }
    

    /// <summary>
    /// Linear search by name. anmNames and res_animation share indices, so the first animation with
    /// that name is returned, or null if none matches. Needs a prior Load or SetExplicitObjects,
    /// because anmNames is null before loading and after Release.
    /// </summary>
    public SsAnimation GetAnimation( string anmnam )
    {
        for( int i = 0; i < anmNames.Length; i++ )
        {
            if( anmNames[ i ] == anmnam )
            {
                return res_animation[ i ];
            }
        }
        return null;
    }

    public SsAnimation GetAnimation( int index )
    {
        if( index < 0 || index >= res_animation.Length ) return null;
        return res_animation[ index ];
    }


    public LoadState Load( string name, string path )
    {
        Object[] objs = Resources.LoadAll( path );
        // A missing or empty folder returns ERROR and leaves the earlier state untouched.
        if( objs == null || objs.Length <= 0 )
        {
            return LoadState.ERROR;
        }

        setupobjects( name, objs );

        res_objects = objs;
        nameID = name;
        return LoadState.COMPLETE;
    }


    public void SetExplicitObjects( string name, Object[] objects )
    {
        setupobjects( name, objects );

        // Because this is null, Release only drops the references to these objects and unloads
        // none of them.
        res_objects = null;
        nameID = name;
    }


    /// <summary>
    /// Works in two passes: the first counts each type so arrays of exact size can be made, and the
    /// second fills them in the same order. Objects of any other type are ignored.
    /// </summary>
    private void setupobjects( string name, Object[] objs )
    {
        int i, ires, imat, iani;
        ires = imat = iani = 0;

        {
            for( i = 0; i < objs.Length; i++ )
            {
                if( objs[ i ] is Material )
                {
                    imat++;
                }
                else if( objs[ i ] is Texture2D )
                {
                    ires++;
                }
                else if( objs[ i ] is SsAnimation )
                {
                    iani++;
                }
            }
        }

        anmNames = new string[ iani ];
        res_animation = new SsAnimation[ iani ];
        res_texture = new Texture2D[ ires ];
        res_material = new Material[ imat ];

        ires = imat = iani = 0;

        foreach( Object obj in objs )
        {
            SsAnimation ani = obj as SsAnimation;
            if( ani != null )
            {
                anmNames[ iani ] = obj.name;
                res_animation[ iani ] = ani;
                iani++;
            }
            else
            {
                Material imate = obj as Material;
                if( imate != null )
                {
                    res_material[ imat ] = imate;
                    imat++;
                }
                else
                {
                    Texture2D itex = obj as Texture2D;
                    if( itex != null )
                    {
                        res_texture[ ires ] = itex;
                        ires++;
                    }
                }
            }
        }
    }


    public void Release()
    {
        int i;

        if( res_animation != null )
        {
            for( i = 0; i < res_animation.Length; i++ )
            {
                    res_animation[ i ] = null;
            }
            res_animation = null;
        }

        if( res_material != null )
        {
            for( i = 0; i < res_material.Length; i++ )
            {
                    res_material[ i ] = null;
            }
            res_material = null;
        }

        if( res_texture != null )
        {
            for( i = 0; i < res_texture.Length; i++ )
            {
                    res_texture[ i ] = null;
            }
            res_texture = null;
        }

        if( null != res_objects )
        {
            for( i = 0; i < res_objects.Length; i++ )
            {
                // Only objects that are neither ScriptableObject, Component nor GameObject, such
                // as textures and materials, are passed to Resources.UnloadAsset; the rest are
                // simply dereferenced.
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
        anmNames = null;
    }


    /// <summary>
    /// Adds the step and resets to 0 once the sum reaches 1, so repeated calls cycle through
    /// roughly a thousand values between 0 and 1. fieldline must be a valid index into
    /// lineFieldZoffset.
    /// </summary>
    public float GetNextFieldZoffset( int fieldline )
    {
        lineFieldZoffset[ fieldline ] += LINEFIELD_ZOFFSET_STEP;
        if( lineFieldZoffset[ fieldline ] >= 1.0f ) lineFieldZoffset[ fieldline ] = 0f;

        return lineFieldZoffset[ fieldline ];
    }
}
