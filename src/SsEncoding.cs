/*
 * Re-encodes text by taking a string's bytes in one encoding, converting them to another encoding
 * and decoding the result back into a string.
 */
using System.Text;

public static class SsEncoding
{
	/// <summary>
	/// Looked up by name on each access rather than cached.
	/// </summary>
	public static Encoding UTF8
	{
		get
		{
			return Encoding.GetEncoding("utf-8");
		}
	}
	
	public static string ConvertTo( Encoding srcEnc, Encoding dstEnc, string srcStr )
	{
		// 変換元となるバイト配列を変換
		byte[] src = srcEnc.GetBytes( srcStr );
		
		// （ここで）変換を行う
		byte[] dst = Encoding.Convert( srcEnc, dstEnc, src );

		// 文字列を変換
		char[] dstChar = new char[ dstEnc.GetCharCount( dst, 0, dst.Length ) ];
		dstEnc.GetChars( dst, 0, dst.Length, dstChar, 0 );
	
		return new string( dstChar );
		
	}


}
