/*
 * Sends fire-and-forget tracking GET requests for in-app purchases, spending and winnings. Each
 * public Track method starts a coroutine that appends a formatted, signed query to the matching
 * base URL and waits for the reply; only the win request logs the response. The first instance
 * registers itself as manager and persists across scenes.
 */
using UnityEngine;
using System.Collections;

public class InAppPurchaseTracking : MonoBehaviour {
	public static InAppPurchaseTracking manager;
	public string urlTrackingBuyRequest;
	public string urlTrackingSpendRequest;
	public string urlTrackingWinRequest;
	public string formatStringParametersBuyRequest;
	public string formatStringParametersSpendRequest;
	public string formatStringParametersWinRequest;
	public string hmacMd5Key;
	
	/// <summary>
	/// Same scheme as GameParameters.getMd5Hash: MD5 of input + '_' + key over UTF-8, as lower-case
	/// hex.
	/// </summary>
	public string getMd5Hash(string key, string input) {
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string plaintext = input + "_" + key;
		md5.update(plaintext.ToCharArray(), (ulong)plaintext.Length);
		md5.md5final();
		return md5.toHexString();
	}
	
	/// <summary>
	/// Fills twelve slots, {0} to {11}: platform, app name and version twice, language, UDID, old
	/// UDID, the item, the count, and a signature over UDID, item and count joined by '_', e.g.
	/// 'u1_gold_5' for UDID u1, item gold, count 5.
	/// </summary>
	string stringParametersBuyRequest(string cid, int c) {
		return string.Format(
			formatStringParametersBuyRequest,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,
			AppSettings.manager.appVersion,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,    
			AppSettings.manager.appVersion,                
			LANG.manager.lang,      
			AppSettings.manager.UDID,
			AppSettings.manager.UDID_old,
			cid,
			c,
			AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + cid + "_" + c.ToString())
		);
	}
	
	/// <summary>
	/// Same layout as the buy request, with the won item in slot {9}.
	/// </summary>
	string stringParametersWinRequest(string item, int c) {
		return string.Format(
			formatStringParametersWinRequest,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,
			AppSettings.manager.appVersion,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,    
			AppSettings.manager.appVersion,                
			LANG.manager.lang,      
			AppSettings.manager.UDID,
			AppSettings.manager.UDID_old,
			item,
			c,
			AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + item + "_" + c.ToString())
		);
	}
	
	string stringParametersSpendRequest(string item, int c) {
		return string.Format( 
			formatStringParametersSpendRequest,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,
			AppSettings.manager.appVersion,
			AppSettings.manager.plateformName,
			AppSettings.manager.appName,    
			AppSettings.manager.appVersion,                
			LANG.manager.lang,      
			AppSettings.manager.UDID,
			AppSettings.manager.UDID_old,
			item,
			c,
			AppSettings.manager.getMd5Hash(AppSettings.manager.UDID + "_" + item + "_" + c.ToString())
		);
	}
	
	public void TrackInAppBuy(string cid, int c) {
		StartCoroutine(TrackInAppBuyCoroutine(cid, c));
	}
	
	IEnumerator TrackInAppBuyCoroutine(string cid, int c) {
		string url = urlTrackingBuyRequest + stringParametersBuyRequest(cid, c);
        WWW www = new WWW(url);
        // The reply is awaited but not inspected.
        yield return www;
	}
	
	public void TrackInAppSpend(string item, int c) {
		StartCoroutine(TrackInAppSpendCoroutine(item, c));
	}
	
	IEnumerator TrackInAppSpendCoroutine(string item, int c) {
		string url = urlTrackingSpendRequest + stringParametersSpendRequest(item, c);
        WWW www = new WWW(url);
        yield return www;
	}
	
	public void TrackInAppWin(string item, int c) {
		StartCoroutine(TrackInAppWinCoroutine(item, c));
	}
	
	IEnumerator TrackInAppWinCoroutine(string item, int c) {
		string url = urlTrackingWinRequest + stringParametersWinRequest(item, c);
		Debug.Log("TrackInAppWinCoroutine: " + url);        
        WWW www = new WWW(url);
        yield return www;
		// Prints the body and the error text side by side; error is empty on success.
		Debug.Log("TrackInAppSpendCoroutine OK: " + url + "       "  + www.text + "     " + www.error);
	}
	
	void Awake () {
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {	
	}	
}
