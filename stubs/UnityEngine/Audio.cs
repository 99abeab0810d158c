// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip keep time like a player would; no sound is made.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Settable here: the host gives each clip its length in seconds.
		public float length;
	}

	public class AudioSource : Behaviour, ITicker
	{
		public AudioClip clip;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float playedTime;

		// True for the clip's length after Play (until Stop when looping).
		public bool isPlaying { get { return playing; } }
		public void Play()
		{
			playing = clip != null;
			playedTime = 0;
		}
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }

		void ITicker.Tick(float dt)
		{
			if (!playing || loop) return;
			playedTime += dt;
			if (clip == null || playedTime >= clip.length) playing = false;
		}
	}
}
