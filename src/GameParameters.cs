/*
 * Persistent singleton holding server-tunable values: two slot-game gains and the daily refund,
 * each kept in PlayerPrefs and seeded from its DEFAULT field on first read, so those defaults stop
 * mattering once a key exists. Start clears the in-game message and fetches parameters with a
 * query built from AppSettings, the language and an MD5 signature of the UDID. A reply containing
 * GARLEZO is parsed as XML and may show an alert, set the in-game message, add credits and
 * overwrite the stored tunables.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Security.Cryptography;

public class GameParameters : MonoBehaviour {
	public string urlGameParametersRequest;
	public string formatStringGameParametersRequest;
	public string hmacMd5Key;
	public static GameParameters manager;
	public float gainSlotGameDEFAULT1;
	public float gainSlotGameDEFAULT2;
	public float dailyCreditsDEFAULT;
	public bool displayMsgInGame;
	public string textToDisplayInGame;
	
	/// <summary>
	/// The format string receives ten arguments, {0} to {9}: platform, app name and version twice,
	/// language, UDID, old UDID, then the signature.
	/// </summary>
	private string stringGameParametersRequest {
		get {
			return string.Format( 
                formatStringGameParametersRequest,
                AppSettings.manager.plateformName,
                AppSettings.manager.appName,
                AppSettings.manager.appVersion,
                AppSettings.manager.plateformName,
                AppSettings.manager.appName,    
                AppSettings.manager.appVersion,                
                LANG.manager.lang,      
                AppSettings.manager.UDID,
                AppSettings.manager.UDID_old,
                getMd5Hash(hmacMd5Key,AppSettings.manager.UDID)
            );
		}
	}	

	public float gainSlotGame1 {
		get {
			if(!PlayerPrefs.HasKey("GAIN_SLOTGAME1")) {
				PlayerPrefs.SetFloat("GAIN_SLOTGAME1", gainSlotGameDEFAULT1);
			}
			return PlayerPrefs.GetFloat("GAIN_SLOTGAME1");
		}
		set {  
			PlayerPrefs.SetFloat("GAIN_SLOTGAME1", value);
		}
	}

	public float gainSlotGame2 {
		get {
			if(!PlayerPrefs.HasKey("GAIN_SLOTGAME2")) {
				PlayerPrefs.SetFloat("GAIN_SLOTGAME2", gainSlotGameDEFAULT2);
			}
			return PlayerPrefs.GetFloat("GAIN_SLOTGAME2");
		}
		set {  
			PlayerPrefs.SetFloat("GAIN_SLOTGAME2", value);
		}
	}
	
	public float dailyCredits {
		get {
			if(!PlayerPrefs.HasKey("DAILY_CREDITS")) {
				PlayerPrefs.SetFloat("DAILY_CREDITS", dailyCreditsDEFAULT);
			}
			return PlayerPrefs.GetFloat("DAILY_CREDITS");
		}
		set {  
			PlayerPrefs.SetFloat("DAILY_CREDITS", value);
		}
	}
	
	void Awake() {
		if(!manager) {
			manager = this;
		  	DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	private void Init() {
		displayMsgInGame = false;
		textToDisplayInGame = string.Empty;
	}
    IEnumerator FetchParameters() {
		string url = urlGameParametersRequest + stringGameParametersRequest;
        WWW www = new WWW(url);
        yield return www;
        // check for errors        
        
        if(string.IsNullOrEmpty(www.error) && www.text.Contains("<GARLEZO>")) {
			Debug.Log("Fetched GAME Parameters: " + www.text);
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the parser from fetching external DTDs or entities.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(www.text);
			XmlNodeList rootList	= xmlDoc.GetElementsByTagName("GARLEZO");
			XmlNode root = rootList[0];
			
			XmlNode nodeAlertTitle = root["ALERT_TITLE"];
			XmlNode nodeAlertMsg = root["ALERT_MSG"];
			XmlNode nodeInGameMsg = root["INGAME_MSG"];
			XmlNode nodeGainSlotGame1 = root["GAINSLOTGAME1"];
			XmlNode nodeGainSlotGame2 = root["GAINSLOTGAME2"];
			XmlNode nodeDailyCredits = root["DAILY_CREDITS"];
			// CREDITS is looked up under the document's root element while the others come from
			// the first GARLEZO element; these coincide when GARLEZO is the root.
			XmlNode nodeCredits = xmlDoc.DocumentElement["CREDITS"];
			// The alert appears only when both title and message are non-empty.
			if(nodeAlertTitle != null && !string.IsNullOrEmpty(nodeAlertTitle.InnerText) && 
			   nodeAlertMsg != null && !string.IsNullOrEmpty(nodeAlertMsg.InnerText)) {
				EtceteraAndroid.showAlert(nodeAlertTitle.InnerText, nodeAlertMsg.InnerText, "OK");		
			}
			
			if(nodeInGameMsg != null && !string.IsNullOrEmpty(nodeInGameMsg.InnerText)) {
				displayMsgInGame = true;
				textToDisplayInGame = nodeInGameMsg.InnerText;
			}
			
			int cValue;
			// Must parse as an integer, so '12.5' is ignored; the sum passes through the credits
			// setter, which clamps at zero and fires onCreditChanged.
			if(nodeCredits != null && int.TryParse(nodeCredits.InnerText, out cValue)) {			
				CreditsManager.manager.credits += cValue;
			}
			
			float fValue;
			if(nodeGainSlotGame1 != null && float.TryParse(nodeGainSlotGame1.InnerText, out fValue)) {			
				gainSlotGame1 = fValue;
			}

			if(nodeGainSlotGame2 != null && float.TryParse(nodeGainSlotGame2.InnerText, out fValue)) {			
				gainSlotGame2 = fValue;
			}

			if(nodeDailyCredits != null && float.TryParse(nodeDailyCredits.InnerText, out fValue)) {			
				dailyCredits = fValue;
			}
			
		}
    }
	
	// Use this for initialization
	void Start () {
		Init();
		StartCoroutine(FetchParameters());		
	}
	
	/// <summary>
	/// Hashes input, '_' and key in that order as UTF-8 MD5 and returns 32 lower-case hex
	/// characters; input 'abc' with key 'k' hashes 'abc_k'.
	/// </summary>
	public string getMd5Hash(string key, string input) {
		MD5.MD5 md5 = new MD5.MD5();
		md5.init();
		string plaintext = input + "_" + key;
		md5.update(plaintext.ToCharArray(), (ulong)plaintext.Length);
		md5.md5final();
		return md5.toHexString();
	}
}
