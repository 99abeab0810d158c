/*
 * Wraps the FlurryAndroid analytics plugin behind a persistent singleton whose later copies
 * destroy themselves. Start opens a session with the Android app code and AppSettings' UDID as
 * user ID; pausing ends the session, resuming opens a new one and quitting ends it. Every Log
 * helper builds a string dictionary and funnels into LogEvent or LogEventWithParameters, and timed
 * events pair StartTimeEvent with EndTimeEvent under the same name. Several helpers read
 * CreditsManager.manager.credits at call time, so that manager must exist before they run.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryCustomManager : MonoBehaviour {
	public static FlurryCustomManager manager = null;
	public string flurryAppCodeIOS;
	public string flurryAppCodeANDROID;
	
	
	// Use this for initialization
	void Awake () {
		if(!manager) {
			DontDestroyOnLoad(gameObject);
			manager = this;
		}
		else {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Reads AppSettings.manager.UDID, so that singleton must already be assigned when this Start
	/// runs.
	/// </summary>
	void Start () {
		FlurryAndroid.onStartSession(flurryAppCodeANDROID);
		FlurryAndroid.setUserID(AppSettings.manager.UDID);
		FlurryAndroid.setLogEnabled(true);
	}

	// The application has been paused
	void OnApplicationPause(bool pause) {
		Debug.Log("FlurryCustomManager : OnApplicationPause " + pause);
		// pause is true when the app goes to the background; a fresh session opens on return, so
		// background time falls outside any session.
		if(pause) {
			FlurryAndroid.onEndSession();
		}
		else {
			FlurryAndroid.onStartSession(flurryAppCodeANDROID);
		}
	}
	
	void OnApplicationQuit() {
		Debug.Log("FlurryCustomManager : OnApplicationQuit ");
		FlurryAndroid.onEndSession();
	}
	

	/// <summary>
	/// The false flag logs a plain, untimed event.
	/// </summary>
	public void LogEvent(string eventName) {
		FlurryAndroid.logEvent(eventName, false);
	}
	
	public void LogEventWithParameters(string eventName, Dictionary<string, string> parameters) {		
		FlurryAndroid.logEvent(eventName, parameters, false);
	}
	
	/// <summary>
	/// The true flag starts a duration that runs until EndTimeEvent is called with the same name.
	/// </summary>
	public void StartTimeEvent(string eventName) {
		FlurryAndroid.logEvent(eventName, true);
	}
	
	public void EndTimeEvent(string eventName) {
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public void EndTimeEventWithParameters(string eventName, Dictionary<string, string> parameters) {
		FlurryAndroid.endTimedEvent(eventName);
	}
	
	public void LogAdClicked(string placeID, string url) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("PLACE_ID", placeID);            
		parameters.Add("URL", url);  
		LogEventWithParameters("AD_CLICKED", parameters);
	}
	
	public void LogMainMenuInAppButtonClicked() {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// STACK is the balance at the moment of the click, formatted with float.ToString.
		parameters.Add("STACK", CreditsManager.manager.credits.ToString());
		LogEventWithParameters("MAIN_MENU_INAPP_BUTTON_CLICKED", parameters);
	}
	
	public void LogInGameBankInAppButtonClicked() {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK", CreditsManager.manager.credits.ToString());
		LogEventWithParameters("INGAME_BANK_INAPP_BUTTON_CLICKED", parameters);
	}
	
	public void LogLoadingScreenInAppButtonClicked() {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK", CreditsManager.manager.credits.ToString());
		LogEventWithParameters("LOADINGSCREEN_INAPP_BUTTON_CLICKED", parameters);
	}
	
	/// <summary>
	/// Unlike the click helpers, the stack value is passed in by the caller rather than read from
	/// CreditsManager.
	/// </summary>
	public void LogMainMenuInAppAchieved(float stackBefore, float credits) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK_BEFORE", stackBefore.ToString());
		parameters.Add("CREDITS", credits.ToString());
		LogEventWithParameters("MAIN_MENU_INAPP_ACHIEVED", parameters);
	}
	
	public void LogInGameBankInAppAchieved(float stackBefore, float credits) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK_BEFORE", stackBefore.ToString());
		parameters.Add("CREDITS", credits.ToString());
		LogEventWithParameters("INGAME_BANK_INAPP_ACHIEVED", parameters);
	}
	
	public void LogLoadingScreenInAppAchieved(float stackBefore, float credits) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK_BEFORE", stackBefore.ToString());
		parameters.Add("CREDITS", credits.ToString());
		LogEventWithParameters("LOADINGSCREEN_INAPP_ACHIEVED", parameters);
	}
	
	public void LogPlaySlotMachine() {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK", CreditsManager.manager.credits.ToString());
		LogEventWithParameters("SLOTMACHINE_STARTED", parameters);
	}
	
	public void LogWinSlotMachine(int gain) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// STACK_BEFORE reads the live balance, so it holds the pre-win stack only if this runs
		// before the gain is credited.
		parameters.Add("STACK_BEFORE", CreditsManager.manager.credits.ToString());
		parameters.Add("CREDITS", gain.ToString());
		LogEventWithParameters("SLOTMACHINE_WIN", parameters);
	}
	
	public void LogBlackjackStartHand() {
		// Opens the timed HAND event that LogBlackjackEndHand closes.
		StartTimeEvent("HAND");
	}
	
	public void LogBlackjackEndHand(float gain, int nHands, float stackAfter, 
	int chip1, int chip2, int chip3, int chip4, 
	int betSlot1, int betSlot2, int betSlot3, 
	bool isAmbientSoundOn, bool isSoundsOn, bool isVoiceOn, bool isCinematicsOn,
	NetworkReachability networkReachibility) {  
		 // Echoes every argument to the Unity console, one per line.
		 Debug.Log(
			"FLURRY LogBlackjackEndHand : \n" + 
			"gain = " + gain.ToString() + "\n" + 
			"nHands = " + nHands.ToString() + "\n" + 
			"stackAfter = " + stackAfter.ToString() + "\n" + 
			"chip1 = " + chip1.ToString() + "\n" +
			"chip2 = " + chip2.ToString() + "\n" + 
			"chip3 = " + chip3.ToString() + "\n" + 
			"chip4 = " + chip4.ToString() + "\n" + 
			"betSlot1 = " + betSlot1.ToString() + "\n" + 
			"betSlot2 = " + betSlot2.ToString() + "\n" + 
			"betSlot3 = " + betSlot3.ToString() + "\n" + 
			"isAmbientSoundOn = " + isAmbientSoundOn.ToString() + "\n" + 
			"isSoundsOn = " + isSoundsOn.ToString() + "\n" + 
			"isVoiceOn = " + isVoiceOn.ToString() + "\n" +
			"isCinematicsOn = " + isCinematicsOn.ToString() + "\n" + 
			"networkReachibility = " + networkReachibility.ToString()
		);  
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("GAIN", gain.ToString());
		parameters.Add("HANDS_PLAYED", nHands.ToString());
		parameters.Add("STACK_AFTER", stackAfter.ToString());    
		parameters.Add("CHIPS", chip1.ToString()+";"+chip2.ToString()+";"+chip3.ToString()+";"+chip4.ToString());            
		parameters.Add("BETS", betSlot1.ToString()+";"+betSlot2.ToString()+";"+betSlot3.ToString());  
		parameters.Add("OPTIONS_AMB_SNDS_VOICE_CIN", isAmbientSoundOn.ToString()+";"+isSoundsOn.ToString()+";"+isVoiceOn.ToString()+";"+isCinematicsOn.ToString());  
		parameters.Add("NETWORK_REACHABILITY", networkReachibility.ToString());        
		// Closes the timed HAND event opened by LogBlackjackStartHand, ending its duration.
		EndTimeEvent("HAND");
	}
	
	/// <summary>
	/// Takes the same arguments and builds the same parameter set as LogBlackjackEndHand, but sends
	/// it as the untimed HAND_GAIN event.
	/// </summary>
	public void LogBlackjackHandGainANDROID(float gain, int nHands, float stackAfter, 
	int chip1, int chip2, int chip3, int chip4, 
	int betSlot1, int betSlot2, int betSlot3, 
	bool isAmbientSoundOn, bool isSoundsOn, bool isVoiceOn, bool isCinematicsOn,
	NetworkReachability networkReachibility) {  
		 Debug.Log(
			"FLURRY LogBlackjackEndHand : \n" + 
			"gain = " + gain.ToString() + "\n" + 
			"nHands = " + nHands.ToString() + "\n" + 
			"stackAfter = " + stackAfter.ToString() + "\n" + 
			"chip1 = " + chip1.ToString() + "\n" +
			"chip2 = " + chip2.ToString() + "\n" + 
			"chip3 = " + chip3.ToString() + "\n" + 
			"chip4 = " + chip4.ToString() + "\n" + 
			"betSlot1 = " + betSlot1.ToString() + "\n" + 
			"betSlot2 = " + betSlot2.ToString() + "\n" + 
			"betSlot3 = " + betSlot3.ToString() + "\n" + 
			"isAmbientSoundOn = " + isAmbientSoundOn.ToString() + "\n" + 
			"isSoundsOn = " + isSoundsOn.ToString() + "\n" + 
			"isVoiceOn = " + isVoiceOn.ToString() + "\n" +
			"isCinematicsOn = " + isCinematicsOn.ToString() + "\n" + 
			"networkReachibility = " + networkReachibility.ToString()
		);  
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("GAIN", gain.ToString());
		parameters.Add("HANDS_PLAYED", nHands.ToString());
		parameters.Add("STACK_AFTER", stackAfter.ToString());    
		// Values are joined with ';' in argument order, e.g. chips 1, 5, 25, 100 become
		// '1;5;25;100'.
		parameters.Add("CHIPS", chip1.ToString()+";"+chip2.ToString()+";"+chip3.ToString()+";"+chip4.ToString());            
		parameters.Add("BETS", betSlot1.ToString()+";"+betSlot2.ToString()+";"+betSlot3.ToString());  
		// bool.ToString gives 'True' or 'False', so this reads like 'True;False;True;True' in
		// ambient, sounds, voice, cinematics order.
		parameters.Add("OPTIONS_AMB_SNDS_VOICE_CIN", isAmbientSoundOn.ToString()+";"+isSoundsOn.ToString()+";"+isVoiceOn.ToString()+";"+isCinematicsOn.ToString());  
		// Sent by enum name, such as 'ReachableViaLocalAreaNetwork'.
		parameters.Add("NETWORK_REACHABILITY", networkReachibility.ToString());        
		LogEventWithParameters("HAND_GAIN", parameters);
	}
	
	/// <summary>
	/// stackBefore comes from the caller, not from CreditsManager.
	/// </summary>
	public void LogDealerTip(float stackBefore, int tip) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("STACK_BEFORE", stackBefore.ToString());
		parameters.Add("TIP", tip.ToString());
		LogEventWithParameters("DEALER_TIP", parameters);
	}
}
