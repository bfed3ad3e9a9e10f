using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Static AES-CBC helpers with PKCS7 padding that work on Base64 text. The key's UTF-8 byte length
/// must be a valid AES key size (16, 24 or 32 bytes), or setting Key throws.
/// </summary>
public class AESCBCUtils
{
	public static string encrypt(string sSrc, string sKey, string ivParameter)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.Padding = PaddingMode.PKCS7;
		byte[] bytes = Encoding.UTF8.GetBytes(sKey);
		// Only the UTF-8 byte length of ivParameter is used here. The IV bytes themselves come
		// from the random generator, so each call produces different output for the same input.
		byte[] bytes2 = new byte[Encoding.UTF8.GetBytes(ivParameter).Length];
		using (RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create())
		{
			randomNumberGenerator.GetBytes(bytes2);
		}
		rijndaelManaged.Key = bytes;
		rijndaelManaged.IV = bytes2;
		ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
		byte[] bytes3 = Encoding.UTF8.GetBytes(sSrc);
		byte[] array = cryptoTransform.TransformFinalBlock(bytes3, 0, bytes3.Length);
		// Output layout is IV bytes followed by ciphertext. Example: a 16-byte IV plus 5 input
		// bytes padded to 16 gives 32 bytes, which is 44 Base64 characters.
		byte[] array2 = new byte[bytes2.Length + array.Length];
		Array.Copy(bytes2, 0, array2, 0, bytes2.Length);
		Array.Copy(array, 0, array2, bytes2.Length, array.Length);
		return Convert.ToBase64String(array2);
	}

	public static string decrypt(string sSrc, string sKey, string ivParameter)
	{
		try
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			byte[] bytes = Encoding.UTF8.GetBytes(sKey);
			byte[] bytes2 = Encoding.UTF8.GetBytes(ivParameter);
			rijndaelManaged.Key = bytes;
			rijndaelManaged.IV = bytes2;
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
			byte[] array = Convert.FromBase64String(sSrc);
			byte[] array2 = cryptoTransform.TransformFinalBlock(array, 0, array.Length);
			byte[] array3 = new byte[array2.Length - bytes2.Length];
			Array.Copy(array2, bytes2.Length, array3, 0, array3.Length);
			return Encoding.UTF8.GetString(array3);
		}
		catch (Exception)
		{
			return null;
		}
	}
}
