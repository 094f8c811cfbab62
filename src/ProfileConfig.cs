/*
 * Stores a per-slot profile name in PlayerPrefs under the key "profile" + id + "_name", for
 * example profile2_name for id 2.
 */
using UnityEngine;


public class ProfileConfig {
	public int id;
	public string name;
}

public class ProfileConfigHelper {
	
	public ProfileConfigHelper() {
	}
	
	public static void StoreConfig(ProfileConfig config) {
		string storeKey = "profile" + config.id;
		PlayerPrefs.SetString(storeKey+"_name", config.name);
		PlayerPrefs.Save();
	}
	
	public static ProfileConfig GetConfig(int id) {
		string storeKey = "profile" + id;
		
		ProfileConfig config = new ProfileConfig();
		config.id = id;
		// A missing key yields an empty name, so a config object is returned even for an id that
		// was never stored.
		config.name = PlayerPrefs.GetString(storeKey + "_name", string.Empty);
		
		return config;
	}
	
	public static bool ConfigExists(int id) {
		return PlayerPrefs.HasKey("profile"+id+"_name");
	}
	
	public static void DeleteConfig(int id) {
		string storeKey = "profile" + id;
		PlayerPrefs.DeleteKey(storeKey + "_name");
	}

	
	/// <summary>
	/// Covers ids 1 through 4 only.
	/// </summary>
	public static void DeleteAllConfigs() {
		DeleteConfig(1);
		DeleteConfig(2);
		DeleteConfig(3);
        DeleteConfig(4);
	}

}
