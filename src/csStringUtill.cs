using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// Ids and small string helpers. The ids and the data version belong to this device, not to
/// the player's data, so they are kept outside the key store that the cloud save carries.
/// </summary>
public static class csStringUtill
{
	public static string ANDROID_Bundle_ID = "com.example.game";
	public static string IOS_Bundle_ID = "com.example.game";

	private const string UNIQUE_KEY_CLOUD = "DEVICE_UNIQUE_KEY_CLOUD";
	private const string UNIQUE_KEY = "DEVICE_UNIQUE_KEY";
	private const string USER_DATA_VERSION = "DEVICE_USER_DATA_VERSION";

	/// <summary>
	/// The user id sent to the game server: the Google Play player id kept at sign-in
	/// (csDataReadWriteManager.CheckRepeaterGooglePID), empty before the first sign-in.
	/// </summary>
	public static string GetUniqueKeyCloud()
	{
		return csEncryptedPlayerPrefs.GetString(UNIQUE_KEY_CLOUD, string.Empty);
	}

	public static void SetUniqueKeyCloud(string _key)
	{
		csEncryptedPlayerPrefs.SetString(UNIQUE_KEY_CLOUD, _key);
	}

	/// <summary>
	/// An id of this install, made once and kept: the user name given to the ad SDKs.
	/// </summary>
	public static string GetUniqueKey()
	{
		string _key = csEncryptedPlayerPrefs.GetString(UNIQUE_KEY, string.Empty);
		if (_key == string.Empty)
		{
			_key = Guid.NewGuid().ToString("N");
			csEncryptedPlayerPrefs.SetString(UNIQUE_KEY, _key);
		}
		return _key;
	}

	/// <summary>
	/// Turns "\uXXXX" escapes (as the server's JSON sends non-ASCII text) back into characters.
	/// </summary>
	public static string DecodeEncodedNonAsciiCharacters(string _value)
	{
		return Regex.Replace(_value, @"\\u(?<Value>[a-fA-F0-9]{4})", delegate(Match _match)
		{
			return ((char)int.Parse(_match.Groups["Value"].Value, NumberStyles.HexNumber)).ToString();
		});
	}

	/// <summary>
	/// The server data version this device's data matches ("0" before any server save or load).
	/// </summary>
	public static string GetCurrentUserDataVersion()
	{
		return csEncryptedPlayerPrefs.GetString(USER_DATA_VERSION, "0");
	}

	public static void SetCurrentUserDataVersion(string _version)
	{
		csEncryptedPlayerPrefs.SetString(USER_DATA_VERSION, _version);
	}
}
