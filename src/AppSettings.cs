using UnityEngine;
using MD5;

/**
 * This class contains the global parameters of the application.
 * It is a singleton.
 */
public class AppSettings : MonoBehaviour {
	
	// manager of the class instance
	public static AppSettings manager;

	/**
     * Application targetFrameRate
     */
	public int targetFrameRate = 30;

	/**
	 * Application name
	 */
	public string appName;
	
	/**
	 * Application display name
	 */
	public string appDisplayName;
	
	/**
	 * Application version
	 */
	public string appVersion;
	
	/**
	 * Md5 hash key
	 */
	public string hmacMd5Key;
	
	/**
	 * Parameters format string for common webservice (URL) querying
	 */
	public string commonParametersFormatString;
	/**
	 * Parameters format string for more games webservice (URL) querying
	 */
	public string moreGamesParametersFormatString;

	/**
	 * The URL of the other games page
	 */
	public string urlOtherGames;

	/**
	 * This property return the user create parameter string
	 */
	public string moreGamesParametersString {
		get {
			return string.Format(moreGamesParametersFormatString,
					this.plateformName,	this.appName, this.appVersion, LANG.manager.lang.ToString(), this.UDID, this.UDID_old, getMd5Hash(this.UDID));
		}
	}
	
	/**
	 * This property return the common parameter string
	 */
	public string commonParametersString {
		get {
			Debug.Log("commonParametersFormatString = " + commonParametersFormatString);
			Debug.Log("commonParametersString = " + string.Format(commonParametersFormatString, this.UDID, this.UDID_old));
			return string.Format(commonParametersFormatString, this.UDID, this.UDID_old);
		}
	}

	/**
	 * This property return the string of the plateform
	 */
	public string plateformName {
		get {
			return "ANDROID";
		}
	}

	public string UDID_old {
		
		get {
			return SystemInfo.deviceUniqueIdentifier;
		}
	}

	/**
	 * This property return the string of the UDID
	 */
	public string UDID {
		
		get {
			string o = string.Empty;
			// NOTE : always use this implementation to get the UDID in a way that will work
			// for iphone, android and future plateforms
			#if UNITY_ANDROID
			o = SystemInfo.deviceUniqueIdentifier;
			#else
			o = SystemInfo.deviceUniqueIdentifier;
			#endif
			return o;
		}
	}

	public BlendWeights blendWeights;
	
	// Awake is called when the script instance is being loaded.
	void Awake() {

		Application.targetFrameRate = targetFrameRate;

        // save a boolean to player prefs to indicate that the app has just been launch
        // this value is reset once we do a scene transition
        // the end value when we leave the scene is 0
        // this value is reset only at the app launch
        PlayerPrefs.SetInt("APP_HAS_JUST_BEEN_OPEN", 1);

		// setup the singleton
		if(manager) {
			Destroy(gameObject);
		}
		else {
			DontDestroyOnLoad(this.gameObject);
			manager = this;

			QualitySettings.blendWeights = blendWeights;
		}
		
	}

	/**
	 * This method compute a md5 code from an input string
	 */
	public string getMd5Hash(string input) {
        MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string plaintext = input + "_" + this.hmacMd5Key;
		md5.update(plaintext.ToCharArray(), (ulong)plaintext.Length);
		md5.md5final();
		return md5.toHexString();
	}
	
}
