using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// PlayerPrefs with hidden key names and encrypted values. Both are derived from the secret keys
/// that csPlayerSecure sets: a name is stored as its keyed hash, a value as AES with a random IV
/// plus a keyed hash check, so a changed value reads as missing.
/// </summary>
public static class csEncryptedPlayerPrefs
{
	public static string[] keys;

	private static string[] mKeysUsed = null;
	private static byte[] mNameKey;
	private static byte[] mCryptKey;
	private static byte[] mCheckKey;

	public static void SetString(string _key, string _value)
	{
		SettingKeys();
		PlayerPrefs.SetString(HashName(_key), Encrypt(_value));
	}

	public static string GetString(string _key, string _defaultValue = "")
	{
		SettingKeys();
		string _stored = PlayerPrefs.GetString(HashName(_key), string.Empty);
		if (_stored == string.Empty)
		{
			return _defaultValue;
		}
		string _value = Decrypt(_stored);
		if (_value == null)
		{
			Debug.Log("csEncryptedPlayerPrefs: value of " + _key + " failed its check");
			return _defaultValue;
		}
		return _value;
	}

	public static bool HasKey(string _key)
	{
		SettingKeys();
		return PlayerPrefs.HasKey(HashName(_key));
	}

	public static void DeleteKey(string _key)
	{
		SettingKeys();
		PlayerPrefs.DeleteKey(HashName(_key));
	}

	/// <summary>
	/// Derives the three working keys from keys[] (set by the csPlayerSecure constructor), again
	/// whenever keys[] is replaced.
	/// </summary>
	private static void SettingKeys()
	{
		if (keys == null)
		{
			csPlayerSecure.GetInstance();
		}
		if (mKeysUsed == keys)
		{
			return;
		}
		string _all = string.Join("|", keys);
		using (SHA256 _sha = SHA256.Create())
		{
			mNameKey = _sha.ComputeHash(Encoding.UTF8.GetBytes("name|" + _all));
			mCryptKey = _sha.ComputeHash(Encoding.UTF8.GetBytes("crypt|" + _all));
			mCheckKey = _sha.ComputeHash(Encoding.UTF8.GetBytes("check|" + _all));
		}
		mKeysUsed = keys;
	}

	private static string HashName(string _key)
	{
		using (HMACSHA256 _hmac = new HMACSHA256(mNameKey))
		{
			byte[] _hash = _hmac.ComputeHash(Encoding.UTF8.GetBytes(_key));
			return Convert.ToHexString(_hash);
		}
	}

	// Stored as base64 of IV (16) + cipher text + check (32).
	private static string Encrypt(string _value)
	{
		byte[] _plain = Encoding.UTF8.GetBytes(_value);
		byte[] _iv;
		byte[] _cipher;
		using (Aes _aes = Aes.Create())
		{
			_aes.Key = mCryptKey;
			_aes.GenerateIV();
			_iv = _aes.IV;
			_cipher = _aes.EncryptCbc(_plain, _iv);
		}
		byte[] _data = new byte[_iv.Length + _cipher.Length + 32];
		Buffer.BlockCopy(_iv, 0, _data, 0, _iv.Length);
		Buffer.BlockCopy(_cipher, 0, _data, _iv.Length, _cipher.Length);
		using (HMACSHA256 _hmac = new HMACSHA256(mCheckKey))
		{
			byte[] _check = _hmac.ComputeHash(_data, 0, _iv.Length + _cipher.Length);
			Buffer.BlockCopy(_check, 0, _data, _iv.Length + _cipher.Length, 32);
		}
		return Convert.ToBase64String(_data);
	}

	// Null when the stored text is not one this class wrote with the same keys.
	private static string Decrypt(string _stored)
	{
		byte[] _data;
		try
		{
			_data = Convert.FromBase64String(_stored);
		}
		catch (FormatException)
		{
			return null;
		}
		if (_data.Length < 16 + 16 + 32)
		{
			return null;
		}
		int _length = _data.Length - 32;
		using (HMACSHA256 _hmac = new HMACSHA256(mCheckKey))
		{
			byte[] _check = _hmac.ComputeHash(_data, 0, _length);
			if (!CryptographicOperations.FixedTimeEquals(_check, new ReadOnlySpan<byte>(_data, _length, 32)))
			{
				return null;
			}
		}
		byte[] _iv = new byte[16];
		Buffer.BlockCopy(_data, 0, _iv, 0, 16);
		byte[] _cipher = new byte[_length - 16];
		Buffer.BlockCopy(_data, 16, _cipher, 0, _cipher.Length);
		using (Aes _aes = Aes.Create())
		{
			_aes.Key = mCryptKey;
			try
			{
				return Encoding.UTF8.GetString(_aes.DecryptCbc(_cipher, _iv));
			}
			catch (CryptographicException)
			{
				return null;
			}
		}
	}
}
