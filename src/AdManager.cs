/*
 * Singleton that fetches, refreshes and caches ads for each placement and drives the startup scene
 * flow. On Start, unless the stored opt-out flag is set, it subscribes to every Ad's load events,
 * fetches the interstitial and arms a timeout. Success, failure, or a timeout while the
 * interstitial is still at Init then prunes stale cached pictures, starts fetching the other ads
 * and loads the next scene. For other placements, each load result schedules AddRefresh or
 * AddRefreshERROR on the Ad after a delay. Update then sends FetchNextAD to ads in the two refresh
 * queues once they report they can be refreshed. Cached pictures are PNGs in persistentDataPath,
 * with their save date stored in PlayerPrefs under the same base name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

public class AdManager : MonoBehaviour {
	/// <summary>
	/// Placement names are sent as text through ToString in the ad request, so renaming a member
	/// changes what is requested.
	/// </summary>
	public enum PLACEID{
		SplashScreen =0,
		GameOver = 1,
		Menu = 2,
		InGame = 3,
		MenuToGame = 4
	};
	public enum SUPPORTCATEGORY{
		App=0
	};
	/// <summary>
	/// Claimed by the first AdManager to run Awake; a later instance does not replace it but still
	/// registers its own ads.
	/// </summary>
	public static AdManager manager;
	public string baseURL;
	/// <summary>
	/// Composite format with placeholders {0} to {16}, filled in this order: application ID,
	/// placement name, version, category, empty, UDID, old UDID, screen width and height, preferred
	/// width and height, two empties, language, key, ad format and network letter.
	/// </summary>
	public string formatStringParametersAdRequest;
	public string key;
	public string applicationID;
	public string version;
	public SUPPORTCATEGORY supportCategory;
	public string adFormat;

	public bool debug;
	public bool displayDebugInfo;
	public GUIStyle guistyleDebugInfo;
	[HideInInspector]
	private string debugString=string.Empty;
	private Vector2 scrollDebug;
	/// <summary>
	/// The setter drops every write while displayDebugInfo is off, so the text stays empty unless
	/// the overlay is shown.
	/// </summary>
	public string DebugString {
		get {
			return debugString;
		}
		set {
			if(displayDebugInfo) {
				debugString = value;
			}
		}
	}
	private Dictionary<string, Ad> dicoAds = new Dictionary<string, Ad>();
	/// <summary>
	/// Keys are the GameObject names of the ads array, registered in Awake; an unknown name returns
	/// null.
	/// </summary>
	public Ad GetAd(string name){
		if(debug) {
			Debug.Log("GetAd: "+name);
		}
		Ad ad=null;
		dicoAds.TryGetValue(name, out ad);
		return ad;
	}

	/// <summary>
	/// Builds the URL by appending the formatted parameters to baseURL. A preferred size of -1
	/// means the full screen dimension: on a 1024x768 screen, URL(GameOver, -1, 90) sends 1024 and
	/// 90.
	/// </summary>
	public string URL(PLACEID placeID,int preferredAdWidth,int preferredAdHeight) {
		return baseURL+stringParametersAdRequest(placeID,preferredAdWidth,preferredAdHeight);
	}
	private string stringParametersAdRequest(PLACEID placeID,int preferredAdWidth,int preferredAdHeight) {

		string network="";
		// The network letter is c for carrier data, w for local network, and stays empty when the
		// device is not reachable.
		switch(Application.internetReachability) {
			case NetworkReachability.NotReachable:{
				break;
			}
			case NetworkReachability.ReachableViaCarrierDataNetwork:{
				network = "c";
				break;
			}
			case NetworkReachability.ReachableViaLocalAreaNetwork:{
				network = "w";
				break;
			}
		}

		return string.Format(formatStringParametersAdRequest,applicationID,placeID.ToString(),version,supportCategory,string.Empty,AppSettings.manager.UDID,AppSettings.manager.UDID_old,Screen.width,Screen.height,preferredAdWidth==-1 ? Screen.width:preferredAdWidth,preferredAdHeight==-1 ? Screen.height:preferredAdHeight,string.Empty,string.Empty,LANG.manager.lang.ToString(),key,adFormat, network);
	}

	public int nDaysPixFileIsObsolete;
	/// <summary>
	/// Delay used whenever a load callback passes -1 as its next time, on success as well as on
	/// failure.
	/// </summary>
	public float timeNextAttemptWhenError;
	private List<Ad> adsToRefresh = new List<Ad>();
	void AddADToRefreshERROR(Ad ad) {
		adsToRefreshError.Add(ad);
	}
	void AddADToRefresh(Ad ad) {
		adsToRefresh.Add(ad);
	}
	private List<Ad> adsToRefreshError = new List<Ad>();
	/// <summary>
	/// A splash failure moves on at once. Any other placement schedules AddRefreshERROR on the Ad
	/// after timeNext, or after timeNextAttemptWhenError when timeNext is -1.
	/// </summary>
	public void AdFailedToLoadAD(Ad ad,float timeNext,string param) {
		PLACEID placeID = ad.placeID;
		switch(placeID) {
			case PLACEID.SplashScreen:{
				ErasePictureFileIfOldEnough(nDaysPixFileIsObsolete);
				LoadAds();
				// With the debug overlay on, the scene stays put so the NEXT button can advance by
				// hand.
				if(!displayDebugInfo) {
					LoadNextLevel();
				}
				break;
			}
			default:{
				ad.Invoke("AddRefreshERROR",timeNext==-1f ? timeNextAttemptWhenError : timeNext);
				break;
			}
		}
	}

	public void AdSucceededToLoadAD(Ad ad,float timeNext,string param) {
		PLACEID placeID = ad.placeID;
		switch(placeID) {
			case PLACEID.SplashScreen:{
				ErasePictureFileIfOldEnough(nDaysPixFileIsObsolete);
				LoadAds();
				if(!displayDebugInfo) {
					// Waits adDisplayTime seconds so the splash ad stays visible before the scene
					// changes.
					Invoke("LoadNextLevel",ad.currAdInfo.adDisplayTime);
				}
				break;
			}
			default:{
				if(debug) {
					Debug.Log("NEXT TIME AD REFRESH: "+timeNext);
				}
				ad.Invoke("AddRefresh",timeNext==-1f ? timeNextAttemptWhenError : timeNext);
				break;
			}
		}
	}

	public Ad adIntersticiel;
	public Ad[] ads;
	void Awake() {
		if(!manager) {
			manager = this;
		}
		DontDestroyOnLoad(gameObject);
		// Dictionary.Add throws on duplicate names, so every Ad in ads needs a distinct GameObject
		// name.
		foreach(Ad ad in ads) {
			dicoAds.Add(ad.name,ad);
		}
		if(!string.IsNullOrEmpty(waitTextureNameIPhone)) {
			waitTextureIPhone = Resources.Load(waitTextureNameIPhone) as Texture2D;
		}
		if(!string.IsNullOrEmpty(waitTextureNameIPad)) {
			waitTextureIPad = Resources.Load(waitTextureNameIPad) as Texture2D;
		}
		// Writes 0 on first run so the opt-out key exists with a false value.
		if(!PlayerPrefs.HasKey("NO_MORE_PUBS")) {
			noMorePubs = false;
		}
	}

	public void LoadAds() {
		foreach (Ad ad in ads) {
			// A zero delay asks each Ad to fetch immediately; DontRequireReceiver avoids an error
			// if an object has no FetchNextAD.
			ad.SendMessage("FetchNextAD",0f,SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Walks path segments from the end and returns the last one containing a dot, cut at its first
	/// dot: "a/b/banner.v2.jpg" gives "banner". Returns empty when no segment has a dot.
	/// </summary>
	public string fileNameWithoutExtensionFromOriginalFullPath(string origFullPath) {
		string[] strings = origFullPath.Split('/');
		for(int i = strings.Length-1; i>=0; i--) {
			if(strings[i].IndexOf('.') >= 0) {
				return strings[i].Substring(0, strings[i].IndexOf('.'));
			}
		}
		return string.Empty;
	}
	private string cacheFileNameFromOriginalFullPath(string origFullPath) {
				
		string origFilenameWithoutExtension = fileNameWithoutExtensionFromOriginalFullPath(origFullPath);
		
		if(string.IsNullOrEmpty(origFilenameWithoutExtension)) {
			return string.Empty;
		}
		// The cached name always ends in .png whatever the source extension, matching the
		// EncodeToPNG call in SavePictureInCache.
		return origFilenameWithoutExtension+".png";
	}

	public string cachedFileFullPath(string origFilename) {
		string cachedFileName = cacheFileNameFromOriginalFullPath(origFilename);
		if(string.IsNullOrEmpty(cachedFileName)) {
			return string.Empty;
		}
		return Application.persistentDataPath + "/" + cachedFileName;
	}

	public bool fileExistsInCache(string origFilename) {
		string cachedFileFullPath = this.cachedFileFullPath(origFilename);
		// A path with no usable name reports true, so SavePictureInCache skips writing anything.
		if(string.IsNullOrEmpty(cachedFileFullPath)) {
			return true;
		}
		return File.Exists(cachedFileFullPath);
	}
	
	public void SavePictureInCache(string origFilename, Texture2D texture) {
		if(!fileExistsInCache(origFilename)) {
			byte[] bytes = texture.EncodeToPNG();
			// FileMode.Create creates or truncates the file at the cache path.
			FileStream fStr = new FileStream(cachedFileFullPath(origFilename),FileMode.Create);
			fStr.Write(bytes,0,bytes.Length);
			fStr.Close();
		}
	}

	public void StorePixSavingDate(string origFilename) {
		DateTime dateTimeNowUTC = DateTime.Now.ToUniversalTime();
		// Stores eight digits, year then month then day in UTC; ErasePictureFileIfOldEnough parses
		// them back from substrings 0-4, 4-2 and 6-2.
		string dateString = string.Format("{0:D04}{1:D02}{2:D02}", dateTimeNowUTC.Year, dateTimeNowUTC.Month, dateTimeNowUTC.Day);
		PlayerPrefs.SetString(fileNameWithoutExtensionFromOriginalFullPath(origFilename),dateString);
	}

	/// <summary>
	/// Checks every file in persistentDataPath whose base name has a stored date and deletes the
	/// file and its key once whole days since that date exceed nDays. With nDays 7, a picture goes
	/// on day 8. A stored value not in the eight-digit form makes int.Parse throw.
	/// </summary>
	private void ErasePictureFileIfOldEnough(int nDays) {
		DateTime dateTimeNowUTC = DateTime.Now.ToUniversalTime();
		DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
		FileInfo[] info = dir.GetFiles();
		foreach (FileInfo f in info) {
			string f_fileNameWithoutExtension = fileNameWithoutExtensionFromOriginalFullPath(f.FullName);
			if(PlayerPrefs.HasKey(f_fileNameWithoutExtension)) {
				string dateString = PlayerPrefs.GetString(f_fileNameWithoutExtension);
				DateTime fileDateTime = new DateTime(int.Parse(dateString.Substring(0, 4)), int.Parse(dateString.Substring(4, 2)), int.Parse(dateString.Substring(6, 2)));
				if((dateTimeNowUTC-fileDateTime).Days > nDays) {
					File.Delete(f.FullName);
					PlayerPrefs.DeleteKey(f_fileNameWithoutExtension);
				}
			}
		}
	}

	
	/// <summary>
	/// Stored as 1 or 0 in PlayerPrefs; a missing key reads as 0, which is false.
	/// </summary>
	public bool noMorePubs{
		get{
			return PlayerPrefs.GetInt("NO_MORE_PUBS") == 1;
		}
		set{
			PlayerPrefs.SetInt("NO_MORE_PUBS",value ? 1:0);
		}
	}

	/// <summary>
	/// Timeout fallback: it acts only if the interstitial has not moved past Init, then does the
	/// same as a splash failure.
	/// </summary>
	private void PassIntersticielIfTimeOut() {
		if(adIntersticiel.currAdInfo.step == Ad.DisplayStep.Init) {
			ErasePictureFileIfOldEnough(nDaysPixFileIsObsolete);
			LoadAds();
			if (!displayDebugInfo) {
				LoadNextLevel();
			}
		}
	}
	public float limitTimeForIntersticielXMLRetrieval;
	void Start() {

		// When opted out, it destroys every ad object and advances without any fetch.
		if(noMorePubs) {
			Destroy(adIntersticiel.gameObject);
			foreach (Ad ad in ads) {
				Destroy(ad.gameObject);
			}
			LoadNextLevel();
		} else {
			adIntersticiel.onAdSucceededToLoadAD += AdSucceededToLoadAD;
			adIntersticiel.onAdFailedToLoadAD += AdFailedToLoadAD;
			foreach (Ad ad in ads) {
				ad.onAdSucceededToLoadAD += AdSucceededToLoadAD;
				ad.onAdFailedToLoadAD += AdFailedToLoadAD;
			}
			adIntersticiel.SendMessage("FetchNextAD",0f,SendMessageOptions.DontRequireReceiver);
			// LoadNextLevel cancels this timeout, so it only fires if the scene has not changed by
			// then.
			Invoke("PassIntersticielIfTimeOut",limitTimeForIntersticielXMLRetrieval);
		}

		// Halves the loading icon on 480-pixel-wide screens, so 64 becomes 32.
		if(Screen.width == 480) {
			loadingIconSize *= 0.5f;
		}
	}
	/// <summary>
	/// Clears the wait textures so UnloadUnusedAssets can free them, then loads the next build
	/// index.
	/// </summary>
	public void LoadNextLevel() {
		CancelInvoke("PassIntersticielIfTimeOut");
		waitTextureIPad = null;
		waitTextureIPhone = null;
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(Application.loadedLevel+1);
	}
	private void NoMorePubs() {
		noMorePubs = true;
	}
	public Texture2D waitTextureIPhone;
	public Texture2D waitTextureIPad;
	public string waitTextureNameIPhone;
	public string waitTextureNameIPad;
	public Texture2D[] texturesLoadingIcon;
	public float loadingIconSize;
	void Update() {

		// Iterates a copy because removing from the list being enumerated would throw. Ads that
		// cannot be refreshed yet stay queued for a later frame.
		if(adsToRefresh.Count>0) {
			List<Ad> tmpAdsToRefresh = new List<Ad>(adsToRefresh);
			foreach (Ad ad in tmpAdsToRefresh) {
				if(ad.currAddCanBeRefreshed) {
					ad.SendMessage("FetchNextAD",0f,SendMessageOptions.DontRequireReceiver);
					adsToRefresh.Remove(ad);
				}
			}
		}
		if(adsToRefreshError.Count>0) {
			List<Ad> tmpAdsToRefreshError = new List<Ad>(adsToRefreshError);
			foreach (Ad ad in tmpAdsToRefreshError) {
				if(ad.currAddCanBeRefreshed) {
					ad.SendMessage("FetchNextAD",0f,SendMessageOptions.DontRequireReceiver);
					adsToRefreshError.Remove(ad);
				}
			}
		}
	}
	void OnGUI() {
		// In scenes whose name contains either word, a wait image and a spinning icon cover the
		// screen until the interstitial is ready.
		if(Application.loadedLevelName.Contains("Intersticiel") || Application.loadedLevelName.Contains("Garlezo")) {
			if(!adIntersticiel || !adIntersticiel.currAdInfo.isOK) {
				// Widths under 1024 use the phone image and others the tablet one; if the phone
				// image is missing, the tablet image is used.
				if( Screen.width < 1024 && waitTextureIPhone != null) {
					GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),waitTextureIPhone);
				} else if(waitTextureIPad != null) {
					GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),waitTextureIPad);
				}
				// The icon frame advances every third frame: frame 7 with 4 icons gives (7/3)%4 =
				// 2. texturesLoadingIcon must hold at least one texture.
				GUI.DrawTexture(new Rect((Screen.width-loadingIconSize)/2f,(Screen.height-loadingIconSize)/2f,loadingIconSize,loadingIconSize),texturesLoadingIcon[(Time.frameCount/3)%texturesLoadingIcon.Length]);
			}
		}
		if(displayDebugInfo) {
			GUILayout.BeginArea(new Rect(0,0,Screen.width,Screen.height/2));
			scrollDebug = GUILayout.BeginScrollView(scrollDebug);
			GUILayout.Box(new GUIContent(DebugString),guistyleDebugInfo);
			GUILayout.EndScrollView();
			GUILayout.EndArea();


			// Status lines stack up from the bottom: the interstitial takes the last row and
			// ads[i] the row i+2 from the bottom, so ads[0] sits at Screen.height-40.
			float height = 20f;
			if(adIntersticiel != null) {
				GUI.Label(new Rect(0,Screen.height-height,Screen.width,height),new GUIContent(adIntersticiel.name+" : "+adIntersticiel.currAdInfo.step+" - "+adIntersticiel.nextAdInfo.step+" - "+(adIntersticiel.wwwRetrieveInfos!=null ? adIntersticiel.wwwRetrieveInfos.error : "wwwRetrieveInfos null")));
			}
			for (int i=0; i<ads.Length; i++) {
				if(ads[i] != null) {
					GUI.Label(new Rect(0,Screen.height-height*(i+2),Screen.width,height),new GUIContent(ads[i].name+" : "+ads[i].currAdInfo.step+" - "+ads[i].nextAdInfo.step+" - "+(ads[i].wwwRetrieveInfos!=null ? ads[i].wwwRetrieveInfos.error : "wwwRetrieveInfos null")));
				}
			}
			if(GUI.Button(new Rect((Screen.width-200)/2,Screen.height-50,200,50),new GUIContent("NEXT"))) {
				LoadNextLevel();
			}
		}
	}
}
