/*
 * Plays named audio clips through named audio sources, with one shared instance kept across
 * scenes. Every play request goes through PlaySoundSource, which reads the source's on/off flag
 * from PlayerPrefs under the source's name, finds the source and starts either the default
 * coroutine or the one named on the source. After the delay, that coroutine picks the clip (by
 * language when needed) and plays it according to the source's behavior. The Voice, Sound and
 * Ambient helpers use the fixed source names "VOICE", "SOUNDS" and "AMBIENT_SOUND", so
 * listSndSources needs entries with those names.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    //
    //PROPERTIES --------------------------------
    //
    

    #region "ClassDataStructures"

    [System.Serializable]
    public class SOUNDITEM_BY_LANG
    {
        public LANG.LANGUAGE lang ;
        public AudioClip audioClip ;       
    }
   

    [System.Serializable]
    public class SOUNDITEM
    {

        // -- PROPERTIES -----------------------
        public string name ;
        public AudioClip audioClipNoLang ;
        public List<SOUNDITEM_BY_LANG> sndItemLangs ;

        // -- GETTERS & SETTERS ----------------
        public AudioClip audioClip {
            // A clip set without a language wins. Otherwise the entry for the current
            // LANG.manager.lang is used; when none matches, an error is logged and null is
            // returned, which the play coroutines treat as nothing to play.
            get {
                AudioClip audioClp = null ;
                if (audioClipNoLang) {
                    audioClp = audioClipNoLang ;
                } else {
                    SOUNDITEM_BY_LANG sndItemLang = sndItemLangs.Find (
                        delegate(SOUNDITEM_BY_LANG t){
                            return t.lang == LANG.manager.lang;
                        }
                        );
                    if (sndItemLang == null) {
                        Debug.LogError("NO audio clip defined for " + name + " in " + LANG.manager.lang);
                    } else {
                        audioClp = sndItemLang.audioClip;
                    }
                }
                return audioClp;
            }
        }
	}

	// SOUND SOURCES DATA
	[System.Serializable]
	public class SOUNDSOURCE
	{
		public string name;
		public AudioSource audioSource;
		public SOUND_SOURCE_BEHAVIOR behavior;
		public string specificPlaySoundSourceCoroutine;  // name of the coroutine to run every time a sound is played from this source
		/// <summary>
		/// Set before the delay and cleared after playing. PlaySoundSource reads it to stop a
		/// still-waiting run of the source's named coroutine before starting a new one.
		/// </summary>
		[HideInInspector]
		public bool soundIsScheduled;                   // true while a sound of this source is waiting for its delay
	}
	public enum SOUND_SOURCE_BEHAVIOR{
		playSimultaneously,  // ---> sound source has to play multiple sounds over each other -> "SOUNDS"
		playIfIdle,	// ---> only one sound from the source at the same time;
		playQueued, // not yet implemented
		stopAndPlay
	}

	#endregion "ClassDataStructures"

	#region "PublicDataMembers"

	public static SoundsManager manager;

	#endregion "PublicDataMembers"

	////-------------------------------------------------------------------
	// PRIVATE INTERNAL DATA
	private bool voiceIsScheduled;


	#region "PublicDataMembers"

	public List<SOUNDITEM> listSndItems = new List<SOUNDITEM>();
	public List<SOUNDSOURCE> listSndSources = new List<SOUNDSOURCE>();

	#endregion "PublicDataMembers"

	#region "SoundsSources"
	/// <summary>
	/// Flags are stored as 1 or 0 under the bare source name, so that name is also the PlayerPrefs
	/// key.
	/// </summary>
	public void SetSoundSourceState( string srcName, bool state ) {
		PlayerPrefs.SetInt (srcName, state ? 1 : 0);
	}

	/// <summary>
	/// A missing key is first written as 1, so a source that was never set counts as on.
	/// </summary>
	public bool GetSoundSourceState( string srcName ) {
		if (! PlayerPrefs.HasKey(srcName)) {
			SetSoundSourceState(srcName, true);
		}
		return (PlayerPrefs.GetInt(srcName) == 1) ;
	}

	/// <summary>
	/// Copies the option of the same name from OptionsManager into PlayerPrefs, then returns the
	/// stored value read back.
	/// </summary>
	public bool RefreshSoundSourceState( string srcName ) {
		SetSoundSourceState(srcName, OptionsManager.manager.IsOptionOn( srcName ) );
		return GetSoundSourceState( srcName );
	}

	#endregion "SoundsSources"

#region "IntrinsicsMethods"
	// Use this for initialization
	void Awake ()
	{
		// Only the first instance registers itself. It keeps each source's GameObject across scene
		// loads and turns on every source that has no stored flag; later instances destroy
		// themselves.
		if (! manager) {
			manager = this;
			DontDestroyOnLoad( manager.gameObject );
			foreach( SOUNDSOURCE item in listSndSources) {
				if ( ! PlayerPrefs.HasKey(item.name)) {
					PlayerPrefs.SetInt(item.name, 1);// true by default
				}
				DontDestroyOnLoad( item.audioSource.gameObject );
			}
		} else {
			Destroy (gameObject);
		}
	}

	// COROUTINE
	private IEnumerator PlaySoundSourceCoroutine(object[] parameters) {
		// The arguments arrive packed in one object array because StartCoroutine with a method
		// name passes a single object. Index 0 is the source name, 1 the clip name and 2 the delay
		// as a boxed float.
		string srcName = (string)parameters[0];
		string sndName = (string)parameters[1];
		float delay = (float)parameters[2];

		SOUNDITEM sndItem = listSndItems.Find(delegate(SOUNDITEM item){return item.name.Equals(sndName);});
		SOUNDSOURCE sndSrc = listSndSources.Find(delegate(SOUNDSOURCE item){return item.name.Equals(srcName);});
		AudioClip audioClip = sndItem.audioClip;
		if (audioClip != null && sndSrc != null ) {
			sndSrc.soundIsScheduled = true; 
			yield return new WaitForSeconds(delay);
			// playIfIdle drops the clip while the source is still playing. playSimultaneously
			// layers it with PlayOneShot without changing the source's clip. stopAndPlay cuts
			// whatever is playing and starts the new clip. playQueued plays nothing here.
			switch (sndSrc.behavior) {
				case SOUND_SOURCE_BEHAVIOR.playIfIdle:
					if (! sndSrc.audioSource.isPlaying) {
						sndSrc.audioSource.clip = audioClip;
						sndSrc.audioSource.Play();
					}
					break;
				case SOUND_SOURCE_BEHAVIOR.playQueued:
					
					break;
				case SOUND_SOURCE_BEHAVIOR.playSimultaneously:
					sndSrc.audioSource.PlayOneShot(audioClip);
					break;
				case SOUND_SOURCE_BEHAVIOR.stopAndPlay:
					sndSrc.audioSource.Stop();
					sndSrc.audioSource.clip = audioClip;
					sndSrc.audioSource.Play();
					break;
			}
			sndSrc.soundIsScheduled = false; 
		}
	}

	// COROUTINE
	private IEnumerator PlayVoiceSourceCoroutine(object[] parameters) {
		// Same steps as PlaySoundSourceCoroutine; within this class it starts only when a source
		// names it in specificPlaySoundSourceCoroutine.
		string srcName = (string)parameters[0];
		string sndName = (string)parameters[1];
		float delay = (float)parameters[2];

		SOUNDITEM sndItem = listSndItems.Find(delegate(SOUNDITEM item){return item.name.Equals(sndName);});
		SOUNDSOURCE sndSrc = listSndSources.Find(delegate(SOUNDSOURCE item){return item.name.Equals(srcName);});
		AudioClip audioClip = sndItem.audioClip;
		if (audioClip != null && sndSrc != null ) {
			sndSrc.soundIsScheduled = true; 
			yield return new WaitForSeconds(delay);
			switch (sndSrc.behavior) {
			case SOUND_SOURCE_BEHAVIOR.playIfIdle:
				if (! sndSrc.audioSource.isPlaying) {
					sndSrc.audioSource.clip = audioClip;
					sndSrc.audioSource.Play();
				}
				break;
			case SOUND_SOURCE_BEHAVIOR.playQueued:
				
				break;
			case SOUND_SOURCE_BEHAVIOR.playSimultaneously:
				sndSrc.audioSource.PlayOneShot(audioClip);
				break;
			case SOUND_SOURCE_BEHAVIOR.stopAndPlay:
				sndSrc.audioSource.Stop();
				sndSrc.audioSource.clip = audioClip;
				sndSrc.audioSource.Play();
				break;
			}
			sndSrc.soundIsScheduled = false; 
		}
	}

	/// <summary>
	/// A source that is switched off returns before any lookup. For a source with a named
	/// coroutine, a run still waiting is stopped first, so a new request replaces it. Example: two
	/// requests 0.1 s apart with a 1 s delay leave only the second one to play.
	/// </summary>
	public void PlaySoundSource(string srcName, string sndName, float delay=0.0f) {
		if (! GetSoundSourceState(srcName) )
			return ;
		SOUNDSOURCE sndSrc ;
		sndSrc = listSndSources.Find(delegate(SOUNDSOURCE item){return item.name.Equals(srcName);});
		if ( string.IsNullOrEmpty( sndSrc.specificPlaySoundSourceCoroutine )) {
			StartCoroutine("PlaySoundSourceCoroutine",new object[3]{srcName, sndName, delay}) ;
		} else {
			if ( sndSrc.soundIsScheduled ) {
				StopCoroutine( sndSrc.specificPlaySoundSourceCoroutine );
			}
			StartCoroutine(sndSrc.specificPlaySoundSourceCoroutine,new object[3]{srcName, sndName, delay});
		} 
	}

	/// <summary>
	/// Unknown names are ignored. Only what the AudioSource is playing now stops; a request still
	/// waiting for its delay plays afterwards.
	/// </summary>
	public void StopSoundSource(string srcName) {
		SOUNDSOURCE sndSrc = listSndSources.Find(delegate(SOUNDSOURCE item){return item.name.Equals(srcName);});
		if (sndSrc != null) {
			sndSrc.audioSource.Stop();
		}
	}

	public void PlayVoice(string sndName, float delay=0.0f) {
		// use the generic way to manage sounds
		PlaySoundSource("VOICE", sndName, delay );
	}

	public void StopVoice() {
		// use the generic way to manage sounds
		StopSoundSource( "VOICE" );
	}

	public void PlaySound(string sndName, float delay=0.0f) {
		// use the generic way to manage sounds
		PlaySoundSource( "SOUNDS" , sndName,delay);
	}

	public void StopSound() {
		// use the generic way to manage sounds
		StopSoundSource( "SOUNDS" );
	}
	public void PlayAmbientSound(string sndName, float delay=0.0f) {
		// use the generic way to manage sounds
		PlaySoundSource( "AMBIENT_SOUND" , sndName,delay);
	}
	public void StopAmbientSound() {
		// use the generic way to manage sounds
		StopSoundSource( "AMBIENT_SOUND" );
	}

#endregion "IntrinsicsMethods"

}
