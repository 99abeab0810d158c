/*
 * Links named materials to ads. Start looks up each material's Ad through AdManager and subscribes
 * to its success event. When that Ad loads, its picture becomes the scaled main texture of every
 * linked material, and listeners such as PubDisplayPanel are notified. AdManager.manager must
 * already be set and every adName registered, or the subscription throws on a null Ad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PubMaterialsManager : MonoBehaviour {
	public delegate void PubMaterialNotification(PUBMATERIAL pubMaterial);
	[System.Serializable]
	public class PUBMATERIAL{
		public string name;
		public string adName;
		[HideInInspector]
		public Ad ad;
		public Material material;
		public Vector2 textureScale;
		public event PubMaterialNotification onPubMaterialIsReady;
		/// <summary>
		/// Ready once the material has a main texture, which AdSucceededToLoadAD assigns.
		/// </summary>
		public bool isOK{
			get{
				return material.mainTexture != null;
			}
		}
		public void MaterialIsReady(){
			// The event is raised only when at least one listener is subscribed.
			if(onPubMaterialIsReady != null) {
				onPubMaterialIsReady(this);
			}
		}
	}

	public List<PUBMATERIAL> pubMaterials;
	private Dictionary<string, PUBMATERIAL> dicoPubMaterials = new Dictionary<string, PUBMATERIAL>();
	public static PubMaterialsManager manager;
	public PUBMATERIAL GetPubMaterial(string name) {
		PUBMATERIAL pubMat = null;
		dicoPubMaterials.TryGetValue(name, out pubMat);
		return pubMat;
	}
	void Awake () {
		// Only the first instance becomes the shared manager and persists across scenes; a later
		// copy destroys itself.
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
		foreach(PUBMATERIAL pubMat in pubMaterials) {
			dicoPubMaterials.Add(pubMat.name, pubMat);
		}
	}
	public Ad GetAdFromMaterial(Material mat) {
		// Returns the Ad of the first entry whose material equals mat, in dictionary enumeration
		// order, or null.
		IEnumerable<KeyValuePair<string,PUBMATERIAL>> mats = dicoPubMaterials.Where(item => item.Value.material.Equals(mat));
		if(mats.Count() != 0) {
			return mats.ElementAt(0).Value.ad;
		}
		return null;
	}
	public void AdSucceededToLoadAD(Ad ad,float timeNext,string param) {
		Debug.Log("PubMaterialsManager: "+ad.name+"    "+name);
		// Several materials may share one ad name, so every match gets the new picture and raises
		// its own notification.
		IEnumerable<KeyValuePair<string,PUBMATERIAL>> mats = dicoPubMaterials.Where(item => item.Value.adName.Equals(ad.name));
		foreach(KeyValuePair<string,PUBMATERIAL> item in mats) {
			item.Value.material.mainTexture = ad.currAdInfo.pixAD;
			item.Value.material.mainTextureScale = item.Value.textureScale;
			item.Value.MaterialIsReady();
		}
	}

	void Start () {
		foreach (PUBMATERIAL pubMat in pubMaterials) {
			pubMat.ad = AdManager.manager.GetAd(pubMat.adName);
			pubMat.ad.onAdSucceededToLoadAD += AdSucceededToLoadAD;
		}
	}
}
