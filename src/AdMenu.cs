/*
 * Persistent ad shown in any scene whose name contains Menu, unless a credits purchase menu
 * exists.
 */
using UnityEngine;

public class AdMenu : Ad {
	
		void Awake() {
			DontDestroyOnLoad(gameObject);
		}
	
		private void OnGUI() {
			if(currAdInfo.isOK && Application.loadedLevelName.Contains("Menu") && !MenuBuyCreditsANDROID.manager && !MenuBuyCreditsIPHONE.manager) {
				DisplayAd();
			}
		}
}
