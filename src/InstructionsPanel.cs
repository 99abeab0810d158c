using UnityEngine;

/// <summary>
/// Help carousel that keeps exactly one instance of the prefab at the current index as a child,
/// placed at localOffset.
/// </summary>
public class InstructionsPanel : MonoBehaviour {
	
	/// <summary>
	/// First instance wins; later instances leave this static pointing at the first, even after it
	/// is destroyed.
	/// </summary>
	public static InstructionsPanel manager;
	
	public GameObject firstTimeLabelGO;
	public GameObject firstTimeButtonGO;
	public GameObject[] helpGOPrefabs;
	
	// the index number of the help instructions panel displayed
	// 0 is the index of the first panel
	private int index;
	// the GameObject instance of the help instructions panel displayed
	private GameObject helpGO;
	// the offset from the center of the screen
	public Vector3 localOffset;

	public string wikiBlackjackUrlFR;
	public string wikiBlackjackUrlEN;
	
	
	// Awake is called when the script instance is being loaded.
	void Awake() {
		
		// setup the singleton
		if(!manager) {
			manager = this;
		}
		
	}
	
	/** 
	 * This method is called when the left button has been hit.
	 */
	void LeftButtonHasBeenHit() {
		
		// decrease the index number
		index--;
		// Wraps backwards: from 0 the carousel shows the last prefab. With an empty prefab array
		// the index becomes -1.
		if(index<0) {
			// there is no more help panel to display
			// so we display the last one
			index = helpGOPrefabs.Length-1;
		}
		
		// instantiate the previous help panel
		InstantiateHelpPanel(index);
		
	}
	
	/** 
	 * This method is called when the right button has been hit.
	 */
	void RightButtonHasBeenHit() {
		
		// increase the index number
		index = (index + 1) % helpGOPrefabs.Length;
		
		// instantiate the next help panel
		InstantiateHelpPanel(index);
		
	}
	
	/**
	 * This method move forward or rewind the the instructions panel
	 * and instantiate a help panel at a certain index position
	 */
	void InstantiateHelpPanel(int index) {
		
		
		// Destroy the help panel currently displayed
		Destroy(helpGO);
		
		// Instantiate a new help panel at a given index position
		if(helpGOPrefabs!=null && helpGOPrefabs.Length>0 && helpGOPrefabs[index]) {
			// Instantiate the new help panel
			helpGO = (GameObject)Instantiate(helpGOPrefabs[index]);
			// Set the parent of the new help panel 
			helpGO.transform.parent = this.transform;
			// Set the local position of the new help panel
			helpGO.transform.localPosition = this.localOffset;
		}
		
	}
	
	/** 
	 * This method is called at the first frame of execution
	 */
	void Start() {
	
		// Check connectivity
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			// No connectivity!
			// Remove first time access buttons
			Destroy(firstTimeLabelGO);
			// Without connectivity the first-time label and button are removed, since they lead to
			// online content.
			Destroy(firstTimeButtonGO);
		}
		
		// set the index number to 0
		index = 0;

		// instantiate the first help panel
		InstantiateHelpPanel(index);
		
	}
	
	
	/** 
	 * This method is called when the back button has been hit.
	 */
	void BackButtonHasBeenHit() {
		// Destroying the whole popup also destroys the current help panel, which is parented to
		// it.
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Only French has its own link; every other language falls back to the English URL.
	/// </summary>
	void LearnAboutBlackJack() {
		switch(LANG.manager.lang)
		{
			case LANG.LANGUAGE.FR:
				Application.OpenURL(wikiBlackjackUrlFR);
				break;
			default:
				Application.OpenURL(wikiBlackjackUrlEN);
				break;
		}
	}
}
