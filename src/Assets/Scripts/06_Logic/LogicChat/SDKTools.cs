/*
 * Static helpers for signed requests and local storage: GetTimeStamp and GetMD5Sign produce the
 * time and sign pair sent with signed requests, the PlayerPrefs methods wrap Unity's storage, and
 * GetFormParam copies a dictionary into a form.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SDKTools
{
	public static string GetTimeStamp()
	{
		// Seconds since the Unix epoch in UTC; Convert.ToInt64 rounds rather than truncates, so
		// 12.6 elapsed seconds become "13".
		return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
	}

	public static string GetMD5Sign(out string time)
	{
		time = GetTimeStamp();
		string str = string.Format("{0}{1}{2}", AppConst.GAME_ALIAS, time, "YOUR_SIGN_SECRET");
		return EncryptionHelper.GetMd5HashStr(str);
	}

	public static void SetPlayerPrefsInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static int GetPlayerPrefsInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static WWWForm GetFormParam(Dictionary<string, string> dic)
	{
		WWWForm wWWForm = new WWWForm();
		if (dic != null && dic.Count > 0)
		{
			foreach (KeyValuePair<string, string> item in dic)
			{
				wWWForm.AddField(item.Key, item.Value);
			}
		}
		return wWWForm;
	}
}
