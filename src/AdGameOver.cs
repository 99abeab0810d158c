/*
 * Persistent ad that draws only in the Main scene, hidden while a credits menu or loading screen
 * exists.
 */
using UnityEngine;

public class AdGameOver: Ad {
	
		private void Awake() {
			DontDestroyOnLoad(gameObject);
		}
	
		private void OnGUI() {
			if (currAdInfo.isOK && Application.loadedLevelName.Equals("Main") && !MenuBuyCreditsANDROID.manager && !MenuBuyCreditsIPHONE.manager && !LoadingScreen.manager) {
				DisplayAd();
			}
		}
}
