// Stand-in for Unity's legacy animation (UnityEngine): Animation, AnimationClip, AnimationState, AnimationEvent; clips advance with game time and send their events as messages, nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
	}

	public sealed class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		// Settable here (Unity reads it from the curves): the host gives each clip its length in seconds.
		public float length;
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public sealed class AnimationState
	{
		internal bool playing;
		internal double stopAt = double.PositiveInfinity;
		internal AnimationState(string name, AnimationClip clip) { this.name = name; this.clip = clip; }
		public string name { get; private set; }
		public AnimationClip clip { get; private set; }
		public float length { get { return clip.length; } }
		public float time;
		public float speed = 1;
	}

	public class Animation : Behaviour, IEnumerable, ITicker
	{
		readonly List<AnimationClip> clips = new List<AnimationClip>();
		readonly List<string> clipNames = new List<string>();
		[NonSerialized] List<AnimationState> states;

		// How the host gives the component its clips (as in Unity).
		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
		}

		List<AnimationState> States()
		{
			if (states == null) states = new List<AnimationState>();
			for (int i = states.Count; i < clips.Count; i++) states.Add(new AnimationState(clipNames[i], clips[i]));
			return states;
		}

		public AnimationState this[string name] { get { return States().Find(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return States().ToArray().GetEnumerator(); }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		// Stops the others; a clip already playing goes on from where it is.
		public bool Play(string animation)
		{
			AnimationState target = Find(animation);
			if (target == null) return false;
			foreach (AnimationState s in States())
				if (s != target) Halt(s);
			Start(target);
			return true;
		}

		// The others keep playing (and sending their events) for fadeLength seconds, then stop.
		public void CrossFade(string animation, float fadeLength = 0.3f)
		{
			AnimationState target = Find(animation);
			if (target == null) return;
			foreach (AnimationState s in States())
				if (s != target && s.playing) s.stopAt = Math.Min(s.stopAt, Engine.now + fadeLength);
			Start(target);
		}

		AnimationState Find(string animation)
		{
			AnimationState s = this[animation];
			if (s == null) Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
			return s;
		}

		public void Stop() { foreach (AnimationState s in States()) Halt(s); }

		static void Start(AnimationState s)
		{
			if (!s.playing) s.time = 0;
			s.playing = true;
			s.stopAt = double.PositiveInfinity;
		}
		static void Halt(AnimationState s)
		{
			s.playing = false;
			s.time = 0;
			s.stopAt = double.PositiveInfinity;
		}

		void ITicker.Tick(float dt)
		{
			foreach (AnimationState s in States().ToArray())
			{
				if (!s.playing) continue;
				float from = s.time, to = from + dt * s.speed;
				bool end = to >= s.clip.length;
				if (end) to = s.clip.length;
				s.time = to;
				foreach (AnimationEvent e in s.clip.events.ToArray())
					if (s.playing && !destroyed && e.time >= from && (e.time < to || end))
						gameObject.SendMessage(e.functionName, null, e.messageOptions);
				if (end || Engine.now + Engine.Epsilon >= s.stopAt) Halt(s);
			}
		}
	}
}
