// Stand-in for the PlayerPrefsElite asset: writes the plain PlayerPrefs key, which the game also reads directly,
// and beside it a SHA-256 hash of key, value and a per-keyIndex secret, so VerifyString catches values changed
// behind its back.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class PlayerPrefsElite
{
	const string HashKeySuffix = ":elite-hash";

	public static void SetInt(string key, int value)
	{
		SetInt(key, value, 0);
	}

	public static void SetInt(string key, int value, int keyIndex)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.SetString(key + HashKeySuffix, Hash(key, value.ToString(), keyIndex));
	}

	public static void SetString(string key, string value)
	{
		SetString(key, value, 0);
	}

	public static void SetString(string key, string value, int keyIndex)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + HashKeySuffix, Hash(key, value, keyIndex));
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// True when the stored string matches the hash written with it, or when neither this class nor anything
	/// else wrote the key; false for a key written without its hash or a value that no longer matches.
	/// </summary>
	public static bool VerifyString(string key, int keyIndex)
	{
		if (!PlayerPrefs.HasKey(key + HashKeySuffix))
			return !PlayerPrefs.HasKey(key);
		return PlayerPrefs.GetString(key + HashKeySuffix) == Hash(key, PlayerPrefs.GetString(key), keyIndex);
	}

	static string Hash(string key, string value, int keyIndex)
	{
		string secret = "DuelX-elite-secret-" + keyIndex;
		byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(key + "\0" + value + "\0" + secret));
		return Convert.ToHexString(digest);
	}
}
