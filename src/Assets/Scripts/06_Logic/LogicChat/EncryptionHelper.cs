/*
 * Both methods return an MD5 digest as uppercase hex. GetMd5Str hashes the string's
 * system-default-encoding bytes and keeps only bytes 4 to 11, giving 16 characters once the dashes
 * are removed. GetMd5HashStr hashes the UTF-8 bytes and keeps all 16 bytes, giving 32 characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class EncryptionHelper
{
	public static string GetMd5Str(string ConvertString)
	{
		string value = string.Empty;
		MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
		value = BitConverter.ToString(mD5CryptoServiceProvider.ComputeHash(Encoding.Default.GetBytes(ConvertString)), 4, 8);
		return value.Replace("-", string.Empty);
	}

	public static string GetMd5HashStr(string str)
	{
		string text = string.Empty;
		MD5 mD = MD5.Create();
		byte[] array = mD.ComputeHash(Encoding.UTF8.GetBytes(str));
		for (int i = 0; i < array.Length; i++)
		{
			text += array[i].ToString("X2");
		}
		return text;
	}
}
