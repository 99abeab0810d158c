/*
 * Stores the inspector list of hostess media (animation clip, sound key and per-language voice
 * delays) and indexes it by name in Awake. GetMediaFromName returns null for an unknown name. The
 * first instance becomes the static manager, and repeated names throw in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class HostessMedia : MonoBehaviour {

	public List<MEDIA> listMedias = new List<MEDIA>();
	private Dictionary<string,MEDIA> dicoMedias =new Dictionary<string, MEDIA>();

	public static HostessMedia manager;
	
	[System.Serializable]
	public class MEDIA
	{
		/* name used to look up the media */
		public string name;
		/* sound managers's code for over player */
		public string SoundManagerKey;
		public AnimationClip animClip;
		public float englishDelay;
		public float frenchDelay;
	}
	
	void Awake()
	{
		if (!manager)
			manager = this;
		foreach(MEDIA tMedia in listMedias)
		{
			dicoMedias.Add(tMedia.name, tMedia);
		}
	}


	public MEDIA GetMediaFromName(string name)
	{
		MEDIA tMedia = null;
		dicoMedias.TryGetValue(name, out tMedia);
		return tMedia;
	}
}
