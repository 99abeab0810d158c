/*
 * Opens an ad's click URL when a single-finger tap begins and ends on the same ad collider within
 * half a second. The child colliders are gathered 0.3 seconds after Start, and Update does nothing
 * until then. The tap resolves a PubDisplayPanel, then its pub material, then the Ad and its
 * adClickUrl.
 */
using UnityEngine;

public class ManageClicksOnPub : MonoBehaviour {
	public BoxCollider[] pubColliders;
	private float touchStartTime;
	private BoxCollider touchCollider;
	private int fingerId=-1;
	private void RetrievePubBoxColliders() {
		pubColliders = GetComponentsInChildren<BoxCollider>();
	}
	void Start() {
		pubColliders = null;
		touchCollider = null;
		fingerId = -1;
		touchStartTime = Time.time;
		Invoke("RetrievePubBoxColliders",0.3f);
	}
	/// <summary>
	/// Casts from Camera.main and returns the first collider in array order that the ray hits, or
	/// null.
	/// </summary>
	BoxCollider FindTouchedCollider(Vector2 fingerPos) {
		Ray ray = Camera.main.ScreenPointToRay(fingerPos); 
		for (int i=0; i<pubColliders.Length; i++) {
			RaycastHit hit;
			if(pubColliders[i].Raycast(ray, out hit, Mathf.Infinity)) {
				return pubColliders[i];
			}
		}
		return null;
	}
	
	private void OpenWebView() {
		if(touchCollider) {
			PubDisplayPanel pubDisplayPanel = touchCollider.GetComponent<PubDisplayPanel>();
			if(pubDisplayPanel) {
				// pubMaterialName must be registered with PubMaterialsManager, since a null lookup
				// throws when .ad is read.
				Ad ad = PubMaterialsManager.manager.GetPubMaterial(pubDisplayPanel.pubMaterialName).ad;
				if(ad != null) {
					string clickURL = ad.currAdInfo.adClickUrl;
					if(!string.IsNullOrEmpty(clickURL)) {
						Application.OpenURL(clickURL);
					} else {
						Debug.Log("NO clickURL");
					}
				} else {
					Debug.Log("NO ad");
				}
			} else {
				Debug.Log("NO pubDisplayPanel");
			}
		}
	}
	void Update() {
		if(pubColliders == null ) { 
			return;
		}
		// Any touch count other than one resets the pending tap.
		if (Input.touchCount == 1)
		{
			if(Input.touches[0].phase == TouchPhase.Began) {
				touchCollider = FindTouchedCollider(Input.touches[0].position);
				if(touchCollider != null) {
					fingerId = Input.touches[0].fingerId;
					touchStartTime = Time.time;
				} else {
					fingerId = -1;
				}
			}else 
			if(Input.touches[0].phase == TouchPhase.Ended) {
				// A tap beginning at 2.0 s and ending at 2.4 s on the same collider opens the URL;
				// ending at 2.6 s, on another collider, or with another finger discards it.
				if( Input.touches[0].fingerId == fingerId && 
				    touchCollider != null && 
				    touchCollider == FindTouchedCollider(Input.touches[0].position) && 
				    Time.time - touchStartTime < 0.5f) {
					Debug.Log("OPEN WEB VIEW "+Time.time);
					OpenWebView();
					fingerId = -1;
					touchCollider = null;
				} else {
					fingerId = -1;
					touchCollider = null;
				}
			}
		} else {
			fingerId = -1;
			touchCollider = null;
		}
	}
}
