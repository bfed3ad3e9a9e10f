/*
 * Wraps AESCBCUtils for request bodies, supplying a fixed key and an IV parameter cut from a built
 * string. encrypte and decrypte return "" when an exception reaches them. A decryption that fails
 * inside AESCBCUtils comes back as null.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

public class NetAes
{
	private static string getKey()
	{
		return "YOUR_KEY_PLACEHOLDER";
	}

	private static string getKey2()
	{
		return "YOUR_AES_KEY_PLACEHOLDER";
	}

	private static string getVal()
	{
		return NetAes.getStr().ToString().Split(new string[]
		{
			"AA"
		}, StringSplitOptions.None)[0];
	}

	public static string getVal2()
	{
		// Takes the second segment of getStr's text split on "AA". encrypt uses only its UTF-8
		// byte length; decrypt uses its bytes as the IV.
		return NetAes.getStr().ToString().Split(new string[]
		{
			"AA"
		}, StringSplitOptions.None)[1];
	}

	public static StringBuilder getStr()
	{
		StringBuilder stringBuilder = new StringBuilder();
		string text = "VAL1_PLACEHOLDERAAIV_PLACEHOLDERAAVAL3_PLACEHOLDERAAVAL4_PLACEHOLDERAAVAL5_PLACEHOLDER";
		stringBuilder.Append(text);
		string key = NetAes.getKey();
		// Each append adds the growing text again after the first text, so the segment at index 1
		// falls within the text appended first.
		stringBuilder.Append(text = text + "|" + key);
		stringBuilder.Append(text = text + "|" + key);
		stringBuilder.Append(text = text + "|" + key);
		stringBuilder.Append(text = text + "|" + key);
		return stringBuilder;
	}

	public static string encrypte(string body)
	{
		try
		{
			return AESCBCUtils.encrypt(body, NetAes.getKey2(), NetAes.getVal2());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.StackTrace);
		}
		return "";
	}

	public static string decrypte(string body)
	{
		try
		{
			return AESCBCUtils.decrypt(body, NetAes.getKey2(), NetAes.getVal2());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.StackTrace);
		}
		return "";
	}
}
