/*
 * DES in CBC mode with PKCS7 padding, under the given 8-byte key and IV; used for the save file.
 */
using System.Security.Cryptography;

public static class CryptographyDES
{
	public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
	{
		using (var des = DES.Create()) {
			des.Key = key;
			return des.EncryptCbc(data, iv, PaddingMode.PKCS7);
		}
	}

	public static byte[] Decrypt(byte[] data, byte[] key, byte[] iv)
	{
		using (var des = DES.Create()) {
			des.Key = key;
			return des.DecryptCbc(data, iv, PaddingMode.PKCS7);
		}
	}
}
