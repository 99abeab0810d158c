/*
 * Persistent ad shown only while a loading screen exists and no credits purchase menu does.
 */
using UnityEngine;

public class AdLoadingMain: Ad {
	
		private void Awake() {
			DontDestroyOnLoad(gameObject);
		}
	
		private void OnGUI() {
			if (currAdInfo.isOK && LoadingScreen.manager && !MenuBuyCreditsANDROID.manager && !MenuBuyCreditsIPHONE.manager) {
				DisplayAd();
			}
		}
}
