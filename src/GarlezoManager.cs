using UnityEngine;

public class GarlezoManager : MonoBehaviour {
	public static GarlezoManager manager = null;
	// The activation request url, completed with AppSettings' common parameters.
	public string urlActivateGarlezo;
	// The partner page and the name shown on its button in the popup.
	public string urlGarlezo;
	public string garlezoDisplayName;
	[HideInInspector]
	public bool canDisplayMenuButton;

	void Awake() {
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// The request is a child of this object, so that its SendMessageUpwards("ActivateGarlezo")
	/// reaches it. It destroys itself once answered.
	/// </summary>
	void Start() {
		string url = urlActivateGarlezo + AppSettings.manager.commonParametersString;
		GameObject request = new GameObject("ActivateGarlezoRequest");
		request.transform.parent = transform;
		request.AddComponent<ActivateGarlezoRequest>().url = url;
	}

	void ActivateGarlezo(string text) {
		DisplayGarlezoNotice(text);
	}

	public static void DisplayGarlezoNotice(string text) {
		GameObject popup = Instantiate(PrefabsManager.manager.GetPrefab("GARLEZO_POPUP")) as GameObject;
		DontDestroyOnLoad(popup);
		GarlezoGameOverPopup garlezoPopup = popup.GetComponent<GarlezoGameOverPopup>();
		garlezoPopup.text = text;
		garlezoPopup.urlGarlezo = manager.urlGarlezo;
		garlezoPopup.garlezoDisplayName = manager.garlezoDisplayName;
	}

	public void OpenWebGarlezo(string url) {
		Application.OpenURL(url);
	}
}
