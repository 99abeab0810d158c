using UnityEngine;
using System.Collections;
using System.Xml;


// -- UNITY SCRIPT ! ----------------------------------- 
public class ActivateGarlezoRequest : MonoBehaviour
{

	// -- PUBLIC DATA MEMBERS ---------------------------
	[HideInInspector]
	public string url;
	public bool debugMode ;
	public TextAsset xmlDebug ;

	// -- INTRINSICS METHODS -----------------------------
	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}
		
	// -- DELEGATES -------------------------
	private void AnalyzeFile (string xml)
	{		
		Debug.Log ("Analyzefile : " + xml);
		XmlDocument doc = new XmlDocument ();
		// No external entities are resolved while the response is parsed.
		doc.XmlResolver = null;
		doc.LoadXml (xml);
		XmlNodeList nodeActivation = doc.GetElementsByTagName ("GARLEZO");
		int needActivation;		
		
		// With no GARLEZO element the menu button is shown as usual.
		if (nodeActivation.Count == 0) {
			needActivation = 0;
			// no link To Garlezo -> normal behavior !
			GarlezoManager.manager.canDisplayMenuButton = true;
		} else {
			XmlNode activationNode = nodeActivation [0];
			// The first child holds the flag and the second holds the value passed on when the
			// flag is 1.
			if (! int.TryParse (activationNode.ChildNodes [0].InnerText, out needActivation)) {
				needActivation = 0; // an error while parsing "GARLEZO" a count
				GarlezoManager.manager.canDisplayMenuButton = true;
			} 
			
			if (needActivation == 1) {
				// DontRequireReceiver means nothing fails if no parent handles ActivateGarlezo.
				SendMessageUpwards ("ActivateGarlezo", activationNode.ChildNodes [1].InnerText, SendMessageOptions.DontRequireReceiver);
			} else {
				GarlezoManager.manager.canDisplayMenuButton = true;
			}
		}
	}
	
	// COROUTINE
	private IEnumerator ConnectToGarlezo ()
	{
		if (debugMode) {
			// Debug mode reads the bundled XML and sends no request.
			AnalyzeFile (xmlDebug.text) ;
		} else {
			Debug.Log (url);
			WWW wwwMain = new WWW (url);
			yield return wwwMain;
	
			// Any network error or a reply without a GARLEZO tag falls back to showing the menu
			// button.
			if (string.IsNullOrEmpty (wwwMain.error) && wwwMain.text.Contains ("<GARLEZO>")) {
		
				Debug.Log (wwwMain.text);
		
				try {
					AnalyzeFile (wwwMain.text);
				} catch (XmlException) {
					// A reply that is not well-formed XML shows the menu button too.
					GarlezoManager.manager.canDisplayMenuButton = true;
				}
		
			} else {
		
				Debug.Log ("GARLEZO ERROR " + wwwMain.text);
				GarlezoManager.manager.canDisplayMenuButton = true;
		
			}
		}
		// end of coroutine
		
		Destroy (gameObject);
		
	}

	void Start() {
		StartCoroutine(ConnectToGarlezo());
	}
	
}
