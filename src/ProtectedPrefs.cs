using UnityEngine;

/// <summary>
/// The store every script saves through. Values are kept by PlayerPrefs; a missing key reads 0,
/// 0f or an empty string.
/// </summary>
public static class ProtectedPrefs {

	public static void SetInt(string key, int value){
		PlayerPrefs.SetInt (key, value);
	}

	public static int GetInt(string key){
		return PlayerPrefs.GetInt (key, 0);
	}

	public static void SetFloat(string key, float value){
		PlayerPrefs.SetFloat (key, value);
	}

	public static float GetFloat(string key){
		return PlayerPrefs.GetFloat (key, 0f);
	}

	public static void SetString(string key, string value){
		PlayerPrefs.SetString (key, value);
	}

	public static string GetString(string key){
		return PlayerPrefs.GetString (key, string.Empty);
	}

	public static bool HasKey(string key){
		return PlayerPrefs.HasKey (key);
	}

	public static void DeleteKey(string key){
		PlayerPrefs.DeleteKey (key);
	}

	public static void DeleteAll(){
		PlayerPrefs.DeleteAll ();
	}

	public static void Save(){
		PlayerPrefs.Save ();
	}
}
