using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * Class that represents the main menu.
 * 
 */
public class Menu : MonoBehaviour {

	public static Menu manager;

	public UIPanelManager panelManager;

	// the instructions popup prefab
	public GameObject instructionsPopupPrefab;
	// the instructions popup GameObject
	private GameObject instructionsPopup;
	

	public GameObject moreGamesButtonGO;
	public GameObject playButtonGO;

	// reference to the texts
	public SpriteText sprTxtSpinToWin;
	public SpriteText sprTxtSound;
	public SpriteText sprTxtAmbientSound;
	public SpriteText sprTxtVoice;
	public SpriteText sprTxtCinematics;

	public GameObject loadingScreenTutorialGOPrefab;
	
	[HideInInspector]
	public GameObject loadingScreenGO;

	// the popup GameObject
	private GameObject inAppPopupGO;
	public GameObject inAppButtonGO;

	public SpriteText sprTxtChipsStack;
	public SpriteText sprTxtHighscoreChipsStack;
	
	private Camera cameraGUI;

	// Awake is called when the script instance is being loaded.
	void Awake() {

		// setup the singleton
		if(!manager) {
			manager = this;
		}
	}

	/**
	 * This property return wether or not the instruction popup is displayed
	 */
	public bool isInstructionsPopupDisplayed {
		get {
			return instructionsPopup!=null;
		}
	}

	/**
	 * This property return wether or not the loadinScreen is displayed.
	 */
	public bool isLoadingScreenDisplayed {
		get {
			return loadingScreenGO!=null;
		}
	}

	/**
	 * This method set the credits Stack at a given value.
	 */
	void SetChipsStack(float newValue, bool isGreater) {
		if(newValue>(int)newValue) {
			sprTxtChipsStack.Text = newValue.ToString("N1", LANG.manager.cultureInfo);
		}
		else {
			sprTxtChipsStack.Text = newValue.ToString("N0", LANG.manager.cultureInfo);
		}

		if(CreditsManager.manager.highscoreCredit>(int)CreditsManager.manager.highscoreCredit) {
			sprTxtHighscoreChipsStack.Text = CreditsManager.manager.highscoreCredit.ToString("N1", LANG.manager.cultureInfo);
		}
		else {
			sprTxtHighscoreChipsStack.Text = CreditsManager.manager.highscoreCredit.ToString("N0", LANG.manager.cultureInfo);
		}
	}

	/**
	 * This method bring the MainPanel in
	 */
	void BringMainPanelIn() {
		panelManager.BringIn("MainPanel", UIPanelManager.MENU_DIRECTION.Auto);
	}

	void LoadNextLevel() {
		// Go to the game.
		Application.LoadLevel(Application.loadedLevel+1);
	}

