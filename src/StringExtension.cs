/*
 * String helpers for cutting text to a length with a suffix, and for finding or removing simple
 * <tag>…</tag> markers.
 */
using System;

internal static  class StringExtension
{
    public static string ResizeAndReplaceEnd( this string str, int size, string addEnd = null )
    {
        // Example: "abcdef" with size 3 and "..." gives "abc...". Strings no longer than size, or
        // any string when size is 0 or less, are returned unchanged.
        if( size <= 0 || str.Length <= size ) return str;

        if( addEnd == null )
        {
            return str.Remove( size );
        }
        else
        {
            return str.Remove( size ) + addEnd;
        }
    }

    /// <summary>
    /// Uses the first opening tag and the first closing tag. For example, "a&lt;b&gt;x&lt;/b&gt;c"
    /// with tag "b" returns "axc", with start_idx 1 and last_idx 5. If either tag is missing, the
    /// input is returned and that index is -1. If the closing tag comes before the opening one,
    /// Substring throws ArgumentOutOfRangeException.
    /// </summary>
    public static string FindTag( this string str, string tagname, out int start_idx, out int last_idx ) 
    {
        var start_tag = "<" + tagname + ">";
        var last_tag = "</" + tagname + ">";

        start_idx = str.IndexOf( start_tag, 0 );
        last_idx = str.IndexOf( last_tag, 0 );

        if( start_idx < 0 || last_idx < 0 )
        {
            return str;
        }

        var  befstr = str.Substring( 0, start_idx );
        var  outstr = str.Substring( start_idx + start_tag.Length , last_idx - ( start_idx + start_tag.Length ) );
        var  aftstr = str.Substring( last_idx + last_tag.Length );

        return  befstr + outstr + aftstr;
    }

    public static string FindTag( this string str, string tagname, out string bef, out string mid, out string aft, out int start_idx, out int last_idx ) 
    {
        var start_tag = "<" + tagname + ">";
        var last_tag = "</" + tagname + ">";

        start_idx = str.IndexOf( start_tag, 0 );
        last_idx = str.IndexOf( last_tag, 0 );

        // When either tag is missing, bef, mid and aft are all null and the string is returned
        // unchanged.
        if( start_idx < 0 || last_idx < 0 )
        {
            bef = aft = null;
            bef = mid = null;
            return str;
        }

        bef = str.Substring( 0, start_idx );
        mid = str.Substring( start_idx + start_tag.Length , last_idx - ( start_idx + start_tag.Length ) );
        aft = str.Substring( last_idx + last_tag.Length );

        return  bef + mid + aft;
    }

    /// <summary>
    /// Removes every opening and closing tag with that name but keeps the text between them.
    /// </summary>
    public static string RemoveTag( this string str, string tagname )
    {
        str = str.Replace( "<" + tagname + ">", string.Empty );
        str = str.Replace( "</" + tagname + ">", string.Empty );
        return str;
    }
}
