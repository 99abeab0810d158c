/*
 * Persistent Game Center singleton that authenticates the local player at Start when the service
 * exists, then reports the stored best balance as the score once authentication is signalled.
 * GameCenterSetBestScore does nothing unless the service is available and the player
 * authenticated.
 */
using UnityEngine;

public class GameCenterCustomManager : MonoBehaviour {
	public static GameCenterCustomManager manager = null;
	public string leaderboardID;
	public GameObject gameCenterButtonPrefab;
	private GameObject gameCenterButton;
	
	// Use this for initialization
	void Awake () {
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {
		if(GameCenterBinding.isGameCenterAvailable() ) {
			GameCenterManager.playerAuthenticated += GameCenterPlayerHasBeenAuthenticated;
			GameCenterBinding.authenticateLocalPlayer();
		}
	}
	
	public void GameCenterSetBestScore(int score) {
		if(GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated()) {
			Debug.Log("GAME CENTER reporting score: " + leaderboardID + score);
			GameCenterBinding.reportScore(score, leaderboardID);
		}
	}
	
	void GameCenterPlayerHasBeenAuthenticated() {
		GameCenterSetBestScore((int)CreditsManager.manager.highscoreCredit);
	}
	
	void GameCenterButtonHasBeenHit() {
		FlurryCustomManager.manager.LogEvent("GAMECENTER_CLICKED");
		GameCenterBinding.showLeaderboardWithTimeScope( GameCenterLeaderboardTimeScope.GameCenterLeaderboardTimeScopeAllTime );
	}
	
	// Update is called once per frame
	void Update () {
		// The button isn't kept across scene loads, so after leaving Menu this reference tests
		// false and a new button is built on return.
		if(gameCenterButton) {
			return;
		}
		if(Application.loadedLevelName.Equals("Menu") && GameCenterBinding.isPlayerAuthenticated()) {
			gameCenterButton = Instantiate(gameCenterButtonPrefab) as GameObject;				
			UIButton scriptButton = gameCenterButton.GetComponent<UIButton>();
			// Wired by method name, so renaming GameCenterButtonHasBeenHit breaks the button.
			scriptButton.scriptWithMethodToInvoke = this;
			scriptButton.methodToInvoke = "GameCenterButtonHasBeenHit";
		}
	}
}
