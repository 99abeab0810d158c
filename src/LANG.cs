using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game's texts in the player's language. They are read from Resources/LANG.txt, one text a
/// line: KEY, the English text and the French text, separated by tabs.
/// </summary>
public class LANG : MonoBehaviour {
	// The names are the language codes sent to the servers.
	public enum LANGUAGE {
		EN,
		FR
	};
	public static LANG manager = null;
	[HideInInspector]
	public LANGUAGE lang;
	public CultureInfo cultureInfo;
	private Dictionary<string, string> texts = new Dictionary<string, string>();

	void Awake() {
		if(!manager) {
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			Destroy(gameObject);
			return;
		}
		lang = Application.systemLanguage == SystemLanguage.French ? LANGUAGE.FR : LANGUAGE.EN;
		cultureInfo = new CultureInfo(lang == LANGUAGE.FR ? "fr-FR" : "en-US");
		TextAsset file = Resources.Load("LANG") as TextAsset;
		foreach(string line in file.text.Split('\n')) {
			string[] columns = line.TrimEnd('\r').Split('\t');
			if(columns.Length > 2) {
				texts[columns[0]] = columns[1 + (int)lang];
			}
		}
	}

	// An unknown key gives the key itself.
	public string TEXT(string key) {
		string text;
		if(!texts.TryGetValue(key, out text)) {
			Debug.LogWarning("LANG: no text for " + key);
			return key;
		}
		return text;
	}
}
