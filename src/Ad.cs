using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;

/// <summary>
/// Base class of the ads: fetches one ad from the ad server (its picture, click URL, display time
/// and next refresh time), keeps the picture in AdManager's cache, draws it and opens its link.
/// </summary>
public class Ad : MonoBehaviour {
	public enum DisplayStep {
		Init,
		RetrievingInfos,
		RetrievingPicture,
		Displayed
	};
	public class AdInfo {
		public bool isOK;
		public float adDisplayTime;
		public DisplayStep step = DisplayStep.Init;
		public Texture2D pixAD;
		public string adClickUrl;
	}
	// timeNext is the server's delay before the next refresh, -1 when none was given.
	public delegate void AdNotification(Ad ad, float timeNext, string param);
	public event AdNotification onAdSucceededToLoadAD;
	public event AdNotification onAdFailedToLoadAD;

	public AdManager.PLACEID placeID;
	// -1 asks the server for the full screen size.
	public int width = -1;
	public int height = -1;
	public Rect adRect;

	[HideInInspector]
	public AdInfo currAdInfo = new AdInfo();
	[HideInInspector]
	public AdInfo nextAdInfo = new AdInfo();
	[HideInInspector]
	public WWW wwwRetrieveInfos;
	// False while a fetch is under way, so AdManager keeps the refresh queued.
	[HideInInspector]
	public bool currAddCanBeRefreshed = true;

	// Reached by SendMessage from AdManager.
	public void FetchNextAD(float delay) {
		currAddCanBeRefreshed = false;
		StartCoroutine(FetchAD(delay));
	}

	// The reply: <GARLEZO><PICTURE>url</PICTURE><CLICK>url</CLICK><DISPLAY_TIME>seconds</DISPLAY_TIME>
	// <NEXT_REFRESH>seconds</NEXT_REFRESH></GARLEZO>. On any failure currAdInfo stays as it was.
	private IEnumerator FetchAD(float delay) {
		yield return new WaitForSeconds(delay);
		nextAdInfo = new AdInfo();
		nextAdInfo.step = DisplayStep.RetrievingInfos;
		wwwRetrieveInfos = new WWW(AdManager.manager.URL(placeID, width, height));
		yield return wwwRetrieveInfos;

		string error = wwwRetrieveInfos.error;
		string pictureUrl = string.Empty;
		float nextRefresh = -1f;
		if(string.IsNullOrEmpty(error) && wwwRetrieveInfos.text.Contains("<GARLEZO>")) {
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(wwwRetrieveInfos.text);
			XmlNode root = xmlDoc.GetElementsByTagName("GARLEZO")[0];
			if(root["PICTURE"] != null) {
				pictureUrl = root["PICTURE"].InnerText;
			}
			if(root["CLICK"] != null) {
				nextAdInfo.adClickUrl = root["CLICK"].InnerText;
			}
			if(root["DISPLAY_TIME"] != null) {
				float.TryParse(root["DISPLAY_TIME"].InnerText, out nextAdInfo.adDisplayTime);
			}
			if(root["NEXT_REFRESH"] == null || !float.TryParse(root["NEXT_REFRESH"].InnerText, out nextRefresh)) {
				nextRefresh = -1f;
			}
		} else if(string.IsNullOrEmpty(error)) {
			error = "empty reply";
		}

		if(string.IsNullOrEmpty(error) && string.IsNullOrEmpty(pictureUrl)) {
			error = "no picture";
		}
		if(string.IsNullOrEmpty(error)) {
			nextAdInfo.step = DisplayStep.RetrievingPicture;
			string cachedPath = AdManager.manager.cachedFileFullPath(pictureUrl);
			// An unusable name counts as cached for AdManager but has no file, so it is downloaded.
			if(AdManager.manager.fileExistsInCache(pictureUrl) && !string.IsNullOrEmpty(cachedPath)) {
				nextAdInfo.pixAD = new Texture2D(2, 2);
				nextAdInfo.pixAD.LoadImage(File.ReadAllBytes(cachedPath));
			} else {
				WWW wwwPicture = new WWW(pictureUrl);
				yield return wwwPicture;
				if(string.IsNullOrEmpty(wwwPicture.error)) {
					nextAdInfo.pixAD = wwwPicture.texture;
					AdManager.manager.SavePictureInCache(pictureUrl, nextAdInfo.pixAD);
					AdManager.manager.StorePixSavingDate(pictureUrl);
				} else {
					error = wwwPicture.error;
				}
			}
		}

		currAddCanBeRefreshed = true;
		if(string.IsNullOrEmpty(error)) {
			nextAdInfo.isOK = true;
			nextAdInfo.step = DisplayStep.Displayed;
			currAdInfo = nextAdInfo;
			if(onAdSucceededToLoadAD != null) {
				onAdSucceededToLoadAD(this, nextRefresh, pictureUrl);
			}
		} else {
			Debug.Log("Ad " + name + " failed: " + error);
			if(onAdFailedToLoadAD != null) {
				onAdFailedToLoadAD(this, -1f, error);
			}
		}
	}

	// Reached by Invoke from AdManager; its Update then fetches this ad again.
	public void AddRefresh() {
		AdManager.manager.SendMessage("AddADToRefresh", this);
	}
	public void AddRefreshERROR() {
		AdManager.manager.SendMessage("AddADToRefreshERROR", this);
	}

	/// <summary>
	/// Called from the subclasses' OnGUI. A click in the ad's rect logs it and opens its link.
	/// </summary>
	public void DisplayAd() {
		GUI.DrawTexture(adRect, currAdInfo.pixAD);
		if(GUI.Button(adRect, GUIContent.none, GUIStyle.none)) {
			FlurryCustomManager.manager.LogAdClicked(placeID.ToString(), currAdInfo.adClickUrl);
			Application.OpenURL(currAdInfo.adClickUrl);
		}
	}
}
