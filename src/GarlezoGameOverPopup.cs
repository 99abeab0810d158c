using UnityEngine;

// -- UNITY SCRIPT ! -----------------------------------
public class GarlezoGameOverPopup : MonoBehaviour
{
	
	// -- PUBLIC DATA MEMBERS ---------------------------
	public SpriteText labelSpriteText ;
	public SpriteText textButtonGarlezo ;

	[HideInInspector]
	public string urlGarlezo ;
	[HideInInspector]
	public string garlezoDisplayName;
	[HideInInspector] 
	public string text; // provided by static function :  in GarlezoManager -> DisplayGarlezoNotice

	// -- INTRINSICS METHODS -----------------------------
	void Start ()
	{
		labelSpriteText.Text = text ;

		// With no display name the whole partner button, its parent object, is removed.
		if (string.IsNullOrEmpty (garlezoDisplayName)) {
			Destroy(textButtonGarlezo.transform.parent.gameObject) ;
		} else {
			textButtonGarlezo.Text = garlezoDisplayName;
		}
	}

	// -- DELEGATES -------------------------

	private void ReplayButtonHasBeenHit() {
		Destroy(gameObject);
	}

	/// <summary>
	/// From the game scene, goes back to the menu, which sits just before it, as MenuInGame does.
	/// </summary>
	private void MenuButtonHasBeenHit() {
		Destroy(gameObject);
		if(Application.loadedLevelName == "Main") {
			SoundsManager.manager.StopAmbientSound();
			Application.LoadLevel(Application.loadedLevel-1);
		}
	}

	/// <summary>
	/// Opens the partner page through GarlezoManager with the URL given to this popup.
	/// </summary>
	private void GarlezoButtonHasBeenHit() {
		GarlezoManager.manager.OpenWebGarlezo (urlGarlezo);
	}

}
