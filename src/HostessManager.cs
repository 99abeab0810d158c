/*
 * Plays the hostess character's animations and voice lines in response to game events. Update
 * draws on three sources in priority order. First come technical events queued by CutsceneManager
 * through the Trigger methods; they play one after another, and
 * CutsceneManager.manager.HostessMediaResponseHasEnded is called as each one ends. Next come
 * events queued by AddEvent, played only if they are under 0.5 seconds old. Otherwise an idle
 * response plays, or a WAIT response once maxWaitingTime has passed. Each response is a weighted
 * random MediaResponse whose clip and voice key come from HostessMedia, and Invoke schedules
 * ResponseHasEnded for when the clip should end. Update does nothing until a Trigger method or
 * SkipTechnicalEvent changes step away from do_nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HostessManager : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Awake.
	/// </summary>
	public static HostessManager manager;
	public STEP step;
	/// <summary>
	/// Every Animation plays the same clip. Only the first one is checked to find the clip now
	/// playing.
	/// </summary>
	public List<Animation> characterAnimations;

	public enum STEP
	{
		idleResponse,//from the list of response defined in eventResponses 
		eventResponse, //from the list of eventReponses in eventResponses.
		technicalEventResponse,//from a single response in technicalEvents (an event that CutsceneManager is listening to.... Check it before adding new events !!)
		none,
		do_nothing,
	}

	public enum EVENTTYPE 
	{
		IDLE_TO_CARDS_TRANSITION,
		DEAL_ON_SLOT_1,
		DEAL_ON_SLOT_2,
		DEAL_ON_SLOT_3,
		DEAL_NORMAL_CARD_FOR_DEALER,
		DEAL_HOLE_CARD_FOR_DEALER,
		NO_MORE_BETS,
		RETURN_HOLE_CARD,
		CARDS_TO_IDLE_TRANSITION,
		WELCOME,
		INVITATION_TO_BET,
		DEALER_GIVE_CHIPS,
		WAIT,
		NONE,
		DEALER_APPLAUSE,
		DEALER_COME_ON,
		DEALER_SORRY,
		YOU_SEEM_LUCKY_TODAY,
		LOSE,
		WIN,
		TIP_TO_DEALER,
		DEAL_NORMAL_CARD_FOR_DEALER_NOT_LAST,
		CHECK_HOLE_CARD_BLACKJACK,
		CHECK_HOLE_CARD_NO_BLACKJACK,
		DEALER_APPLAUSE_BLACKJACK,
		RETURN_HOLE_CARD_NOT_LAST,
	}

	public EventResponse idleResponse;
	/// <summary>
	/// A queue read from the front by StartTechnicalEventResponse.
	/// </summary>
	private List<EVENTTYPE> technicalEvents;//technicalEvents started from CutsceneManager and that need
											//to be ended by CcutsceneManager
											//technical events are added directly from CutsceneManager (cf TriggerTechnicalEvent)
	private List<EventPoker> listEvents = new List<EventPoker>();
	public List<EventResponse> listEventResponses = new List<EventResponse>();

	/// <summary>
	/// Built in Awake, so a repeated eventType throws there. Update reads the WAIT entry by direct
	/// index, so the list needs one.
	/// </summary>
	private Dictionary<EVENTTYPE,EventResponse> dicoEventResponses = new Dictionary<EVENTTYPE,EventResponse>();
	
	/// <summary>
	/// Indexed by FREQUENCY value, so it needs at least three entries. Each entry is how many
	/// copies of a response go into its draw pool. With {1,2,4}, a high response is picked four
	/// times as often as a low one.
	/// </summary>
	public int[] frequencyCoefs; //coefs for each FREQUENCY option of a response

	public float maxWaitingTime;
	private float waitingTime;
	private float technicalEventFadeInTime;
	private float technicalEventFadeOutTime;
	/// <summary>
	/// Set when the last technical response ends, so the next response cross-fades over
	/// technicalEventFadeOutTime.
	/// </summary>
	private bool afterLastTechnicalEvent;

	public enum FREQUENCY
	{
		low,
		medium,
		high,
	}

	void Awake()
	{
		if (!manager)
			manager = this;
		afterLastTechnicalEvent = false;
		foreach(EventResponse tEventResponse in listEventResponses)
		{
			dicoEventResponses.Add(tEventResponse.eventType,tEventResponse);
			tEventResponse.SetFrequencyCoef(ref frequencyCoefs);
		}
		// The idle response is not in listEventResponses, so its pool is built separately.
		idleResponse.SetFrequencyCoef(ref frequencyCoefs);
		technicalEvents = new List<EVENTTYPE>();
		step = STEP.do_nothing;
	}

	public void TriggerTechnicalEvent(EVENTTYPE newTechnicalEvent, float fadeInTime, float fadeOutTime) 
	{
		technicalEventFadeInTime = fadeInTime;
		technicalEventFadeOutTime = fadeOutTime;
		// Replaces any pending technical events. Setting step to none lets Update start the new
		// one on the next frame.
		technicalEvents.Clear();
		technicalEvents.Add(newTechnicalEvent);
		step = STEP.none;
	}

	public void TriggerSequenceOfTechnicalEvent(List<EVENTTYPE> newTechnicalEvents, float fadeInTime, float fadeOutTime) 
	{
		technicalEventFadeInTime = fadeInTime;
		technicalEventFadeOutTime = fadeOutTime;
		technicalEvents.Clear();
		technicalEvents = new List<EVENTTYPE>(newTechnicalEvents);
		step = STEP.none;
	}

	public void AddEvent(EVENTTYPE eventType, float time = -1, string param1 = "", string param2 = "")
	{
		// The default of -1 means now. Update compares this stamp against Time.time.
		if (time == -1)
			time = Time.time;
		listEvents.Add(new EventPoker(eventType, time, param1, param2));
	}

	public void ResetWaitingTime()
	{
		waitingTime = 0;
	}

	private void StartResponse( MediaResponse mediaResponse, STEP newStep)
	{
		Debug.Log("StartResponse " + (mediaResponse != null ? mediaResponse.mediaRefName : "null") + " for step : " + newStep);

		// Returns without scheduling ResponseHasEnded or changing step.
		if (mediaResponse == null || string.IsNullOrEmpty(mediaResponse.mediaRefName))
			return;

		HostessMedia.MEDIA tMedia = HostessMedia.manager.GetMediaFromName(mediaResponse.mediaRefName);
		if (tMedia != null)
		{
			// Cancels the pending ResponseHasEnded of the interrupted response, so only this
			// response's end fires.
			CancelInvoke();

			foreach (Animation tCharacterAnimation in characterAnimations)
			{
				foreach (AnimationState tState in tCharacterAnimation)
				{
					if (tState.clip == tMedia.animClip)
					{
						tState.speed = mediaResponse.speed;
					}
				}
			}

			// When this is the last technical response, the end fires early by the fade-out time.
			// For a 3 s clip, a 0.5 s fade-out and speed 1, it fires after 2.5 s. A speed of 0 is
			// treated as 1.
			if (newStep != STEP.technicalEventResponse || technicalEvents.Count > 0)
				Invoke("ResponseHasEnded", tMedia.animClip.length / (mediaResponse.speed != 0 ? mediaResponse.speed : 1));
			else
				Invoke("ResponseHasEnded", Mathf.Max(0, (tMedia.animClip.length-technicalEventFadeOutTime) / (mediaResponse.speed != 0 ? mediaResponse.speed : 1)));

			AnimationState tCurAnimState = null;
			foreach (AnimationState state in characterAnimations[0])
			{
				if (characterAnimations[0].IsPlaying(state.name))
				{
					tCurAnimState = state;
					break;
				}
			}

			if(!string.IsNullOrEmpty( tMedia.SoundManagerKey))
			{
				// Any language other than FR uses englishDelay. The delay is scaled by speed, like
				// the clip.
				if(LANG.manager.lang == LANG.LANGUAGE.EN)
					SoundsManager.manager.PlayVoice( tMedia.SoundManagerKey,tMedia.englishDelay / (mediaResponse.speed != 0 ? mediaResponse.speed : 1));
				else if(LANG.manager.lang == LANG.LANGUAGE.FR)
					SoundsManager.manager.PlayVoice( tMedia.SoundManagerKey,tMedia.frenchDelay / (mediaResponse.speed != 0 ? mediaResponse.speed : 1));
				else
					SoundsManager.manager.PlayVoice( tMedia.SoundManagerKey,tMedia.englishDelay / (mediaResponse.speed != 0 ? mediaResponse.speed : 1));
			}

			// Hard cut when nothing is playing or the current clip is within 0.2 s of its end.
			if (tCurAnimState == null || tCurAnimState.length-tCurAnimState.time < .2f )
			{
				foreach (Animation tCharacterAnimation in characterAnimations)
				{
					tCharacterAnimation.Stop();
					tCharacterAnimation.Play(tMedia.animClip.name);
				}
			}
			//specific case : we want to crossfade for TechnicalResponse
			else if (newStep == STEP.technicalEventResponse && step != STEP.technicalEventResponse)//technicalEvent : fadeIn
			{
				foreach (Animation tCharacterAnimation in characterAnimations)
				{
					if (technicalEventFadeInTime > 0)
					{
						tCharacterAnimation.CrossFade(tMedia.animClip.name,technicalEventFadeInTime);
					}
					else
						tCharacterAnimation.Play(tMedia.animClip.name);
				}
			}
			else if (afterLastTechnicalEvent)//technicalEvent fadeOut
			{
				afterLastTechnicalEvent = false;
				foreach (Animation tCharacterAnimation in characterAnimations)
				{
					tCharacterAnimation.CrossFade(tMedia.animClip.name,technicalEventFadeOutTime);
				}
			}
			else
			{
				foreach (Animation tCharacterAnimation in characterAnimations)
				{
					//for the rest we use crossfade
					tCharacterAnimation.CrossFade(tMedia.animClip.name, 0.2f);
				}
			}
			// Only reached when the media was found.
			step = newStep;
		}
		else 
			Debug.LogWarning("media is null in StartResponse for mediaResponse.mediaRefName : " + mediaResponse.mediaRefName + " and step : " + newStep.ToString());
	}
	
	/// <summary>
	/// Once end of response's animaion trigger next step and cue : if an idle response is finished, restart an idleResponse
	///  if an eventResponse has finished start next event if needed.
	/// </summary>
	private void ResponseHasEnded()
	{
		STEP tOldStep = step;
		step = STEP.none;
		// Only technical responses do more than reset step. Each one reports its end, then chains
		// to the next queued event.
		if (tOldStep == STEP.technicalEventResponse) // Triggered event is also used by CutsceneManager
		{
			CutsceneManager.manager.HostessMediaResponseHasEnded();
			if (technicalEvents.Count > 0)
			{
				step = STEP.technicalEventResponse;
				StartTechnicalEventResponse();
			}
			else 
			{
				afterLastTechnicalEvent = true;
			}
		}
	}

	/// <summary>
	/// Stops the clips and cancels the pending ResponseHasEnded, so CutsceneManager is not told of
	/// an end.
	/// </summary>
	public void SkipTechnicalEvent()
	{
		step = STEP.none;
		technicalEvents.Clear();
		foreach (Animation tCharacterAnimation in characterAnimations)
		{
			tCharacterAnimation.Stop();
		}
		CancelInvoke();
	}

	private void StartTechnicalEventResponse()
	{
		EventResponse tEventResponse = null;
		// Throws on an empty queue; callers check Count first. The event is removed even when no
		// response is mapped to it.
		EVENTTYPE tTechnicalEvent = technicalEvents[0];
		dicoEventResponses.TryGetValue(tTechnicalEvent, out tEventResponse);
		technicalEvents.RemoveAt(0);
		if (tEventResponse != null)
		{
			StartResponse( tEventResponse.randomResponse, STEP.technicalEventResponse);
		}
		else 
			Debug.LogWarning("No response for technicalEvent : " + tTechnicalEvent);
		ResetWaitingTime();
	}

	/// <summary>
	/// Idle responses can be interrupted by events. Event and technical responses cannot.
	/// </summary>
	private bool canRespondToEvent { get {return !(step==STEP.eventResponse||step==STEP.technicalEventResponse);}}

	private void Update()
	{
		if (step == STEP.do_nothing)
		{
			return;}

		waitingTime += Time.deltaTime;
		// Queued technical events win over everything except a technical response already playing.
		if (step != STEP.technicalEventResponse && technicalEvents.Count > 0)
		{
			StartTechnicalEventResponse();
		}
		else if (canRespondToEvent)
		{
			if (listEvents.Count > 0)	//start eventResponse
			{
				EventPoker tEventPoker = listEvents[0];
				if (Time.time - tEventPoker.time < 0.5f)
				{
					EventResponse tEventResponse = null;
					dicoEventResponses.TryGetValue(tEventPoker.eventType,out tEventResponse);
					if (tEventResponse != null)
					{
						StartResponse(tEventResponse.randomResponse, STEP.eventResponse);
					}
				}
				// Removed whether or not it played, and a stale event still resets the wait timer.
				listEvents.RemoveAt(0);
				ResetWaitingTime();
			}
			else
			{
				// Idle and WAIT responses start only after the previous response has ended and set
				// step back to none.
				if (step == STEP.none)
				{
					if (waitingTime > maxWaitingTime)
					{
						ResetWaitingTime();
						StartResponse(dicoEventResponses[EVENTTYPE.WAIT].randomResponse, STEP.eventResponse);
					}
					else //idleResponse
					{
						StartResponse(idleResponse.randomResponse, STEP.idleResponse);
					}
				}
			}
		}

	}

	public class EventPoker
	{
		public EVENTTYPE eventType;
		public float time;
		public string param1 = string.Empty;
		public string param2 = string.Empty;

		public EventPoker (EVENTTYPE eventType, float time, string param1, string param2)
		{
			this.eventType = eventType;
			this.time = time;
			this.param1 = param1;
			this.param2 = param2;
		}
	}

	[Serializable]
	public  class MediaResponse
	{
		public string mediaRefName;
		public FREQUENCY frequency;
		public float speed = 1;
		
	}

	[Serializable]
	public class EventResponse
	{
		public EVENTTYPE eventType;
		private int[] frequencyCoefs;
		public List<MediaResponse> mediaResponses = new List<MediaResponse>();
		private List<int> probIndexResponses = new List<int>();
		
		public void SetFrequencyCoef(ref int[]frequencyCoefs)
		{
			this.frequencyCoefs = frequencyCoefs;
			probIndexResponses = new List<int>();

			for (int i = 0; i < mediaResponses.Count;i ++)
			{
				// Adds index i as many times as its frequency's coefficient. With coefficients
				// {1,2,4}, responses of low, high frequency give a pool of [0,1,1,1,1].
				for (int j = 0; j < this.frequencyCoefs[((int)mediaResponses[i].frequency)]; j++)
				{
					probIndexResponses.Add(i);
				}
			}
		}


		/// <summary>
		/// Returns null with no responses and the only one when there is one. Otherwise it draws
		/// uniformly from the pool, which SetFrequencyCoef must have filled.
		/// </summary>
		public MediaResponse randomResponse { get {

				if (mediaResponses.Count == 0)
				{
					return null;
				}
				else if (mediaResponses.Count == 1)
				{
					return mediaResponses[0];
				}
				else
				{
				int mediaResponseIndex = 0;
				mediaResponseIndex = probIndexResponses[UnityEngine.Random.Range(0,probIndexResponses.Count)];
				return mediaResponses[ mediaResponseIndex];
				}
			}
		}
	}
}
