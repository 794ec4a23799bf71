/*
 * Returns the MD5 of a string's UTF-8 bytes as 32 lower-case hex digits, and names the prefs key a
 * balance's hash is kept under.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Utilities
{
	public static string moneyVerifyField = "moneyVerify";

	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		return BitConverter.ToString(hashBytes).Replace("-", string.Empty).ToLower();
	}
}
