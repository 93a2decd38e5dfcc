// Stand-in for the tamper-proof prefs library (PlayerPrefsElite): SetInt stores the value in
// PlayerPrefs with a hash of key, value and key index beside it; VerifyInt checks that hash.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class PlayerPrefsElite {
	static string Hash (string key, int value, int keyIndex) {
		return Convert.ToHexString (SHA256.HashData (Encoding.UTF8.GetBytes (key + "|" + value + "|" + keyIndex)));
	}

	public static void SetInt (string key, int value, int keyIndex = 0) {
		PlayerPrefs.SetInt (key, value);
		PlayerPrefs.SetString (key + "_hash", Hash (key, value, keyIndex));
	}

	public static bool VerifyInt (string key, int keyIndex = 0) {
		return PlayerPrefs.HasKey (key) && PlayerPrefs.GetString (key + "_hash") == Hash (key, PlayerPrefs.GetInt (key), keyIndex);
	}
}
