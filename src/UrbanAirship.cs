/*
 * Keeps one shared instance that records push registration callbacks. On a successful device
 * registration it sends the token, with app and device details, to baseUrlPushToken by HTTP GET.
 * The callbacks move resultRegistration and resultUA from waiting to success or fail. done always
 * reports true, and the coroutine started in Start only yields each frame.
 */
using UnityEngine;
using System.Collections;

// -- UNITY SCRIPT ! ----------------------------------- 
public class UrbanAirship : MonoBehaviour// Singleton
{
	// -- PUBLIC DATA MEMBERS ---------------------------
	public enum ENVIRONNEMENT {dev, prod} ;
	public enum STATUS {waiting,success,fail} ;

	public ENVIRONNEMENT environnement;

	// -- UrbanAirship singleton
	public static UrbanAirship manager ; 

	public string appKeyDev;
	public string appSecretDev;
	
	public string appKeyProd;
	public string appSecretProd;
	
	public string baseUrlPushToken;
	public string formatStringParametersPushToken;
	
	public string urlWebView;
	public string formatStringParametersForWebView;
	
	public string hmacMd5Key;
	

	[HideInInspector]
	public STATUS resultUA ; // <--- applyTagGroupsResult
	[HideInInspector]
	public STATUS resultRegistration ; // <--- remoteRegistrationSuccessful

	// -- GETTERS & SETTERS ----------------
	public bool done {
		get {
			return true;
		}
	}

	// -- INTRINSICS METHODS ---------------
	void Awake ()
	{
		// UA
		if (! manager) {
			manager = this;
			DontDestroyOnLoad(this.gameObject);
		} else {
			Destroy(this.gameObject);
		}
	}

	void OnEnable ()
	{
	}

	void OnDisable ()
	{
	}

	void Start ()
	{
		StartCoroutine (CheckForRemoteNotification ());
	}

	// TOOLS
	public string getMd5Hash(string key, string input)
	{
		// Hashes the input, an underscore and then the key with the MD5.MD5 object, passing the
		// character count as the length, and returns its hex string.
		MD5.MD5 md5 = new MD5.MD5 () ;
		md5.init ();
		string plaintext = input + "_" + key;
		md5.update (plaintext.ToCharArray (), (ulong)plaintext.Length);
		md5.md5final ();
		return md5.toHexString ();
	}
	
	// COROUTINE
	private IEnumerator SendTokenToDALTELIXServer(string deviceToken) {
		// The format string receives eleven values, indices 0 to 10, in this order: platform, app
		// name and version, the same three again, language, UDID, old UDID, the token, and
		// AppSettings.manager.getMd5Hash of the UDID followed by the token. Its placeholders must
		// follow that order.
		string paramString =
			
			string.Format(formatStringParametersPushToken,
			              
			              AppSettings.manager.plateformName ,                                            // device platform name
			              AppSettings.manager.appName ,
			              AppSettings.manager.appVersion,            
			              
			              AppSettings.manager.plateformName ,                                            // device platform name
			              AppSettings.manager.appName ,
			              AppSettings.manager.appVersion,
			              
			              LANG.manager.lang,
			              AppSettings.manager.UDID ,
			              AppSettings.manager.UDID_old  ,
			              
			              deviceToken,
			              AppSettings.manager.getMd5Hash( AppSettings.manager.UDID + deviceToken)
			              
			              ) ;
		WWW wwwMain = new WWW (baseUrlPushToken + paramString);
		yield return wwwMain;
	}
	
	// remote notifications finished registering with apple
	void remoteRegistrationSucceeded(string deviceToken)
	{
		Debug.Log("remoteRegistrationSucceeded with deviceToken: " + deviceToken);
		// Success is recorded before the token is sent, whatever the result of the send.
		resultRegistration = STATUS.success ;
		
		// in-house web server is updated with the new deviceToken
		StartCoroutine (SendTokenToDALTELIXServer (deviceToken)) ;
	}

	void remoteRegistrationFailed(string error)
	{
		Debug.Log("remoteRegistrationFailed : " + error);
		resultRegistration = STATUS.fail ;
	}
	
	void urbanAirshipRegistrationSucceeded()
	{
		Debug.Log("urbanAirshipRegistrationSucceeded");
		resultUA = STATUS.success ;
	}

	void urbanAirshipRegistrationFailed(string error)
	{
		Debug.Log("urbanAirshipRegistrationFailed : " + error);
		resultUA = STATUS.fail ;
	}
	
	private IEnumerator CheckForRemoteNotification() {
		while (true) {
			yield return null;
		}
	}

}