	/**
	 * This method display a message popup with a given text.
	 */
	GameObject DisplayMessagePopup(string text) {
		var gameObject = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("MSG_POPUP_RATIO_4_1")) as GameObject;
		gameObject.GetComponentInChildren<SpriteText>().Text = text;
		return gameObject;
	}

	void LaunchGame() {

		var gameObject = DisplayMessagePopup(
			LANG.manager.TEXT("OPENING_GAME")
			+ '\n' + LANG.manager.TEXT("PLEASE_WAIT"));
		gameObject.transform.position = cameraGUI.transform.position + Vector3.forward * 4.0f;

		Invoke("LoadNextLevel", 0.1f);
	}

	/**
	 * This method is called when the Play button is hit
	 */
	void PlayButtonHasBeenHit() {

		if(CreditsManager.manager.credits >= 1) {
			FlurryCustomManager.manager.LogEvent("MAIN_MENU_PLAY_CLICKED");
			LaunchGame();
		}
	}

	// Use this for initialization
	void Start () {

		this.cameraGUI = GameObject.Find("CameraGUI").camera;

		// Bring the main panel in
		Invoke("BringMainPanelIn", 0.1f);

		// Open the InApp popup
		InAppButtonHasBeenHit();

		sprTxtSpinToWin.Text = String.Format(LANG.manager.TEXT("PLAY_SLOT_GAME"), GameParameters.manager.gainSlotGame1, GameParameters.manager.gainSlotGame2);

		CreditsManager.manager.ManageDailyRefund();

		CreditsManager.manager.onCreditChanged += SetChipsStack;
		CreditsManager.manager.credits = CreditsManager.manager.credits;
	}

	void OnDestroy()
	{
		CreditsManager.manager.onCreditChanged -= SetChipsStack;
	}

	/** 
	 * This method is called when the InAppPurchase button is hit.
	 */
	void InAppButtonHasBeenHit() {

		bool isEasyInapp = false;
		#if UNITY_ANDROID
		isEasyInapp = true;
		#endif

		FlurryCustomManager.manager.LogMainMenuInAppButtonClicked();

		if(!this.inAppPopupGO && isEasyInapp) {
			this.inAppPopupGO = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("INAPP_POPUP_ANDROID")) as GameObject;
		}
	}
	/** 
	 * This method is called when the instructions button is hit.
	 */
	void InstructionsButtonHasBeenHit() {
		FlurryCustomManager.manager.LogEvent("MAIN_MENU_INSTRUCTIONS_CLICKED");
		Instantiate(PrefabsManager.manager.GetPrefab("HELP_POPUP"));
	}
	
	/** 
	 * This method refreshes the text of the sound button.
	 */
	void InitSoundButton() {
		sprTxtSound.Text = LANG.manager.TEXT(OptionsManager.manager.isSoundsOn?"SOUND_ON":"SOUND_OFF");
	}
	/** 
	 * This method refreshes the text of the ambient sounds button.
	 */
	void InitAmbientSoundButton() {
		sprTxtAmbientSound.Text = LANG.manager.TEXT(OptionsManager.manager.isAmbientSoundOn?"AMBIENT_SOUND_ON":"AMBIENT_SOUND_OFF");
	}
	/** 
	 * This method refreshes the text of the voice button.
	 */
	void InitVoiceButton() {
		sprTxtVoice.Text = LANG.manager.TEXT(OptionsManager.manager.isVoiceOn?"VOICE_ON":"VOICE_OFF");
	}

	void InitCinematicsButton() {
		sprTxtCinematics.Text = LANG.manager.TEXT(OptionsManager.manager.isCinematicsOn?"CINEMATICS_ON":"CINEMATICS_OFF");
	}
	
	/** 
	 * This method is called when the voice button is hit.
	 */
	void VoiceButtonHasBeenHit() {
		OptionsManager.manager.SwitchOption("VOICE");
		
		SoundsManager.manager.RefreshSoundSourceState("VOICE");
		
		InitVoiceButton();
	}
	/** 
	 * This method is called when the ambient sounds button is hit.
	 */
	void AmbientSoundButtonHasBeenHit() {
		OptionsManager.manager.SwitchOption("AMBIENT_SOUND");
		
		SoundsManager.manager.RefreshSoundSourceState("AMBIENT_SOUND");
		
		InitAmbientSoundButton();
	}
	/** 
	 * This method is called when the sound button is hit.
	 */
	void SoundButtonHasBeenHit() {
		OptionsManager.manager.SwitchOption("SOUNDS");
		
		SoundsManager.manager.RefreshSoundSourceState("SOUNDS");
		
		InitSoundButton();
	}

	/** 
	 * This method is called when the cinematics button is hit.
	 */
	void CinematicsButtonHasBeenHit() {
		OptionsManager.manager.SwitchOption("CINEMATICS");
		
		InitCinematicsButton();
	}
	
	/** 
	 * This method is called when the options button is hit.
	 */
	void OptionsButtonHasBeenHit() {
		// refresh the ambient sound button
		InitAmbientSoundButton();
		// refresh the sound button
		InitSoundButton();
		// refresh the voice button
		InitVoiceButton();
		// refresh the cinematic button
		InitCinematicsButton();
		
		// bring the options panel
		panelManager.BringIn("OptionsPanel", UIPanelManager.MENU_DIRECTION.Auto);
		FlurryCustomManager.manager.LogEvent("MAIN_MENU_OPTIONS_CLICKED");
	}
	
	/** 
	 * This method is called when the more games button is hit.
	 */
	void MoreGamesButtonHasBeenHit() {
		Debug.Log("MoreGamesButtonHasBeenHit");
		if(Application.internetReachability != NetworkReachability.NotReachable) {
			FlurryCustomManager.manager.LogEvent("MAIN_MENU_MORE_GAMES_CLICKED");
			Application.OpenURL(AppSettings.manager.urlOtherGames + AppSettings.manager.moreGamesParametersString);
		}
	}

	/**
	 * This method is called at each frame
	 */
	void Update() {

		if(this.panelManager.CurrentPanel!=null && this.panelManager.CurrentPanel.name.Equals("MainPanel")) {
			UIButton bPlay = this.playButtonGO.GetComponent<UIButton>();
			SpriteText bTextPlay = this.playButtonGO.GetComponentInChildren<SpriteText>();
			bPlay.SetColor(new Color(bPlay.color.r, bPlay.color.g, bPlay.color.b, CreditsManager.manager.credits>=1.0f? 1.0f : 0.3f));
			bTextPlay.SetColor(new Color(bTextPlay.color.r, bTextPlay.color.g, bTextPlay.color.b, CreditsManager.manager.credits>=1.0f? 1.0f : 0.3f));

			UIButton bMore = this.moreGamesButtonGO.GetComponent<UIButton>();
			SpriteText bTextMore = this.moreGamesButtonGO.GetComponentInChildren<SpriteText>();
			bMore.SetColor(new Color(bMore.color.r, bMore.color.g, bMore.color.b, Application.internetReachability != NetworkReachability.NotReachable? 1.0f : 0.3f));
			bTextMore.SetColor(new Color(bTextMore.color.r, bTextMore.color.g, bTextMore.color.b, Application.internetReachability != NetworkReachability.NotReachable? 1.0f : 0.3f));
		}


		// InApp is supported on iOS and Android
		bool thisPlatformSupportsInApp = false;
		#if UNITY_IPHONE
		thisPlatformSupportsInApp = true;
		#elif UNITY_ANDROID
		thisPlatformSupportsInApp = true;
		#endif

		UIButton bInApp = this.inAppButtonGO.GetComponent<UIButton>();
		SpriteText bTextInApp = this.inAppButtonGO.GetComponentInChildren<SpriteText>();
		bInApp.SetColor(new Color(bInApp.color.r, bInApp.color.g, bInApp.color.b, thisPlatformSupportsInApp?1.0f:0.3f));
		bTextInApp.SetColor(new Color(bTextInApp.color.r, bTextInApp.color.g, bTextInApp.color.b, thisPlatformSupportsInApp? Mathf.Abs(Mathf.Sin(Time.time * 3.0f))*0.7f+0.3f : 0.3f));
	}
}
