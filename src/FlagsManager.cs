/*
 * Persists named boolean flags in PlayerPrefs as 1 or 0 under 'FLAG_' plus the name; querying an
 * unknown flag first saves it as down. One instance persists across scenes.
 */
using UnityEngine;

public class FlagsManager : MonoBehaviour {
	public static FlagsManager manager = null;
	// Use this for initialization
	void Awake () {
		if(!manager) {
			manager = this;
		  	DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	public bool IsFlagUp(string flagName) {
		if(!PlayerPrefs.HasKey("FLAG_" + flagName)) {
			SetFlag(flagName, false);
		}
		return (PlayerPrefs.GetInt("FLAG_" + flagName) == 1);
	}
	
	public void SetFlag(string flagName, bool value) {
		PlayerPrefs.SetInt("FLAG_" + flagName, value ? 1 : 0);
	}
}
