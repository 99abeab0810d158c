/*
 * Loading-screen controller for the current scene only: manager is overwritten by each new
 * instance and not persisted. Skipping, or a closed popup reporting a purchase, starts the game
 * once.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour {
	public static LoadingScreen manager = null;
	
	public GameObject buttonBuy;
	public GameObject buttonSkip;
	
	private SpriteText sprTxtButtonBuy;
	
	void Awake() {
		manager = this;
	}
	
	// Use this for initialization
	void Start () {	
		sprTxtButtonBuy = buttonBuy.GetComponentInChildren<SpriteText>();
	}
	
	void InAppPopupHasClosed(bool creditsHaveBeenPurchased) {
		if(creditsHaveBeenPurchased) {
			SkipButtonHasBeenHit();
		}
	}
	
	private bool tooBeDestroyed = false;
	
	/// <summary>
	/// Makes repeat hits no-ops during the 0.25 s before destruction, so StartGame runs once.
	/// </summary>
	void SkipButtonHasBeenHit() {		
		if(tooBeDestroyed) {
			return;
		}
		Debug.Log("SkipButtonHasBeenHit");
		tooBeDestroyed = true;
		Destroy(buttonSkip);
		Destroy(gameObject, 0.25f);
		GameManager.manager.StartGame();
	}
	
	void BuyButtonHasBeenHit() {
		if(tooBeDestroyed) {
			return;
		}
		Debug.Log("BuyButtonHasBeenHit");
		GameObject popup = null;
		FlurryCustomManager.manager.LogLoadingScreenInAppButtonClicked();
		popup = Instantiate(PrefabsManager.manager.GetPrefab("INAPP_POPUP_ANDROID")) as GameObject;
		if(popup) {
			// Placed 2 units along -Z and parented here, so it is destroyed with the loading
			// screen.
			popup.transform.position = transform.position - Vector3.forward * 2;
			popup.transform.parent = transform;
		}	
	}
	
	// Update is called once per frame
	void Update () {
		if(tooBeDestroyed)
			return;
		// Alpha is |sin(2πt)|, which repeats every 0.5 s.
		if(sprTxtButtonBuy) sprTxtButtonBuy.SetColor(new Color(sprTxtButtonBuy.Color.r, sprTxtButtonBuy.Color.g, sprTxtButtonBuy.Color.b, Mathf.Abs(Mathf.Sin(Time.time * 2 * Mathf.PI / 1))));
	}
}
