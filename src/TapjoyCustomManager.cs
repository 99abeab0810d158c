using UnityEngine;

public class TapjoyCustomManager : MonoBehaviour {
	public static TapjoyCustomManager manager = null;
	// Whether the free chips offer wall is shown in the buy credits menu.
	public bool allowed;

	public delegate void ChipsNotification(int nChips);
	public event ChipsNotification onChipsEarned;

	void Awake() {
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
			TapjoyPlugin.pointsAwarded += PointsAwarded;
		}
		else {
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		TapjoyPlugin.pointsAwarded -= PointsAwarded;
	}

	public void ShowWallOffers() {
		TapjoyPlugin.ShowOffers();
	}

	// The points awarded by the offer wall are chips.
	void PointsAwarded(int points) {
		CreditsManager.manager.credits += points;
		if(onChipsEarned != null) {
			onChipsEarned(points);
		}
	}
}
