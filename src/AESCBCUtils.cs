/*
 * Encrypts and decrypts UTF-8 text with AES-CBC and PKCS7 padding, exchanging the result as
 * Base64. encrypt draws a random IV and puts it in front of the ciphertext. decrypt undoes this by
 * decrypting the whole blob with the given IV and then dropping the first block.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class AESCBCUtils
{
	public static string encrypt(string sSrc, string sKey, string ivParameter)
	{
		RijndaelManaged rijndaelManaged = new RijndaelManaged();
		rijndaelManaged.Mode = CipherMode.CBC;
		rijndaelManaged.Padding = PaddingMode.PKCS7;
		byte[] keyBytes = Encoding.UTF8.GetBytes(sKey);
		// Only the UTF-8 byte length of ivParameter is used here; the IV content itself is random.
		// That length must be 16, the AES block size, or setting the IV throws. The key must be
		// 16, 24 or 32 UTF-8 bytes.
		byte[] ivBytes = new byte[Encoding.UTF8.GetBytes(ivParameter).Length];
		using (RandomNumberGenerator randomNumberGenerator = RandomNumberGenerator.Create())
		{
			randomNumberGenerator.GetBytes(ivBytes);
		}
		rijndaelManaged.Key = keyBytes;
		rijndaelManaged.IV = ivBytes;
		ICryptoTransform cryptoTransform = rijndaelManaged.CreateEncryptor();
		byte[] srcBytes = Encoding.UTF8.GetBytes(sSrc);
		byte[] cipherBytes = cryptoTransform.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
		// Output layout is the random IV followed by the ciphertext. Example: a 20-byte input
		// gives 16 + 32 bytes.
		byte[] result = new byte[ivBytes.Length + cipherBytes.Length];
		Array.Copy(ivBytes, 0, result, 0, ivBytes.Length);
		Array.Copy(cipherBytes, 0, result, ivBytes.Length, cipherBytes.Length);
		return Convert.ToBase64String(result);
	}

	public static string decrypt(string sSrc, string sKey, string ivParameter)
	{
		try
		{
			RijndaelManaged rijndaelManaged = new RijndaelManaged();
			rijndaelManaged.Mode = CipherMode.CBC;
			rijndaelManaged.Padding = PaddingMode.PKCS7;
			byte[] keyBytes = Encoding.UTF8.GetBytes(sKey);
			byte[] ivBytes = Encoding.UTF8.GetBytes(ivParameter);
			rijndaelManaged.Key = keyBytes;
			rijndaelManaged.IV = ivBytes;
			ICryptoTransform cryptoTransform = rijndaelManaged.CreateDecryptor();
			byte[] srcBytes = Convert.FromBase64String(sSrc);
			byte[] plainBytes = cryptoTransform.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
			// Decrypting IV+ciphertext with ivParameter garbles only the first plaintext block,
			// which is the prepended random IV. The blocks after it chain off that IV and decrypt
			// correctly, so skipping ivBytes.Length bytes returns the original text.
			byte[] result = new byte[plainBytes.Length - ivBytes.Length];
			Array.Copy(plainBytes, ivBytes.Length, result, 0, result.Length);
			return Encoding.UTF8.GetString(result);
		}
		catch (Exception)
		{
			// Bad Base64, a wrong key, bad padding, or input shorter than the IV all end here and
			// return null.
			return null;
		}
	}
}
