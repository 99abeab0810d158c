/*
 * Keeps a persistent singleton list of named on/off options whose values live in PlayerPrefs under
 * "OPTION_" plus the name. Lookups use the first option whose name matches, so reading an unknown
 * name returns false and setting or switching it does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class OptionsManager : MonoBehaviour
{
	public static OptionsManager manager;

	// List of options
	public List <OPTION> options = new List<OPTION>();


	public bool IsOptionOn(string name)
	{
		OPTION option = options.Find(delegate(OPTION t) {
			return t.name.Equals(name);
		});
		
		return (option != null)?option.isOn:false;
	}
	public void SetOption(string name, bool value)
	{
		OPTION option = options.Find(delegate(OPTION t) {
			return t.name.Equals(name);
		});
		
		if (option != null)
		{
			option.isOn = value;
		}
	}
	public void SwitchOption(string name)
	{
		OPTION option = options.Find(delegate(OPTION t) {
			return t.name.Equals(name);
		});
		
		if (option != null)
		{
			option.Switch();
		}
	}



	/// <summary>
	/// The first instance survives scene loads; any later instance destroys its whole GameObject.
	/// </summary>
	void Awake()
	{
		// Script is singleton
		if (!manager)
		{
			manager = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	// QUICK ACCESS to Options Manager

	public bool isCinematicsOn
	{
		get{return IsOptionOn("CINEMATICS");}
	}
	public bool isSoundsOn
	{
		get{return IsOptionOn("SOUNDS");}
	}
	public bool isAmbientSoundOn
	{
		get{return IsOptionOn("AMBIENT_SOUND");}
	}
	public bool isVoiceOn
	{
		get{return IsOptionOn("VOICE");}
	}


	[System.Serializable]
	public class OPTION
	{
		public string name;

		public bool isOn
		{
			get
			{
				// A missing key is written as 1 before the read, so every option defaults to on.
				if(!PlayerPrefs.HasKey("OPTION_" + name))
				{
					// Force init
					isOn = true;
				}
				return PlayerPrefs.GetInt("OPTION_" + name) == 1;
			}
			set
			{
				PlayerPrefs.SetInt("OPTION_" + name, value?1:0);
			}
		}

		/// <summary>
		/// Reads the stored value and writes its inverse, so the change is persisted immediately.
		/// </summary>
		public void Switch()
		{
			isOn = ! isOn;
		}
	}
}
