/*
 * Collects, as floats, the times of user keys on the named part of an SsAnimation whose string
 * value matches a tag. Returns null when the animation is null or nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;


public static class SSAEtcetera
{

    public static float[] GetSsaTargetFrame( SsAnimation ssanime, string objectname, string tagname )
    {
        if( ssanime == null ) return null;

        var parts = ssanime.PartList;
        List<float> res = new List<float>();

        for( int i=0; i< parts.Length; i++ )
        {
            if( parts[i].Name != objectname ) continue;
            var uarr = parts[i].UserKeys.ToArray();
            for( int j = 0; j < uarr.Length; j++ )
            {
                // Only the key value is lowercased, so tagname must already be lowercase to match.
                if( uarr[j].Value.String.ToLowerInvariant() == tagname )
                {
                    res.Add( uarr[j].Time );
                }
            }
        }

        if( res.Count == 0 ) return null;
        return res.ToArray();
    }
}
