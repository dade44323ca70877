/*
 * Extension on WWW telling whether a downloaded payload starts with an accepted image signature.
 */
using UnityEngine;

public static class WWWExtensions
{
	public static bool isAvailableTextureFormat(this WWW www)
	{
		// A null request or any error string returns false before the bytes are read.
		if (www == null || !string.IsNullOrEmpty(www.error))
		{
			return false;
		}
		byte[] _bytes_sign = www.bytes;
		// More than 10 bytes are required because the JPEG check reads up to index 9.
		if (_bytes_sign.Length > 10)
		{
			if (_bytes_sign[0] == 255)		// JPEG
			{
				if (_bytes_sign[1] == 216)
				{
					// A JPEG is accepted only when bytes 6 through 9 carry the marker labelled
					// JFIF or Exif.
					if ((_bytes_sign[6] == 74 &&		// JFIF
					    _bytes_sign[7] == 70 &&
					    _bytes_sign[8] == 73 &&
					    _bytes_sign[9] == 70) ||
					    (_bytes_sign[6] == 69 &&		// Exif
					    _bytes_sign[7] == 120 &&
					    _bytes_sign[8] == 105 &&
					    _bytes_sign[9] == 102)
					    ) {
						return true;
					}
				}
			}
			else if (_bytes_sign[0] == 137)	// PNG
			{
				// A PNG needs only its first four bytes to match.
				if (_bytes_sign[1] == 80 &&
				    _bytes_sign[2] == 78 &&
				    _bytes_sign[3] == 71
				    ) {
					return true;
				}
			}
			else if (_bytes_sign[0] == 71)		// GIF
			{
				if (_bytes_sign[1] == 73 &&
				    _bytes_sign[2] == 70)
				{
					
				}
			}
		}
		return false;
	}
}
