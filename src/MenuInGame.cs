using UnityEngine;

/**
 * Class that represents the in-game menu.
 * 
 */
public class MenuInGame : MonoBehaviour {

	public SpriteText sprTxtSound;
	public SpriteText sprTxtAmbientSound;
	public SpriteText sprTxtVoice;
	public SpriteText sprTxtCinematics;

	/// <summary>
	/// Relies on the menu scene sitting directly before the game scene in the build order.
	/// </summary>
	void LoadPreviousLevel() {
		// Go back to the menu.
		Application.LoadLevel(Application.loadedLevel-1);
	}

	/**
	 * This method display a message popup with a given text.
	 */
	GameObject DisplayMessagePopup(string text) {
		var gameObject = GameObject.Instantiate(PrefabsManager.manager.GetPrefab("MSG_POPUP_RATIO_4_1")) as GameObject;
		gameObject.GetComponentInChildren<SpriteText>().Text = text;
		return gameObject;
	}

	/// <summary>
	/// The popup is parented under this menu so it shows in front (z = -1) while the previous scene
	/// loads.
	/// </summary>
	void MenuButtonHasBeenHit() {
		var gameObject = DisplayMessagePopup(
			LANG.manager.TEXT("OPENING_MENU")
			+ '\n' + LANG.manager.TEXT("PLEASE_WAIT"));
		gameObject.transform.parent = this.transform;
		gameObject.transform.localPosition = new Vector3(0, 0, -1.0f);

		// Ambient sound is stopped before leaving, so it does not carry over into the menu scene.
		SoundsManager.manager.StopAmbientSound();
        FlurryCustomManager.manager.LogEvent("MENU_INGAME_MENU_CLICKED");
		// The short delay lets the "please wait" popup render for a frame before the blocking
		// scene load.
		Invoke("LoadPreviousLevel", 0.1f);
	}
	
	/** 
	 * This method is called when the continue button has been hit.
	 */
	void ContinueButtonHasBeenHit() {
		// Continuing just removes this menu object; no game state is touched.
		Destroy(this.gameObject);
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

		// Unlike the main menu, the in-game menu also starts or stops the ambient loop right away,
		// because the loop is already playing here.
		if(SoundsManager.manager.GetSoundSourceState("AMBIENT_SOUND")) {
			SoundsManager.manager.PlayAmbientSound("SND_AMBIENT", 0f);
		}
		else {
			SoundsManager.manager.StopAmbientSound();
		}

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

	// Use this for initialization
	void Start () {

		// refresh the sound button
		InitSoundButton();
		// refresh the ambient sound button
		InitAmbientSoundButton();
		// refresh the cinematics button
		InitCinematicsButton();
		// refresh the voice button
		InitVoiceButton();

	}
}
