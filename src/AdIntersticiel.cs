/*
 * Draws its ad whenever it is ready, logging the analytics display event on the first drawn frame
 * only.
 */
using UnityEngine;

public class AdIntersticiel: Ad {
	
		private bool flurryEventLogged = false;
	
		void Awake() {
		}
	
		private void OnGUI() {
			if(currAdInfo.isOK) {
				if(!flurryEventLogged) {
					FlurryCustomManager.manager.LogEvent("AD_SPLASHSCREEN_DISPLAYED");
					flurryEventLogged = true;
				}
				DisplayAd();
			}
		}
}
